/*
 * Shows ten cream machines, one per scroll page, and lets the chosen flavor's cream be poured into
 * the cup. A machine starts enabled only when its index is in GameDatas' m_juiceUnlock list. After
 * 1 s the view scrolls to the chosen flavor's page. After 1.5 s that flavor's machine is enabled
 * and paging is locked. When pouring ends, the flavor joins the unlock list, the stored
 * previous-scene object is shown again and "MakeCreamScene" is unloaded.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YogurtPage;


namespace YogurtPage
{
    public class PourCreamLayer : BaseLayer
    {
        public GameObject m_scrollView;
        public GameObject m_cup;
        private int m_flavorIndex;
        private List<GameObject> m_machines;
        public float m_machineScale = 100;
        protected override void Start()
        {
            base.Start();
            m_machines = new List<GameObject>();
            GameObject content = m_scrollView.GetComponent<PageView>().content.gameObject;
            m_flavorIndex = GameDatas.Instance.m_flavorIndex;
            
            int CreamCount = 10;
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0, 1);

            int juicUnlockCount = GameDatas.Instance.m_juiceUnlock.Count;
            
            for (int i = 0; i < CreamCount; i++)
            {
                // Expects content children named "Page1" to "Page10"; machine i goes into page i +
                // 1.
                Transform tf = content.transform.Find("Page" + (i + 1));

                GameObject machine = GameObject.Instantiate(Resources.Load("Prefab/CreamMachine") as GameObject);

                machine.transform.SetParent(tf, false);
                machine.name = "Machine";
                machine.transform.localPosition = new Vector3(0, 0, 0);
                machine.transform.localScale = new Vector3(m_machineScale, m_machineScale, m_machineScale);

                var juiceMachine = machine.GetComponent<CreamMachine>();
                juiceMachine.m_pathPre = "cream_machine/machine/";
                juiceMachine.UpdateFlavor(i);

                //解锁
                bool enable = false;
                // Linear scan of the unlock list; repeated entries only match the same index
                // again, so they never change the result.
                for (int k = juicUnlockCount - 1; k >= 0; k--)
                {
                    if (GameDatas.Instance.m_juiceUnlock[k] == i)
                    {
                        enable = true;
                        break;
                    }
                }


                juiceMachine.SetMachineEnable(enable);
                // juiceMachine is declared inside the loop, so each pass gets its own variable and
                // the delayed callback enables this machine rather than the last one built.
                if (m_flavorIndex == i)
                {
                   

                    var seq = DOTween.Sequence();
                    seq.AppendCallback(() =>
                    {
                        juiceMachine.SetMachineEnable(true);
                        m_scrollView.GetComponent<PageView>().horizontal = false;
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_open_lid, 0, 1);
                        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_pour_slushy_machine, 0.3f, 1);
                      



                    });
                    // Prepending the interval delays the callback by 1.5 s, after the page scroll
                    // set up below, which fires at 1 s.
                    seq.PrependInterval(1.5f);
                }
                m_machines.Add(machine);
            }

            // Flavor indices are zero-based while file names start at 1, so flavor 2 loads
            // "cream3_3.png".
            GameObject fillCream = m_cup.GetComponent<Container>().AddFood("yogurt/cream/cream" + (m_flavorIndex + 1) + "_3.png");
            fillCream.transform.localScale = Vector3.one * 0.9f;

            //前挡板
            m_cup.GetComponent<Container>().AddFront("yogurt/cream/vessel_before.png", "front", new Vector3(0, -0.2f, 0));
            // Pouring is configured only when something dragged triggers the cup, so the pour
            // callbacks are set anew on each trigger.
            m_cup.GetComponent<CollisionSpriteTool>().DragActionTriggerEvent = OnDragActionTriggerEvent;

            //set page flavor
            var seq1 = DOTween.Sequence();
            seq1.AppendCallback(() =>
            {
                m_scrollView.GetComponent<PageView>().GotoPage(m_flavorIndex, true);
            });

            // As above, the prepended 1 s interval runs the scroll callback after that delay.
            seq1.PrependInterval(1);
        }


        protected void Update()
        {

        }

        protected override void OnStart()
        {
            m_scrollView.gameObject.SetActive(true);
        }

        protected override void OnEnd()
        {
            m_scrollView.gameObject.SetActive(false);
        }


        private void OnDragActionTriggerEvent(SpriteDrag drag, CollisionSpriteTool tool)
        {
           PourIngredient pourCream= drag.GetComponent<PourIngredient>();

            pourCream.onPouring = () =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_pour_cereal, 0, 1);

                m_cup.GetComponent<Container>().PourFood(true, 2.5f);
            };

            pourCream.onPourFinish = () =>
            {
                AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pour_cereal);

                // Adds the flavor on every finished pour, so repeated pours leave duplicate
                // entries, which the scan in Start tolerates.
                GameDatas.Instance.m_juiceUnlock.Add(m_flavorIndex);
                GameDatas.Instance.m_preSceneObj.SetActive(true);
                MySceneManager.Instance.UnloadScene("MakeCreamScene");
      
            };

            pourCream.DoPourIngredient();
        }

    }
}
