/*
 * Builds a grid of item cells in m_content, one per totalCount of the DecorationUtil for
 * m_decType, loads each icon from StreamingAssets and sizes the content to fit. LoadItem runs on
 * Start when m_autoLoad is set and replaces any earlier cells. A RewardManager on the same
 * GameObject, when present, receives the cells and gets the first say on each click. Otherwise the
 * clicked cell becomes current, its highlight moves and onItemSelected reports its index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollViewController : MonoBehaviour {
	public GameObject m_content;
	public string m_decType;
	public bool m_autoLoad = true;
	public GameObject m_itemPrefab;
	public string m_pathPre = "decoration/icon/";
	public string m_pathSuf = string.Empty;

	/// <summary>
	/// Columns when scrolling vertically, rows when horizontally; the cell count is divided by it,
	/// rounding up, when sizing the content.
	/// </summary>
	public int m_col_row = 1;
	public string m_highlightPath = string.Empty;
	public bool m_showHighlight = true;

	protected int m_curIndex = -1;
	protected int m_cellCount;
	protected GameObject m_curItem;
	protected bool m_bItemEnable = true;
	protected List<GameObject> m_itemsList = new List<GameObject>();

	public delegate void VoideDelegate(int index, DecorationUtil util);
	public VoideDelegate onItemSelected;

	protected DecorationUtil m_decUtil;

    public GameObject curItem
    {
        get { return m_curItem; }
    }

	public void SetItemClickedEnable(bool enable = true) {
		m_bItemEnable = enable;
	}
	// Use this for initialization
	protected virtual void Start () {
		if(m_autoLoad)
		{
			LoadItem();
		}
	}

	// Update is called once per frame
	void Update () {		
	}
	/// <summary>
	/// Makes the slide across the screen play once per instance, not on every reload.
	/// </summary>
	private bool animationShown;
	public virtual void LoadItem() {
		Debug.Log ("========loadItem==="+m_decType);
		Dictionary<string, DecorationUtil> dics = DecorationConfig.Instance.Decorations;
		DecorationUtil util = dics[m_decType];
		m_decUtil = util;
		Debug.Log("===========x,y,z =="+util.beginIndex+","+util.totalCount+","+util.freeCount);
		m_cellCount = util.totalCount;
		// Destroy is deferred to the end of the frame, so childCount does not shrink during this
		// loop.
		for(int i = 0;i< m_content.transform.childCount; i++) {
			GameObject child = m_content.transform.GetChild(i).gameObject;
			GameObject.Destroy(child);
		}
		m_itemsList.Clear();
		for(int i =  0;i<m_cellCount;i++) {
			GameObject btn = Instantiate(m_itemPrefab);
			// The index is kept twice: in BaseObject.tag for RewardManager and in the name, which
			// OnClick parses back.
			btn.AddComponent<BaseObject>().tag = i;
			btn.name = i.ToString();
			btn.transform.SetParent(m_content.transform,false);
			ItemCell cell = btn.GetComponent<ItemCell>();
			cell.m_Bg.SetActive(false);
			m_itemsList.Add(btn);
            // With beginIndex 10, the cell at i = 2 loads file 12, plus m_pathSuf and .png, under
            // util.typePath.
            string imagePath = m_pathPre + util.typePath + "/" + (util.beginIndex + i) + m_pathSuf + ".png";
			Debug.Log ("====imagePath======"+imagePath);
            Image image = cell.m_Btn.GetComponent<Image>();
            image.SetNativeSize();
            // Once the sprite is loaded, the button is resized to the sprite's own size.
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, imagePath, cell.m_Btn.GetComponent<Image>(), () => 
			{	
				RectTransform rectTransform = cell.m_Btn.GetComponent<RectTransform>();
                rectTransform.sizeDelta = image.sprite.rect.size;				
			}));
			if(m_highlightPath != string.Empty)
			{
				StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_highlightPath, cell.m_Bg_h.GetComponent<Image>(), () => 
				{    
					RectTransform rectTransform = cell.m_Bg_h.GetComponent<RectTransform> ();
					rectTransform.sizeDelta = image.sprite.rect.size;
				}));
			}

			//animation
			btn.transform.localScale = new Vector3 (0f, 0f, 0f);
			// Each cell grows from zero to full size over 0.5 s after a 0.2 s delay.
			btn.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetDelay(0.2f);
			
			PointerClickListener.Get (btn).onClick = OnClick;
		}
		GridLayoutGroup gridGroup = m_content.GetComponent<GridLayoutGroup> ();
		// Only one axis is handled, vertical taking precedence, and the content is set to zero
		// along that axis.
		if(gameObject.GetComponent<ScrollRect>().vertical) {
			m_content.transform.localPosition = new Vector2(m_content.transform.localPosition.x, 0);
			// Rows round up by integer division: 7 cells in 3 columns give (7 + 2) / 3 = 3 rows.
			float height = (m_cellCount+m_col_row-1)/m_col_row*(gridGroup.cellSize.y + gridGroup.spacing.y) + gridGroup.spacing.y + gridGroup.padding.top;
			float width = 1.2f*(gridGroup.cellSize.x + gridGroup.spacing.x) * m_col_row;
			gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);			
		}else if(gameObject.GetComponent<ScrollRect>().horizontal) {
			//hor
			float width = (m_cellCount+m_col_row-1)/m_col_row*(gridGroup.cellSize.x + gridGroup.spacing.x) + gridGroup.spacing.x + gridGroup.padding.left;
			float height = 1.2f*(gridGroup.cellSize.y + gridGroup.spacing.y) * m_col_row;
			gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  width);
			gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			
			m_content.transform.localPosition = new Vector2(0, m_content.transform.localPosition.y);
		}
		if (!animationShown) {
			Vector2 mainCameraSize = UnityHelp.GetMainCameraSize();
			Sequence seq = DOTween.Sequence();
			seq.Append (m_content.transform.DOMove (new Vector3 (mainCameraSize.x / 2 - m_content.GetComponent<RectTransform> ().sizeDelta.x * 0.8f * 0.01f, m_content.transform.position.y, m_content.transform.position.z), 3));	
			seq.Append (m_content.transform.DOMove (new Vector3 (-mainCameraSize.x / 2, m_content.transform.position.y, m_content.transform.position.z), 3));
			seq.Play ().OnComplete (delegate {
			});
			animationShown = true;
		}

		// The item list and lock key are handed over before AddLock runs.
		RewardManager iManager = gameObject.GetComponent<RewardManager>();
		if(iManager != null) {
			iManager.m_utils = m_itemsList;
			iManager.m_lockKey = m_decType;
			iManager.AddLock();
		}
	}

	void OnClick(GameObject go)
	{						
		Debug.Log ("======OnClickCallback====m_bItemEnable=="+m_bItemEnable);
		if (!m_bItemEnable) {
			return;
		}		
		//解锁
		RewardManager iManager = gameObject.GetComponent<RewardManager>();
		if(iManager != null) {
			// A true result lets RewardManager take the click, and no selection happens.
			bool canRequeset = iManager.Requeset(go.gameObject,go.GetComponent<BaseObject>().tag);
			Debug.Log ("======request==="+canRequeset);
			if(canRequeset) {
				return;
			}
		}
		
		int index = int.Parse(go.name);
		
		ItemCell cell = go.GetComponent<ItemCell>(); 
        if (m_showHighlight)
        {
		    cell.SetItemHighlight(true);
        }  
		// The new highlight is set before the old one is cleared, so with m_showHighlight on a
		// reclicked current item stays lit; either way onItemSelected fires again.
		if(m_curItem != null && m_curItem != go && m_showHighlight) {
			m_curItem.GetComponent<ItemCell>().SetItemHighlight(false);
		}

		m_curItem = go;
		m_curIndex = index;
       
		if(onItemSelected != null) {
			// Every cell reports the same DecorationUtil; only the index tells them apart.
			onItemSelected(m_curIndex, m_decUtil);
		}
	}
}
