/*
 * Fills a horizontal strip of candy boxes for the decoration type m_decType and wires each box's
 * drag events to the base controller's handlers. LoadItem rebuilds the cells from
 * DecorationConfig, sizes the content and plays a scroll preview with scrolling locked. It then
 * hands the cells to a RewardManager, when one is attached, for locking.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CandyBoxScrollViewController : DragItemScrollViewController {

	public GameObject prefab;

	// Use this for initialization
	void Start () {
		if(m_autoLoad)
		{
			LoadItem();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void LoadItem()
	{
		m_itemsList.Clear();
		Dictionary<string,DecorationUtil> decs = DecorationConfig.Instance.Decorations;
		Debug.Log("=======m_decType==== =="+m_decType);
		// A missing m_decType makes the dictionary indexer throw KeyNotFoundException.
		DecorationUtil util  = decs[m_decType];
		Debug.Log("===========x,y,z ==" + util.beginIndex + "," + util.totalCount + "," + util.freeCount);
		m_cellCount = util.totalCount;

		for(int i=0;i<m_content.transform.childCount;i++)
		{
			GameObject go = m_content.transform.GetChild(i).gameObject;
			// Destroy takes effect at the end of the frame, so old children still exist while the
			// new cells are added.
			Destroy(go);
		}

		for (int i=0;i<m_cellCount;i++)
		{
			GameObject obj = GameObject.Instantiate(prefab);
			obj.AddComponent<BaseObject>();
			obj.transform.SetParent(m_content.transform,false);
			obj.transform.localScale = new Vector3(scale,scale,scale);
			// tag is the cell's position in the strip, not its asset number.
			obj.GetComponent<BaseObject>().tag = i;

			// With beginIndex 10, cell 0 loads m_pathPre + "10" + m_pathSuf + ".png".
			string path = m_pathPre + (util.beginIndex + i) + m_pathSuf+".png";
			Debug.Log("==================path==="+path);
			obj.GetComponent<CandyBox>().UpdateFlavor(i,path);

			RectTransform rectTrans = obj.GetComponent<RectTransform>();
			rectTrans.anchorMin = new Vector2(0,1);
			rectTrans.anchorMax = new Vector2(0,1);
			// With top-left anchors, cell i is centered at spacing.x plus i and a half cell
			// widths.
			rectTrans.localPosition = new Vector2 (m_spacing.x+ m_cellSize.x*(i+0.5f), m_spacing.y-m_cellSize.y/2);
			DragTool dragUtil = obj.GetComponent<DragTool>();
			dragUtil.collidersContainer = m_actionTarget.transform;
			dragUtil.isMove = m_isMove;
            dragUtil.DragActionTriggerEvent += OnDragAction;
            dragUtil.m_onHoverCollisions += OnHoverCollisions;
            dragUtil.m_onHoverOutCollisions += OnHoverOutCollisions;
            obj.GetComponent<UGUIDrag>().OnBeginDragAction += OnDragBegin;
            obj.GetComponent<UGUIDrag>().OnEndDragAction += OnDragEnd;
            obj.GetComponent<UGUIDrag>().OnBeginTouchAction += OnTouchBegin;
			obj.GetComponent<UGUIDrag>().OnEndTouchAction += OnTouchEnd;
			m_itemsList.Add(obj);
        }

		float width = m_cellCount *(m_cellSize.x + m_spacing.x);
		float height = Mathf.Abs(m_spacing.y)*2+m_cellSize.y;
		m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,width);
		m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,height);
		Vector2 cameraSize = UnityHelp.GetMainCameraSize();

		// Scrolling stays locked through both three-second moves of the preview tween.
		scrollEnable = false;
		Sequence seq = DOTween.Sequence();

		// For example, a width of 1000 first moves the content to x = -8.
		seq.Append(m_content.transform.DOMove(new Vector3(-width*0.8f*0.01f,m_content.transform.position.y,m_content.transform.position.z),3f));
		seq.Append(m_content.transform.DOMove(new Vector3(-cameraSize.x/2,m_content.transform.position.y,m_content.transform.position.z),3f));
		seq.Play().OnComplete(()=>{
	        scrollEnable = true;
		});

		RewardManager reward = this.gameObject.GetComponent<RewardManager>();
        if(reward != null)
        {
            reward.m_utils = m_itemsList;
            reward.m_lockKey = m_decType;
			// The cells are handed over together with the lock key, and AddLock then runs on them.
			reward.AddLock();
		}
		return;
    }
}
