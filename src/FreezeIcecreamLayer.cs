/*
 * Runs the freezing step of making ice cream. Start fills the box with the chosen flavor and wires
 * callbacks for the freezer door, its freeze states and the show and disappear effects. Freezing
 * swaps the box to the frozen image and starts the progress bar. FreezeOk gives the player a short
 * window to press the switch. FreezeStop records the flavor as unlocked and unloads the scene.
 * FreezeBad hides everything, and the freezer's disappear callback then rebuilds box and freezer
 * for a retry. Every callback reads the flavor index captured in Start to build its image paths.
 */
using UnityEngine;
using DG.Tweening;

public class FreezeIcecreamLayer : BaseLayer {
    public GameObject m_freezer;
    public GameObject m_box;
    public GameObject m_progress;
    /// <summary>
    /// Zero-based flavor index copied from GameDatas in Start. Paths add one to it, so index 0
    /// loads "icecream/box/1.png" and "icecream/box/freezed/1.png".
    /// </summary>
    int m_flavorIndex;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        m_flavorIndex = GameDatas.Instance.m_flavorIndex;
        // The box is built as layers: the unfrozen flavor image, a front overlay loaded from
        // Resources, then the sprinkle decoration.
        m_box.GetComponent<Container>().AddFood("icecream/box/" + (m_flavorIndex + 1) + ".png", null, false, 0, new Vector3(0, -0.12f, 0));
        m_box.GetComponent<Container>().AddFront(Resources.Load("Texture/7/box_up") as Texture2D, "front", new Vector3(0, -0.8f, 0));
        m_box.GetComponent<Container>().AddFood("icecream/dec/sprinkle2.png", null, true, 2);

