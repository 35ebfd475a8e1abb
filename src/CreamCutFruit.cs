/*
 * Drives a staged cutting animation for a cream fruit. Start makes sure a target fruit object
 * exists. Each DoCut call then acts by fruit type and a private cut counter: it either slides
 * numbered child slices apart or swaps textures and spawns new piece sprites. GetNextCutWorldPos
 * reads the same counter to place those pieces, so it must run before the counter is raised, as
 * DoCut does. Spawned pieces start as empty SpriteRenderers that SpriteLoader coroutines fill in,
 * and the finish callback fires when the counter reaches m_cutStep.
 */
using UnityEngine;
using DG.Tweening;

public class CreamCutFruit : MonoBehaviour
{
    /// <summary>
    /// Selects the branch in DoCut and GetNextCutWorldPos. Normal and Single move existing
    /// children, while Vallian and Mint load textures from Resources and spawn pieces.
    /// </summary>
    public enum FruitType
    {
        Normal,
        Single,
        Vallian,
        Mint
    }

    public FruitType m_fruitType = FruitType.Normal;
    public GameObject m_cutTargetFruit;

    /// <summary>
    /// Appended to the prefab path in Start, so index 2 loads Prefab/CreamFruit2.
    /// </summary>
    public int m_flavorIndex;//口味索引

    public delegate void VoidDelegate();

    /// <summary>
    /// Invoked from DoCut when the cut count first equals m_cutStep. It is skipped when left null.
    /// </summary>
    public VoidDelegate onCutFinishCallback;

    /// <summary>
    /// Prefix for Resources texture paths; the stage number is appended with no extension.
    /// </summary>
    public string m_pathPre;

    /// <summary>
    /// Number of DoCut calls that completes the fruit. For Normal it is also the name of the first
    /// child slice moved.
    /// </summary>
    public int m_cutStep = 1;
    public int m_pieceCount = 1;

    /// <summary>
    /// Cuts done so far, starting at 0. Nothing in this class lowers or resets it.
    /// </summary>
    private int m_cutCount;
    public Vector2 m_colSize;

