/*
 * Fills a scroll list with draggable decoration images for the configuration entry named by
 * m_decType and lays them out inside m_content. It then slides the content into view with a
 * DOTween sequence while scrolling and dragging are switched off. Each item gets UGUIDrag and
 * DragTool components whose touch, drag and collider events reach the protected handlers here,
 * which pass them on through the public delegates and event. An optional RewardManager on the same
 * GameObject receives the item list and can claim a touch. While it holds one, m_shopShow
 * suppresses drag actions and hover callbacks until the touch or drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class DragItemScrollViewController : MonoBehaviour
{
    public delegate void DragActionTrigger(GameObject go,Collider2D col);
    public delegate void VoidDelegate(GameObject go) ;

    public event DragActionTrigger onDragActionTriggerEvent;   //拖拽时触发的delegate

    public GameObject m_actionTarget;           //拖拽时的对象（一般情况下是已经生成好的可视化区域中的相关特效图片）
    public int m_cellCount;                     //列表元素总数
    public GameObject m_content;                //列表元素的父物体，如果有，会将这些列表元素包含在父物体中

    //拖拽物体的相关数据
    public string m_decType;                    //配置文件中的装饰物名称
    public string m_pathPre;                    //装饰物路径的前缀
    public string m_pathSuf;                    //装饰物路径的后缀

    public Vector2 m_cellSize = Vector2.zero;   //每一个拖拽物体的size
    public Vector2 m_spacing = Vector2.zero;    //间距

    public bool m_isMove;                       //拖拽物体的物体是否自身跟着移动
    public bool m_autoLoad;                     //是否启动奖励物流程

    public float scale = 1;                     //装饰物的缩放

    public VoidDelegate m_onHoverCollisions;    //拖拽感应触发时，拖拽物体开始对应动作所需执行的函数
    public VoidDelegate m_onHoverOutCollisions; //结束对应动作时，拖拽物体的函数
    public VoidDelegate m_onDragBegin;          //拖拽开始时，拖拽物体的函数
    public VoidDelegate m_onDragEnd;            //拖拽结束时，拖拽物体的函数

    protected bool m_scrollEnable = true;       //是否按照列表的方式来控制拖拽物体的列表效果

    protected List<GameObject> m_itemsList = new List<GameObject>();
    public Action onFinishShow;                 //列表动画完成时触发的函数

    protected bool m_shopShow;

    private GameObject m_curItem;

    //===================================
    public bool scrollEnable {
        get { return m_scrollEnable; }
        set
        {
            // Needs a ScrollRect on this GameObject. The UGUIDrag of every direct child of
            // m_content is toggled too, so items cannot be dragged while the list is locked.
            m_scrollEnable = value;
            ScrollRect scrollRect = this.gameObject.GetComponent<ScrollRect>();
            scrollRect.enabled = value;

            foreach (Transform item in this.m_content.transform)
            {
                GameObject go = item.gameObject;
                UGUIDrag drag = go.GetComponent<UGUIDrag>();
                if (drag)
                {
                    drag.enabled = value;
                }
            }

        }
    }


    // Use this for initialization
    void Start()
    {
        // LoadItem runs automatically only when m_autoLoad is set; otherwise a caller triggers it.
        // Either way DecorationConfig.Instance.Init must already have run, because Decorations is
        // null until then.
        if (m_autoLoad) {
            LoadItem();
        }
    }

	// Update is called once per frame
	void Update () {

    }

    public virtual void LoadItem() 
    {
        Dictionary<string, DecorationUtil> dict = DecorationConfig.Instance.Decorations;
        Debug.Log("=======m_decType====" +" =="+ m_decType);
        // Throws KeyNotFoundException when m_decType has no entry in the configuration table.
        DecorationUtil util = dict[m_decType];
        Debug.Log("==========="+ "x,y,z ==" + util.beginIndex+","+util.totalCount+","+util.freeCount);
        m_cellCount = util.totalCount;
        
        //先清空之前留下的拖拽元素
        for (int i = 0; i < this.m_content.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this index loop walks the old children.
            GameObject obj = this.m_content.transform.GetChild(i).gameObject;
            GameObject.Destroy(obj);
        }
        this.m_itemsList.Clear();
        //生成不同的拖拽元素
        for (int i = 0; i < m_cellCount; i++)
        {
            Vector2 pos = Vector2.zero;
            if (gameObject.GetComponent<ScrollRect>().horizontal)
            {
                // With a cell width of 100 and x spacing of 10, item 0 is placed at x 110 and item
                // 1 at x 220; the spacing is added per cell, as in the content width below.
                pos = new Vector2((this.m_spacing.x + this.m_cellSize.x) * (i + 1), -this.m_spacing.y - this.m_cellSize.y / 2);
            }
            else
            {
                // Vertical lists step upward by cell height only: with a cell height of 100 and y
                // spacing of 10, item 0 sits at y 110 and item 1 at y 210.
                pos = new Vector2(-this.m_spacing.x - this.m_cellSize.x / 2, this.m_spacing.y + this.m_cellSize.y * (i + 1));
            }
            GameObject go = new GameObject("Image" + i);
            go.AddComponent<RectTransform>();
            go.AddComponent<BaseObject>();

            go.AddComponent<UGUIDrag>();
            go.AddComponent<DragTool>();

            m_itemsList.Add(go);
			
            go.transform.SetParent(this.m_content.transform, false);
            go.transform.localScale = new Vector3(scale, scale, scale);
            // The tag holds the item index, which OnTouchBegin passes to the RewardManager.
            go.GetComponent<BaseObject>().tag = i;
            // File numbers start at the entry's beginIndex: for candy, beginIndex 2 and totalCount
            // 11 give files numbered 2 through 12 between m_pathPre and m_pathSuf.
            string path = m_pathPre+ (util.beginIndex + i) +m_pathSuf+ ".png";
            RectTransform rectTrans = go.GetComponent<RectTransform>();
            rectTrans.anchorMin = new Vector2(0, 1);
            rectTrans.anchorMax = new Vector2(0, 1);
            rectTrans.localPosition = pos;
            // The Image is created here and filled asynchronously from StreamingAssets on a
            // coroutine owned by this controller. The RectTransform is resized to the sprite's own
            // size only once loading completes.
            this.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, go.AddComponent<Image>(), delegate
            {
                rectTrans.sizeDelta = go.GetComponent<Image>().sprite.rect.size;
            }));
             
            UGUIDrag drag = go.GetComponent<UGUIDrag>();
            drag.releaseAutoBack = true;
            drag.sendHoverEvent = true;
            drag.autoSendHoverEvent = true;
            // A mask of 1 limits the ray cast to layer 0.
            drag.rayCastMask = 1;
            drag.backEffect = UGUIDrag.DragBackEffect.TweenPosition;
            drag.backDuring = 0.5f;
            drag.tweenEase = Ease.Linear;

            DragTool tool = go.GetComponent<DragTool>();
            // Hover and drop detection uses the colliders under m_actionTarget, which must be
            // assigned before loading.
            tool.collidersContainer = m_actionTarget.transform;
            tool.isMove = this.m_isMove;
            tool.DragActionTriggerEvent += this.OnDragAction;
            tool.m_onHoverCollisions += this.OnHoverCollisions;
            tool.m_onHoverOutCollisions += this.OnHoverOutCollisions;

            go.GetComponent<UGUIDrag>().OnBeginTouchAction += OnTouchBegin;
            go.GetComponent<UGUIDrag>().OnEndTouchAction += OnTouchEnd;
            go.GetComponent<UGUIDrag>().OnBeginDragAction += OnDragBegin;
            go.GetComponent<UGUIDrag>().OnEndDragAction += OnDragEnd;
        }

        //设定列表元素的父物体的位置和大小
        float width = m_cellCount * (this.m_cellSize.x + this.m_spacing.x);
        // Width is the cell count times cell width plus spacing, so 11 cells of 100 with spacing
        // 10 give 1210, and it is applied even to vertical lists. Height fits one row with spacing
        // above and below.
        float height = this.m_spacing.y * 2 + this.m_cellSize.y;

        this.m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        this.m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        //将列表移动到显示点
        Vector2 mainSize = UnityHelp.GetMainCameraSize();
        // Scrolling and dragging stay off through both three-second moves and are switched back
        // on, after onFinishShow, in the completion callback. The first target x comes from the
        // content width, so 1210 becomes -9.68; y and z are read once when the sequence is built.
        scrollEnable = false;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(this.m_content.transform.DOMove(new Vector3(-width * 0.8f * 0.01f, this.m_content.transform.position.y, this.m_content.transform.position.z), 3f));
        sequence.Append(this.m_content.transform.DOMove(new Vector3(-mainSize.x / 2, this.m_content.transform.position.y, this.m_content.transform.position.z), 3f));
        sequence.Play().OnComplete(delegate
        {
            if (onFinishShow != null)
            {
                onFinishShow();
            }
            scrollEnable = true;
        });
        //读取RewardManager文件，查找并新增引导锁的目标物体集合与拖拽目标物体种类
        RewardManager reward = this.gameObject.GetComponent<RewardManager>();
        // The RewardManager gets the same list instance that later loads clear and refill, plus
        // m_decType as its lock key, before AddLock runs.
        if (reward != null)
        {
            reward.m_utils = m_itemsList;
            reward.m_lockKey = m_decType;
            reward.AddLock();
        }
    }
	public List<GameObject> GetItemList(){
		return m_itemsList;
	}
    public GameObject GetItem(int index)
    {
        // Only the upper bound is checked; a negative index reaches the List indexer, which throws
        // ArgumentOutOfRangeException.
        if (index > m_itemsList.Count-1)
        {
            Debug.LogWarning("out of range of list");
            return null;
        }
        return m_itemsList[index];
    }

    protected virtual void OnTouchBegin(UGUIDrag drag, PointerEventData data) {

        Debug.Log("======OnTouchBegin 1===");
        // m_shopShow is set before asking the RewardManager. If Requeset returns true the flag
        // stays set and this item's canTouch is off until OnTouchEnd; otherwise, or with no
        // RewardManager, it is cleared again.
        if (m_shopShow)
        {
            return;
        }
        m_shopShow = true;
        var reward = this.gameObject.GetComponent<RewardManager>();
        if (reward != null)
        {
            var show = reward.Requeset(drag.gameObject, drag.GetComponent<BaseObject>().tag);
            Debug.Log("======request 1==="+show);
            if (show)
            {
                drag.canTouch = false;
                return;
            }
        }
        m_shopShow = false;
    }

    protected virtual void OnTouchEnd(UGUIDrag drag, PointerEventData data) {

        Debug.Log("======OnTouchEnd 1===");
        // Releasing the touch clears the reward claim and lets the item be touched again.
        m_shopShow = false;
        drag.canTouch = true;
    }
    protected virtual void OnDragBegin(UGUIDrag drag ,PointerEventData data) {
        if (this.m_onDragBegin != null) {
            this.m_onDragBegin(drag.gameObject);
        }
    }
    protected virtual void OnDragEnd(UGUIDrag drag ,PointerEventData data){
        if (this.m_onDragEnd != null) {
            this.m_onDragEnd(drag.gameObject);
        }
        m_shopShow = false;
    }
    protected virtual void OnDragAction(UGUIDrag drag,DragTool tool, Collider2D col)
    {
        Debug.Log("======OnDragAction 1===");
        // Items that move with the drag use the hover callbacks instead. A drop action is
        // therefore forwarded only for items that stay in place and only while no reward request
        // holds the touch.
        if (m_isMove) {
            return;
        }

        if (m_shopShow)
        {
            return;
        }

        Debug.Log("======OnDragAction 2===");
        if (this.onDragActionTriggerEvent != null)
        {
            this.onDragActionTriggerEvent(drag.gameObject, col);
        }
    }
    protected virtual void OnHoverCollisions(GameObject go) {

        if (m_shopShow) {
            return;
        }
        // Hover callbacks are the counterpart of OnDragAction: they fire only for items that move
        // themselves.
        if (!m_isMove) {
            return;
        }
        if (this.m_onHoverCollisions != null) {
            this.m_onHoverCollisions(go);
        }
    }
    protected virtual void OnHoverOutCollisions(GameObject go) {
        // Hover-out is forwarded unconditionally, so listeners may receive it without a preceding
        // hover callback.
        if (this.m_onHoverOutCollisions != null) {
            this.m_onHoverOutCollisions(go);
        }
    }
}
