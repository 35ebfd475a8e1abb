/*
 * Runs a staged fruit-cutting sequence in which every stage is a numbered PNG under m_pathPre in
 * StreamingAssets, with 0.png as the whole fruit. Start creates the main sprite if none is set.
 * Each DoCut picks a branch by fruit type and the private cut count, swapping the main texture and
 * spawning piece sprites placed through GetNextCutWorldPos, which reads the same count and sprite
 * size. The counter rises only at the end of DoCut, and the finish callback fires when it reaches
 * m_cutStep. Several branches find earlier pieces by name, so cuts must happen in order.
 */
using UnityEngine;
using DG.Tweening;

public class CutFruit : MonoBehaviour
{
    public enum FruitType
    {
        Normal,
        Single,
        Halve,
        HalveSingle,
        Pit,
        Peel
    }

    public FruitType m_fruitType = FruitType.Normal;
    public GameObject m_cutTargetFruit;//水果主题，每次都把水果纹理切换

    public delegate void VoidDelegate();

    public VoidDelegate onCutFinishCallback;

    public string m_pathPre;

    /// <summary>
    /// Number of cuts to finish. For Normal and Peel it also sets slice spacing and picks the
    /// leftover piece texture.
    /// </summary>
    public int m_cutStep = 1;
    /// <summary>
    /// How many loose pieces each Normal or Peel cut spawns, stacked 0.3 apart vertically.
    /// </summary>
    public int m_pieceCount = 1;

    private int m_cutCount;
    /// <summary>
    /// Collider width compared with the sprite width, so slices move right when the collider is
    /// wider.
    /// </summary>
    public Vector2 m_colSize;

