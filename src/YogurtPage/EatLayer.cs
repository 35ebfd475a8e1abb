/*
 * Runs the eating step: the player drags a spoon onto the dessert, and each drop plays a
 * scoop-and-eat animation. Each drop also erases a patch of the food texture. A drop only counts
 * while the spoon's collision tool reports it hovering over the drink's colliders. m_eatCount
 * tracks bites toward m_eatTotalNum. When the total is reached, Next and Eat Again appear. OnStart
 * resets the count, canvas, guide and spoon; OnEnd hides the food and unhooks the UI handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 吃冰激凌
/// </summary>
namespace YogurtPage
{
    public class EatLayer:BaseLayer
    {
        public Drink m_drink;

        public RenderTexturePainter m_foodRender;
        public GameObject m_spoon;
        public GameObject m_spoonIn;
        public GameObject m_recipy;

        /// <summary>
        /// Hint object telling the player to tap or eat. It slides away on the first bite.
        /// </summary>
        public GameObject m_tapEat;

        /// <summary>
        /// The inspector value is overwritten in Start from GameDatas.
        /// </summary>
        public int m_eatTotalNum = 7;
        private int m_eatCount;
        /// <summary>
        /// Keeps the drag guide to one showing per OnStart.
        /// </summary>
        private bool m_guided;
        /// <summary>
        /// Set and cleared by the spoon's hover callbacks. OnDragActionEnd ignores drops made while
        /// this is false.
        /// </summary>
        private bool m_bHover;
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        
            m_spoon.GetComponent<SpriteDrag>().OnEndDragAction += OnDragActionEnd;
            m_spoon.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragActionBegin;
            m_spoon.GetComponent<CollisionSpriteTool>().m_onHoverCollisions+=(Collider2D col)=>
            {
                m_bHover = true;
                Debug.Log("========================m_bHover======="+ m_bHover);
            };
            m_spoon.GetComponent<CollisionSpriteTool>().m_onHoverOutCollisions += (Collider2D col) =>
            {
                m_bHover = false;
                Debug.Log("========================m_bHover=======" + m_bHover);
            };
            // Each time the spoon's show effect ends, dragging is re-enabled and the bite count
            // restarts from zero. That is how Eat Again starts a new round.
            m_spoon.GetComponent<UIEffect>().OnShowEnd += () => 
            {
                m_spoon.GetComponent<SpriteDrag>().enabled = true;
                m_eatCount = 0;
                if (!m_guided)
                {
                    m_guided = true;
                    GuideManager.Instance.ShowGuideMove(m_spoon.transform.position, m_drink.transform.position, true, 0f);
                }
            };

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_cant_wait_try, 0.5f);
            // Two bites per scoop plus one. With m_count = 3 this gives 7, matching the offsets
            // computed in OnDragActionEnd.
            m_eatTotalNum = GameDatas.Instance.m_count * 2 + 1;


        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void OnStart()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;

            m_eatCount = 0;
            m_guided = false;
            m_spoon.GetComponent<UIEffect>().show();

            m_foodRender.gameObject.SetActive(true);
            m_foodRender.enabled = true;

            m_tapEat.SetActive(true);
            m_tapEat.GetComponent<UIEffect>().delayShow(0.5f);

            m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
            if (m_spoon)
            {
                if (m_spoon.GetComponent<SpriteRenderer>().sprite == null)
                {
                    m_spoon.GetComponent<UIEffect>().show();
                    // The spoon image is loaded only while its sprite is still empty, so an
                    // already-set spoon is kept.
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "decoration/spoon/" + 1 + ".png", m_spoon, null));
                }
                m_spoon.SetActive(true);
                m_spoon.GetComponent<SpriteDrag>().enabled = true;
                if (m_foodRender.GetComponent<PolygonCollider2D>())
                {
                    // The old polygon collider is dropped and a new one added, so the food's
                    // collider is built again for this round.
                    DestroyObject(m_foodRender.gameObject.GetComponent<PolygonCollider2D>());
                    m_foodRender.gameObject.AddComponent<PolygonCollider2D>();
                }
                // Hover detection is pointed at the drink's colliders, so m_bHover means the spoon
                // is over the dessert.
                m_spoon.GetComponent<CollisionSpriteTool>().collidersContainer = m_drink.transform;
                m_spoon.GetComponent<CollisionSpriteTool>().updateContainer();
            }
        
        
            // Restores the unpainted food texture so earlier bites from a previous visit are gone.
            m_foodRender.ResetCanvas();
        }

        protected override void OnEnd()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
            m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;

            m_foodRender.gameObject.SetActive(false);
            m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");

            // Puts the hint back to its starting state for the next visit.
            m_tapEat.GetComponent<UIEffect>().Restart();
        }

        private void OnGameUIClick(GameObject go)
        {
            string name = go.name;
            if (name == "Btn_Next")
            {
                // Touch callbacks are cleared before leaving, so nothing fires while the recipe is
                // shown and the scene changes.
                TouchManager.Instance.onFirstTouchBegan = null;
                TouchManager.Instance.onFirstTouchEnded = null;

                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);

                m_recipy.SetActive(true);
                m_recipy.GetComponent<UIEffect>().show();
                m_recipy.GetComponent<RecipeLayer>().onRecipyDisappear = () =>
                {
                    // The completion count is saved only when the recipe closes, just before
                    // returning to the chooser scene.
                    UnlockManager.instance.SaveLvCompleteCount();
                    MySceneManager.Instance.ReplaceScene("ChooseScene");
                };
                
            }
            else if (name == "Btn_Back")
            {
                // Hides this layer's buttons and shows the previous layer's Next and Reset before
                // going back.
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Reset", true);
                GuideManager.Instance.RemoveAllGuides();
                GoBack();

            }
            else if (name == "Btn_EatAgain")
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button);
                m_gameUI.ShowButton("Btn_EatAgain", false);

                // Drag stays off until the spoon's show effect ends; its OnShowEnd handler then
                // zeroes m_eatCount and re-enables dragging.
                m_foodRender.ResetCanvas();
                m_spoon.GetComponent<SpriteDrag>().enabled = false;
                m_spoon.GetComponent<UIEffect>().show();
                m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
                m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");
            }
        }

        private void OnDragActionBegin(SpriteDrag go)
        {
            m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Tool");
        }

        void OnDragActionEnd(SpriteDrag go)
        {
            if (!m_bHover)
            {
                return;
            }
            // The first counted bite slides the hint 9 units left, then hides it.
            if (m_eatCount== 0)
            {
                if (m_tapEat.activeSelf)
                {
                    m_tapEat.transform.DOLocalMoveX(-9f, 1).OnComplete(()=>
                    {
                        m_tapEat.SetActive(false);
                    });
                }
            }
            // Dragging is off for the whole animation, so another drop cannot start a second
            // sequence.
            m_spoon.GetComponent<SpriteDrag>().enabled = false;
            
            Sequence sq = DOTween.Sequence();
            Vector3 offset;
            
            int num = GameDatas.Instance.m_count+1;
            // Bites go down the dessert in 0.5 steps. With m_count = 3 (num 4), the offsets trace
            // as follows. Bite 0 is (0, 1.5). Bites 1 and 2 are (±0.5, 1.0), bites 3 and 4 are
            // (±0.5, 0.5), and bites 5 and 6 are (±0.5, 0). Odd counts take the right side and
            // even counts the left, because (m_eatCount+1)/2 is integer division.
            if (m_eatCount == 0)
            {
                offset = new Vector3(0, -0.5f + 0.5f * num);
            }
            else
            {
                offset = new Vector3(0.5f - 1 * ((m_eatCount - 1) % 2), -0.5f + 0.5f * (num-(m_eatCount+1)/2));
            }

            // The spoon is placed 0.8 to the right of the point the scoop erases, which uses only
            // the 1.3 vertical lift.
            Vector3 pos = m_drink.transform.position + offset + new Vector3(0.8f, 1.3f, 0f);
            Debug.Log("========================pos=======" + pos);
            m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");
            sq.Append(m_spoon.transform.DOMove(pos, 0.3f));//舀起
            sq.Append(m_spoon.transform.DORotate(new Vector3(0, 0, -20), 0.3f));
            sq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_spoon_icecream);
                Camera camera = Camera.main;
                Vector3 screenPos = camera.WorldToScreenPoint(m_drink.transform.position + offset + new Vector3(0,1.3f,0));
                // The brush scale is divided by the food's x scale, so the erased patch keeps the
                // same world size when the food is scaled.
                m_foodRender.GetComponent<RenderTexturePainter>().ClickDraw(screenPos, null, null, 1f / m_foodRender.transform.localScale.x);
                m_spoonIn.GetComponent<SpriteRenderer>().enabled = true;
                m_spoonIn.transform.localPosition = -offset;
                m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Tool");

                if (m_eatCount == 0)
                {
                    GuideManager.Instance.RemoveAllGuides();
                }
            });
            // The spoon holds with food shown, rotates back, carries it to a fixed world point,
            // then pauses again before the eat callback.
            sq.AppendInterval(0.5f);
            sq.Append(m_spoon.transform.DORotate(new Vector3(0, 0, 0), 0.3f));
            sq.Append(m_spoon.transform.DOMove(new Vector3(0.5f, -1.2f, 0), 0.5f));
            sq.AppendInterval(0.5f);

            sq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Eat_cream);
                m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
                GameObject eatParticle;

                // A single particle object named "eat_particle" is created on the first bite and
                // reused by later ones.
                Transform particle = this.transform.Find("eat_particle");
                if (particle != null)
                {
                    eatParticle = particle.gameObject;
                }
                else
                {
                    eatParticle = Instantiate(Resources.Load("Prefab/Bit") as GameObject);
                    eatParticle.name = "eat_particle";
                    eatParticle.transform.SetParent(this.transform, false);
                }

                eatParticle.transform.position = m_spoon.transform.Find("Triggle").position;
                eatParticle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";

                eatParticle.GetComponent<Particle2DSystem>().Play();

                m_eatCount++;

                // Once the total is reached the spoon stays where it is and dragging stays off.
                // Only Eat Again or Next continue from there.
                if (m_eatCount >= m_eatTotalNum)
                {
                    m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
                    m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", true);
                }
                else
                {
                    m_spoon.transform.DOLocalMove(new Vector3(1.26f, 1.38f, 0), 0.5f).OnComplete(() =>
                    {
                        m_spoon.GetComponent<SortLayerManager>().SetSortLayer("Default");
                        m_spoon.GetComponent<SpriteDrag>().enabled = true;
                    });
                }

                m_spoonIn.GetComponent<SpriteRenderer>().enabled = false;
            });
        }
    }
}
