/*
 * Runs the cream-topping step. A scroll view of flavor boxes sits beside an ice cream whose cone
 * and syrups are rebuilt from GameDatas. Dragging a filled box drops cream onto the ice cream and,
 * when that succeeds, reveals Btn_Next. Tapping an empty box picks a flavor, writes four flavor
 * indices to GameDatas and pushes MakeIcecreamScene. OnStart and OnEnd pair the GameUI click
 * subscription, and OnEnd restores the ice cream position saved in Start, because Btn_Next moves
 * and scales it before capturing the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class AddCreamLayer : BaseLayer
{
	public IcecreamScrollView m_creamScrollview;
	public Icecream m_icecream;
	public ScreenCaptureRect m_capture;

	private Vector3 m_icecreamPos;
	private int m_count;
    /// <summary>
    /// OnEmptyBoxClick reads this table in rows of four. Its 24 entries give six rows, so only box
    /// tags 4 through 9 land inside the table.
    /// </summary>
    private int[] m_flavorSort = new int[] { 7, 5, 9, 4, 4, 3, 7, 8, 3, 2, 1, 9, 9, 0, 3, 7, 7, 1, 9, 4, 8, 9, 4, 2 };

    // Use this for initialization
    protected override void Start()
	{
		base.Start ();
		Debug.Log("=========Start=");
		// m_count only rises in OnEnd, so the scroll view callbacks are wired only while no OnEnd
		// has run yet.
		if(m_count == 0)
		{
			m_creamScrollview.GetComponent<UIEffect>().show();
			m_creamScrollview.onEmptyBoxClick = OnEmptyBoxClick;
			m_creamScrollview.onIcecreamDragEnd = OnIcecreamDragEnd;
			m_creamScrollview.onIcecreamDragBegin = OnIcecreamDragBegin;
		}
		m_icecreamPos = m_icecream.transform.position;

		m_icecream.m_cone.UpdateCone(GameDatas.Instance.m_cupIndex-1);
		// Only the first three flavor entries get a syrup, though OnEmptyBoxClick stores four.
		for(int i=0;i<3;i++)
		{
			m_icecream.m_cone.AddSyrup(i, GameDatas.Instance.m_flavorsIndex[i]);
		}
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_tool_slide, 0f);
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_so_many_flavors, 0.3f);

        // After the scroll view slides in, the content scrolls so the chosen box is visible and
        // the drag guide points from it to just above the ice cream. For flavorIndex 5 the content
        // scrolls to box 3's negated y, capped at content height minus 960, so a 2000-high content
        // caps at 1040. Below 3, the guide starts from box 2 without scrolling.
        m_creamScrollview.GetComponent<UIEffect>().OnShowEnd += delegate()
        {
            int flavorIndex = GameDatas.Instance.m_flavorIndex;
            if (flavorIndex >= 3)
            {
                float posY = -m_creamScrollview.GetBox(flavorIndex - 2).transform.localPosition.y;
                posY = Mathf.Min(posY, (m_creamScrollview.m_content.GetComponent<RectTransform>().rect.size.y - 960));
                m_creamScrollview.m_content.transform.DOLocalMoveY(posY, 1f);
            }
            else
            {
                flavorIndex = 2;
			}
            GuideManager.Instance.ShowGuideMove( m_creamScrollview.GetBox(flavorIndex).transform.position, m_icecream.transform.position + new Vector3(0,1,0), true);
        };
    }
	
	// Update is called once per frame
	void Update () 
	{
	}

	protected override void OnStart()
	{
		m_gameUI.GetComponent<GameUIManager>().onClick += OnGameUIClick;
		Debug.Log("=========OnEnable=");
		m_creamScrollview.gameObject.SetActive(true);
		List<int> unloctIndexs = GameDatas.Instance.m_icecreamUnlock;
		foreach (int index in unloctIndexs)
		{
			// Each unlocked index is shown filled and decorated; only the currently chosen flavor
			// also gets the particle and magic sound.
			m_creamScrollview.SetBoxFilled(index);
            m_creamScrollview.GetBox(index).GetComponent<IcecreamBox>().ShowDecoration(true);
			if(index == GameDatas.Instance.m_flavorIndex)
			{
				// Reuses a child named DecParticle when present; otherwise it instantiates the Dec
				// prefab under this layer.
				Transform tf = transform.Find("DecParticle");
				GameObject decPartical;
				if(tf)
				{
					decPartical = tf.gameObject;
				}
				else
				{
					decPartical = GameObject.Instantiate(Resources.Load("Prefab/Dec") as GameObject);
					decPartical.transform.SetParent(transform);
				}
				decPartical.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                decPartical.GetComponent<Particle2DSystem>().transform.position = m_creamScrollview.GetBox(index).transform.position;
				decPartical.GetComponent<Particle2DSystem>().Play();
				AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_magic_effect, 0f);
			}
		}
	}

	protected override void OnEnd()
	{
		m_gameUI.GetComponent<GameUIManager>().onClick -= OnGameUIClick;
		Debug.Log("=========OnDisable=");
		m_count ++;
		// Undoes the move made by Btn_Next so the next OnStart sees the original position.
		m_icecream.transform.position = m_icecreamPos;
		m_creamScrollview.gameObject.SetActive(false);
	}

	private void OnGameUIClick(GameObject go)
	{
		string clickname = go.name;
		switch (clickname) {
		case "Btn_Next":
			Debug.Log("=====AddCreamLayer====OnGameUIClick=");
			m_creamScrollview.GetComponent<UIEffect>().disAppear(true);
			Vector3 destiniPos = m_icecream.transform.position;
			// Centers the ice cream horizontally and lifts it by half the gap between the camera's
			// half-height and 70% of the cream top. With orthographicSize 5 and a cream top of 2,
			// the lift is (5 - 1.4) / 2 = 1.8.
			float top = m_icecream.GetCreamTop(destiniPos.y)*0.7f;
			destiniPos.x = 0f;
			destiniPos.y += (Camera.main.orthographicSize - top)/2;
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(m_icecream.transform.DOMove(destiniPos, 0.5f))
				.Join(m_icecream.transform.DOScale(new Vector3(0.8f,0.8f,0.8f), 0.5f));
			// The screen is captured only after the move and scale finish, and then the layer
			// advances after a one-second delay.
			mySequence.AppendCallback(()=>{
			m_capture.Capture(true);
				OnNextStep(1f);
			});
			break;
		}
	}
	private void OnEmptyBoxClick(GameObject go)
	{
		Debug.Log("=========OnEmptyBoxClick=");
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button,0f);
		GameDatas.Instance.m_flavorIndex = go.GetComponent<BaseObject>().tag;
        GameDatas.Instance.m_flavorsIndex = new int[4];
        for(int i = 0; i < 4; ++i)
        {
            // Copies one row of m_flavorSort. For tag 5 the row starts at (5 - 4) * 4 = 4, so
            // entries 4 to 7 become the four flavors.
            GameDatas.Instance.m_flavorsIndex[i] = m_flavorSort[(GameDatas.Instance.m_flavorIndex - 4) * 4 + i];
        }
        GuideManager.Instance.RemoveAllGuides();
		gameObject.SetActive(false);
		GameDatas.Instance.m_preSceneObj = gameObject;
		MySceneManager.Instance.PushScene("MakeIcecreamScene");
	}

	private void OnIcecreamDragBegin(GameObject go)
	{
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_spoon_ice_cone,0f);
		int fIndex = go.GetComponent<BaseObject>().tag;
		if(fIndex >= 4)
		{
			IcecreamBox icecreamBox = go.GetComponent<IcecreamBox>();
			Transform tf = icecreamBox.m_cream.transform.Find("sprinkle");
			// The sprinkle is built once and named, so later drags find it and just re-enable its
			// renderer.
			if(tf == null)
			{
				GameObject sprinkle = GameObject.Instantiate(Resources.Load("Prefab/Sprite") as GameObject);
				sprinkle.name = "sprinkle";
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "icecream/dec/cream/sprinkle.png",sprinkle,null));
				sprinkle.transform.SetParent(icecreamBox.m_cream.transform,false);
				sprinkle.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
				sprinkle.GetComponent<SpriteRenderer>().sortingOrder = 2;
				sprinkle.transform.localScale = Vector3.one * 100;
				sprinkle.transform.localPosition = new Vector3(0, 50, 0);
			}
			else
			{
				tf.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}

	private void OnIcecreamDragEnd(GameObject go)
	{
		int fIndex = go.GetComponent<BaseObject>().tag;

		Vector2 pos = go.GetComponent<IcecreamBox>().GetCreamWorldPos();

		// Btn_Next appears only when AddCream reports the cream was placed; the sprinkle is hidden
		// either way.
		bool success = m_icecream.AddCream(fIndex, pos);
		if(success)
		{
			m_gameUI.GetComponent<GameUIManager>().ShowButton("Btn_Next",true);
		}
		GuideManager.Instance.RemoveAllGuides();
		IcecreamBox icecreamBox = go.GetComponent<IcecreamBox>();
		Transform tf = icecreamBox.m_cream.transform.Find("sprinkle");
		if(tf != null)
		{
			tf.GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
