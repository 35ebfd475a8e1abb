/*
 * Shows a recipe card that captures the screen, offers save and share buttons, and reports when it
 * has gone. Start picks the JPG path, hides Next, and wires the UIEffect show and disappear events
 * and the two buttons. When the show animation ends, the buttons unlock and a capture runs.
 * CaptureScreen hides the GameUILayer canvas child for one frame, reads the whole screen, and
 * either hands the texture to a callback or saves it as a JPG. UpdateRecipe loads the recipe frame
 * and uses a capture as the food picture, scaled to cover the mask. m_btnEnable is the one gate
 * for both Next and Photo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RecipeLayer : MonoBehaviour
{
    /// <summary>
    /// Indexed by UpdateRecipe; with these defaults valid indexes are 0 to 3, each naming a PNG
    /// under recipe/ in StreamingAssets.
    /// </summary>
    public string[] m_contentName = new string[] { "recipe_cupcake", "recipe_icecream", "recipe_cottoncandy", "recipe_milkshake" };
    public GameObject m_btnNext;
    public GameObject m_btnPhoto;
    public GameObject m_food;
    public GameObject m_foodFrame;
    public GameObject m_mask;
    public GameObject m_capture;
    public Texture2D[] m_foodFrames;
    public GameObject m_frame;

    /// <summary>
    /// Invoked when the UIEffect disappear animation ends.
    /// </summary>
    public System.Action onRecipyDisappear;

    public static string downloadLink = string.Empty;

    /// <summary>
    /// False until the show animation ends; Next clears it before closing, and Photo clears it
    /// until the permission answer comes back.
    /// </summary>
    bool m_btnEnable = false;
    /// <summary>
    /// Texture behind the food sprite from the latest UpdateRecipe capture.
    /// </summary>
    Texture2D m_texture;
    byte[] m_bytes;
    string m_tempPath;
    // Use this for initialization
    void Start()
    {
        // In the editor the file goes to the project folder (dataPath minus its Assets folder
        // name), elsewhere to persistentDataPath; later captures overwrite it.
        if (UnityEngine.Application.platform == RuntimePlatform.OSXEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
        {
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6);
            m_tempPath = path + "/" + "screenshot.jpg";
        }
        else
        {
            m_tempPath = Application.persistentDataPath + "/screenshot.jpg";
        }

        Messenger.DispatchEvent("event_popup");
        // Next stays hidden until a capture has been saved.
        m_btnNext.SetActive(false);

        gameObject.GetComponent<UIEffect>().OnShowEnd += () =>
        {
            m_btnEnable = true;
            // With no callback, CaptureScreen stores JPG bytes in m_bytes (and at m_tempPath for
            // the share buttons) and reveals Next; Photo needs m_bytes set before SavePhoto runs.
            StartCoroutine(CaptureScreen());
        };
        gameObject.GetComponent<UIEffect>().OnDisAppearEnd += () =>
        {
            if (onRecipyDisappear != null) { onRecipyDisappear.Invoke(); }
        };

        // Each handler checks and clears the gate first, so a second tap before it reopens does
        // nothing.
        EventTriggerListener.Get(m_btnNext).OnClick += (go, eventData) =>
        {
            if (!m_btnEnable)
            {
                return;
            }
            m_btnEnable = false;
            m_btnNext.SetActive(false);
            OnClickClose();
        };
        EventTriggerListener.Get(m_btnPhoto).OnClick += (go, eventData) =>
        {
            if (!m_btnEnable)
            {
                return;
            }
            m_btnEnable = false;
            SavePhoto();
        };
    }

    /// <summary>
    /// With an action, the caller receives and owns the texture; without one, the bytes are kept in
    /// m_bytes and written to m_tempPath, the texture is destroyed and Next is shown.
    /// </summary>
    IEnumerator CaptureScreen(System.Action<Texture2D> action = null)
    {
        m_btnNext.SetActive(false);
        GameObject topCanvas = GameObject.FindGameObjectWithTag("Canvas");
        Transform childrenCanvas = null;

        Debug.Log("===========Canvas======0");
        // The null checks let the capture run without a tagged canvas or a GameUILayer child; the
        // layer is hidden only for this frame's read.
        if (topCanvas != null)
        {
            Debug.Log("=================0");
            childrenCanvas = topCanvas.transform.Find("GameUILayer");

        }
        if (childrenCanvas != null)
        {
            Debug.Log("=================1");
            childrenCanvas.gameObject.SetActive(false);
        }

        // ReadPixels needs the rendered frame, so the read waits until end of frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        if (action != null)
        {
            action.Invoke(tex);
        }
        else
        {
            m_bytes = tex.EncodeToJPG();
            System.IO.File.WriteAllBytes(m_tempPath, m_bytes);
            Destroy(tex);
            m_btnNext.SetActive(true);
        }
        // The layer is shown again whichever branch ran.
        if (childrenCanvas != null)
        {
            childrenCanvas.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Events are wired only on Android and iOS, with the same check on removal so the pairs
        // balance.
        if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
            PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    void OnDisable()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
            PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
        }
    }

    void OnShareDidSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
    }

    void OnShareDidFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
    }

    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ClickBtn);
            m_btnNext.SetActive(false);
            // Close only starts the disappear animation; onRecipyDisappear fires when that
            // animation ends.
            gameObject.GetComponent<UIEffect>().disAppear(true);
        }
    }

    public void UpdateRecipe(int index)
    {
        // Loads the frame image in its own coroutine, so it may finish before or after the capture
        // below. An index outside m_contentName throws here.
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "recipe/" + m_contentName[index] + ".png", m_foodFrame.GetComponent<Image>()));

        Debug.Log("============================UpdateRecipe===");

        StartCoroutine(CaptureScreen(delegate (Texture2D tex)
        {

            Debug.Log("============================UpdateRecipe===2");

            Image img = m_food.GetComponent<Image>();
            // The previous capture's sprite and texture are destroyed before they are replaced, so
            // repeated calls keep one screen texture alive.
            if (img.sprite && img.sprite.texture)
            {
                DestroyImmediate(img.sprite.texture, false);
                DestroyImmediate(img.sprite, false);
            }
            // Centre pivot; the RectTransform is then set to the sprite's pixel size before
            // scaling.
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            m_texture = tex;
            RectTransform trans = m_food.GetComponent<RectTransform>();
            trans.sizeDelta = img.sprite.rect.size;

            // The larger ratio makes the picture cover the mask. Example: a 600x400 mask and a
            // 1080x1920 capture give 0.556 and 0.208; scale 0.556 yields about 600x1067, filling
            // the width and overflowing the height.
            float scale = Mathf.Max(m_mask.GetComponent<RectTransform>().rect.size.x / img.sprite.rect.size.x
                , m_mask.GetComponent<RectTransform>().rect.size.y / img.sprite.rect.size.y);

            m_food.transform.localScale = new Vector3(scale, scale, scale);

            Debug.Log("============================UpdateRecipe===3");
        }));
    }

    public void SavePhoto()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ClickBtn);
        // Set before RequestPermission so the answer reaches it. Whatever the answer, the gate
        // reopens so Photo works again; a refusal shows an alert only on iOS.
        PluginManager.Instance.OnPermissionAction = (granted) =>
        {
            if (granted)
            {
                PluginManager.Instance.sharePlugin.SaveImage("Rainbow Unicorn Ice Cream", m_bytes, m_bytes.Length);
            }
            else
            {
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnImageSaveFailed();
                }
            }
            m_btnEnable = true;
        };
        PluginManager.Instance.RequestPermission();
    }

    public void OnClickFB()
    {
        // m_tempPath is set in Start; the capture is written there when the show animation ends.
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            string message = string.Empty;
            // downloadLink is shared by all cards and appended only when non-empty.
            if (!string.IsNullOrEmpty(downloadLink))
            {
                message = string.Empty + downloadLink;
            }
            PluginManager.Instance.sharePlugin.ShareToTwitter("Neon Party Food is soooo cool~~~ " + message, m_tempPath);
        }
    }

    public void OnClickEmail()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            string message = string.Empty;
            if (!string.IsNullOrEmpty(downloadLink))
            {
                message = string.Empty + downloadLink;
            }
            PluginManager.Instance.sharePlugin.ShareToEmail("Neon Party Food", "The 1920s Face Paint Party is soooo cool~~~ " + message, m_tempPath);
        }
    }

    void OnDestroy()
    {
        m_bytes = null;
        // The last capture's screen-sized texture goes with the card.
        if (m_texture)
        {
            Destroy(m_texture);
        }
    }
}
