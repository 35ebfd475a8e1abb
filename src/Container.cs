/*
 * Builds a layered sprite stack under m_parent. Shadow, body, front and food sprites are made
 * either at once from a Texture2D or from a StreamingAssets path through a SpriteLoader coroutine,
 * and each one is recorded in m_allChildList. Awake must run before any food is added, because
 * setFood parents food into m_foodRoot, which Awake nests inside a SpriteMask object. Draw order
 * comes from sortingOrder: shadow 0, body 1, food layers from 2 upward by their count, and front
 * 100. PourFood and PourFoodLastLayer tween food layers away and then destroy them, while
 * PourFoodPercent only shrinks and tilts them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Container : MonoBehaviour
{
    /// <summary>
    /// Receives the created object when SpriteLoader invokes the wrapped Action; AddFood(string)
    /// uses it to apply food settings after loading.
    /// </summary>
    private delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Every created sprite and the food mask hang under this object; Awake falls back to this
    /// GameObject when it is left unset.
    /// </summary>
    public GameObject m_parent;
    public Texture2D m_frontTexture;
    public Texture2D m_bodyTexture;
    public Texture2D m_foodTexture;
    public Texture2D m_shadowTexture;
    public string m_sortingLayerName = "Default";

    public PourAnimationType m_pourAnimationType;
    public enum PourAnimationType
    {
        Scale,
        Fade,
    }
    /// <summary>
    /// Zero means Start copies the BoxCollider2D size. setFood reads it only when a material is
    /// given, so the AddFood call inside Start, which passes no material, runs safely before it is
    /// filled.
    /// </summary>
    public Vector2 m_foodMaskSize = Vector2.zero;

    /// <summary>
    /// Holds the sprites from both CreateObject overloads. Reset destroys every entry, and
    /// CheckExit and ResetFood remove an entry before destroying it. foodmask and foodRoot are
    /// never added, so they survive Reset.
    /// </summary>
    private List<GameObject> m_allChildList = new List<GameObject>();

    private GameObject m_foodMask;
    private GameObject m_foodRoot;
    public GameObject foodMask
    {
        get
        {
            return m_foodMask;
        }
    }

    public GameObject foodRoot
    {
        get
        {
            return m_foodRoot;
        }
    }
    /// <summary>
    /// Creates the foodmask object (a SpriteMask) under m_parent and foodRoot under it; each food
    /// layer later becomes a child of foodRoot, so the mask can act on it.
    /// </summary>
    void Awake()
    {
        if (m_parent == null)
        {
            m_parent = this.gameObject;
        }

        if (m_foodMask == null)
        {
            m_foodMask = new GameObject("foodmask");
            m_foodMask.AddComponent<SpriteMask>();
            m_foodMask.transform.SetParent(this.m_parent.transform, false);
            m_foodMask.transform.localPosition = new Vector3(0, 0, 0);
        }


        if (m_foodRoot == null)
        {
            m_foodRoot = new GameObject("foodRoot");
            m_foodRoot.transform.SetParent(m_foodMask.transform, false);
            m_foodRoot.transform.localPosition = new Vector3(0, 0, 0);
        }
    }
    // Use this for initialization
    void Start()
    {
        UnityEngine.Debug.Log("=====m_allChildList====" + m_allChildList);
        if (m_shadowTexture)
        {
            //创建阴影
            AddShadow(m_shadowTexture);
        }
        if (m_bodyTexture)
        {
            //创建body
            AddBody(m_bodyTexture);
        }
        if (m_frontTexture)
        {
            //创建前层
            AddFront(m_frontTexture);
        }

        if (m_foodTexture)
        {
            //创建食物
            AddFood(m_foodTexture);
        }

        // A zero size needs a BoxCollider2D on this object to read from.
        if (m_foodMaskSize == Vector2.zero)
        {
            m_foodMaskSize = this.gameObject.GetComponent<BoxCollider2D>().size;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void AddChild(GameObject obj)
    {
        m_allChildList.Add(obj);
        obj.transform.SetParent(m_parent.transform, false);
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The sprite covers the whole texture with its pivot at the centre and 100 pixels per unit, so
    /// a 200×100 texture shows as 2×1 world units.
    /// </summary>
    private GameObject CreateObject(Texture2D texture)
    {
        UnityEngine.Debug.Log("=====CreateObject===="+texture);

        var obj = new GameObject();
        obj.transform.SetParent(m_parent.transform, false);
        obj.AddComponent<SpriteRenderer>();
        var sp = obj.GetComponent<SpriteRenderer>();

        sp.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);

        sp.sortingLayerName = m_sortingLayerName;
        obj.transform.localPosition = Vector3.zero;
        m_allChildList.Add(obj);
        return obj;
    }
    /// <summary>
    /// Returns at once with an empty SpriteRenderer; the sprite is assigned inside the coroutine,
    /// and the callback, wrapped as an Action that captures obj, lets callers finish setup after
    /// that.
    /// </summary>
    private GameObject CreateObject(string path, VoidDelegate callback = null)
    {
        var obj = new GameObject();
        obj.transform.SetParent(m_parent.transform, false);
        obj.AddComponent<SpriteRenderer>();
        Action action = () =>
        {
            if (callback != null)
            {
                callback(obj);
            }
        };
        // The coroutine runs on this component, so destroying it or deactivating its GameObject
        // stops a pending load.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, obj, action));

        obj.GetComponent<SpriteRenderer>().sortingLayerName = m_sortingLayerName;
        obj.transform.localPosition = Vector3.zero;
        UnityEngine.Debug.Log("=========" + obj);
        UnityEngine.Debug.Log("=========" + m_allChildList);

        m_allChildList.Add(obj);

        return obj;
    }

    /// <summary>
    /// UI-layer objects and everything under them keep their sorting layer. Each level sets only
    /// its own renderer and the recursion reaches the rest.
    /// </summary>
    private void setSortLayer(Transform trans, string name)
    {
        if (trans.gameObject.layer != LayerMask.NameToLayer("UI"))
        {

            var sp = trans.GetComponent<SpriteRenderer>();
            if (sp)
            {
                sp.sortingLayerName = name;
            }
        }
        foreach (Transform child in trans)
        {

            if (child.gameObject.layer != LayerMask.NameToLayer("UI"))
            {
                var sp = child.GetComponent<SpriteRenderer>();
                if (sp)
                {
                    sp.sortingLayerName = name;
                }

                setSortLayer(child, name);
            }
        }
    }
    /// <summary>
    /// Starts from this.transform rather than m_parent, so sprites are reached only when m_parent
    /// lies at or below this object.
    /// </summary>
    public void SetSortLayer(string name)
    {
        setSortLayer(this.transform, name);
    }
    /// <summary>
    /// Destroy takes effect after the current frame, so the objects can still be found until then
    /// even though the list is already empty.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject obj in m_allChildList)
        {
            GameObject.Destroy(obj);
        }
        m_allChildList.Clear();
    }
    /// <summary>
    /// Destroying children inside the foreach works because Destroy is deferred, so foodRoot's
    /// child list does not change during the loop.
    /// </summary>
    public void ResetFood()
    {
        foreach (Transform child in m_foodRoot.transform)
        {
            m_allChildList.Remove(child.gameObject);
            GameObject.Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Order 1 keeps the body above the shadow (0) and below both food layers (2 and up) and the
    /// front (100).
    /// </summary>
    public void AddBody(Texture2D body)
    {
        CheckExit("body");
        var obj = CreateObject(body);
        obj.name = "body";
        obj.transform.localPosition = new Vector3(0, 0, 0);
        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 1;
    }
    /// <summary>
    /// The name parameter lets several fronts coexist; CheckExit replaces only a front with the
    /// same name.
    /// </summary>
    public void AddFront(Texture2D body, string name = "front", Vector2 pos = default(Vector2))
    {
        CheckExit(name);
        var obj = CreateObject(body);
        obj.name = name;
        obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 100;
    }

    public void AddShadow(Texture2D body, Vector2 pos = default(Vector2))
    {
        CheckExit("shadow");
        var obj = CreateObject(body);
        obj.name = "shadow";
        obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);

        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 0;
    }


    /// <summary>
    /// Same layering as the texture overload, but the sprite appears only once the coroutine has
    /// loaded it.
    /// </summary>
    public void AddBody(string path)
    {
        CheckExit("body");
        var obj = CreateObject(path);
        obj.name = "body";
        obj.transform.localPosition = new Vector3(0, 0, 0);
        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 1;
    }
    public void AddFront(string path, string name = "front", Vector2 pos = default(Vector2))
    {
        CheckExit(name);
        var obj = CreateObject(path);
        obj.name = name;
        obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 100;
    }

    public void AddShadow(string path, Vector2 pos = default(Vector2))
    {
        CheckExit("shadow");
        var obj = CreateObject(path);
        obj.name = "shadow";
        obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = 0;
    }

    //隐藏阴影
    public void showShadow(bool show = true)
    {
        // CheckExit removes any other direct child of m_parent named like this container, which
        // can run before the shadow lookup. Find returns null when no shadow was added, so
        // SetActive then throws.
        CheckExit(this.name);
        var obj = m_allChildList.Find(child =>
        {
            return child.name.Equals("shadow");
        });
        obj.SetActive(show);
    }
    public void AddFood(Texture2D body, Material mat = null, bool animate = false, float dt = 3, Vector2 pos = default(Vector2))
    {
        var obj = CreateObject(body);
        setFood(obj, mat, animate, dt, pos);
    }
    /// <summary>
    /// The returned object is unnamed and still a direct child of m_parent until the callback runs.
    /// Name, parent, order, material and animation are applied only then.
    /// </summary>
    public GameObject AddFood(string path, Material mat = null, bool animate = false, float dt = 3, Vector2 pos = default(Vector2))
    {
        return CreateObject(path, go =>
        {
            setFood(go, mat, animate, dt, pos);
        });
    }

    /// <summary>
    /// Keeps names unique: an existing direct child with the same name (other than this container
    /// itself) is removed from the list and destroyed before a new one is made. Destroy is
    /// deferred, so Find inside the same frame still sees it.
    /// </summary>
    private void CheckExit(string name)
    {
        var old = m_parent.transform.Find(name);
        if (old != null && old != transform)
        {
            var oldObj = old.gameObject;
            m_allChildList.Remove(oldObj);
            GameObject.Destroy(oldObj);
        }
    }

    /// <summary>
    /// localPosition is set before SetParent(…, false), which keeps local values, so pos ends up
    /// relative to foodRoot. sortingOrder is childCount + 1 after parenting, so the first layer
    /// gets 2 and the third gets 4, each drawn above the earlier ones.
    /// </summary>
    private void setFood(GameObject obj, Material mat = null, bool animate = false, float dt = 3, Vector2 pos = default(Vector2))
    {

        // Only the mask is rebuilt here; foodRoot is not, so it must still exist.
        if (m_foodMask == null)
        {
            this.m_foodMask = new GameObject("foodmask");
            m_foodMask.AddComponent<SpriteMask>();
            m_foodMask.transform.SetParent(this.m_parent.transform, false);
            m_foodMask.transform.localPosition = new Vector3(0, 0, 0);

        }
        obj.name = "food";
        obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);

        obj.transform.SetParent(m_foodRoot.transform, false);

        var sp = obj.GetComponent<SpriteRenderer>();
        sp.sortingOrder = m_foodRoot.transform.childCount + 1;

        if (mat != null)
        {
            var sm = m_foodMask.GetComponent<SpriteMask>();
            // The rect is centred on the mask origin: a size of (4, 2) gives Rect(-2, -1, 4, 2).
            sm.maskSize = new Rect(-m_foodMaskSize.x / 2, -m_foodMaskSize.y / 2, m_foodMaskSize.x, m_foodMaskSize.y);
            sm.maskMaterials = new Material[] { mat };
            sm.isTextureMask = true;

            var spp = obj.GetComponent<SpriteRenderer>();
            if (spp)
            {
                Debug.Log("================set Fodd 2");
            }
            spp.material = mat;
        }

        // Scale grows the layer from zero to full size over dt; Fade sets alpha to 0 and raises it
        // to 1 over dt. Both run linearly.
        if (animate)
        {
            var seq = DOTween.Sequence();
            if (m_pourAnimationType == PourAnimationType.Scale)
            {
                obj.transform.localScale = new Vector3(0, 0, 0);
                seq.Append(obj.transform.DOScale(1f, dt).SetEase(Ease.Linear));
            }
            else if (m_pourAnimationType == PourAnimationType.Fade)
            {
                Color c = obj.GetComponent<SpriteRenderer>().color;
                c.a = 0f;
                obj.GetComponent<SpriteRenderer>().color = c;
                seq.Append(obj.GetComponent<SpriteRenderer>().DOFade(1f, dt).SetEase(Ease.Linear));
            }
        }
    }

    /// <summary>
    /// Each food child gets its own sequence. With dt &gt; 0, Scale shrinks the child to 0.3 over
    /// dt and then fades it in 0.1 s, and Fade fades it over dt. With dt ≤ 0 only the destroy
    /// callback is queued.
    /// </summary>
    public void PourFood(bool left = true, float dt = 2.5f)
    {
        if (m_foodRoot == null)
        {
            return;
        }

        foreach (Transform child in m_foodRoot.transform)
        {
            Sequence seq = DOTween.Sequence();
            if (dt > 0)
            {
                if (m_pourAnimationType == PourAnimationType.Scale)
                {
                    seq.Append(child.DOScale(0.3f, dt).SetEase(Ease.Linear));
                    seq.Append(child.GetComponent<SpriteRenderer>().DOFade(0f, .1f));
                }
                else if (m_pourAnimationType == PourAnimationType.Fade)
                {
                    seq.Append(child.GetComponent<SpriteRenderer>().DOFade(0f, dt));
                }
            }


            seq.AppendCallback(() =>
            {
                Destroy(child.gameObject);
            });
        }
    }

    /// <summary>
    /// 食物倒出动画
    /// </summary>
    public void PourFoodPercent(int percent, float rotate = 0, bool left = true, float dt = 2.5f)
    {
        // For percent 40 the target scale is Y 0.6 and X 0.8, and the child moves to y = -0.6 ×
        // size.y × 0.01 (with size.y 300 that is -1.8) while rotating to rotate. It then turns
        // back to 0 over another dt, so the whole move takes 2·dt and the layers are kept.
        foreach (Transform child in m_foodRoot.transform)
        {
            Sequence seq = DOTween.Sequence();

            var size = child.GetComponent<SpriteRenderer>().size;
            seq.Append(child.DOScaleY(1 - percent / 100f, dt).SetEase(Ease.Linear));
            seq.Join(child.DOScaleX(1 - percent / 100f * 0.5f, dt).SetEase(Ease.Linear));
            seq.Join(child.transform.DOLocalMove(new Vector3(0, -(1 - percent / 100f) * size.y * 0.01f, 0), dt));
            seq.Join(child.DOLocalRotate(new Vector3(0, 0, rotate), dt));

            seq.Append(child.DOLocalRotate(new Vector3(0, 0, 0), dt));
        }
    }

    /// <summary>
    /// The last child is the newest layer, with the highest order. Because it is destroyed only
    /// after the fade, a second call made within dt picks the same child again.
    /// </summary>
    public void PourFoodLastLayer(float dt = 1)
    {
        var count = m_foodRoot.transform.childCount;
        if (count <= 0)
        {
            return;
        }

        var child = m_foodRoot.transform.GetChild(count - 1);
        Sequence seq = DOTween.Sequence();

        seq.Append(child.GetComponent<SpriteRenderer>().DOFade(0f, dt));

        seq.AppendCallback(() =>
        {
            Destroy(child.gameObject);
        });

    }
}
