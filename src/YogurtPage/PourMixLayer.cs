/*
 * Fills a bowl with the chosen flavor's syrup, then runs a freezer to turn it into cream. At start
 * the cover slides up 10 units and the switch is disabled. Dropping the bowl on its target pours
 * the syrup. When the pour finishes, the cover slides back down and a touch guide appears on the
 * switch, which is now enabled. Pressing the switch plays a 4 s run that swaps the m_syrup sprite
 * to the cream image and ends with OnNextStep(1).
 */
using DG.Tweening;
using UnityEngine;

namespace YogurtPage
{
    public class PourMixLayer : BaseLayer
    {

        public GameObject m_machine;
        public GameObject m_bowl;

        public GameObject m_switch;
        public GameObject m_syrup;
        public GameObject m_cover;
        public Material m_bowlMat;

        private int m_flavorIndex;
        protected override void Start()
        {
            base.Start();

            m_flavorIndex = GameDatas.Instance.m_flavorIndex;

            GameObject fillSyrup = m_bowl.GetComponent<Container>().AddFood("yogurt/syrup/syrup" + (m_flavorIndex + 1) + ".png", m_bowlMat);
            fillSyrup.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
            m_bowl.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent += OnDragActionTrigger;




            // Keeps the switch inert until onPourFinish enables it, so the freezer cannot run
            // before the syrup is poured.
            m_switch.GetComponent<SpriteTouch>().enabled = false;
            m_switch.GetComponent<SpriteTouch>().onDownCallback = (go) =>
            {
                GuideManager.Instance.RemoveAllGuides();
                // Disabled again on press so a second tap cannot restart the sequence.
                m_switch.GetComponent<SpriteTouch>().enabled = false;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "Texture/boot2", m_switch));
                var seq = DOTween.Sequence();



                AudioManager.Instance.PlayMusic(SoundConifgs.Sound_freezer_running,1);

                // Timeline: at 2 s the syrup sprite becomes the cream image; at 4 s the sound
                // stops, the switch texture returns to "boot0" and the step ends.
                seq.AppendInterval(2f);
                seq.AppendCallback(() =>
                {
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "yogurt/cream/cream" + (m_flavorIndex + 1) + "_3.png", m_syrup));
                });
                seq.AppendInterval(2f);

                seq.AppendCallback(()=> {
                    AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_freezer_running);

                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, "Texture/boot0", m_switch));
                    OnNextStep(1);
                });

            };
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0, 1);
            // Raises the cover after a 0.5 s delay; onPourFinish lowers it by the same 10 units.
            m_cover.transform.DOLocalMoveY(m_cover.transform.localPosition.y + 10, 0.5f).SetDelay(0.5f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_close_door, 0.5f, 1);
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnDragActionTrigger(SpriteDrag dragSprite, CollisionSpriteTool tool)
        {
           PourIngredient pourIngre= dragSprite.GetComponent<PourIngredient>();

            pourIngre.onPouring = () =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pouring_sauce, 0, 1);
                m_bowl.GetComponent<Container>().PourFood(true, 2.5f);
                // The syrup sprite is loaded by full file name from StreamingAssets, using flavor
                // index plus one, and is then faded to full alpha over 1 s.
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "yogurt/syrup/syrup" + (m_flavorIndex + 1) + ".png", m_syrup));
               
                m_syrup.GetComponent<SpriteRenderer>().DOFade(1.0f, 1f);
            };

            pourIngre.onPourFinish = () =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_sweet, 0, 1);

                m_cover.transform.DOLocalMoveY(m_cover.transform.localPosition.y - 10, 0.5f).OnComplete(()=> {
                    // The guide and the switch wait until the cover tween has completed.
                    GuideManager.Instance.ShowGuideTouch(m_switch.transform.position);
                    m_switch.GetComponent<SpriteTouch>().enabled = true;
                });

              
            };
            pourIngre.DoPourIngredient();
        }
    }
}
