/*
 * Lets the player pick a yogurt cup from a scrolling list and slides a large preview of it onto
 * the stage. Start hooks the scroll view's click event, and OnStart/OnEnd add and remove the
 * game-UI click handler, so OnGameUIClick only runs while the layer is active. A cup click stores
 * the picked cup's tag in GameDatas and replaces the preview. The canTouch flag stays false until
 * the new preview has finished sliding in, so taps cannot overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 选择杯子
/// </summary>
namespace YogurtPage
{
    public class ChooseCupLayer:BaseLayer
    {
        public GameObject m_ok;
        public CupScrollView m_scrollview;

        /// <summary>
        /// The preview cup currently on stage. It is null until the first pick.
        /// </summary>
        private GameObject m_cup;

        /// <summary>
        /// Scroll-list index of the last picked cup. Picking it again does nothing.
        /// </summary>
        private int m_cupIndex = -1;

        private bool canTouch = true;
        // Use this for initialization
        protected override void Start ()
        {
            base.Start();
            m_scrollview.onCupClick += OnCupClick;
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_yogurt_swirl_favorite_desserts, 0.5f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_pile_yogurt_icecream, 3f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_see_all_cups, 5f);
        }
	
	    // Update is called once per frame
	    void Update ()
        {
		
	    }

        protected override void OnStart()
        {
            m_scrollview.gameObject.SetActive(true);
            m_scrollview.GetComponent<UIEffect>().show();

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight);

            m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
        }

        protected override void OnEnd()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;

            m_scrollview.gameObject.SetActive(false);
        }

        /// <summary>
        /// 杯子选中，在下横杯子上停住
        /// </summary>
        /// <param name="go"></param>
        public void OnCupClick(GameObject go,int index)
        {
            // The same-cup check runs before canTouch is cleared, so a repeat tap never locks
            // input.
            if (m_cupIndex==index)
            {
                return;
            }
            if (!canTouch)
            {
                return;
            }
            canTouch = false;
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.GreateChoice(), 0.5f);
            RewardManager reward = gameObject.GetComponent<RewardManager>();
            if (reward!=null)
            {
                // When the reward manager takes the request, no cup slides in, so taps are let in
                // again.
                bool b = reward.Requeset(go.gameObject,go.GetComponent<BaseObject>().tag);
                if (b)
                {
                    canTouch = true;
                    return;
                }
            }
            
            // The tick mark is reparented onto the tapped list cup, so it moves with that cup in
            // the scroll view.
            m_ok.SetActive(true);
            m_ok.GetComponent<ScaleEffect>().show();
            m_ok.transform.SetParent(go.transform);
            m_ok.transform.localPosition = Vector3.zero;

            // GameDatas keeps the cup's BaseObject tag while m_cupIndex keeps the list index;
            // later layers read the tag.
            int cupTag = go.GetComponent<BaseObject>().tag;
            Debug.Log("====choose===="+cupTag);
            GameDatas.Instance.m_cupIndex = cupTag;

            m_cupIndex = index;

            if (m_cup)
            {
                // The old cup is copied into a local because m_cup is reassigned just below. The
                // lambda still destroys the cup that slid out.
                GameObject oldCup = m_cup;
                m_cup.transform.DOMoveX(m_cup.transform.position.x + 15, 0.5f).OnComplete(()=>
                {
                    Destroy(oldCup);
                });
            }

            m_cup = GameObject.Instantiate(Resources.Load("Prefab/YogurtCup") as GameObject);
            // Path and front suffix must be set before UpdateCup, which builds file names from
            // them. For example, index 2 loads "yogurt/cup/3_h.png".
            m_cup.GetComponent<UICup>().m_cupPath = "yogurt/cup/";
            m_cup.GetComponent<UICup>().m_cupFrontSuf = "_h";
            m_cup.GetComponent<UICup>().UpdateCup(index);
            m_cup.transform.SetParent(transform,false);
            // The cup starts 15 units to the right and tweens to x = 0 over 0.5 s. Taps are
            // allowed again only when that tween completes.
            m_cup.transform.position = new Vector3(15, -1.5f, 0);
            m_cup.transform.DOMoveX(m_cup.transform.position.x - 15, 0.5f).OnComplete(()=>
            {
                canTouch = true;
            });

            m_gameUI.ShowButton("Btn_Next", true);
        }

        private void OnGameUIClick(GameObject go)
        {
            string name = go.name;
            if (name == "Btn_Next")
            {
                m_scrollview.gameObject.SetActive(false);

                OnNextStep(1f);
            }

        }
    }
}
