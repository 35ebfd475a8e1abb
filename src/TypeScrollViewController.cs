/*
 * Builds one cell per DecorationTypeUtil listed for m_decType, loading each icon and optional
 * highlight sprite by icon name from StreamingAssets and sizing the content as one row. LoadItem
 * runs on Start when m_autoLoad is set and fills m_decList and m_posY, which OnClick reads. A
 * click first passes m_bItemEnable and an optional RewardManager. It then either toggles selection
 * when m_allowFade is on or selects with an Up or Zoom animation. allowScroll turns on or off the
 * ScrollRect axes that were enabled at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 有类型选项，可初始化标记
/// 左右滑动
/// </summary>
public class TypeScrollViewController : MonoBehaviour {
		
	public string m_decType;
	
	private int m_cellCount;
	private GameObject m_curItem ;
	private int m_curIndex = -1;
	
	/// <summary>
	/// Captured in Start; the allowScroll setter only touches axes enabled then, so before Start it
	/// just stores the flag.
	/// </summary>
	private bool m_horizontal;
	private bool m_vertical;
	//default true
	public bool m_allowScroll = true;	
	
	/// <summary>
	/// Used only when m_allowFade is off.
	/// </summary>
	public enum ItemAnimationType {
		None,
		Up,
		Zoom
	}
	
	public GameObject m_content ;
	public bool m_autoLoad;
	public string m_pathPre = "decoration/icon/";
	public string m_hightLight = string.Empty;
	public GameObject m_itemPrefab;
	/// <summary>
	/// Applied to each cell at load; the Zoom animation scales to absolute 1.1 and 1, not relative
	/// to this.
	/// </summary>
	public float m_scale = 1f;
	private bool m_bItemEnable = true;

	public ItemAnimationType m_animationType ;
	private List< DecorationTypeUtil> m_decList = new List<DecorationTypeUtil>();
	private List<GameObject> m_itemsList = new List<GameObject>();
	public bool m_allowFade ;
    public GameObject curItem
    {
        get { return m_curItem; }
    }
	public void SetItemClickedEnable(bool enable = true) {
		m_bItemEnable = enable;
	}
	public bool allowScroll {		
		set {
			m_allowScroll = value;
			
			if(m_horizontal) {
				gameObject.GetComponent<ScrollRect>().horizontal = m_allowScroll;
			}
			
			if(m_vertical) {
				gameObject.GetComponent<ScrollRect>().vertical = m_allowScroll;
			}
		}
	}

	public delegate void VoideDelegate(int index, DecorationTypeUtil unit);
	
	//select call back
	public VoideDelegate onItemSelected;
	/// <summary>
	/// Resting y for the Up animation, set by LoadItem to minus half the cell height.
	/// </summary>
	private float m_posY;

	void Start () {
		
		Debug.Log ("=====m_allowScroll====="+m_allowScroll);
		m_horizontal = gameObject.GetComponent<ScrollRect>().horizontal;
		m_vertical = gameObject.GetComponent<ScrollRect>().vertical;
		
		if(m_autoLoad)
		{
			LoadItem();
		}			
	}

	void Update () {
	}
	
	public void LoadItem() {
		Dictionary<string, List< DecorationTypeUtil>> dics = DecorationConfig.Instance.DecorationTypes;
		// The indexer throws KeyNotFoundException when m_decType is missing from the config.
		m_decList = dics[m_decType];
		m_cellCount = m_decList.Count;
		for (int i = 0; i < m_content.transform.childCount; i++) {
			GameObject child = m_content.transform.GetChild (i).gameObject;
			GameObject.Destroy (child);
		}
		m_itemsList.Clear();
		for (int i = 0; i < m_cellCount; i++) {
			DecorationTypeUtil unit = m_decList[i];
			GameObject btn = Instantiate (m_itemPrefab);
			btn.AddComponent<BaseObject>().tag = i;
			btn.name = i.ToString ();			
			btn.transform.SetParent (m_content.transform, false);
			btn.transform.localScale = Vector3.one * m_scale;
            ItemCell cell = btn.GetComponent<ItemCell>();
			// The icon is shown on m_Bg; m_Btn stays hidden.
			cell.m_Btn.SetActive(false);
			m_itemsList.Add(btn);
			// Icons are found by name: iconName plus .png under m_pathPre, and for the highlight
			// the m_hightLight suffix goes before .png.
			string imagePath = m_pathPre + unit.iconName + ".png";
            {
                Image image = cell.m_Bg.GetComponent<Image>();
                image.SetNativeSize();
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, imagePath, cell.m_Bg.GetComponent<Image>(), () =>
                {
                    RectTransform rectTransform = cell.m_Bg.GetComponent<RectTransform>();
                    rectTransform.sizeDelta = image.sprite.rect.size;
                }));
            }
			// The highlight sprite is loaded, and highlights toggled below, only when m_hightLight
			// names its suffix.
			if (!string.IsNullOrEmpty (m_hightLight)) {
				string imagePath_h = m_pathPre + unit.iconName + m_hightLight + ".png";
                {
                    Image image_h = cell.m_Bg_h.GetComponent<Image>();
                    image_h.SetNativeSize();
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, imagePath_h, cell.m_Bg_h.GetComponent<Image>(), () =>
                    {
                        RectTransform rectTransform = cell.m_Bg_h.GetComponent<RectTransform>();
                        rectTransform.sizeDelta = image_h.sprite.rect.size;
                    }));
                }
			}				
			PointerClickListener.Get(btn).onClick = OnClick;
		}

		GridLayoutGroup gridGroup = m_content.GetComponent<GridLayoutGroup> ();
		// One row: 5 cells 100 wide with spacing 10 and no padding give 5 * 110 + 10 = 560; height
		// is 1.2 times the cell width.
		float width = m_cellCount * (gridGroup.cellSize.x + gridGroup.spacing.x) + gridGroup.spacing.x + gridGroup.padding.left;
		float height = 1.2f*gridGroup.cellSize.x;
		gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		gridGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		
		m_posY = -(gridGroup.cellSize.y / 2);
		
		RewardManager iManager = gameObject.GetComponent<RewardManager>();
		if (iManager != null) {
			iManager.m_utils = m_itemsList;
			iManager.m_lockKey = m_decType;
			iManager.m_beginIndex = 2;
			iManager.m_endIndex = 2;
			iManager.AddLock ();
		}
	}
	
	void OnClick(GameObject go) {

		// Clicks are dropped while SetItemClickedEnable(false) is in effect.
		if (!m_bItemEnable) {
			return;
		}
		Debug.Log ("======OnClickCallback");
		
		RewardManager iManager = gameObject.GetComponent<RewardManager> ();
		if (iManager != null) {
            bool canRequeset = iManager.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
			Debug.Log ("======request==="+canRequeset);
			// A true result lets RewardManager take the click before any selection change.
			if (canRequeset) {
				return;
			}
		}
		
		int index = int.Parse (go.name);
		
		ItemCell cell = go.GetComponent<ItemCell> (); 
		if (m_allowFade) {
			// Clicking the selected item again deselects it and reports index -1 with the first
			// entry; the next click on it selects it again.
			if (go == m_curItem) {				
                if (onItemSelected != null)
                {
                    onItemSelected(-1, m_decList[0]);
                }
				if (!string.IsNullOrEmpty (m_hightLight)) {
                    cell.SetItemHighlight(false);
                }
				// m_curIndex keeps the old index after this deselect.
				m_curItem = null;
			} else {				

				if (!string.IsNullOrEmpty (m_hightLight)) {
                    cell.SetItemHighlight(true);

					if (m_curItem != null) {
                        m_curItem.GetComponent<ItemCell>().SetItemHighlight(false);
					}
				}
				
				m_curItem = go;
				m_curIndex = index;
				
				if (onItemSelected != null) {
                    onItemSelected(m_curIndex, m_decList[m_curIndex]);
				}
			}
		} else {			
			// Without fading, clicking the current item again does nothing.
			if (go == m_curItem) {
				return;
			}			
			
			if (!string.IsNullOrEmpty (m_hightLight)) {
                cell.SetItemHighlight(true);

				if (m_curItem != null) {
                    m_curItem.GetComponent<ItemCell>().SetItemHighlight(false);
				}
			}
			
			if (m_animationType == ItemAnimationType.Up) {
				
				if (m_curItem != null) {
					// The previous item drops back to m_posY and the new one rises 20 units above
					// it over 0.3 s; only y changes.
					Vector3 curPos = m_curItem.transform.localPosition;
					curPos.y = m_posY;
					
					m_curItem.transform.DOLocalMove (curPos, 0.3f);
				}
				
				Vector3 pos = go.transform.localPosition;
				pos.y = m_posY + 20f;				
				go.transform.DOLocalMove (pos, 0.3f);
			} else if (m_animationType == ItemAnimationType.Zoom) {
				
				if (m_curItem != null) {
					// The previous item returns to scale 1 while the new one grows to 1.1.
					m_curItem.transform.DOScale (1f, 0.3f);
				}
				
				go.transform.DOScale (1.1f, 0.3f);
			}
			
			m_curItem = go;
			m_curIndex = index;

			Debug.Log("======onItemSelected"+onItemSelected);
			if (onItemSelected != null) {
				Debug.Log("======onItemSelected"+onItemSelected);
				// The callback receives the index and that cell's own DecorationTypeUtil.
				onItemSelected (m_curIndex, m_decList [m_curIndex]);
			}
		}
	}
}
