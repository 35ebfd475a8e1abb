/*
 * Runs the eating step. Each touch plays a bite sound, erases part of the food texture through the
 * painter, replays one reused particle object and counts the bite. The transparent share of the
 * capture area is measured on every sixth bite, or when TouchManager reports a gap over 0.8. At 40
 * percent or less, the Next and EatAgain buttons appear. Next shows the recipe and, once it
 * disappears, saves completion and replaces the scene with "ChooseScene". Back returns to the
 * previous layer, and EatAgain restores the canvas.
 */
using UnityEngine;
using DG.Tweening;


namespace IcecreamPage
{
    public class EatLayer : BaseLayer
    {
        public RenderTexturePainter m_foodRender;
        public GameObject m_recipy;
        public GameObject m_tapEat;
        public ScreenCaptureRect m_capture;
        /// <summary>
        /// Bites since the last measurement. It is set to 0 on start and after each measurement.
        /// </summary>
        int m_eatCount = 0;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_cant_wait_try, 0.5f);
        }

        // Update is called once per frame
        void Update()
        {

        }






        protected override void OnStart()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
            TouchManager.Instance.onFirstTouchBegan += OnFirtTouchBegin;
            m_eatCount = 0;
            m_foodRender.enabled = true;
            m_tapEat.SetActive(true);
            m_tapEat.GetComponent<UIEffect>().delayShow (0.5f);
            // The painter canvas is reset on each start, so returning from the decorate step shows
            // the whole food again.
            m_foodRender.ResetCanvas();
        }

        protected override void OnEnd()
        {
            m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
            TouchManager.Instance.onFirstTouchBegan -= OnFirtTouchBegin;
            m_tapEat.GetComponent<UIEffect>().Restart ();
        }

        static System.Action lp;

        void OnFirtTouchBegin(TouchEventArgs args)
        {
            Vector3 pos = args.touchedPos;
			Debug.Log ("======DoEat====");
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Eat_cream);
			// On the first bite after a measurement, the tap hint slides to x -9 over 1 s and is
			// deactivated. The transparency measure is also called once, with its result
			// discarded.
			if (m_eatCount == 0)
            {
                if(m_tapEat.activeSelf)
                    m_tapEat.transform.DOLocalMoveX(-9, 1).OnComplete(delegate ()
                    {
                        m_tapEat.SetActive(false);
                    });
                m_capture.CaculateTransparentPercent(this.gameObject.name);
            }


            // The painter receives both the world position and its screen-space conversion.
            m_foodRender.ClickDraw(pos, null, null, 1, null, null);
            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
            m_foodRender.ClickDraw(screenPos, null, null, 1, null, null);

            GameObject particle;
            // The particle is found by its name under this layer. It is created from "Prefab/Bit"
            // on the first bite and reused after that.
            Transform tr = transform.Find("eat_particle");
            if (tr != null)
            {
                particle = tr.gameObject;
            }
            else
            {
                particle = Instantiate(Resources.Load("Prefab/Bit") as GameObject);
                particle.name = "eat_particle";
                particle.transform.SetParent(transform, false);
            }

            particle.transform.position = pos;
            particle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
            particle.GetComponent<Particle2DSystem>().Play();

            m_eatCount += 1;

            // Five quick bites trigger no check; the sixth does. The measure returns a fraction,
            // so 0.35 becomes 35 and unlocks the buttons.
            if (TouchManager.Instance.TouchTimeDelt > 0.8f || (m_eatCount % 6 == 0))
            {

                m_eatCount = 0;

                float percent = m_capture.CaculateTransparentPercent(this.gameObject.name) * 100;
                Debug.Log("========percent=====" + percent);

                if (percent <= 40)
                {
                    m_eatCount = 0;

                    m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
                    m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", true);

                }
            }
        }

        void OnGameUIClick(GameObject go)
        {
            string bName = go.name;
            if (bName == "Btn_Next")
            {
                // Assigning null clears every began and ended touch handler on TouchManager, not
                // only this layer's.
                TouchManager.Instance.onFirstTouchBegan = null;
                TouchManager.Instance.onFirstTouchEnded = null;
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);

                m_recipy.SetActive(true);
                m_recipy.GetComponent<UIEffect>().show();

                // The scene change waits for the recipe's disappear callback.
                m_recipy.GetComponent<RecipeLayer>().onRecipyDisappear = () => {

                    UnlockManager.instance.SaveLvCompleteCount();
                    MySceneManager.Instance.ReplaceScene("ChooseScene");
                };
            }
            else if (bName == "Btn_Back")
            {
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_EatAgain", false);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Back", false);
                // Back restores the decorate step's Next and Reset buttons before GoBack.
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
                m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Reset", true);
                GoBack();
            }
            else if (bName == "Btn_EatAgain")
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button);
                m_gameUI.ShowButton("Btn_EatAgain", false);
                // Only the canvas is restored; m_eatCount keeps its value.
                m_foodRender.ResetCanvas();
            }
        }
    }
}
