/*
 * Captures a still of the screen, or of the area marked by an active tagged camera zone, shows it
 * in a pop-up and offers saving and sharing. Start runs as a coroutine: it hides the pop-up and
 * moves the canvas away, waits for rendered frames, reads the pixels, restores the UI, plays a
 * white flash, shows the photo and then encodes and writes a JPG. The save button hands m_bytes to
 * the native plugin, while the share buttons hand over the written file path, so sharing does
 * nothing until Start completes. On Android and iOS, plugin result events raise alert dialogs.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotoPopUp : MonoBehaviour
{
    /// <summary>
    /// Shared by all pop-ups; when non-empty it is appended to the Twitter and email text.
    /// </summary>
    public static string downloadLink = string.Empty;

    public Image mask;
    public Transform container;
    public RawImage pic;
    public RectTransform photoIn;
    public GameObject logoPrefab;

    /// <summary>
    /// JPG of the capture, set at the end of Start and cleared in OnDestroy.
    /// </summary>
    byte[] m_bytes;
    /// <summary>
    /// Path written by SaveToLocal; null until then, or if encoding produced no bytes.
    /// </summary>
    string m_tempPath;
    /// <summary>
    /// Screen area to read, in pixels with the origin at the bottom-left; it defaults to the whole
    /// screen.
    /// </summary>
    Rect m_rect;
    GameObject m_camereZone;

    // Use this for initialization
    IEnumerator Start()
    {
        Messenger.DispatchEvent("event_popup");

        m_rect = new Rect(0, 0, Screen.width, Screen.height);

        // camera zone
        m_camereZone = GameObject.FindGameObjectWithTag("CameraZone");
        // Only an active camera zone narrows the capture; its first two children mark the top-left
        // and bottom-right corners in world space.
        if (m_camereZone && m_camereZone.activeSelf)
        {
            Vector3 topLeft = m_camereZone.transform.GetChild(0).position;
            Vector3 bottomRight = m_camereZone.transform.GetChild(1).position;

            topLeft = Camera.main.WorldToScreenPoint(topLeft);
            bottomRight = Camera.main.WorldToScreenPoint(bottomRight);

            // Screen y grows upward, so the bottom-right corner supplies the rect's origin y.
            // Example: corners at (100, 800) and (700, 200) give x 100, y 200, width 600, height
            // 600.
            m_rect.x = topLeft.x;
            m_rect.y = bottomRight.y;
            m_rect.width = bottomRight.x - topLeft.x;
            m_rect.height = topLeft.y - bottomRight.y;
        }
        // Matches the displayed photo to the captured shape, 1 in the example above.
        pic.GetComponent<AspectRatioFitter>().aspectRatio = m_rect.width / m_rect.height;
        // Scale zero keeps the pop-up itself out of the capture.
        transform.localScale = Vector3.zero;

        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        // Kept so the canvas can be put back after the capture.
        float planeDistance = canvas.planeDistance;

        // Moves the canvas plane far from the camera while capturing; OnCameraStart and
        // OnCameraOver need no receiver.
        canvas.planeDistance = 10000;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        GameObject logo = null;
        // The logo is added only when the whole screen is captured, and it is destroyed right
        // after the pixels are read.
        if (!m_camereZone || !m_camereZone.activeSelf)
        {
            logo = Instantiate(logoPrefab);
            logo.transform.position = new Vector3(3000, 1000, 0);
        }

        /// wait for the scene init many components
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Runs after WaitForEndOfFrame, when the frame is fully rendered, which ReadPixels needs.
        Texture2D texture = Capture();
        if (logo)
        {
            Destroy(logo.gameObject);
        }
        yield return new WaitForEndOfFrame();

        // The UI is restored only after the capture, undoing the setup above.
        transform.localScale = Vector3.one;
        canvas.planeDistance = planeDistance;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);

        // A white Image over the canvas acts as a flash: it holds for 0.25 s, fades over 0.75 s,
        // then destroys its object.
        GameObject go = new GameObject("__temp");
        Image flash = go.AddComponent<Image>();
        flash.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        flash.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(() =>
        {
            Destroy(go);
        });

        yield return new WaitForSeconds(0.1f);

        pic.texture = texture;
        // Grows the photo frame by the picture's size.
        photoIn.sizeDelta += (pic.transform as RectTransform).sizeDelta;

        yield return new WaitForSeconds(0.1f);

        // Encoding and the file write come last; until m_tempPath is set the share buttons do
        // nothing.
        m_bytes = texture.EncodeToJPG(90);
        m_tempPath = SaveToLocal();
    }

    void OnEnable()
    {
        // Plugin events are used only on mobile; OnDisable checks the same platforms so every
        // subscription is removed.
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

    /// <summary>
    /// Reads m_rect from the current render target; the cast truncates fractional sizes, so 600.7
    /// becomes 600. The caller owns the new texture.
    /// </summary>
    Texture2D Capture()
    {
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(m_rect, 0, 0, false);
        texture.Apply();

        return texture;
    }

    public void OnClickClose()
    {
        // Clearing enabled blocks repeated closes and also the share buttons, which check enabled.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ClickBtn);

            enabled = false;
            // The container shrinks over 0.5 s while the mask fades from 0.4 s to 0.65 s; the
            // object is destroyed when the fade ends.
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }

    }

    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_ClickBtn);

        // The callback is set before RequestPermission so the plugin's answer finds it; a refusal
        // shows an alert only on iOS.
        PluginManager.Instance.OnPermissionAction = (value) =>
        {
            if (value)
            {
                // m_bytes is null until Start finishes; an early tap saves nothing.
                if (m_bytes != null)
                    PluginManager.Instance.sharePlugin.SaveImage("Face Paint Party2", m_bytes, m_bytes.Length);
            }
            else
            {
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnImageSaveFailed();
                }
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    public void OnClickFB()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {
            PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, m_tempPath);
        }
    }

    public void OnClickTwitter()
    {
        if (enabled && !string.IsNullOrEmpty(m_tempPath))
        {

            string message = "The 1920s Face Paint Party is soooo cool~~~ ";
            if (!string.IsNullOrEmpty(downloadLink))
            {
                message = message + downloadLink;
            }
            PluginManager.Instance.sharePlugin.ShareToTwitter(message, m_tempPath);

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

    string SaveToLocal()
    {
        if (m_bytes != null && m_bytes.Length > 0)
        {
            // In the editor dataPath ends in the Assets folder, and cutting those six letters puts
            // the file in the project folder; devices use persistentDataPath. The same file name
            // is overwritten each time.
            if (UnityEngine.Application.platform == RuntimePlatform.OSXEditor || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
            {
                string path = Application.dataPath.Substring(0, Application.dataPath.Length - 6);
                string tempPath = path + "/" + "screenshot.jpg";

                System.IO.File.WriteAllBytes(tempPath, m_bytes);

                return tempPath;
            }
            else
            {
                string tempPath = Application.persistentDataPath + "/" + "screenshot.jpg";

                System.IO.File.WriteAllBytes(tempPath, m_bytes);

                return tempPath;
            }
        }

        return null;
    }

    void OnDestroy()
    {
        // Runtime textures are not freed with the component, so the captured texture is destroyed
        // here.
        Destroy(pic.texture);

        m_bytes = null;
    }
}
