/*
 * Shows a cup whose juice level rises while pouring and falls while drinking, plus a straw that
 * can be swapped. AddJuice runs the UpdateJuice coroutine, which lifts the child named "back"
 * under m_juice from m_minY toward zero and then raises onAddJuiceFinish. Changing flavor mid-pour
 * leaves the current level behind as its own sprite layer. DoDrink runs UpdateDrinkJuice, which
 * lowers the whole m_juice container and raises onDrinkJuiceFinish at m_minY. Both coroutines are
 * started by string name so that StopAddJuice and StopDrink can halt them.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 喝饮料页面
/// </summary>
public class Drink : MonoBehaviour
{
    public GameObject m_shadow;
    public UICup m_cup;
    public GameObject m_juice;
    public GameObject m_top;
     public GameObject m_straw;
    public Material m_cupMat;
    /// <summary>
    /// Local y where a fresh pour starts, and the level at which drinking reports it is finished.
    /// </summary>
    public float m_minY;
    public float m_maxY;
    /// <summary>
    /// Prefix for juice textures; Start reuses it for straws when m_pathStrawPre is left empty.
    /// </summary>
    public string m_pathPre;
    public string m_pathStrawPre;

    public delegate void VoidDelegate();
    public VoidDelegate onAddJuiceFinish;
    public VoidDelegate onDrinkJuiceFinish;


    /// <summary>
    /// Counts flavor changes; the layer made at each change gets sortingOrder 99 minus this count,
    /// so later layers sit behind earlier ones.
    /// </summary>
    private int m_juiceCount = 0;
    private int m_cupIndex = 0;
    /// <summary>
    /// -1 means nothing poured yet, so the first AddJuice always builds a new base layer;
    /// m_strawIndex works the same way for straws.
    /// </summary>
    private int m_flavorIndex = -1;
    private int m_strawIndex = -1;
    private Vector3 m_stickPosition;

    private bool m_drinkEnable;

    /// <summary>
    /// Step applied per tick: every 0.1 s while filling and every 0.3 s while drinking. With the
    /// default 0.01, drinking lowers the juice about 0.033 units per second.
    /// </summary>
    public float m_drainV = 0.01f;
    public bool drinkEnable
    {
        set
        {
            m_drinkEnable = value;
        }
        get
        {
            return m_drinkEnable;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_straw)
        {
            m_stickPosition = m_straw.transform.localPosition;
        }
        if (m_pathStrawPre == string.Empty)
        {
            m_pathStrawPre = m_pathPre;
        }
    }
    private GameObject m_curentJuice;
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 重置添加果汁
    /// </summary>
    public void ResetAddJuice()
    {
        // Removes every layer, including "back", and clears the counters so the next AddJuice
        // starts over.
        foreach (Transform item in m_juice.transform)
        {
            Destroy(item.gameObject);
        }
        m_juiceCount = 0;
        m_flavorIndex = -1;
        m_strawIndex = -1;
    }

    public void UpdateCup(int index)
    {
        if (m_cupIndex == index)
        {
            return;
        }
        m_cupIndex = index;
        m_cup.UpdateCup(index);
    }

    /// <summary>
    /// 更新吸管
    /// </summary>
    public void UpdateStraw(int index, bool animation = false)
    {
        // An animated swap reloads even when the index is the same. The old straw leaves as a
        // copy, and the real straw starts above, tilted, then drops to m_stickPosition in 0.6 s
        // while it straightens over 1 s.
        if (animation)
        {
            removeStraw();
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_liquid_hit, 0, 1);
            m_straw.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
            m_straw.transform.localPosition = new Vector3(-1, 5, 0);
            m_straw.transform.DOLocalMove(m_stickPosition, 0.6f).SetEase(Ease.InExpo);
            m_straw.transform.DOLocalRotate(new Vector3(0, 0, 0), 1);
        }
        else if (m_strawIndex == index)
        {
            return;
        }
        // Image names are 1-based: index 2 loads "straw3.png".
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathStrawPre + "straw" + (index + 1) + ".png", m_straw));
        m_strawIndex = index;
    }


    /// <summary>
    /// 加果汁完成
    /// </summary>
    public void AddJuiceFinish()
    {

        // Builds an opaque back and a half-transparent front from the same captured "milkshake"
        // texture at m_maxY, both with a centered pivot.
        GameObject back = new GameObject("back");
        back.AddComponent<SpriteRenderer>().material = Resources.Load("Material/JuiceCup") as Material;
        back.transform.SetParent(m_juice.transform, false);
        back.transform.localPosition = new Vector3(0, m_maxY, 0);
        GameObject front = new GameObject("front");
        front.AddComponent<SpriteRenderer>().material = Resources.Load("Material/JuiceCup") as Material;
        front.transform.SetParent(m_juice.transform, false);
        front.transform.localPosition = new Vector3(0, m_maxY, 0);
        Color color = front.GetComponent<SpriteRenderer>().color;
        color.a = 0.5f;
        front.GetComponent<SpriteRenderer>().color = color;
        front.GetComponent<SpriteRenderer>().sortingOrder = 99 - m_juiceCount;
        Texture2D texture2D = GameDatas.Instance.m_captureDic["milkshake"];
        back.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);
        front.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);

    }

    /// <summary>
    /// 添加果汁
    /// </summary>
    /// <param name="flavorIndex">成品图口味索引</param>
    public void AddJuice(int flavorIndex, float delt = 0.01f)
    {
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_pouring_juice, 1, true);
        if (flavorIndex != m_flavorIndex)
        {
            // First flavor of a pour: create "back" at m_minY, and start rising only once its
            // texture has loaded.
            if (m_juiceCount == 0)
            {
                GameObject back = new GameObject("back");
                back.AddComponent<SpriteRenderer>().material = m_cupMat;
                back.transform.SetParent(m_juice.transform, false);
                back.transform.localPosition = new Vector3(0, m_minY, 0);
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (flavorIndex + 1) + ".png", back, () =>
                  {
                      StartCoroutine("UpdateJuice");
                  }));
            }
            else
            {
                // Flavor changed: a new layer stays at the current level with the previous
                // flavor's "_h" image, and "back" switches to the new flavor and keeps rising. For
                // example, pouring flavor 0 and then flavor 1 creates "juice1" at sortingOrder 98
                // and reloads "back" with "juice2.png".
                Transform back = m_juice.transform.Find("back");
                GameObject curret = new GameObject("juice" + m_juiceCount);
                curret.AddComponent<SpriteRenderer>().material = m_cupMat;
                curret.transform.SetParent(m_juice.transform, false);
                curret.transform.localPosition = back.localPosition;
                curret.GetComponent<SpriteRenderer>().sortingOrder = 99 - m_juiceCount;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (m_flavorIndex + 1) + "_h.png", curret, () =>
                {
                    StartCoroutine("UpdateJuice");
                }));
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + "juice" + (flavorIndex + 1) + ".png", back.gameObject));
            }


            m_juiceCount += 1;
            m_flavorIndex = flavorIndex;
        }
        else
        {
            StartCoroutine("UpdateJuice");
        }
    }
    /// <summary>
    /// 停止添加果汁
    /// </summary>
    public void StopAddJuice()
    {
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_pouring_juice);
        StopCoroutine("UpdateJuice");
    }

    /// <summary>
    /// 喝果汁
    /// </summary>
    public void DoDrink()
    {
        Debug.Log("================dodrink " + m_drinkEnable);
        // Drinking is ignored until drinkEnable is set, and StopDrink checks the same flag.
        if (!m_drinkEnable)
        {
            return;
        }
        AudioManager.Instance.PlayMusic(SoundConifgs.Sound_Drink, 1, true);
        StartCoroutine("UpdateDrinkJuice");
    }
    /// <summary>
    /// 停止喝
    /// </summary>
    public void StopDrink()
    {
        if (!m_drinkEnable)
        {
            return;
        }
        AudioManager.Instance.StopMusicByPath(SoundConifgs.Sound_Drink);
        StopCoroutine("UpdateDrinkJuice");
    }

    public void DrinkAgain()
    {
        // Puts the container back at its origin, undoing the drop from UpdateDrinkJuice; the
        // layers are kept.
        m_juice.transform.localPosition = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// 清空果汁
    /// </summary>
    public void ClearJuice()
    {
        foreach (Transform item in m_juice.transform)
        {
            Destroy(item.gameObject);
        }
    }

    private void removeStraw()
    {
        if (m_strawIndex < 0)
        {
            return;
        }
        // A copy of the old straw flies off while the real straw is reused. The copy tilts over 1
        // s, alongside a sequence that lifts it to y 5 in 0.3 s, slides it to x 10 over 1 s and
        // then destroys it.
        GameObject oldStraw = new GameObject("temp");
        oldStraw.AddComponent<SpriteRenderer>();
        oldStraw.transform.SetParent(transform, false);
        oldStraw.transform.localPosition = m_stickPosition;
        oldStraw.GetComponent<SpriteRenderer>().sortingOrder = m_straw.GetComponent<SpriteRenderer>().sortingOrder;
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathStrawPre + "straw" + (m_strawIndex + 1) + ".png", oldStraw));
        Sequence sequnce = DOTween.Sequence();
        oldStraw.transform.DOLocalRotate(new Vector3(0, 0, -20), 1);
        sequnce.Append(oldStraw.transform.DOLocalMoveY(5, 0.3f));
        sequnce.Append(oldStraw.transform.DOLocalMoveX(10, 1f));
        sequnce.AppendCallback(() =>
        {
            Destroy(oldStraw);
        });
    }

    IEnumerator UpdateJuice() //上升果汁
    {
        while (true)
        {
            Transform back = m_juice.transform.Find("back");
            // Stops once the next step would reach zero and snaps to exactly zero. For example,
            // from m_minY -1 with the default 0.01, this takes about 100 ticks, roughly 10 s of
            // pouring.
            if (back.localPosition.y + m_drainV >= 0)
            {
                back.localPosition = new Vector3(0, 0, 0);
                // This halts the coroutine by name, but the callback below still runs in this
                // pass.
                StopAddJuice();
                Debug.Log("=============finish AddJuice " + onAddJuiceFinish);
                if (onAddJuiceFinish != null)
                {
                    onAddJuiceFinish();
                }
            }
            else
            {
                back.localPosition += new Vector3(0, m_drainV, 0);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator UpdateDrinkJuice()//下降
    {
        while (true)
        {
            // Moves the container rather than "back", so all layers drop together. The callback is
            // raised on each tick at or below m_minY until StopDrink halts the loop.
            m_juice.transform.localPosition += new Vector3(0, -m_drainV, 0);
            if (m_juice.transform.localPosition.y <= m_minY)
            {
                if (onDrinkJuiceFinish != null)
                {
                    onDrinkJuiceFinish();
                }
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
}
