/*
 * Runs the freezing step: the tray shows the chosen flavor, the freezer opens, and a guide hand
 * points at the freezer, then at its switch once the door closes. Freezer state callbacks drive a
 * progress bar and a crossfade to the frozen cream sprite. Stopping in time opens the door and
 * moves the tray out before the next step. Reaching FreezeBad hides everything; when the freezer
 * finishes hiding, the cream, tray and freezer are restored for another try.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FreezeCupcakeLayer : BaseLayer
{
	public GameObject m_freezer;
	public Tray m_tray;
	public GameObject m_cream;
	public GameObject m_cream2;
	public GameObject m_progress;
	private int m_flavorIndex = 0;
	private int m_modelIndex = 0;
	// Use this for initialization
	protected override void Start()
	{

		base.Start();
		m_modelIndex = GameDatas.Instance.m_shapeIndex;
		m_flavorIndex = GameDatas.Instance.m_flavorIndex;
		m_tray.UpdateFlavor(m_flavorIndex, true);
		Freezer freezer = m_freezer.GetComponent<Freezer>();
		freezer.OpenDoor(true);
		// Only a closed door enables the switch and moves the guide hand to it.
		freezer.onDoorState = (open) =>
		{
			if (!open)
			{
				GuideManager.Instance.RemoveAllGuides();
				GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position, true, 0);
				freezer.SetSwitchEnable(true);
			}
		};
		m_freezer.GetComponent<UIEffect>().OnShowEnd += () =>
			{
				GuideManager.Instance.ShowGuideTouch(m_freezer.transform.position + new Vector3(0, 2, 0), true, 0);
			};
		// Retry path after FreezeBad: the tray gets fresh food, the plain cream fades back in over
		// the frozen one, and the freezer is reset with its door open, then the freezer and tray
		// are shown again.
		m_freezer.GetComponent<UIEffect>().OnDisAppearEnd += () =>
			{
				Container ct = m_tray.GetComponent<Container>();
				ct.ResetFood();
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/icecream/cream0.png", m_cream));
				m_cream.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
				m_cream2.GetComponent<SpriteRenderer>().DOFade(0f, 0.1f);
				m_freezer.GetComponent<Freezer>().Reset();
				m_freezer.GetComponent<Freezer>().OpenDoor(true);
				m_freezer.GetComponent<Freezer>().SetDoorEnable(true);
				m_freezer.GetComponent<UIEffect>().show();
				m_tray.GetComponent<UIEffect>().show();
			};

		// Uses the BadTime type; the bar is reset again whenever it finishes hiding, so a retry
		// starts with a reset bar.
		m_progress.GetComponent<Progress>().Reset();
		m_progress.GetComponent<Progress>().m_type = Progress.ProgressType.BadTime;
		m_progress.GetComponent<UIEffect>().OnDisAppearEnd += () =>
			{
				m_progress.GetComponent<Progress>().Reset();
			};
		freezer.onFreezeState = (Freezer.FreezeState state) =>
		{
			if (state == Freezer.FreezeState.FreezeNormal)
			{
				GuideManager.Instance.RemoveAllGuides();
				m_progress.SetActive(true);
				m_progress.GetComponent<UIEffect>().show();
				var progress = m_progress.GetComponent<Progress>();
				// The bar heads to 70 percent over the freeze time while the frozen sprite fades
				// in over 4 seconds.
				progress.UpdatePercent(70, freezer.m_freezeDuration);
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "cupcake/icecream/cream_f.png", m_cream2));
				m_cream2.GetComponent<SpriteRenderer>().DOFade(1, 4);
				m_cream.GetComponent<SpriteRenderer>().DOFade(0f, 4);
			}
			else if (state == Freezer.FreezeState.FreezeOk)
			{
				var progress = m_progress.GetComponent<Progress>();
				// From here the bar runs to 100 over the OK plus bad durations; the switch is live
				// only for m_freezeOKDuration, after which it is disabled again.
				progress.UpdatePercent(100, freezer.m_freezeBadDuration + freezer.m_freezeOKDuration);
				freezer.DoFreezeBad();
				GuideManager.Instance.RemoveAllGuides();
				GuideManager.Instance.ShowGuideTouch(freezer.m_switch.transform.position, true, 0);
				freezer.SetSwitchEnable(true);
				Sequence mainSeq = DOTween.Sequence();
				mainSeq.PrependInterval(freezer.m_freezeOKDuration);

				mainSeq.AppendCallback(() =>
					{
						freezer.SetSwitchEnable(false);
						GuideManager.Instance.RemoveAllGuides();
					});

			}
			else if (state == Freezer.FreezeState.FreezeStop)
			{
				Debug.Log("=============FreezeStop======");
				GuideManager.Instance.RemoveAllGuides();
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_well_done);
				Progress progress = m_progress.GetComponent<Progress>();
				progress.StopUpdate();
				freezer.StopFreeze();
				Sequence mainSeq = DOTween.Sequence();
				// Timeline: a 0.5 s wait, then hide the bar and open the door, a 1 s wait, then
				// the tray slides to (0, -3.2, 0) and scales to 1 over 0.5 s before the next step.
				mainSeq.PrependInterval(0.5f);
				mainSeq.AppendCallback(() =>
					{
						m_progress.GetComponent<UIEffect>().disAppear(true);
						m_freezer.GetComponent<Freezer>().OpenDoor(true, true);
					});
				mainSeq.AppendInterval(1f);
				mainSeq.Append(m_tray.transform.DOLocalMove(new Vector3(0, -3.2f, 0), 0.5f));
				mainSeq.Join(m_tray.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
				mainSeq.AppendCallback(() =>
					{
						m_progress.GetComponent<UIEffect>().disAppear(true);
						OnNextStep(0.5f);
					});
			}
			else if (state == Freezer.FreezeState.FreezeBad)
			{
				// Hiding the freezer fires its OnDisAppearEnd handler set above, which restarts
				// the step.
				m_freezer.GetComponent<UIEffect>().disAppear(true);
				m_tray.GetComponent<UIEffect>().disAppear(true);
				m_progress.GetComponent<UIEffect>().disAppear(true);
			}
		};
	}

	// Update is called once per frame
	void Update()
	{

	}
}
