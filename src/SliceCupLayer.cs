/*
 * Runs a cupcake decorating step in sequence. Five taps on the cupcake peel off wrapper slices,
 * then a cream bag is dragged over the cake and paints cream until coverage reaches 90%. After
 * that, candy and then sprinkle items are dropped from two scroll views. The isPouring flag is
 * shared by the button handler and both drop handlers, so only one drop animation runs at a time.
 * Btn_Next first swaps the candy list for the sprinkle list; a second press slides the cupcake
 * down, captures the screen, updates the recipe and moves on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class SliceCupLayer : BaseLayer
{
	public CreamBag m_bag;
	public GameObject m_cupcake;
	public GameObject[] m_slices;
	public GameObject m_cake;
	public GameObject m_cupBack;
	public GameObject m_icecream;
	public GameObject m_creamPattern;
	public GameObject m_candy;
	public GameObject m_sprinkle;
	public GameObject m_recipy;
	public UnicornCandyBoxScrollViewController m_candyScrollview;
	public DragItemScrollViewController m_sprinkleScrollview;
	public ScreenCaptureRect m_capture;
	/// <summary>
	/// Set while a slice tween runs so taps are ignored; it stays true after the fifth slice, so
	/// the cupcake stops responding.
	/// </summary>
	bool m_selected;
	/// <summary>
	/// Guards the cream finishing sequence so it runs once even though hover callbacks keep
	/// arriving.
	/// </summary>
	bool m_finish;
	/// <summary>
	/// Slices removed so far, from 0 to 5; it picks the slice at index 4 - m_count, so m_slices
	/// needs at least five entries.
	/// </summary>
	int m_count;
	/// <summary>
	/// Zero until the first Btn_Next press; any later press finishes the step.
	/// </summary>
	int m_nextCount;
	/// <summary>
	/// True while a candy or sprinkle drop is animating; buttons are ignored and new drops are sent
	/// back until it clears.
	/// </summary>
	bool isPouring;
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		// The flavor index is zero-based but file names are one-based, e.g. index 2 loads
		// cake/3.png.
		int flavorIndex = GameDatas.Instance.m_flavorIndex;
		m_cupcake.GetComponent<SpriteTouch> ().onDownCallback = OnCupcakeClick;
		StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/cup/back.png", m_cupBack));
		StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/icecream/cream.png", m_icecream));
		for (int i = 0; i < m_slices.Length; i++) {
			GameObject obj = m_slices[i];
			Transform cup = obj.transform.Find ("Cup");
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/cup/front.png", cup.gameObject));
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/cake/" + (flavorIndex + 1) + ".png", m_cake));
		}
		m_candyScrollview.m_onDragBegin += onSugarFlavorBegin;
		m_candyScrollview.onDragActionTriggerEvent += onSugarFlavorSelected;
		// The scroll views are enabled only once their show effect ends, so items can't be dragged
		// while they animate in.
		m_candyScrollview.GetComponent<UIEffect> ().OnShowEnd += delegate {
			m_candyScrollview.enabled = true;
			m_candyScrollview.scrollEnable = true;
		};

		m_sprinkleScrollview.m_onDragBegin += onSugarFlavorBegin;
		m_sprinkleScrollview.onDragActionTriggerEvent += onSprinkleSelected;
		m_sprinkleScrollview.GetComponent<UIEffect> ().OnShowEnd += delegate {
			m_sprinkleScrollview.enabled = true;
			m_sprinkleScrollview.scrollEnable = true;
		};
		m_cupcake.GetComponent<UIEffect> ().OnShowEnd += delegate {
			GuideManager.Instance.ShowGuideTouch (m_cupcake.transform.position,true);
		};

	}

	void Update ()
	{
	}

	protected override void OnStart ()
	{
		// Subscribed here and removed in OnEnd, so the handler is attached only while this layer
		// is active.
		m_gameUI.GetComponent<GameUIManager> ().onClick += OnGameUIClick;
	}

	protected  override void OnEnd ()
	{
		m_gameUI.GetComponent<GameUIManager> ().onClick -= OnGameUIClick;
		m_candyScrollview.gameObject.SetActive (false);
	}

	void OnGameUIClick (GameObject go)
	{
		Debug.Log ("=============" + go.name);
		// Both buttons are ignored while a drop is animating.
		if (isPouring)
			return;
		if (go.name == "Btn_Next") {
			if (m_nextCount == 0) {
				m_nextCount++;
				m_sprinkleScrollview.gameObject.SetActive (true);
				m_candyScrollview.gameObject.SetActive (false);
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_all_fancy_sprinkles, 0.3f);
				GuideManager.Instance.RemoveAllGuides ();
			} else {
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Reset", false);
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", false);
				m_sprinkleScrollview.gameObject.SetActive (false);
				// Second press: the cupcake slides to y = -1 first, and the capture runs only once
				// that move is done.
				Sequence sequence = DOTween.Sequence ();
				sequence.Append (m_cupcake.transform.DOMoveY (-1f, 0.5f));
				sequence.AppendCallback (delegate {
					m_capture.Capture (true);
					m_recipy.GetComponent<RecipeLayer> ().UpdateRecipe (GameDatas.Instance.m_packageIndex);
					OnNextStep (1f);
				});

			}

		} else if (go.name == "Btn_Reset") {
			m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Reset", false);
			m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", false);
			// Reset removes only the spawned sprinkles; the candy stays on the cake.
			foreach (Transform t in m_sprinkle.transform) {
				Destroy (t.gameObject);
			}
			isPouring = false;
		}
	}

	void OnCupcakeClick (GameObject go)
	{
		if (m_selected)
			return;
		m_selected = true;
		GuideManager.Instance.RemoveAllGuides ();
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_paper_tear, 0);
		// First tap, m_count = 0, takes slice 4; the fifth tap, m_count = 4, takes slice 0 and
		// also hides the back of the cup.
		GameObject slice = m_slices[4 - m_count];
		if (m_count >= 4) {
			m_cupBack.SetActive (false);
		}
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (slice.transform.DOMoveY (-3.5f, 0.5f));
		// Taps one to three tilt the slice by -30 degrees and taps four and five by +30 degrees.
		if (m_count < 3) {
			sequence.Join (slice.transform.DOLocalRotate (new Vector3 (0, 0, -30), 0.5f));
		} else {
			sequence.Join (slice.transform.DOLocalRotate (new Vector3 (0, 0, 30), 0.5f));
		}
		// The count rises only after the tween ends. Taps are unlocked again only while fewer than
		// five slices are gone, so the cream bag appears exactly once.
		sequence.AppendCallback (delegate {
			m_count++;
			slice.SetActive (false);
			if (m_count >= 5) {
				ShowCreamBag ();
			} else {
				m_selected = false;
			}
		});
	}

	void ShowCreamBag ()
	{
		m_bag.gameObject.SetActive (true);
		m_bag.GetComponent<UIEffect> ().OnShowEnd += delegate {
			GuideManager.Instance.ShowGuideMove (m_bag.transform.position, m_cupcake.transform.position);
		};
		// OnDragBegin and OnHoverCollisions branch on this component's flag, and tag 0 selects
		// cream1.png.
		m_bag.gameObject.AddComponent<BaseObject> ();
		m_bag.GetComponent<BaseObject> ().tag = 0;

		// The bag always uses flavor 1 here.
		string url = "cupcake/cream/bag/" + 1 + ".png";
		m_bag.GetComponent<CreamBag>().UpdateFlavor(1,url);

		DragTool drag = m_bag.GetComponent<DragTool> ();
		drag.m_onHoverCollisions += OnHoverCollisions;

		drag.m_onHoverOutCollisions += OnHoverOutCollisions;
		m_bag.GetComponent<UGUIDrag> ().OnBeginDragAction += OnDragBegin;
		m_bag.GetComponent<UGUIDrag> ().OnEndDragAction += OnDragEnd;

		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_tool_slide);
	}

	void OnDragBegin(UGUIDrag drag, PointerEventData data)
	{
		BaseObject o = drag.GetComponent<BaseObject> ();
		// The drag sound plays only before the first hover has changed the flag.
		if (o.flag == 0) {
			AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_drag_corn);
		} 
	}

	void OnDragEnd (UGUIDrag drag, PointerEventData data)
	{
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
	}

	void OnHoverCollisions (GameObject go)
	{
		Debug.LogWarning ("==========================creambag");
		BaseObject o = go.GetComponent<BaseObject> ();
		// First hover: records the cream index, starts loading the matching pattern texture
		// asynchronously and switches the flag to 1, so later hovers paint.
		if (o.flag == 0) {
			o.flag = -1;
			GuideManager.Instance.RemoveAllGuides ();
			GameDatas.Instance.m_creamIndex = o.tag;
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/cream/cream" + (o.tag+1) + ".png", delegate(Texture2D texute) {
				m_creamPattern.GetComponent<RenderTexturePainter>().SetSourceTexture(texute);
			}));
			o.flag = 1;
		} else if (o.flag == 1) {
			AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_sauce);

			// Each later hover converts the bag's trigger point to screen coordinates and feeds it
			// to both the painter and the coverage checker.
			Vector3 pos = go.GetComponent<CreamBag> ().m_triggle.transform.position;
			Camera cam = Camera.main;
			pos = cam.WorldToScreenPoint (pos);
			m_creamPattern.GetComponent<RenderTexturePainter> ().Drawing (pos);
			m_creamPattern.GetComponent<PaintCompleteChecker> ().Drawing (pos, null, false);
			float progress = m_creamPattern.GetComponent<PaintCompleteChecker> ().Progress;
			// At 90% coverage the bag stops dragging, straightens, slides to local x 800 and then
			// opens the candy list.
			if (progress >= 0.9f) {
				if (m_finish) {
					return;
				}
				m_finish = true;
				AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
				m_creamPattern.GetComponent<RenderTexturePainter> ().ShowScribbleComplete ();
				go.GetComponent<DragTool> ().enabled = false;
				go.GetComponent<UGUIDrag> ().canDrag = false;
				go.GetComponent<UGUIDrag> ().enabled = false;
				Sequence s = DOTween.Sequence ();
				s.Append (go.transform.DOLocalRotate (new Vector3 (0, 0, 0), 0.5f));
				s.Append (go.transform.DOLocalMove (new Vector3 (800, 0, 0), 1f));
				s.AppendCallback (delegate {
					m_candyScrollview.gameObject.SetActive (true);
					AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_make_unicorn_horn);
				});
				AudioManager.Instance.PlaySoundEffect (SoundConifgs.Vo_fabulous, 0.3f);
			}
		}
	}

	void OnHoverOutCollisions (GameObject go)
	{
		AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_sauce);
	}

	public void onSugarFlavorBegin (GameObject go)
	{
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.Sound_loading_1);
	}

	public void onSugarFlavorSelected (GameObject go, Collider2D col)
	{
		// While another drop is animating, the new item is simply sent back.
		if (isPouring) {
			go.GetComponent<UGUIDrag> ().BackPosition ();
			return;
		}

		isPouring = true;

		Debug.Log ("======onSugarFlavorSelected ==="); 
		AudioManager.Instance.PlaySoundEffect (SoundConifgs.GreateChoice ());

		// Keeps the candy's position and the item's scale and rotation, so they can be restored
		// after the animation.
		Vector3 pos = m_candy.transform.position;
		Vector3 scale = go.transform.localScale;
		Vector3 rotation = go.transform.localEulerAngles;
		int index = go.transform.GetComponent<BaseObject> ().tag;
		Sequence seq = DOTween.Sequence ();
		// The candy moves off to (12, 1) while the item flies to (0, 2). The texture is swapped,
		// then the item moves to the candy's old spot.
		seq.Append (m_candy.transform.DOMove (new Vector3 (12, 1, 0), 0.5f));
		seq.Join (go.transform.DOMove (new Vector3 (0, 2, 0), 0.5f));
		seq.Join (go.transform.DOScale (Vector3.one, 0.5f));
		seq.Join (go.transform.DOLocalRotate (Vector3.one, 0.5f));
		seq.AppendCallback (delegate {
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/candy/" + (index + 1) + ".png", m_candy));
		});
		seq.Append (go.transform.DOMove (pos, 0.3f));
		seq.AppendCallback (delegate {

			// The dip particle is found by name, so it is created once and reused on later drops.
			Transform dip = transform.Find ("dipParticle");
			GameObject particle;
			if (dip) {
				particle = dip.gameObject;
			} else {
				particle = Instantiate (Resources.Load ("Prefab/Dip") as GameObject);
				particle.transform.SetParent(transform);
				particle.name = "dipParticle";
			}
			particle.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
			particle.GetComponent<Particle2DSystem>().Play ();
			// The item returns hidden; the handler below shows it again and restores its scale and
			// rotation once the return tween ends.
			go.GetComponent<UGUIDrag> ().BackPosition ();
			go.GetComponent<Image> ().enabled = false;
			// This handler is added on every drop and removes itself when the item is back.
			UGUIDrag.TweenDelegate onBack = null;
			onBack = delegate(UGUIDrag drag) {
				drag.OnTweenOverAction -= onBack;
				drag.GetComponent<Image> ().enabled = true;
				go.transform.localScale = scale;
				go.transform.localEulerAngles = rotation;
				m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", true);
			};
			go.GetComponent<UGUIDrag> ().OnTweenOverAction += onBack;
			m_candy.transform.position = pos;
			m_candy.SetActive (true);
			isPouring = false;
		});
	}

	public void onSprinkleSelected (GameObject go, Collider2D col)
	{
		Debug.Log ("======onSugarFlavorSelected ===");
		if (isPouring) {
			go.GetComponent<UGUIDrag> ().BackPosition ();
			return;
		}

		isPouring = true;

		AudioManager.Instance.PlaySoundEffect (SoundConifgs.GreateChoice ());
		int index = go.transform.GetComponent<BaseObject> ().tag;
		List<GameObject> sprinkles = new List<GameObject> ();
		// Three sprinkle sprites start at the cake plus (0.5, 3) with zero scale, drawn at sorting
		// order 11.
		for (int i = 0; i < 3; i++) {
			GameObject obj = Instantiate (Resources.Load ("Prefab/Sprite") as GameObject);
			obj.transform.SetParent (m_sprinkle.transform, false);
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "cupcake/sprinkle/sprinkle" + (index + 1) + ".png", obj));
			obj.transform.position = m_cake.transform.position + new Vector3 (0.5f, 3, 0);
			obj.transform.localScale = Vector3.zero;
			obj.GetComponent<SpriteRenderer> ().sortingOrder = 11;
			sprinkles.Add (obj);
		}
		Sequence seq = DOTween.Sequence ();
		seq.Append (go.transform.DOMove (m_cake.transform.position + new Vector3 (1f, 3, 0), 0.5f));
		seq.Append (go.transform.DOLocalRotate (new Vector3 (0, 0, 90), 0.3f));

		// The Joins below start together with this 0.1 s interval, so all three sprinkles fly out
		// at once after the shaker tilts.
		seq.AppendInterval (0.1f);
		for (int i = 0; i < 3; i++) {
			GameObject sprinkle = sprinkles [i];
			// Integer Random.Range(1, 20) gives 1 to 19, so the angle runs from 45 down to -45
			// degrees in steps of 5.
			seq.Join (sprinkle.transform.DOLocalRotate (new Vector3 (0, 0, 50 - Random.Range (1, 20) * 5), 0.5f));
			if (i == 0) {
				// The first sprinkle lands at x offset 0.20 to 0.29 and y 1.5 above the cake.
				seq.Join (sprinkle.transform.DOMove (m_cake.transform.position + new Vector3 (0.1f + Random.Range (10, 20) * 0.01f, 1.5f, 0), 0.5f));
			} else {
				// i = 1 gives x from -0.60 to -0.69 and i = 2 gives x from 0.31 to 0.40; y lies
				// between 0.43 and 0.70.
				seq.Join (sprinkle.transform.DOMove (m_cake.transform.position + new Vector3 (0.5f - i % 2 * 1f - Random.Range (10, 20) * 0.01f, 1f - Random.Range (10, 20) * 0.03f, 0), 0.5f));
			}
			// The final scale falls between 1.151 and 1.190.
			seq.Join (sprinkle.transform.DOScale (Vector3.one * (1.2f - Random.Range (10, 50) * 0.001f), 0.5f));
		}

		// This append waits for the joined 0.5 s sprinkle tweens, then turns the shaker upright.
		seq.Append (go.transform.DOLocalRotate (Vector3.zero, 0.3f));
		seq.AppendCallback (delegate {
			go.GetComponent<UGUIDrag> ().BackPosition ();
			go.GetComponent<Image> ().enabled = false;
			// As with the candy, this handler is added each shake and removes itself.
			UGUIDrag.TweenDelegate onBack = null;
			onBack = delegate(UGUIDrag drag) {
				drag.OnTweenOverAction -= onBack;
				drag.GetComponent<Image> ().enabled = true;
			};
			go.GetComponent<UGUIDrag> ().OnTweenOverAction += onBack;
			isPouring = false;
			// Next and Reset are shown after every shake, so extra shakes add more sprinkles until
			// Reset clears them.
			m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Next", true);
			m_gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Reset", true);
		});
	}
}
