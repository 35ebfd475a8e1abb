/*
 * Builds the cream-filling step of a yogurt page. Start places ten cream machines into the pages
 * of a scrolling view and enables the first three plus any unlocked ones. If a RewardManager is
 * present, it receives their pages and gets the first say on each press. Pressing the handle of
 * the machine on the current page stacks a cream swirl on the drink. Choosing a new flavor stores
 * its index and pushes another scene; OnStart later scrolls to that flavor and enables its
 * machine. Next captures the drink and advances the step, and Reset clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace YogurtPage
{
	public class FillCupLayer : BaseLayer
	{
		public GameObject m_scrollView;
		public Drink m_drink;
		public ScreenCaptureRect m_capture;
		public GameObject m_table;
		public GameObject m_tableBanner;
		private List<GameObject> m_machines;
		public float m_machineScale = 100.0f;
		private int m_count;
		private bool m_click;
		private int m_curStep;
		private GameObject m_creamPrefab;

		protected override void Start ()
		{
			base.Start ();
			Debug.Log ("=====m_patternIndex===" + GameDatas.Instance.m_patternIndex);
			m_machines = new List<GameObject> ();
			GameObject content = m_scrollView.GetComponent<PageView> ().content.gameObject;

			int juiceUnlockCount = GameDatas.Instance.m_juiceUnlock.Count;

			//screen capture target

			m_capture.ClearAllCaptureTarget ();

			// Only the juice container is registered, so the later Capture(true) records the
			// stacked swirls.
			m_capture.SetCaptureList (new Transform[] {
				m_drink.m_juice.transform,
			});

			m_creamPrefab = Resources.Load ("Prefab/Cream") as GameObject;

			m_drink.UpdateCup (GameDatas.Instance.m_cupIndex);

			List<GameObject> utils = new List<GameObject> ();

			// Each pass expects a child named Page1 to Page10 under the scroll content.
			for (int i = 0; i < 10; ++i)
			{
				Transform page = content.transform.Find ("Page" + (i + 1));
				GameObject machine = Instantiate (Resources.Load ("Prefab/CreamMachine")) as GameObject;
				machine.transform.SetParent (page, false);
				machine.name = "Machine";
				machine.transform.localPosition = new Vector3 (0, 0, 0);
				machine.transform.localScale = new Vector3 (m_machineScale, m_machineScale, m_machineScale);

				CreamMachine juiceMachine = machine.GetComponent<CreamMachine> ();
				juiceMachine.m_pathPre = "cream_machine/machine/";
				juiceMachine.UpdateFlavor (i);
				juiceMachine.OnJuiceHandleDown = OnJuiceHandleDown;
				juiceMachine.OnJuiceNewClick = OnJuiceNewClick;

				BaseObject baseObj = machine.AddComponent<BaseObject> ();
				// The tag holds the flavor index, which OnJuiceNewClick copies into m_flavorIndex.
				baseObj.tag = i;

				// Indices 0 to 2 are always enabled. Higher ones are enabled only if a linear scan
				// finds them in m_juiceUnlock; for example, a list of {5} enables machine 5 and
				// leaves 3, 4 and 6 to 9 disabled.
				if (i >= 3)
				{
					bool flag = false;
					for (int j = juiceUnlockCount - 1; j >= 0; j--)
					{
						if (GameDatas.Instance.m_juiceUnlock [j] == i)
						{
							flag = true;
							break;
						}
					}

					juiceMachine.SetMachineEnable (flag);
				}
				else
				{
					juiceMachine.SetMachineEnable (true);
				}

				m_machines.Add (machine);
				// The page, not the machine, is collected, because the handlers pass the machine's
				// parent to Requeset.
				utils.Add (machine.transform.parent.gameObject);
			}

			RewardManager rewardManager = this.gameObject.GetComponent<RewardManager> ();

			if (rewardManager != null)
			{
				rewardManager.m_utils = utils;
				rewardManager.AddLock ();
			}

			m_drink.onAddJuiceFinish = () =>
			{
				m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next", true);
			};

			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_slide_sight, 0.3f,1);
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_so_many_flavors, 0.5f,1);
		}


		void Update()
		{
		}

		override protected void OnStart()
		{
			m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;

			m_click = false;
			m_scrollView.gameObject.SetActive (true);

			m_scrollView.GetComponent<UIEffect> ().show ();

			int flavor = GameDatas.Instance.m_flavorIndex;
			// Flavor 0 is already on the default first page, so only a returned flavor above zero
			// needs the scroll and enable sequence. Values must lie within 0 to 9 to index
			// m_machines.
			if (flavor > 0)
			{
				GameObject machineObj = m_machines [flavor];
				CreamMachine juiceMachine = machineObj.GetComponent<CreamMachine> ();

				Sequence sq = DOTween.Sequence();
				sq.AppendCallback (() =>
				{
					m_scrollView.GetComponent<PageView>().GotoPage(flavor, true);
				});
				sq.AppendInterval(1);
				sq.AppendCallback (() =>
				{
					juiceMachine.SetMachineEnable (true);

					AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect, 0,1);
					AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_yogurt_swirl_available, 0.3f, 1);
				});
				// Prepending adds one second before the whole sequence. The page scroll then fires
				// at 1s, and the enable plus sounds fire at 2s.
				sq.PrependInterval (1);
			}

			// Both slide down 0.5 units over 0.5s, and OnEnd moves them back up by the same
			// amount.
			m_table.transform.DOMoveY (m_table.transform.position.y - 0.5f, 0.5f);
			m_tableBanner.transform.DOMoveY (m_tableBanner.transform.position.y - 0.5f, 0.5f);
			m_scrollView.GetComponent<PageView> ().horizontal = true;
		}

		override protected void OnEnd()
		{
			m_table.transform.DOMoveY (m_table.transform.position.y + 0.5f, 0.5f);
			m_tableBanner.transform.DOMoveY (m_tableBanner.transform.position.y + 0.5f, 0.5f);
			m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
			m_scrollView.gameObject.SetActive (false);
			m_scrollView.GetComponent<PageView> ().horizontal = true;
			m_scrollView.GetComponent<PageView> ().GotoPage (0, true);
		}

		void OnJuiceHandleDown(GameObject go)
		{
			Debug.Log ("=====OnJuiceHandleDown===");
			RewardManager rewardManager = this.gameObject.GetComponent<RewardManager> ();
			if (rewardManager != null)
			{
				Debug.Log ("============name========" + go.transform.parent.name);
				// When Requeset returns true the press is consumed, and no sound or cream follows.
				bool request = rewardManager.Requeset (go.transform.parent.gameObject, 0);
				Debug.Log ("======request===" + request);
				if (request)
					return;
			}

			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_press_keyboard, 0, 1);
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.GreateChoice (), 0.5f, 1);

			CreamMachine juiceMachine = go.GetComponent<CreamMachine>();

			int flavorTag = juiceMachine.flavorIndex;
			int pageIndex = m_scrollView.GetComponent<PageView>().currentPage;

			Debug.Log ("=====flavorTag======pageIndex===" + flavorTag + "=======" + pageIndex);
			// A machine pours only when its flavor matches the visible page. Otherwise its stream
			// is stopped after one second.
			if (flavorTag == pageIndex)
			{
				int juiceChildCount = m_drink.m_juice.transform.childCount;
				// The child count is the number of swirls already stacked. With 2 stacked, the
				// stream offset is 1.0, the swirl sits at y = 2 and it draws at sorting order 3.
				juiceMachine.m_streamMoveDelt = 0.5f * juiceChildCount;
				juiceMachine.DoStartAddCream();
				// Paging is locked while pouring and unlocked in the completion callback unless
				// the stack is full.
				m_scrollView.GetComponent<PageView>().horizontal = false;

				GameObject swirl = Instantiate (m_creamPrefab);
				// Texture files are numbered from one, so page 0 loads 1.png.
				StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cream_machine/cream/" + (pageIndex + 1) + ".png", swirl, null));
				swirl.transform.SetParent (m_drink.m_juice.transform, false);
				swirl.transform.localPosition = new Vector3(0, 1 + 0.5f * juiceChildCount, 0);
				swirl.GetComponent<SpriteRenderer>().sortingOrder = juiceChildCount + 1;
				swirl.transform.localScale = Vector3.zero;

				// The swirl grows from zero to full size over one second, after a half-second
				// delay.
				swirl.transform.DOScale (1, 1).OnComplete (() =>
				{
					juiceMachine.StopAddCream();

					AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0,1);

					Debug.Log("=====juiceChildCount===" + juiceChildCount);
					// A swirl landing on four existing ones fills the cup, so the scroller is
					// hidden and Next and Reset appear.
					if(juiceChildCount == 4)
					{
						m_gameUI.ShowButton("Btn_Next", true);
						m_gameUI.ShowButton("Btn_Reset", true);

						m_scrollView.GetComponent<UIEffect>().disAppear(true);
					}
					else
					{
						m_scrollView.GetComponent<PageView>().horizontal = true;
					}

					// m_count stores the stack size including this swirl.
					GameDatas.Instance.m_count = juiceChildCount + 1;
				}).SetDelay (0.5f);

				// Next appears as soon as the first swirl starts.
				if(juiceChildCount == 0)
				{
					m_gameUI.ShowButton("Btn_Next", true);
				}

			}
			else
			{

				Sequence sq = DOTween.Sequence();
				sq.PrependInterval (1);
				sq.AppendCallback (() =>
				{
					juiceMachine.StopAddCream();
				});
			}
		}

		//new --------------
		void OnJuiceNewClick(GameObject go)
		{
			// m_click blocks repeated presses until OnStart clears it.
			if (m_click)
				return;

			RewardManager rewardManager = this.gameObject.GetComponent<RewardManager> ();
			if (rewardManager != null)
			{
				bool request = rewardManager.Requeset (go.transform.parent.gameObject, 0);
				Debug.Log ("======request===" + request);
				if (request)
					return;
			}

			m_click = true;
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_magic_effect, 0, 1);
			AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_start_new_flavor, 0.5f,1);

			GameDatas.Instance.m_flavorIndex = go.GetComponent<BaseObject> ().tag;
			// The layer is hidden and stored as the previous scene object before the flavor-making
			// scene is pushed.
			this.gameObject.SetActive(false);

			GameDatas.Instance.m_preSceneObj = this.gameObject;
			MySceneManager.Instance.PushScene ("MakeCreamScene", 0);
		}

		//ui ----------------
		private void OnGameUIClick(GameObject go)
		{
			string goName = go.name;
			if(goName == "Btn_Next")
			{
				Debug.Log("=====AddCreamLayer====OnGameUIClick=");
				m_scrollView.gameObject.SetActive(false);

				// The drink rises one unit over 0.5s. The capture and step change wait for that
				// move to finish.
				m_drink.transform.DOLocalMoveY (m_drink.transform.localPosition.y + 1, 0.5f).OnComplete (() => 
				{
					m_capture.Capture(true);

					OnNextStep(1,-1);
				});
			}
			else if(goName == "Btn_Reset")
			{
				m_gameUI.ShowButton("Btn_Next", false);
				m_gameUI.ShowButton("Btn_Reset", false);

				m_scrollView.gameObject.SetActive(true);

				m_scrollView.GetComponent<UIEffect>().show();

				m_scrollView.GetComponent<PageView>().horizontal = true;
				m_scrollView.GetComponent<PageView>().GotoPage(0, true);

				// Clearing the juice empties the stack, so child counts restart at zero.
				m_drink.ClearJuice();
			}
		}
	}
}
