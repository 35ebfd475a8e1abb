/*
 * Builds a horizontal strip of candy-box cells for the decoration type in m_decType, then plays an
 * automatic scroll-in. Each cell's candy gets the drag, hover and touch handlers of the base
 * scroll view. An optional RewardManager on the same object receives the cells to lock, and it is
 * asked on touch whether a cell needs a reward before use. A touch that starts a reward request
 * disables further touches on that candy.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UnicornCandyBoxScrollViewController : DragItemScrollViewController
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
        // The Dictionary indexer throws KeyNotFoundException if m_decType has no entry.
        DecorationUtil util = dict[m_decType];
        Debug.Log("===========x,y,z ==" + util.beginIndex + "," + util.totalCount + "," + util.freeCount);
        m_cellCount = util.totalCount;
        for (int i = 0; i < m_content.transform.childCount; i++)
        {
            GameObject child = m_content.transform.GetChild(i).gameObject;
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop.
            GameObject.Destroy(child);
        }

        for (int i = 0; i < m_cellCount; i++)
        {
            GameObject cell = GameObject.Instantiate(prefab);
            cell.AddComponent<BaseObject>();
            cell.transform.SetParent(m_content.transform, false);
            cell.transform.localScale = new Vector3(scale, scale, scale);
            // The cell index is stored as the tag on both the cell and its candy. OnTouchBegin
            // reads it from the candy's parent.
            cell.GetComponent<BaseObject>().tag = i;
            // For example, with beginIndex 3, cell 0 loads m_pathPre + "3" + m_pathSuf + ".png".
            string path = m_pathPre + (util.beginIndex + i) + m_pathSuf + ".png";
            Debug.Log("==================path===" + path);
            CandyBox candyBox = cell.GetComponent<CandyBox>();
            candyBox.UpdateFlavor(i, path);
            candyBox.m_candy.AddComponent<BaseObject>().tag = i;
            RectTransform rectTrans = cell.GetComponent<RectTransform>();
            rectTrans.anchorMax = new Vector2(0, 1);
            rectTrans.anchorMin = new Vector2(0, 1);
            // Anchored top-left, a cell's centre x is spacing.x + cellSize.x × (i + 0.5). With
            // spacing 10 and width 100, cell 2 sits at 260.
            rectTrans.localPosition = (new Vector2(m_spacing.x + m_cellSize.x * (i + 0.5f), m_spacing.y - (m_cellSize.y / 2)));
            DragTool tool = candyBox.m_candy.GetComponent<DragTool>();
            tool.collidersContainer = m_actionTarget.transform;
            tool.isMove = m_isMove;
            tool.DragActionTriggerEvent += OnDragAction;
            tool.m_onHoverCollisions += OnHoverCollisions;
            tool.m_onHoverOutCollisions += OnHoverOutCollisions;
            candyBox.m_candy.GetComponent<UGUIDrag>().OnBeginDragAction += OnDragBegin;
            candyBox.m_candy.GetComponent<UGUIDrag>().OnEndDragAction += OnDragEnd;
            candyBox.m_candy.GetComponent<UGUIDrag>().OnBeginTouchAction += OnTouchBegin;
            candyBox.m_candy.GetComponent<UGUIDrag>().OnEndTouchAction += OnTouchEnd;

            m_itemsList.Add(cell);
        }
        // Spacing is counted once per cell here.
        float totalWidth = m_cellCount * (m_cellSize.x + m_spacing.x);
        float totalHeight = Mathf.Abs(m_spacing.y) * 2 + m_cellSize.y;
        m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, totalWidth);
        m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight);


        Vector2 mainSize = UnityHelp.GetMainCameraSize();

        // Scrolling stays off until both 3-second moves finish. First the content moves to
        // -totalWidth × 0.8 × 0.01 (a width of 1000 gives -8), then to minus half the camera
        // width.
        scrollEnable = false;
        Sequence seq = DOTween.Sequence();
        seq.Append(m_content.transform.DOMove(new Vector3((-totalWidth * 0.8f) * 0.01f, m_content.transform.position.y, m_content.transform.position.z), 3));
        seq.Append(m_content.transform.DOMove(new Vector3((-mainSize.x / 2), m_content.transform.position.y, m_content.transform.position.z), 3));
        seq.Play().OnComplete(delegate {
            scrollEnable = true;
        });

        // Without a RewardManager, cells get no locks.
        RewardManager rewardMgr = gameObject.GetComponent<RewardManager>();
        if (rewardMgr != null)
        {
            rewardMgr.m_utils = m_itemsList;
            rewardMgr.m_lockKey = m_decType;
            rewardMgr.AddLock();
        }
    }
    protected override void OnTouchBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        Debug.Log("======OnTouchBegin 1===");
        // m_shopShow blocks a second touch while a request is open. It is left true when a request
        // is made and cleared otherwise.
        if (m_shopShow)
        {
            return;
        }
        m_shopShow = true;
        RewardManager rewardMgr = gameObject.GetComponent<RewardManager>();
        if (rewardMgr != null)
        {
            bool request = rewardMgr.Requeset(drag.transform.parent.gameObject, drag.transform.parent.GetComponent<BaseObject>().tag);
            Debug.Log("======request 1===" + request);
            if (request)
            {
                // Only the touched candy is disabled.
                drag.canTouch = false;
                return;
            }

        }
        m_shopShow = false;
    }
}