    void Start()
    {
        // A fruit is only built when none was assigned. Passing false keeps the prefab's local
        // transform relative to this object.
        if (m_cutTargetFruit == null)
        {
            m_cutTargetFruit = Instantiate(Resources.Load("Prefab/CreamFruit"+m_flavorIndex) as GameObject);
            m_cutTargetFruit.name = "main";
            m_cutTargetFruit.transform.SetParent(this.transform, false);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void updateFruit(string path)
    {
        // Replaces the target's texture from StreamingAssets. The coroutine runs on this object,
        // so it stops if the object is disabled.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, m_cutTargetFruit));
    }

    public void DoCut()
    {
        Debug.Log("============do cut===");

        if (m_fruitType == FruitType.Normal)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_dont_cut_fingers);
            // Children are named by number and taken from the highest down. With m_cutStep 3 the
            // cuts move "3", then "2", then "1"; a missing child leaves only the sound.
            var f = m_cutTargetFruit.transform.Find((m_cutStep - m_cutCount).ToString());
            if (f)
            {
                f.DOMoveX(f.position.x + 0.5f, 0.3f);
                f.DOLocalRotate(new Vector3(0, 0, -10), 0.3f);
            }
        }
        else if (m_fruitType == FruitType.Single)
        {
            // Single splits children "0" and "1" in opposite directions on every call, whatever
            // the count.
            var f0 = m_cutTargetFruit.transform.Find("0");
            if (f0)
            {
                f0.DOMoveX(f0.position.x - 0.3f, 0.3f);
                f0.DOLocalRotate(new Vector3(0, 0, 10), 0.3f);
            }
            var f1 = m_cutTargetFruit.transform.Find("1");
            if (f1)
            {
                f1.DOMoveX(f1.position.x + 0.3f, 0.3f);
                f1.DOLocalRotate(new Vector3(0, 0, -10), 0.3f);

            }
        }
        else if (m_fruitType == FruitType.Vallian)
        {
            // Only the first two cuts change the visuals. The first shows stage 0 on the fruit and
            // spawns a mirrored, 0.6-wide piece with stage 1. The second shows stage 2 and spawns
            // a narrower piece drawn behind the first (sortingOrder 11 under 12).
            if (m_cutCount == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + m_cutCount, m_cutTargetFruit));
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                // For non-Mint types GetNextCutWorldPos returns the child named m_cutStep minus
                // the count, or the fruit's own position when there is no such child.
                peace.transform.position = GetNextCutWorldPos() + new Vector3(1.2f, 0, 0);
                peace.transform.localScale = new Vector3(-0.6f, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 12;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount + 1), peace));
            }
            else if (m_cutCount == 1)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount + 1), m_cutTargetFruit));
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = GetNextCutWorldPos() + new Vector3(1.2f, 0, 0);
                peace.transform.localScale = new Vector3(-0.3f, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 11;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount + 1), peace));
            }

        }
        else if (m_fruitType == FruitType.Mint)
        {
            // m_cutCount - 1 + 1 equals m_cutCount. At count 0 cutPos is the fruit's own position,
            // so the mirrored fruit and "piece0" land 0.6 on either side of it.
            if (m_cutCount == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1 + 1), m_cutTargetFruit));
                m_cutTargetFruit.transform.localScale = new Vector3(-1, 1, 1);
                Vector3 cutPos = GetNextCutWorldPos();
                m_cutTargetFruit.transform.position = cutPos + new Vector3(-0.6f, 0, 0);

                GameObject peace = new GameObject("piece0");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = cutPos + new Vector3(0.6f, 0, 0);
                peace.transform.localScale = new Vector3(-1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1 + 1), peace));
            }
            else if (m_cutCount == 1)
            {
                // This needs "piece0" from the first cut, so Mint cuts must run in order.
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1 + 1), transform.Find("piece0").gameObject));
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                // At count 1 GetNextCutWorldPos adds 1.2, so this piece sits 1.5 right of the
                // fruit and turns to -60 degrees.
                peace.transform.position = GetNextCutWorldPos() + new Vector3(0.3f, 0, 0);
                peace.transform.localScale = new Vector3(-1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1 + 1), peace));
                peace.transform.DOLocalRotate(new Vector3(0, 0, -60), 0.3f);
            }
            else if (m_cutCount == 2)
            {
                // Count minus 1 puts stage 1 on the fruit while the new piece gets stage 2. No
                // offset is added at count 2, so the piece is 0.3 right of the fruit.
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1), m_cutTargetFruit));

                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = GetNextCutWorldPos() + new Vector3(0.3f, 0, 0);
                peace.transform.localScale = new Vector3(-1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.Resources, m_pathPre + (m_cutCount - 1 + 1), peace));
                peace.transform.DOLocalRotate(new Vector3(0, 0, 70), 0.3f);
            }
        }

        // The increment comes after the branches so they see the pre-cut count. The equality test
        // fires the callback once, on exactly the m_cutStep-th call.
        m_cutCount += 1;
        if (m_cutCount == m_cutStep && onCutFinishCallback != null)
        {
            onCutFinishCallback();
        }
    }

    public Vector3 GetNextCutWorldPos()
    {
        var p = m_cutTargetFruit.transform.position;
        if (m_fruitType == FruitType.Mint)
        {
            // Mint offsets only at count 1, placing the piece 1.2 right of the fruit.
            if (m_cutCount > 0 && m_cutCount < 2)
            {
                p.x = p.x + 1.2f;
            }
        }
        else
        {
            string target = (m_cutStep - m_cutCount).ToString();
            var f = m_cutTargetFruit.transform.Find(target);
            if (f)
            {
                p = f.position;
            }
        }

        return p;
    }
}
