/*
 * Stacks ice cream scoops on a cone at the positions where the player drops them. AddCream checks
 * the drop point against a side window around the cream root, a floor set by the highest scoop
 * already placed, and a ceiling taken from the camera. A rejected drop spawns a scoop that falls
 * away and destroys itself, and the method returns false. An accepted drop parents a new scoop
 * under m_cream with a rising sorting order and returns true. Flavors 4 and above also get a
 * sprinkle sprite as a child of the scoop.
 */
using UnityEngine;
using DG.Tweening;

public class Icecream : MonoBehaviour {
	public Cone m_cone;
	public GameObject m_cream;
    public GameObject m_rect;
    /// <summary>
    /// Number of accepted scoops. It is incremented before use, so the first scoop gets sorting
    /// order 2 and its sprinkle gets 3.
    /// </summary>
    private int m_count;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns the larger of the given top and the world y of each direct child of m_cream. With no
    /// children the input comes back unchanged. For example, top -0.6 with children at 0.1 and 0.4
    /// returns 0.4.
    /// </summary>
    public float GetCreamTop(float top)
    {
        foreach (Transform tr in m_cream.transform)
        {
            top = Mathf.Max(tr.position.y, top);
        }

        return top;
    }



    public bool AddCream(int flavor, Vector3 pos)
    {

        Vector3 creamPos = m_cream.transform.position;
        int count = m_cream.transform.childCount;
        Bounds rectBounds = m_rect.GetComponent<BoxCollider2D>().bounds;
        float minTop = -0.6f;
        minTop = GetCreamTop(minTop);
        Debug.Log ("====Camera.main.orthographicSize===" + Camera.main.orthographicSize);
        // A drop is rejected if its x is more than 1.3 from the cream root, if its y is below the
        // floor, or if its y is above orthographicSize minus 1. Once a scoop exists it is also
        // rejected when y is less than 0.2 above the highest scoop: with the top scoop at 0.4, a
        // drop at 0.55 misses and one at 0.6 is kept.
        if (pos.x < creamPos.x - 1.3f || pos.x > creamPos.x + 1.3f || pos.y < minTop || (count > 0 && pos.y < minTop + 0.2f) || pos.y > Camera.main.orthographicSize - 1)
        {
            // The missed scoop is parented beside this object instead of under m_cream, so
            // GetCreamTop and childCount ignore it. It drops 15 units over 1 s and is then
            // destroyed.
            GameObject missedScoop = new GameObject("temp");
            missedScoop.AddComponent<SpriteRenderer>();

            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "icecream/dec/cream/" + (flavor + 1) + ".png", missedScoop));

            missedScoop.transform.SetParent(transform.parent, false);
            missedScoop.transform.position = pos;
            missedScoop.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";


            Sequence seq = DOTween.Sequence();
            seq.Append(missedScoop.transform.DOMove(new Vector3(0, -15, 0)+ pos, 1));
            seq.AppendCallback(delegate ()
            {
                Destroy(missedScoop);
            });



            if (flavor >= 4)
            {
                GameObject go = GameObject.Instantiate(Resources.Load("Prefab/Sprite") as GameObject);
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "icecream/dec/cream/sprinkle.png", go));

                // Because the sprinkle is parented to the falling scoop, it falls with it and is
                // destroyed with it.
                go.transform.SetParent(missedScoop.transform, false);

                go.GetComponent<SpriteRenderer>().sortingLayerName = "Tool";
                go.GetComponent<SpriteRenderer>().sortingOrder = 2;
                go.transform.localPosition = new Vector3(0, 0.3f, 0);
            }
            // A miss leaves m_cream and m_count unchanged.
            return false;
        }


		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_bread_fall);
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.GoodJob(), 0.2f);
        string path = "Prefab/CreamAdd";
        // Only the first accepted scoop uses the CreamBottom prefab; every later scoop uses
        // CreamAdd.
        if (count == 0)
        {
            path = "Prefab/CreamBottom";
        }

        GameObject scoop = GameObject.Instantiate(Resources.Load(path) as GameObject);
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "icecream/dec/cream/" + (flavor + 1) + ".png", scoop));

        scoop.transform.SetParent(m_cream.transform, false);
        scoop.transform.position = pos;
        scoop.GetComponent<SpriteRenderer>().sortingLayerName = "TransparentFX";
        // Scoops take even orders and sprinkles the odd order just above, so each sprinkle draws
        // over its own scoop but under the next one.
        scoop.GetComponent<SpriteRenderer>().sortingOrder = (++m_count) * 2;

        if (flavor >= 4)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefab/Sprite") as GameObject);
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "icecream/dec/cream/sprinkle.png", go));

            go.transform.SetParent(scoop.transform, false);

            go.GetComponent<SpriteRenderer>().sortingLayerName = "TransparentFX";
            go.GetComponent<SpriteRenderer>().sortingOrder = m_count * 2 + 1;

            go.transform.localPosition = new Vector3(0, 0.5f, 0);
        }

        return true;
    }
}
