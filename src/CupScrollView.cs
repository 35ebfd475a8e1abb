/*
 * Builds a grid of cup items for one decoration type and forwards taps on them. LoadItem reads the
 * type's entry from DecorationConfig and destroys the old children. For each cell it then makes an
 * empty wrapper holding an instantiated prefab whose BaseObject tag and UICup index both equal the
 * cell index. It sizes the content rect along the scrolling axis and hands the items to a
 * RewardManager on the same object if one is present. OnClick lets that RewardManager claim a tap
 * first; otherwise it records the item and raises onCupClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CupScrollView : ScrollViewController
{
	public int m_scale = 1;

	public event System.Action<GameObject,int> onCupClick;
	// Use this for initialization
	protected override void Start()
	{
		base.Start ();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public override void LoadItem()
	{
		Debug.Log ("========loadItem==="+m_decType);
		var info = DecorationConfig.Instance.Decorations[m_decType];
		m_decUtil = info;
		Debug.Log ("===========x,y,z ==" + info.beginIndex + "," + info.totalCount + "," + info.freeCount);
		
		m_cellCount = info.totalCount;
		// Destroy is deferred to the end of the frame, so childCount stays the same while this
		// loop runs.
		for(int i=0;i<m_content.transform.childCount;i++)
		{
			GameObject child = m_content.transform.GetChild(i).gameObject;
			Destroy(child);
		}
		m_itemsList.Clear ();
		// 创建 items
		for (int i = 0; i < m_cellCount; i++)
		{	
			GameObject item = new GameObject("item"+i);
			item.transform.SetParent (m_content.transform,false);
			item.AddComponent<RectTransform>();

			GameObject go = GameObject.Instantiate(m_itemPrefab);
			// The tag is the cell index; OnClick reads it back as m_curIndex and also passes it to
			// the reward request.
			go.GetComponent<BaseObject> ().tag = i;

			go.transform.SetParent (item.transform,false);
			var cup = go.GetComponent<UICup>();
			cup.transform.localScale = new Vector3 (m_scale,m_scale,m_scale);
			m_itemsList.Add(go);


			cup.m_cupIndex = i;

			cup.onCupClick += OnClick;
			
			
		}
		
		
		
		GridLayoutGroup grid = m_content.GetComponent<GridLayoutGroup> ();
		if (gameObject.GetComponent<ScrollRect> ().vertical) {
			m_content.transform.localPosition = new Vector2 (m_content.transform.localPosition.x, 0);
			// The row count rounds up under integer division: 10 cells at 3 per row give (10 + 2)
			// / 3 = 4 rows, each cellSize.y plus spacing tall.
			float height = (m_cellCount + m_col_row - 1) / m_col_row * (grid.cellSize.y + grid.spacing.y) + grid.spacing.y + grid.padding.top;
			float width = 1.2f*(grid.cellSize.x + grid.spacing.x) * m_col_row;
			grid.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);
			grid.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		}else if(gameObject.GetComponent<ScrollRect> ().horizontal){
			float width = (m_cellCount + m_col_row - 1) / m_col_row * (grid.cellSize.x + grid.spacing.x) + grid.spacing.x + grid.padding.left;
			float height = 1.2f*(grid.cellSize.y + grid.spacing.y) * m_col_row;
			grid.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);
			grid.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
			m_content.transform.localPosition = new Vector2 (0, m_content.transform.localPosition.y);
		}


		RewardManager controller = this.gameObject.GetComponent<RewardManager>();
		if(controller != null)
		{
			controller.m_utils = m_itemsList;
			controller.m_lockKey = m_decType;
			controller.AddLock();
		}
		
	}
	

	//道具点击回调
	void OnClick(GameObject go)
	{

		
		Debug.Log("======OnClickCallback====m_bItemEnable=="+m_bItemEnable);
		
		if(!m_bItemEnable)
			return;
		
		
		
		
		RewardManager controller = this.gameObject.GetComponent <RewardManager>();
		if(controller != null)
		{
			// A true result means the RewardManager took the tap, so no item is recorded and no
			// event fires.
			bool ret = controller.Requeset(go.gameObject, go.GetComponent<BaseObject>().tag);
			Debug.Log("======request==="+ret);
			if(ret )
			{
                return;
			}
			
		}
		
		int tag = go.GetComponent <BaseObject>().tag;

		m_curItem = go;
		m_curIndex = tag;
		
		if(onCupClick != null)
		{
			onCupClick(go,m_curIndex);
		}
		
	}
	

	
}
