/*
 * Fills a scroll view with IcecreamBox cells from a prefab, using the count set for m_decType in
 * DecorationConfig. It sizes the content for horizontal or vertical scrolling and places each
 * cell. The first four cells start filled and the rest start empty. Cell click and drag-end events
 * go to an optional RewardManager first and reach this object's own delegates only when it does
 * not lock them. scrollEnable turns on or off the ScrollRect and the drag component of each direct
 * child of the content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class IcecreamScrollView : MonoBehaviour 
{
	/// <summary>
	/// LoadItem overwrites this with totalCount from the configuration.
	/// </summary>
	public int m_cellCount;
	public Vector2 m_cellSize = Vector2.zero;
	public Vector2 m_spacing = Vector2.zero;
	/// <summary>
	/// In horizontal mode this is the number of rows, and in vertical mode the number of columns,
	/// as the size formulas show.
	/// </summary>
	public int m_col_row = 1;
	public GameObject m_content;
	public string m_decType;
    public string m_pathPre;
    public string m_pathSuf;
    public bool m_autoLoadItem;
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onEmptyBoxClick,onIcecreamDragEnd,onIcecreamDragBegin;
    private GameObject m_curItem;
    private bool m_scrollEnable = true;
    /// <summary>
    /// Cells are kept in creation order, so a cell's list index equals its BaseObject tag and its
    /// flavor.
    /// </summary>
    List<GameObject> m_list = new List<GameObject>();
    public bool scrollEnable
    {
        set {
            m_scrollEnable = value;

            ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();
            scrollRect.enabled = value;

            foreach (Transform child in m_content.transform)
            {
                GameObject go = child.gameObject;

                UGUIDrag drag = go.GetComponent<UGUIDrag>();
                drag.enabled = value;

            }

        }
        get {
            return m_scrollEnable;
        }
    }

	// Use this for initialization
	void Start () {
        // When auto-load is off, another object must call LoadItem.
        if (m_autoLoadItem)
        {
            LoadItem();
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void LoadItem()
	{
        m_list.Clear();


        Dictionary<string, DecorationUtil> decorations = DecorationConfig.Instance.Decorations;
        Debug.Log("=======m_decType==== ==" + m_decType);
        // The dictionary indexer throws if m_decType has no entry.
        DecorationUtil util = decorations[m_decType];
        Debug.Log("===========x,y,z ==" + util.beginIndex + "," + util.totalCount + "," + util.freeCount);
        m_cellCount = util.totalCount;

        // Destroy is deferred until the end of the frame, so the old children stay under m_content
        // for the rest of this call.
        for (int i = 0; i < m_content.transform.childCount;i++ )
        {
            GameObject go = m_content.transform.GetChild(i).gameObject;
            Destroy(go);
        }

	    ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();
	    // Horizontal mode wins if both scroll flags are set.
	    if(scrollRect.horizontal == true)
	    {
		    // Integer ceiling of columns: for example, 10 cells in 2 rows with 100 cells and 10
		    // spacing gives (10+1)/2*110 = 550.
		    float cx = (m_cellCount + m_col_row - 1) / m_col_row * (m_cellSize.x + m_spacing.x);
		    float cy = (m_cellSize.y + m_spacing.y) * m_col_row;
		
		    m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cx);
		    m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cy);
	    }
	    else if(scrollRect.vertical == true)
	    {
		    // Rows use the same integer ceiling. For example, 7 cells in 3 columns with 100 cells
		    // and 10 spacing gives (7+2)/3 = 3 rows, or 330.
		    float cy = (m_cellCount + m_col_row - 1) / m_col_row * (m_cellSize.y + m_spacing.y);
		    float cx = (m_cellSize.x + m_spacing.x) * m_col_row;
		
		    m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cx);
		    m_content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cy);
	    }
		
		for(int i = 0; i < m_cellCount; i++)
		{
			// BaseObject is added to each new instance and its tag is set to i. The click and
			// drag-end handlers pass this tag to RewardManager.
			GameObject go = GameObject.Instantiate(Resources.Load("Prefab/IceBox") as GameObject);
            go.AddComponent<BaseObject>();
			go.transform.SetParent(m_content.transform, false);
			go.GetComponent<BaseObject>().tag = i;
            IcecreamBox item = go.GetComponent<IcecreamBox>();
            // The flavor equals the index, so cell i loads image i+1.
            item.UpdateFlavor(i);
            item.onEmptyBoxClick = OnBoxClick;
            item.onIcecreamDragEnd = OnCreamDragEnd;
            item.onIcecreamDragBegin = OnCreamDragBegin;

            // Indices 0 to 3 start filled. With totalCount 6, cells 4 and 5 show the gray box.
            if (i > 3)
            {
                item.Empty = true;
            }
            else
            {
                item.Empty = false;
            }

            if (scrollRect.horizontal == true)
            {
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0, 0.5f);
                rect.anchorMax = new Vector2(0, 0.5f);
                // The cell is anchored at left middle, with x = spacing + size*(i+1). With spacing
                // 10 and size 100, cell 0 is at 110 and cell 1 at 210.
                rect.localPosition = new Vector2(m_spacing.x + m_cellSize.x * (i + 1), 0);
            }
            else if (scrollRect.vertical == true)
            {
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0, 1);
                rect.anchorMax = new Vector2(0, 1);
                // The cell is anchored at top left. With spacing 10 and size 100, y is -10-50-10 =
                // -70 for cell 0 and -10-50-110 = -170 for cell 1.
                rect.localPosition = new Vector3(m_cellSize.x /2, -m_spacing.y - m_cellSize.y / 2 - (m_spacing.y + m_cellSize.y * i));
                Debug.Log ("==================="+rect.localPosition);
            }
            m_list.Add(go);
		}

        RewardManager manager = gameObject.GetComponent<RewardManager>();
        if (manager != null)
        {
            // The manager receives the finished list and the lock key before AddLock runs.
            manager.m_utils = m_list;
            manager.m_lockKey = m_decType;
            manager.AddLock();
        }
		
	}

    public void SetBoxFilled(int index)
    {
        // Unlike GetBox, there is no range check here, so a bad index throws from the list.
        GameObject go = m_list[index];
        go.GetComponent<IcecreamBox>().Empty = false;
    }

    public int GetBoxCount()
    {
        return m_list.Count;
    }

    public GameObject GetBox(int index)
    {
        if (index >= m_list.Count || index < 0)
        {
            Debug.LogError("=======out of range " + index);
            return null;
        }
        return m_list[index];
    }

    void OnBoxClick(GameObject go)
    {

        RewardManager manager = gameObject.GetComponent<RewardManager>();
        if (manager != null)
        {
            // A true result ends the click here, and onEmptyBoxClick is not raised.
            bool lockd = manager.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
            Debug.Log("======request==="+lockd);
            if (lockd == true)
            {
                return;
            }
        }

        if (onEmptyBoxClick != null)
        {
            onEmptyBoxClick(go);
        }
    }

    void OnCreamDragEnd(GameObject go)
    {
        RewardManager manager = gameObject.GetComponent<RewardManager>();
        if (manager != null)
        {
            // Drag end is gated the same way as a click, using the cell's tag as its index.
            bool lockd = manager.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
            Debug.Log("======request===" + lockd);
            if (lockd == true)
            {
                return;
            }
        }

        if (onIcecreamDragEnd != null)
        {
            onIcecreamDragEnd(go);
        }
    }

    void OnCreamDragBegin(GameObject go)
    {
        // Drag begin is forwarded without asking RewardManager.
        if (onIcecreamDragBegin != null)
        {
            onIcecreamDragBegin(go);
        }
    }


}
