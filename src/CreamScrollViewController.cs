/*
 * Fills a one-row scroll strip with draggable cream items for the decoration type m_decType,
 * reading the item count and first image number from DecorationConfig. Each item gets an index
 * tag, an image path and drag and touch handlers on this controller. The content is then resized,
 * slid by a two-step tween with scrolling off, and passed to a RewardManager if one is on this
 * object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreamScrollViewController : DragItemScrollViewController
{
	public GameObject prefab;

	// Use this for initialization
	void Start()
	{
		if (m_autoLoad)
		{
			LoadItem();
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void LoadItem()
	{
		m_itemsList.Clear();

		Dictionary<string, DecorationUtil> dict = DecorationConfig.Instance.Decorations;
		Debug.Log("=======m_decType==== ==" + m_decType);
		// Throws KeyNotFoundException if m_decType has no entry in the config.
		DecorationUtil util = dict[m_decType];
		Debug.Log("===========x,y,z ==" + util.beginIndex + "," + util.totalCount + "," + util.freeCount);
		m_cellCount = util.totalCount;
		// destory children
		for (int i = 0; i < m_content.transform.childCount; ++i)
		{
			GameObject child = m_content.transform.GetChild(i).gameObject;
			GameObject.Destroy(child);
		}
		for (int i = 0; i < m_cellCount; i++)
		{
			var obj = GameObject.Instantiate(prefab);
			obj.AddComponent<BaseObject>();
			obj.transform.SetParent(m_content.transform, false);
			obj.transform.localScale = new Vector3(scale, scale, scale);
			obj.GetComponent<BaseObject>().tag = i;

			// Image numbers run on from beginIndex: with beginIndex 3, item 0 loads m_pathPre +
			// "3" + m_pathSuf + ".png".
			string path = this.m_pathPre + (util.beginIndex + i) + this.m_pathSuf + ".png";
			obj.GetComponent<CreamBag>().UpdateFlavor(i, path);

			RectTransform rtf = obj.GetComponent<RectTransform>();
			rtf.anchorMin = new Vector2(0, 1f);
			rtf.anchorMax = new Vector2(0, 1f);
			// Anchored top-left; with spacing.x 10 and cellSize.x 100, item 0 sits at x 110 and
			// item 2 at x 310, each centred half a cell below the top spacing.
			rtf.localPosition = new Vector2(m_spacing.x + m_cellSize.x * (i + 1), -m_spacing.y - m_cellSize.y / 2);

			DragTool tool = obj.GetComponent<DragTool>();
			tool.collidersContainer = m_actionTarget.transform;
			tool.isMove = m_isMove;
			tool.DragActionTriggerEvent += OnDragAction;

			tool.m_onHoverCollisions += OnHoverCollisions;
			tool.m_onHoverOutCollisions += OnHoverOutCollisions;
			obj.GetComponent<UGUIDrag>().OnBeginDragAction += OnDragBegin;
			obj.GetComponent<UGUIDrag>().OnEndDragAction += OnDragEnd;
			obj.GetComponent<UGUIDrag>().OnBeginTouchAction += OnTouchBegin;
			obj.GetComponent<UGUIDrag>().OnEndTouchAction += OnTouchEnd;
			m_itemsList.Add(obj);

		}
		// Five cells of width 100 with spacing 10 give a content width of 550.
		float stretchWidth = m_cellCount * (m_cellSize.x + m_spacing.x);
		float stretchHeight = m_spacing.y * 2 + m_cellSize.y;
		m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, stretchWidth);
		m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, stretchHeight);
		Vector2 size = UnityHelp.GetMainCameraSize();
		// Scrolling stays off until both 3-second moves finish; a width of 550 gives a first
		// target x of -4.4 world units (width × 0.008), then the content moves on to -size.x / 2.
		scrollEnable = false;
		Sequence sequence = DOTween.Sequence();

		sequence.Append(m_content.transform.DOMove(new Vector3(-stretchWidth * 0.8f * 0.01f, m_content.transform.position.y, m_content.transform.position.z), 3f));
		sequence.Append(m_content.transform.DOMove(new Vector3(-size.x / 2, m_content.transform.position.y, m_content.transform.position.z), 3f));
		sequence.Play().OnComplete(delegate ()
		{
			scrollEnable = true;
		});

		RewardManager rwm = gameObject.GetComponent<RewardManager>();
		if (rwm != null)
		{
			rwm.m_utils = m_itemsList;
			rwm.m_lockKey = m_decType;
			rwm.AddLock();
		}
	}

}
