/*
 * Loads textures from Resources, StreamingAssets or the persistent data path and wraps each as a
 * full-size, centred sprite. The sprite goes to a SpriteRenderer or UI Image, or the raw texture
 * is handed to a callback. The IEnumerator overloads are coroutines and only run when started with
 * StartCoroutine. For downloaded textures, the target's previous sprite and texture are destroyed
 * first by the Remove*Safely helpers, which attach a TextureLoad component on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteLoader : UnityEngine.Object
{
    public enum ResourceType
    {
        Resources,
        StreamingAssets,
        PersistentDataPath
    }

    /// <summary>
    /// Synchronous and Resources-only: url is a Resources-relative path, and a missing texture
    /// returns null instead of throwing.
    /// </summary>
    public static Sprite LoadSprite(string url)
	{
        Texture2D tex = Resources.Load<Texture2D>(url);
        if (tex)
		{
            // The rect covers the whole texture, so a 256x128 texture becomes a (0,0,256,128)
            // sprite, and pivot (0.5,0.5) centres it.
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        }
        return null;
	}

    public static IEnumerator LoadTexture(ResourceType type, string url, GameObject gameObject,Action callBack = null)
    {
        Debug.Log("  Load Texture  " + url);
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        if (sr == null)
        {
            // Without a SpriteRenderer the coroutine ends without invoking callBack.
            yield break;
        }
        if (type == ResourceType.Resources)
        {
            Texture2D tex = Resources.Load<Texture2D>(url);
            if(tex)
            {
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            }
            // callBack runs even when no texture was found, and this branch leaves the previous
            // sprite in place.
            callBack?.Invoke();
        }
        else if (type == ResourceType.StreamingAssets || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                // url is appended as-is, with no separator inserted between it and the base path.
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            using (WWW www = new WWW(path))
            {
                yield return www;
                if (www.isDone)
                {
                    // This must run before the GetComponent<TextureLoad>() below, because on the
                    // first load it is the call that adds TextureLoad.
                    RemoveTextureSafely(gameObject);
                    gameObject.GetComponent<TextureLoad>().Add();
                    Debug.Log("  Load Texture  " + url);
                    Texture2D tex = www.textureNonReadable;
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                }
                // callBack runs after the request whether or not isDone was true.
                callBack?.Invoke();
            }
        }
    }
    public static IEnumerator LoadTexture(ResourceType type, string url, Image iamge, Action callBack = null)
    {
        Debug.Log("  Load Texture  " + url);
        if (type == ResourceType.Resources)
        {
            Texture2D tex = Resources.Load<Texture2D>(url);
            if (tex)
            {
                iamge.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            }
            callBack?.Invoke();
        }
        else if (type == ResourceType.StreamingAssets || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            using (WWW www = new WWW(path))
            {
                yield return www;
                if (www.isDone)
                {
                    // This is the same order as the SpriteRenderer overload: it removes or
                    // attaches TextureLoad before Add is called on it.
                    RemoveImageTextureSafely(iamge);
                    iamge.GetComponent<TextureLoad>().Add();
                    Texture2D tex = www.textureNonReadable;
                    iamge.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                }
                callBack?.Invoke();
            }
        }
    }

    /// <summary>
    /// callBack receives the raw texture instead of a sprite; the Resources branch may pass null,
    /// and downloaded textures are neither tracked nor destroyed here.
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string url, Action<Texture2D> callBack = null)
    {
        Debug.Log("  Load Texture  " + url);
        if (type == ResourceType.Resources)
        {
            Texture2D tex = Resources.Load<Texture2D>(url);
            callBack?.Invoke(tex);
        }
        else if (type == ResourceType.StreamingAssets || type == ResourceType.PersistentDataPath)
        {
            string path;
            if (type == ResourceType.StreamingAssets)
            {
                path = FileUtil.streamingAssetPath + url;
            }
            else
            {
                path = FileUtil.persistentDataPath + url;
            }

            using (WWW www = new WWW(path))
            {
                yield return www;
                if (www.isDone)
                {
                    Texture2D tex = www.textureNonReadable;
                    callBack?.Invoke(tex);
                }
            }
        }
    }

    /// <summary>
    /// Once a TextureLoad component exists, this destroys the sprite and texture on go's
    /// SpriteRenderer and calls Remove; the first call only adds TextureLoad and leaves the current
    /// sprite alone. The texture is destroyed before the sprite because it is reached through
    /// sprite.texture, and false keeps project assets from being destroyed.
    /// </summary>
    public static void RemoveTextureSafely(GameObject go)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (go.GetComponent<TextureLoad>())
        {
            if (sr.sprite && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
                go.GetComponent<TextureLoad>().Remove();
            }
        }
        else
        {
            go.AddComponent<TextureLoad>();
        }
    }
    /// <summary>
    /// This is the same sequence as RemoveTextureSafely, applied to the Image's sprite and to
    /// TextureLoad on its GameObject.
    /// </summary>
    public static void RemoveImageTextureSafely(Image image)
    {
        if (image.gameObject.GetComponent<TextureLoad>())
        {
            if (image.sprite && image.sprite.texture)
            {
                DestroyImmediate(image.sprite.texture, false);
                DestroyImmediate(image.sprite, false);
                image.gameObject.GetComponent<TextureLoad>().Remove();
            }
        }
        else
        {
            image.gameObject.AddComponent<TextureLoad>();
        }
    }
}
