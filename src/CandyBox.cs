/*
 * Shows a box of candies of one flavor: UpdateFlavor loads a sprite into m_candy and, once it
 * arrives, copies it to every candy in m_candies.
 */
using UnityEngine;
using UnityEngine.UI;

public class CandyBox : MonoBehaviour {

	public GameObject[] m_candies;
	public GameObject m_candy;
	public GameObject m_box;
	public GameObject m_triggle;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateFlavor(int flavor, string path)
	{
        RectTransform rectTrans = m_candy.GetComponent<RectTransform>();
        Image img = m_candy.GetComponent<Image>();

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path,img,delegate()
        {
            rectTrans.sizeDelta = img.sprite.rect.size;
            foreach (GameObject go in m_candies)
            {
                go.GetComponent<Image>().sprite = img.sprite;
                go.GetComponent<RectTransform>().sizeDelta = img.sprite.rect.size;
                // Random.Range over ints excludes 10, so each candy gets one of nine values from
                // -32 to 32 in steps of 8. These are used as rotation degrees and as the x offset.
                go.transform.localEulerAngles = new Vector3(0, 0, Random.Range(1, 10) * 8 - 40);
                go.transform.localPosition = new Vector3(Random.Range(1, 10)*8 - 40, 0);
            }
        }));
	}

	public void OnTouchBegin()
	{
	}

	public void OnTouchEnd()
	{
	}
}