        Freezer freezer = m_freezer.GetComponent<Freezer>();
        freezer.OpenDoor(true);
        // Closing the door is what moves the player on: it replaces any guide with a touch hint on
        // the switch and enables the switch. Opening needs no action here.
        freezer.onDoorState  = (open) =>
        {
            if (open)
            {

            }
            else
            {
                GuideManager.Instance.RemoveAllGuides();
                GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position);
                freezer.SetSwitchEnable(true);

            }
        };

        // Once the freezer's show effect ends, a touch hint appears 2 units above the freezer.
        m_freezer.GetComponent<UIEffect>().OnShowEnd += delegate ()
        {
            GuideManager.Instance.ShowGuideTouch(m_freezer.transform.position + new Vector3(0, 2f, 0));
        };

        // Retry path, reached after FreezeBad hides the freezer. It clears the box and re-adds the
        // unfrozen flavor and sprinkle, resets the freezer with its door open and usable, then
        // shows freezer and box again.
        m_freezer.GetComponent<UIEffect>().OnDisAppearEnd += delegate ()
        {
            m_box.GetComponent<Container>().ResetFood();

            m_box.GetComponent<Container>().AddFood("icecream/box/" + (m_flavorIndex + 1) + ".png", null, false, 0, new Vector3(0, -0.12f, 0));
            m_box.GetComponent<Container>().AddFood("icecream/dec/sprinkle2.png", null, false, 3);

            m_freezer.GetComponent<Freezer>().Reset();
            m_freezer.GetComponent<Freezer>().OpenDoor(true);
            m_freezer.GetComponent<Freezer>().SetDoorEnable(true);

            m_freezer.GetComponent<UIEffect>().show();
            m_box.GetComponent<UIEffect>().show();
        };

        // The bar starts from a reset state with type BadTime. It is reset again each time its
        // disappear effect ends, so a retry starts the bar from zero.
        m_progress.SetActive(true);
        m_progress.GetComponent<Progress>().Reset();
        m_progress.GetComponent<Progress>().m_type = Progress.ProgressType.BadTime;
        m_progress.GetComponent<UIEffect>().OnDisAppearEnd += delegate()
        {
            m_progress.GetComponent<Progress>().Reset();
        };
        freezer.onFreezeState = (state) =>
        {
            if (state == Freezer.FreezeState.Freezing)
            {
                GuideManager.Instance.RemoveAllGuides();

                m_progress.GetComponent<UIEffect>().show ();
                Progress progress = m_progress.GetComponent<Progress>();
                // Freezing drives the bar to 70 percent over the freezer's freeze duration.
                progress.UpdatePercent(70, freezer.m_freezeDuration);

                m_box.GetComponent<Container>().PourFood(true, 5);
                m_box.GetComponent<Container>().AddFood("icecream/box/freezed/" + (m_flavorIndex + 1) + ".png", null, true, 4, new Vector3(0, -0.12f, 0));
                m_box.GetComponent<Container>().AddFood("icecream/dec/sprinkle2.png", null, true, 2);
            }
            else if (state == Freezer.FreezeState.FreezeOk)
            {
                Progress progress = m_progress.GetComponent<Progress>();
                // The remaining 70 to 100 span covers the bad and OK windows together, so the bar
                // fills exactly when the freezer would go bad.
                progress.UpdatePercent(100, freezer.m_freezeBadDuration + freezer.m_freezeOKDuration);

                // DoFreezeBad is started at once. The player has to press the switch before the
                // bad timer ends.
                freezer.DoFreezeBad();
                GuideManager.Instance.RemoveAllGuides();
                GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position);
                freezer.SetSwitchEnable(true);

                // After m_freezeOKDuration the hint is removed and the switch disabled, so the
                // switch is only pressable during the OK window.
                Sequence seq = DOTween.Sequence();
                seq.PrependInterval(freezer.m_freezeOKDuration);
                seq.AppendCallback(delegate () {
                    GuideManager.Instance.RemoveAllGuides();
                    freezer.SetSwitchEnable(false);
                });
            }
            else if (state == Freezer.FreezeState.FreezeStop)
            {
                Debug.Log("=============FreezeStop======");
                GuideManager.Instance.RemoveAllGuides();
                AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done);
                Progress progress = m_progress.GetComponent<Progress>();
                // The bar and the freezer are stopped before the exit animation so the bar holds
                // the value it reached.
                progress.StopUpdate();
                freezer.StopFreeze();
                // Exit timeline: wait 0.5 s, hide the bar and open the door, wait 1 s, then move
                // the box to (0, -3.2) and scale it to 1 over 0.5 s. After that the unlock is
                // recorded and the scene is unloaded, about 2 s in all.
                Sequence seq = DOTween.Sequence();
                seq.PrependInterval(0.5f);
                seq.AppendCallback(delegate ()
                {
                    m_progress.GetComponent<UIEffect>().disAppear(true);
                    m_freezer.GetComponent<Freezer>().OpenDoor(true, true);
                });
                seq.AppendInterval(1);
                seq.Append(m_box.transform.DOLocalMove(new Vector3(0, -3.2f, 0), 0.5f));
                seq.Join(m_box.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f));
                seq.AppendCallback(delegate ()
                {
                    m_progress.GetComponent<UIEffect>().disAppear(true);
                    GameDatas.Instance.m_icecreamUnlock.Add(m_flavorIndex);
                    // The object saved as the previous scene is reactivated before
                    // "MakeIcecreamScene" is unloaded, so control returns to it.
                    GameDatas.Instance.m_preSceneObj.SetActive(true);
                    MySceneManager.Instance.UnloadScene("MakeIcecreamScene");
                });
            }
            else if (state == Freezer.FreezeState.FreezeBad)
            {
                // Hiding these three starts the retry: the freezer's disappear callback rebuilds
                // the scene and the bar's callback resets it.
                m_freezer.GetComponent<UIEffect>().disAppear(true);
                m_box.GetComponent<UIEffect>().disAppear(true);
                m_progress.GetComponent<UIEffect>().disAppear(true);
            }
        };
    }

    // Update is called once per frame
    void Update () {
	
	}
}
