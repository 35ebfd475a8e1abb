/*
 * Runs the syrup-cooking step in up to three rounds. A round starts when a flavor is dropped from
 * the scroll view: the flavor is recorded in GameDatas, and the sugar box slides onto the pot and
 * pours twenty shared sugar pieces into it. Finishing the pour shows the progress bar and the
 * spoon, and dragging the spoon over the pot drives MixMananger, whose count feeds the progress
 * bar. At section 2 the sugar fades and a syrup sprite appears. When mixing ends, the pot is
 * emptied and the scroll view comes back for another flavor, until m_addCount reaches 3 and the
 * layer moves on.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CookSugarLayer : BaseLayer
{
    public CandyBoxScrollViewController SugarScrollView;
    public Stove m_stove;
    public GameObject m_pot;
    public GameObject m_sugarBox;
    public GameObject m_spoon;
    public GameObject m_progress;

    public Material m_potMat;

    /// <summary>
    /// Tag of the most recently chosen flavor; it is -1 until the first choice.
    /// </summary>
    private int m_flavorIndex = -1;

    /// <summary>
    /// Sugar pieces built on the first round and reused in later rounds, moving back and forth
    /// between the sugar box and the pot.
    /// </summary>
    private List<GameObject> m_sugars = new List<GameObject>();

    /// <summary>
    /// Number of flavors chosen so far. It indexes GameDatas m_flavorsIndex before it is raised,
    /// and it decides whether a finished mix leads to another round or to the next step.
    /// </summary>
    private int m_addCount = 0;

    private GameObject m_boxGuide;

    protected override void Start()
    {
        SugarScrollView.gameObject.SetActive(true);
        SugarScrollView.m_onDragBegin += onSugarFlavorBegin;
        SugarScrollView.onDragActionTriggerEvent += onSugarFlavorSelected;

        SugarScrollView.GetComponent<UIEffect>().OnShowEnd += () =>
        {
            SugarScrollView.enabled = true;
            SugarScrollView.scrollEnable = true;

            // The guide box is built only before any flavor has been chosen; later shows reuse the
            // same object.
            if(m_addCount == 0)
            {
                m_boxGuide = GameObject.Instantiate(Resources.Load("Prefab/CandyBox")) as GameObject;
                m_boxGuide.GetComponent<CandyBox>().UpdateFlavor(3, "icecream/syrup/candy3.png");
                m_boxGuide.transform.SetParent(m_canvas.transform, false);

                m_boxGuide.transform.localScale = Vector3.zero;
                m_boxGuide.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.8f);
            }
            m_boxGuide.SetActive(true);
            Vector3 beginPos = new Vector3( 2f, 2f, 0f);
            Vector3 targetPos = new Vector3(0f, -0.5f, 0f);
            m_boxGuide.transform.position = beginPos;
            // Loops without end: wait 1 s, glide toward the pot in 1 s, wait 0.5 s, hide, wait 2.5
            // s, then reappear at the start. One cycle takes 5 s, and the loop stops when the
            // "BoxGuide" id is killed on a choice.
            Sequence s = DOTween.Sequence();
            s.AppendInterval(1f);
            s.Append(m_boxGuide.transform.DOMove(targetPos, 1f));
            s.AppendInterval(0.5f);
            s.AppendCallback(() =>
            {
                m_boxGuide.SetActive(false);
            });
            s.AppendInterval(2.5f);
            s.AppendCallback(() =>
            {
                m_boxGuide.SetActive(true);
                m_boxGuide.transform.position = beginPos;
            });
            s.SetId("BoxGuide");
            s.SetLoops(-1);
        };

        SugarScrollView.GetComponent<UIEffect>().OnDisAppearEnd += () =>
        {
            // After the third flavor the scroll view's controller component is destroyed, and the
            // object is deactivated either way.
            if (m_addCount == 3)
            {
                GameObject.Destroy(SugarScrollView);
            }
            SugarScrollView.gameObject.SetActive(false);
        };

        m_pot.GetComponent<UIEffect>().OnShowEnd += () =>
        {
            // The pot's container is switched on only after its show effect has finished.
            m_pot.GetComponent<Container>().enabled = true;
        };

        CollisionSpriteTool cst = m_spoon.GetComponent<CollisionSpriteTool>();
        cst.m_onHoverCollisions = OnMix;
        cst.m_onHoverOutCollisions = OutMix;

        m_spoon.GetComponent<SpriteDrag>().OnBeginDragAction += (SpriteDrag drag) =>
        {

        };

        m_spoon.GetComponent<SpriteDrag>().OnEndDragAction += (SpriteDrag drag) =>
        {
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
        };

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight, 0.3f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_choose_candy_syrup, 0.5f);

        //开启调温器
        m_stove.OnSwitchClick();
    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnEnd()
    {
        m_boxGuide.SetActive(false);
    }

    public void OnMix(Collider2D col)
    {
        BaseObject bo = m_spoon.GetComponent<BaseObject>();
        // A flag of 0 means the spoon has just entered the pot: the first hover only swaps in the
        // spoon1 sprite, and mixing happens on the hovers after it. OutMix sets the flag back to
        // 0.
        if (bo.flag == 0)
        {
            bo.flag = 1;
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "Texture/2/spoon1", m_spoon));
        }
        else
        {
            MixMananger.Instance.DoMix(false);

            AudioManager.Instance.PlayMusic(SoundConifgs.Sound_liquid_mix);

            //搅拌进度
            float totalNumbers = MixMananger.Instance.m_mixNumbs * MixMananger.Instance.m_mixSpeed;
            // With the values ShowSpoon sets, the total is 2 × 400 = 800, so a mix count of 200
            // shows 25 percent.
            m_progress.GetComponent<Progress>().UpdateManualPercent(100 * MixMananger.Instance.mixCurrentCount / totalNumbers);
        }
    }

    public void OutMix(Collider2D col)
    {
        BaseObject bo = m_spoon.GetComponent<BaseObject>();
        if (bo.flag == 1)
        {
            bo.flag = 0;
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "Texture/2/spoon0", m_spoon));
     
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
        }
    }

    public void onSugarFlavorBegin(GameObject go)
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_loading_1);
    }

    public void onSugarFlavorSelected(GameObject go, Collider2D col)
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice());

        // Choosing a flavor stops the guide and locks the scroll view until this round's mix ends.
        m_boxGuide.SetActive(false);
        DOTween.Kill("BoxGuide");

        SugarScrollView.enabled = false;
        SugarScrollView.scrollEnable = false;

        m_flavorIndex = go.GetComponent<BaseObject>().tag;
        // The slot is written before m_addCount rises, so the first choice goes to slot 0 and the
        // third to slot 2.
        GameDatas.Instance.m_flavorsIndex[m_addCount] = m_flavorIndex;
        GameDatas.Instance.m_flavorIndex = m_flavorIndex;

        m_addCount++;

        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);

        //Bottle
        go.GetComponent<UGUIDrag>().BackPosition();

        SugarScrollView.GetComponent<UIEffect>().disAppear(true);
        go.SetActive(false);

        //sugar box
        PourIngredient sugarBoxPI = m_sugarBox.GetComponent<PourIngredient>();
        m_sugarBox.SetActive(true);
        // The box starts 1 unit above the pot, waits 0.3 s, drops onto it over 0.5 s and then
        // starts pouring.
        m_sugarBox.transform.position = m_pot.transform.position + new Vector3(0, 1f, 0);
        m_sugarBox.transform.DOMove(m_pot.transform.position, 0.5f).SetDelay(0.3f).OnComplete(() => 
        {
            sugarBoxPI.DoPourIngredient();
            
        });

        Container c = m_sugarBox.GetComponent<Container>();
        c.m_sortingLayerName = "Make";
        string sugarPath = "icecream/syrup/candy" + (m_flavorIndex + 1) + ".png";

        // Twenty pieces are made on the first round only. Later rounds reload their sprite for the
        // new flavor and put them back under the box's food root.
        if (m_sugars.Count == 0)
        {
            for (int i = 0; i < 20; i++)
            {
                GameObject sugar = c.AddFood(sugarPath, null, false, 0f);
                // Integer Random.Range excludes its upper bound, so each scale part runs from 0.25
                // to 0.45, and the z angle 2·(1..9) − 30 runs from −28 to −12 degrees.
                sugar.transform.localScale = new Vector3(Random.Range(5, 10) * 0.05f, Random.Range(5, 10) * 0.05f);
                sugar.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(1, 10) * 2 - 30));
                CircleCollider2D coll = sugar.AddComponent<CircleCollider2D>();
                // Each piece gets a circle collider sized from its sprite height and a
                // Rigidbody2D, so 2D physics moves the pieces.
                coll.radius = sugar.GetComponent<SpriteRenderer>().size.y * 0.3f;
                sugar.AddComponent<Rigidbody2D>();
                m_sugars.Add(sugar);
            }
        }
        else
        {
            foreach (var sugar in m_sugars)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, sugarPath, sugar));
                sugar.transform.SetParent(m_sugarBox.GetComponent<Container>().foodRoot.transform);
                sugar.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                sugar.transform.localPosition = Vector3.zero;
            }

            c.SetSortLayer("Make");
        }

        //倒入糖
        sugarBoxPI.onPouring = () =>
        {
            // These handlers are assigned rather than added, so each round replaces the previous
            // round's pour callbacks.
            c.SetSortLayer("MakeBack");
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_fall_down);
            // Children are moved from the last index down because each reparent takes one child
            // out of foodRoot; counting up would skip pieces.
            for (int i = c.foodRoot.transform.childCount - 1; i >= 0; i--)
            {
                Transform sugar = c.foodRoot.transform.GetChild(i);
                sugar.SetParent(m_pot.GetComponent<Container>().foodRoot.transform);
            }

            // The pot's sorting layer changes 0.6 s after the box's.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.6f);
            seq.AppendCallback(() =>
            {
                m_pot.GetComponent<Container>().SetSortLayer("MakeBack");
            });
        };

        sugarBoxPI.onPourFinish = () =>
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_great);
            OnFinishPourSugar();

            //show box
            go.SetActive(true);
        };
    }

    void ShowSpoon()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide);
        //show spoon
        m_spoon.SetActive(true);
        m_spoon.GetComponent<SpriteDrag>().enabled = true;
        m_spoon.GetComponent<UIEffect>().Restart();
        m_spoon.GetComponent<UIEffect>().show();

        // The mixer is reset and configured on every round. The start index is the chosen flavor,
        // and 2 × 400 sets the progress total used in OnMix.
        MixMananger.Instance.Reset();
        MixMananger.Instance.m_mixStartIndex = m_flavorIndex;
        MixMananger.Instance.m_mixNumbs = 2;
        MixMananger.Instance.m_mixSpeed = 400;
        MixMananger.Instance.m_mixRotateSpeed = -1;
        MixMananger.Instance.m_mixPath = "icecream/syrup/syrup";
        MixMananger.Instance.m_mixtureOrderLayer = "MakeBack";
        //糖浆
        m_progress.GetComponent<Progress>().onProgressSectionCallback = (section) =>
        {
            // At section 2 the pot's current pieces fade out over 2 s, and a syrup sprite for the
            // flavor is added with m_potMat; for example, flavor 0 adds syrup1.png.
            if (section == 2)
            {
                foreach (Transform t in m_pot.GetComponent<Container>().foodRoot.transform)
                {
                    t.GetComponent<SpriteRenderer>().DOFade(0, 2).OnComplete(()=> 
                    {
                    });
                }

                m_pot.GetComponent<Container>().AddFood("icecream/syrup/syrup" + (m_flavorIndex + 1) + ".png", m_potMat, true, 1f);
            }
        };

        // This handler is assigned each round, so only the latest one runs when mixing completes.
        MixMananger.Instance.onMixFinishEvent = () =>
        {
            Debug.Log("========mix finished =======");
            m_spoon.GetComponent<SpriteDrag>().enabled = false;
            AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "Texture/2/spoon0", m_spoon));

            m_spoon.GetComponent<UIEffect>().disAppear(true);

            Sequence s = DOTween.Sequence();
            s.AppendInterval(1);
            s.AppendCallback(() => {
                AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_liquid_mix);
                m_pot.GetComponent<UIEffect>().disAppear(true);
                m_progress.GetComponent<UIEffect>().disAppear(true);
            });

            // m_addCount was raised on selection, so the third flavor's mix hides the stove and
            // moves to the next step after one more second.
            if (m_addCount >= 3)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_nice);
                m_stove.GetComponent<UIEffect>().disAppear(true);

                s.AppendInterval(1);
                s.AppendCallback(() => 
                {
                    OnNextStep();
                });
            }
            else
            {
                s.AppendInterval(1.0f);
                s.AppendCallback(()=> {

                    //reset
                    Debug.Log("======================0");
                    // The sugars are moved back to the box before the pot's children are
                    // destroyed; otherwise they would be destroyed with the rest of the pot's
                    // contents. Destroy takes effect at the end of the frame, so destroying
                    // children while iterating the transform is allowed.
                    foreach (var sugar in m_sugars)
                    {
                        sugar.transform.SetParent(m_sugarBox.GetComponent<Container>().foodRoot.transform);
                        sugar.transform.localPosition = Vector3.zero;
                        //sort
                        sugar.GetComponent<SpriteRenderer>().sortingLayerName = "Make";
                    }

                    foreach (Transform t in m_pot.GetComponent<Container>().foodRoot.transform)
                    {
                        GameObject.Destroy(t.gameObject);
                    }
                    SugarScrollView.gameObject.SetActive(true);
                    m_pot.GetComponent<UIEffect>().Restart();
                    SugarScrollView.GetComponent<UIEffect>().Restart();
                    m_pot.GetComponent<UIEffect>().show();
                    SugarScrollView.GetComponent<UIEffect>().show();
                    Debug.Log("======================1");
                });
            }
        };
    }

    void OnFinishPourSugar()
    {
        // Runs after each pour finishes; the progress bar is reset and shown before the spoon and
        // mixer are set up.
        m_progress.SetActive(true);
        m_progress.GetComponent<Progress>().Reset();
        m_progress.GetComponent<UIEffect>().show();
        ShowSpoon();
    }
}
