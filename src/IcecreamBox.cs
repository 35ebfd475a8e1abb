/*
 * Manages one ice cream box cell, which has a box image, a gray box image, a draggable cream image
 * and an optional decoration. It passes a click on the gray box, and the start and end of a cream
 * drag, to delegates set by its owner, always sending its own GameObject. The cream is transparent
 * except while being dragged. UpdateFlavor starts coroutines that load the images from
 * StreamingAssets paths built from the flavor number. Setting Empty switches which images are
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IcecreamBox : MonoBehaviour
{
	public string m_boxPathPre = "icecream/box/box_icon/";
	public string m_creamPathPre = "icecream/dec/cream/";
	public GameObject m_box,m_boxGray;
	public GameObject m_cream;
	public GameObject m_decoration;
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onEmptyBoxClick,onIcecreamDragEnd,onIcecreamDragBegin;
	private int m_flavorIndex = -1;
	private bool m_empty;

	void Start () {
		m_cream.transform.position = m_cream.transform.position + new Vector3(0,0,-2);
        // Only the gray box has a click listener. Empty enables the gray image only in the empty
        // state, so clicks arrive through it then.
        m_boxGray.GetComponent<PointerClickListener>().onClick = OnBoxClick;
        m_cream.GetComponent<UGUIDrag>().OnEndDragAction += OnCreamDragEnd;
        m_cream.GetComponent<UGUIDrag>().OnBeginDragAction += OnCreamDragBegin;
        m_cream.GetComponent<UGUIDrag>().OnDragAction += OnCreamDrag;
        // The cream starts fully transparent. OnCreamDrag turns it white and OnCreamDragEnd clears
        // it again, so it is visible only during a drag.
        m_cream.GetComponent<Image>().color = Color.clear;
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnBoxClick(GameObject go)
    {
        if (onEmptyBoxClick != null)
        {
            onEmptyBoxClick(this.gameObject);
        }
    }

    void OnCreamDragBegin(UGUIDrag go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (onIcecreamDragBegin != null)
        {
            onIcecreamDragBegin(this.gameObject);
        }
    }

    void OnCreamDrag(UGUIDrag go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The check skips reassigning the colour on every drag event once the cream is already
        // white.
        if (m_cream.GetComponent<Image>().color != Color.white)
            m_cream.GetComponent<Image>().color = Color.white;
    }

    void OnCreamDragEnd(UGUIDrag go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The cream is hidden before the listener runs, so the listener sees it transparent again.
        m_cream.GetComponent<Image>().color = Color.clear;
        if (onIcecreamDragEnd != null)
        {
            onIcecreamDragEnd(this.gameObject);
		}
    }

    public void ShowDecoration(bool show = true)
    {
        // The decoration is optional, and Unity's null check skips it when it is not assigned.
        if (m_decoration)
        {
            m_decoration.SetActive(show);
        }
    }

    public void UpdateFlavor(int flavor)
    {
        // A repeated flavor skips the reload. Because the index starts at -1, the first call with
        // any non-negative flavor always loads.
        if (m_flavorIndex == flavor)
            return;

        m_flavorIndex = flavor;
    
        // File numbers are the flavor plus one, so flavor 0 loads "1.png". The gray box always
        // loads "ui.png" whatever the flavor.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_boxPathPre + (m_flavorIndex + 1) + ".png", m_box.GetComponent<Image>()));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_boxPathPre + "ui.png", m_boxGray.GetComponent<Image>()));
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_creamPathPre + (m_flavorIndex + 1) + ".png", m_cream.GetComponent<Image>()));
    }

    public bool Empty
    {
        get
        {
            return m_empty;
        }
        set
        {
            m_empty = value;
            // The empty state hides the cream and shows the gray box and leaves m_box as it was.
            // The filled state enables the cream and the box and hides the gray box.
            if (m_empty)
            {
                m_cream.GetComponent<Image>().enabled = false;
                m_boxGray.GetComponent<Image>().enabled = true;
            }
            else
            {
                m_cream.GetComponent<Image>().enabled = true;
                m_box.GetComponent<Image>().enabled = true;
                m_boxGray.GetComponent<Image>().enabled = false;
            }
        }
    }

    public Vector3 GetCreamWorldPos()
    {
        return m_cream.transform.position;
    }
}