    void Start()
    {
        if (m_cutTargetFruit == null)
        {
            m_cutTargetFruit = new GameObject("main");
            m_cutTargetFruit.AddComponent<SpriteRenderer>();
            m_cutTargetFruit.transform.SetParent(this.transform, false);
            Debug.Log("========" + m_pathPre + "0.png");
            // Order 2 matches every spawned piece.
            m_cutTargetFruit.GetComponent<SpriteRenderer>().sortingOrder = 2;
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ("0.png"), m_cutTargetFruit));
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void updateFruit(string path)
    {
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, m_cutTargetFruit));
    }

    public void DoCut()
    {
        Debug.Log("============do cut===");

        if ((FruitType.Normal == m_fruitType) || (m_fruitType == FruitType.Peel))
        {
            Vector2 fruitSize = m_cutTargetFruit.GetComponent<SpriteRenderer>().size;
            // Half of any extra collider width: colSize.x 4 against a sprite 3 wide gives 0.5. A
            // wider sprite clamps this to 0.
            float sizeOffset = (m_colSize.x - fruitSize.x) * 0.5f;
            sizeOffset = Mathf.Max(sizeOffset, 0f);
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Vo_dont_cut_fingers);
            // The main fruit shows stage count+1, so cut 0 loads 1.png.
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));

            // This is the final cut, count 2 when m_cutStep is 3. The fruit moves before the piece
            // loop, so those pieces are placed from its new position.
            if (m_cutCount >= (m_cutStep - 1))
            {
                m_cutTargetFruit.transform.position = GetNextCutWorldPos() + new Vector3(fruitSize.x / (m_cutStep + 2) + sizeOffset, 0, 0);

                if (m_fruitType == FruitType.Peel)
                {
                    GameObject peace = new GameObject("piece" + (m_cutCount + 1));
                    peace.AddComponent<SpriteRenderer>();
                    peace.transform.SetParent(this.transform, false);
                    peace.transform.localPosition = new Vector3(-0.5f, 0, 0);
                    // Integer Random.Range excludes the upper bound, so the tilt is -60 to 59
                    // degrees.
                    peace.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-60, 60)));
                    peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutStep + 1) + ".png"), peace));
                    // The remaining fruit tweens to world (10,3,0) over 2 s, while the peel piece
                    // stays.
                    m_cutTargetFruit.transform.DOMove(new Vector3(10, 3, 0), 2);
                }
            }

            for (int i = 0; i < m_pieceCount; i++)
            {
                GameObject peace = new GameObject("piece" + m_cutCount);
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                // Pieces stack upward from -0.2: m_pieceCount 3 gives y offsets of -0.2, 0.1 and
                // 0.4.
                peace.transform.position = GetNextCutWorldPos() + new Vector3(fruitSize.x / (m_cutStep + 1) + sizeOffset, -0.2f + 0.3f * i, 0);
                peace.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-60, 60)));
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;

                // Peel pieces use texture m_cutStep+1 and others use m_cutStep, e.g. 4.png and
                // 3.png for three steps.
                if (m_fruitType == FruitType.Peel)
                {
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutStep + 1) + ".png"), peace));
                }
                else
                {
                    StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutStep) + ".png"), peace));
                }
            }
        }
        else if (m_fruitType == FruitType.Single)
        {
            // Single only advances the texture, loading 1.png on the first cut.
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
        }
        else if (m_fruitType == FruitType.Halve)
        {
            // The first cut shows 1.png on the fruit plus a mirrored copy 1.2 to the right. The
            // second cut switches that copy to 2.png, and the third switches the fruit to 2.png.
            if (m_cutCount == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = GetNextCutWorldPos() + new Vector3(1.2f, 0, 0);
                peace.transform.localScale = new Vector3(-1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), peace));
            }
            else if (m_cutCount == 1)
            {
                // This relies on the "piece" created by the first cut.
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), transform.Find("piece").gameObject));
            }
            else if (m_cutCount == 2)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount) + ".png"), m_cutTargetFruit));
            }
        }
        else if (m_fruitType == FruitType.HalveSingle)
        {
            if (m_cutCount == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
                // The fruit shifts 0.5 left before GetNextCutWorldPos reads it, so the unmirrored
                // piece with 2.png ends 1.0 right of the original spot. Later cuts give the piece
                // 3.png and then the fruit 3.png.
                m_cutTargetFruit.transform.position = m_cutTargetFruit.transform.position + new Vector3(-0.5f, 0, 0);
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = GetNextCutWorldPos() + new Vector3(1.5f, 0, 0);
                peace.transform.localScale = new Vector3(1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 2) + ".png"), peace));
            }
            else if (m_cutCount == 1)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 2) + ".png"), transform.Find("piece").gameObject));
            }
            else if (m_cutCount == 2)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
            }
        }
        else if (m_fruitType == FruitType.Pit)
        {
            // Cut 0 spawns a mirrored piece with 3.png. Cut 1 puts 3.png on the fruit and sends a
            // core with 2.png off to (10,3,0). Cuts 2 and 3 switch the piece and then the fruit to
            // 4.png.
            if (m_cutCount == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
                GameObject peace = new GameObject("piece");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.position = GetNextCutWorldPos() + new Vector3(1.2f, 0, 0);
                peace.transform.localScale = new Vector3(-1, 1, 1);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 3) + ".png"), peace));
            }
            else if (m_cutCount == 1)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 2) + ".png"), m_cutTargetFruit));

                GameObject peace = new GameObject("core");
                peace.AddComponent<SpriteRenderer>();
                peace.transform.SetParent(this.transform, false);
                peace.transform.localPosition = new Vector3(0, 0, 0);
                peace.GetComponent<SpriteRenderer>().sortingOrder = 2;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), peace));
                peace.transform.DOMove(new Vector3(10, 3, 0), 2);
            }
            else if (m_cutCount == 2)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 2) + ".png"), transform.Find("piece").gameObject));
            }
            else if (m_cutCount == 3)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + ((m_cutCount + 1) + ".png"), m_cutTargetFruit));
            }
        }

        m_cutCount += 1;
        // The callback fires on exactly the m_cutStep-th call, so it fires at most once.
        if (m_cutCount == m_cutStep && onCutFinishCallback != null)
        {
            onCutFinishCallback();
        }
    }

    public Vector3 GetNextCutWorldPos()
    {
        Vector2 fruitSize = m_cutTargetFruit.GetComponent<SpriteRenderer>().size;
        var p = m_cutTargetFruit.transform.position;
        if (m_fruitType == FruitType.Normal)
        {
            // Cut positions step left from half a width right of the fruit's position, in steps of
            // width divided by m_cutStep+1. Width 3 with m_cutStep 2 gives x+0.5, then x-0.5.
            p.x = p.x + fruitSize.x / 2 - (fruitSize.x / (m_cutStep + 1)) * (m_cutCount + 1);
        }
        else if (m_fruitType == FruitType.Single)
        {

        }
        else if (m_fruitType == FruitType.Halve || m_fruitType == FruitType.HalveSingle)
        {
            // Only count 1 adds 1.2, matching the offset of the piece spawned on the first cut.
            if (m_cutCount > 0 && m_cutCount < 2)
            {
                p.x = p.x + 1.2f;
            }
        }
        else if (m_fruitType == FruitType.Pit)
        {
            // Pit offsets only at count 2.
            if (m_cutCount == 2)
            {
                p.x = p.x + 1.2f;
            }
        }
        else if (m_fruitType == FruitType.Peel)
        {
            p.x = p.x + fruitSize.x / 2 - (fruitSize.x / (m_cutStep + 1)) * (m_cutCount + 1);
        }

        return p;
    }
}
