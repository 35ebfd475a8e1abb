using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Tutorial hints in world space: a hand moving from one point to another (optionally carrying a
/// picture), a tapping hand, a named hand animation and arrows. Hints loop until removed; a hint
/// that does not loop removes itself after one run. The manager lives in the current scene, so a
/// scene load clears it with its hints.
/// </summary>
public class GuideManager : MonoBehaviour
{
    public enum Direction
    {
        left,
        right,
        up,
        down
    }

    private class GuideItem
    {
        public GameObject obj;
        public string tweenId;
        public Direction direction;
    }

    private const string m_handTexturePath = "Texture/guide/hand";
    private const string m_arrowTexturePath = "Texture/guide/arrow";
    private const string m_guideSortingLayer = "UI";
    private const int m_guideSortingOrder = 100;

    private static GuideManager m_instance;

    public static GuideManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject singleton = new GameObject("[GuideManager]");
                return singleton.AddComponent<GuideManager>();
            }

            return m_instance;
        }
    }

    private List<GuideItem> m_moves = new List<GuideItem>();
    private List<GuideItem> m_others = new List<GuideItem>();
    //index is the show order; a removed arrow leaves its slot empty so later indices keep their meaning
    private List<GuideItem> m_arrows = new List<GuideItem>();
    private Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();
    private int m_idCount = 0;

    void Awake()
    {
        if (m_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
    }

    /// <summary>
    /// A hand moves from "from" to "to" in 1 s, starting after delay.
    /// </summary>
    public void ShowGuideMove(Vector3 from, Vector3 to, bool loop = true, float delay = 0f)
    {
        GuideItem item = CreateGuide("GuideMove", m_handTexturePath, from);
        m_moves.Add(item);
        Play(item, loop, delay, () =>
        {
            Sequence seq = DOTween.Sequence();
            item.obj.transform.position = from;
            seq.Append(item.obj.transform.DOMove(to, 1f));
            seq.AppendInterval(0.3f);
            return seq;
        });
    }

    /// <summary>
    /// Same as the other ShowGuideMove, with the picture loaded by LoadTexute(imagePath) carried by
    /// the hand at imageScale, moving in moveTime seconds.
    /// </summary>
    public void ShowGuideMove(string imagePath, Vector3 from, Vector3 to, bool loop, float delay, float imageScale, float moveTime = 1f)
    {
        GuideItem item = CreateGuide("GuideMove", m_handTexturePath, from);
        GameObject image = new GameObject("Image");
        image.transform.SetParent(item.obj.transform, false);
        image.transform.localScale = Vector3.one * imageScale;
        SpriteRenderer sr = image.AddComponent<SpriteRenderer>();
        sr.sortingLayerName = m_guideSortingLayer;
        sr.sortingOrder = m_guideSortingOrder - 1;

        Texture2D texture;
        if (m_textures.TryGetValue(imagePath, out texture) && texture != null)
        {
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
        }
        else
        {
            Debug.LogWarning("=============guide image not loaded " + imagePath);
        }

        m_moves.Add(item);
        Play(item, loop, delay, () =>
        {
            Sequence seq = DOTween.Sequence();
            item.obj.transform.position = from;
            seq.Append(item.obj.transform.DOMove(to, moveTime));
            seq.AppendInterval(0.3f);
            return seq;
        });
    }

    /// <summary>
    /// A hand taps at pos.
    /// </summary>
    public void ShowGuideTouch(Vector3 pos, bool loop = true, float delay = 0f)
    {
        GuideItem item = CreateGuide("GuideTouch", m_handTexturePath, pos);
        m_others.Add(item);
        Play(item, loop, delay, () =>
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(item.obj.transform.DOScale(0.8f, 0.3f));
            seq.Append(item.obj.transform.DOScale(1f, 0.3f));
            return seq;
        });
    }

    /// <summary>
    /// A hand plays the named animation at pos: "tilt" rocks it, "shake" shakes it.
    /// </summary>
    public void ShowGuideDisplay(string animName, Vector3 pos, bool loop, float delay = 0f)
    {
        GuideItem item = CreateGuide("GuideDisplay_" + animName, m_handTexturePath, pos);
        m_others.Add(item);
        Play(item, loop, delay, () =>
        {
            Sequence seq = DOTween.Sequence();
            if (animName == "tilt")
            {
                seq.Append(item.obj.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.5f));
                seq.Append(item.obj.transform.DOLocalRotate(Vector3.zero, 0.5f));
            }
            else if (animName == "shake")
            {
                seq.Append(item.obj.transform.DOShakePosition(0.6f, 0.2f, 10));
                seq.AppendInterval(0.4f);
            }
            else
            {
                Debug.LogWarning("=============unknown guide animation " + animName);
                seq.AppendInterval(1f);
            }
            return seq;
        });
    }

    /// <summary>
    /// An arrow at pos points toward dir and bounces along it.
    /// </summary>
    public void ShowGuideArrow(Vector3 pos, Direction dir, bool loop, float delay)
    {
        GuideItem item = CreateGuide("GuideArrow", m_arrowTexturePath, pos);
        item.direction = dir;
        item.obj.transform.localEulerAngles = new Vector3(0, 0, DirectionAngle(dir));
        m_arrows.Add(item);
        Vector3 back = pos - DirectionVector(dir) * 0.3f;
        Play(item, loop, delay, () =>
        {
            Sequence seq = DOTween.Sequence();
            item.obj.transform.position = pos;
            seq.Append(item.obj.transform.DOMove(back, 0.4f));
            seq.Append(item.obj.transform.DOMove(pos, 0.4f));
            return seq;
        });
    }

    /// <summary>
    /// Removes the arrow shown index-th (0 = first) if it points toward dir.
    /// </summary>
    public void RemoveGuideArrow(int index, Direction dir)
    {
        if (index < 0 || index >= m_arrows.Count)
        {
            return;
        }

        GuideItem item = m_arrows[index];
        if (item != null && item.direction == dir)
        {
            DestroyGuide(item);
            m_arrows[index] = null;
        }
    }

    /// <summary>
    /// -1 removes every move hint (callers pass no other index).
    /// </summary>
    public void RemoveGuideMove(int index)
    {
        if (index < 0)
        {
            RemoveAll(m_moves);
        }
    }

    public void RemoveAllGuides()
    {
        RemoveAll(m_moves);
        RemoveAll(m_others);
        RemoveAll(m_arrows);
    }

    /// <summary>
    /// Loads the picture for a later ShowGuideMove(path, ...). ".png" is added to a path without
    /// an extension unless it is a Resources path.
    /// </summary>
    public void LoadTexute(string path, SpriteLoader.ResourceType type = SpriteLoader.ResourceType.StreamingAssets)
    {
        Texture2D cached;
        if (m_textures.TryGetValue(path, out cached) && cached != null)
        {
            return;
        }

        string url = path;
        if (type != SpriteLoader.ResourceType.Resources && !Path.HasExtension(url))
        {
            url += ".png";
        }
        StartCoroutine(SpriteLoader.LoadTexture(type, url, (Texture2D texture) =>
        {
            if (texture != null)
            {
                m_textures[path] = texture;
            }
        }));
    }

    private GuideItem CreateGuide(string name, string texturePath, Vector3 pos)
    {
        GuideItem item = new GuideItem();
        m_idCount++;
        item.tweenId = "Guide_" + m_idCount;
        item.obj = new GameObject(name);
        item.obj.transform.SetParent(transform, false);
        item.obj.transform.position = pos;

        SpriteRenderer sr = item.obj.AddComponent<SpriteRenderer>();
        sr.sortingLayerName = m_guideSortingLayer;
        sr.sortingOrder = m_guideSortingOrder;
        Texture2D texture = Resources.Load<Texture2D>(texturePath);
        if (texture != null)
        {
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
        }

        Debug.Log("Guide " + name + " at " + pos);
        return item;
    }

    /// <summary>
    /// Hides the hint during delay, then runs the built sequence, forever with loop or once
    /// followed by the hint's removal.
    /// </summary>
    private void Play(GuideItem item, bool loop, float delay, System.Func<Sequence> build)
    {
        item.obj.SetActive(delay <= 0);
        Sequence wait = DOTween.Sequence();
        wait.AppendInterval(Mathf.Max(0, delay));
        wait.AppendCallback(() =>
        {
            if (item.obj == null)
            {
                return;
            }
            item.obj.SetActive(true);
            Sequence seq = build();
            if (loop)
            {
                seq.SetLoops(-1);
            }
            else
            {
                seq.AppendCallback(() =>
                {
                    DestroyGuide(item);
                    m_moves.Remove(item);
                    m_others.Remove(item);
                    int arrow = m_arrows.IndexOf(item);
                    if (arrow >= 0)
                    {
                        m_arrows[arrow] = null;
                    }
                });
            }
            seq.SetId(item.tweenId);
        });
        wait.SetId(item.tweenId);
    }

    private void RemoveAll(List<GuideItem> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                DestroyGuide(items[i]);
            }
        }
        items.Clear();
    }

    private void DestroyGuide(GuideItem item)
    {
        DOTween.Kill(item.tweenId);
        if (item.obj != null)
        {
            Destroy(item.obj);
        }
    }

    private static float DirectionAngle(Direction dir)
    {
        switch (dir)
        {
            case Direction.left:
                return 180;
            case Direction.up:
                return 90;
            case Direction.down:
                return 270;
            default:
                return 0;
        }
    }

    private static Vector3 DirectionVector(Direction dir)
    {
        switch (dir)
        {
            case Direction.left:
                return Vector3.left;
            case Direction.up:
                return Vector3.up;
            case Direction.down:
                return Vector3.down;
            default:
                return Vector3.right;
        }
    }
}
