/*
 * Base behaviour for animated pop-up panels. Start hides the panel, fades the mask in, then
 * preloads the listed assets from Resources or the streaming assets folder, with one coroutine per
 * asset. When the finished count reaches the total, PreLoadComplete runs OnStart, plays the open
 * animation (slide down or scale up), turns raycasts back on for animDisables and calls OnShow.
 * Close plays the reverse behind a BlockLayer, fades the mask out, calls OnClose and destroys the
 * object; OnDestroy then frees the loaded assets that did not come from Resources and removes the
 * two Messenger listeners that Start added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class BasePopUp : MonoBehaviour
{
	[Header("预加载的资源")]
	public BasePageManager.Asset[] preLoadTextures;
	/// <summary>
	/// Counts finished LoadAsset coroutines; the one that brings it up to m_loadTotal starts
	/// PreLoadComplete.
	/// </summary>
	private int m_loadIndex = 0;
	/// <summary>
	/// Set by StartPreLoad to the number of entries in preLoadTextures.
	/// </summary>
	private int m_loadTotal = 0;

	/// <summary>
	/// Keyed by asset path; sprites from a Resources sheet use "path/spriteName", e.g.
	/// "UI/icons/star" for sprite "star" at "UI/icons".
	/// </summary>
	public Dictionary<string ,Sprite> loadedSprite = new Dictionary<string, Sprite>();
	public Dictionary<string ,Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
	/// <summary>
	/// What came from Resources: project assets shared with the rest of the game, which OnDestroy
	/// leaves alone.
	/// </summary>
	private List<UnityEngine.Object> m_resourcesAssets = new List<UnityEngine.Object>();

	public Graphic mask;
	public RectTransform container;
	/// <summary>
	/// Raycasts on these graphics are off from Start until the open animation ends, so they cannot
	/// be clicked while the panel moves.
	/// </summary>
	public Graphic[] animDisables;
    public enum AnimType
    {
        TopToCenter,
        Scale
    }
    public AnimType animType = AnimType.Scale;
    public UnityEvent onStartEvent;
    public UnityEvent onShowEvent;
    public UnityEvent onCloseEvent;
    /// <summary>
    /// Set by Show; when present, the container grows out of this point on open and shrinks back
    /// into it on close.
    /// </summary>
    [HideInInspector]
    public Transform scaleCenter;
   
    /// <summary>
    /// World position recorded in Start before any animation changes it; the open move from
    /// scaleCenter returns the container here.
    /// </summary>
    Vector3 m_ContainerPos;

    /// <summary>
    /// Runs as a coroutine: it sets up the hidden state, fades the mask to half alpha, waits, and
    /// only then starts preloading.
    /// </summary>
    protected virtual IEnumerator Start()
    {
        m_ContainerPos = container.position;
		foreach (Graphic go in animDisables)
		{
			if (go!=null)
			{
				go.raycastTarget = false;
			}
		}
		// The mask starts fully transparent so the fade below goes from 0 to 0.5 alpha.
		mask.color = new Color (0, 0, 0, 0);
        if (animType==AnimType.TopToCenter)
        {
        // The container waits 1200 units up on its anchored y; PreLoadComplete tweens it down to
        // 0.
        container.anchoredPosition = new Vector2 (container.anchoredPosition.x, 1200);
        }else{
            container.localScale = Vector3.zero;
        }
		yield return mask.DOFade (0.5f, 0.4f).WaitForCompletion ();
        if (animType==AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }else{
            yield return new WaitForSeconds(0.4f);
        }

		StartPreLoad ();
		// Listeners are added only after the waits above, so unlock events sent while the panel is
		// opening are not received; OnDestroy removes them.
		Messenger.AddListener ("event_unlock_content",OnUnlockContents);
		Messenger.AddListener ("event_unlock_level",OnUnlockLevels);
    }

	protected virtual void OnUnlockContents()
	{
		
	}

	protected virtual void OnUnlockLevels()
	{
		
	}

	/// <summary>
	/// Every asset gets its own coroutine, so loads run side by side; with nothing to load,
	/// PreLoadComplete starts at once.
	/// </summary>
	public  virtual void StartPreLoad()
	{
		if (preLoadTextures!=null&&preLoadTextures.Length>0) {
			m_loadTotal = preLoadTextures.Length;
			for (int i = 0; i < preLoadTextures.Length; i++) {
				StartCoroutine (LoadAsset (preLoadTextures [i]));
			}
		} else {
			StartCoroutine (PreLoadComplete ());
		}
	}


	/// <summary>
	/// An asset whose path is already in a dictionary is not loaded again, but it still counts
	/// toward m_loadIndex, so the total is always reached.
	/// </summary>
	IEnumerator LoadAsset(BasePageManager.Asset asset)
	{
		if (asset.folder == BasePageManager.AssetPath.Resources) {
			switch (asset.type) {
			case BasePageManager.AssetType.Texture2D:
				if (!loadedTexture2D.ContainsKey(asset.path)) {
					ResourceRequest rr = Resources.LoadAsync<Texture2D> (asset.path);
					yield return rr;
					if (rr.isDone) {
						// If the loaded asset is not a Texture2D, the cast stores null under the
						// path.
						loadedTexture2D [asset.path] = rr.asset as Texture2D;
						m_resourcesAssets.Add (rr.asset);
					}
				}
				break;
			case BasePageManager.AssetType.Sprite:
				if (!loadedSprite.ContainsKey(asset.path)) {
					ResourceRequest rr = Resources.LoadAsync<Sprite> (asset.path);
					yield return rr;
					if (rr.isDone) {
						loadedSprite [asset.path] = rr.asset as Sprite;
						m_resourcesAssets.Add (rr.asset);
					}
				}
				break;
			// Loads every sprite at the path, stores each under "path/name" and stores the first
			// sprite's texture under the path itself, which is also the key checked to skip a
			// reload.
			case BasePageManager.AssetType.Sprites:
				if (!loadedTexture2D.ContainsKey(asset.path)) {
					Sprite[] sprites = Resources.LoadAll<Sprite> (asset.path);
					for (int i = 0; i < sprites.Length; i++) {
						loadedSprite [asset.path + "/" + sprites [i].name] = sprites [i];
						m_resourcesAssets.Add (sprites [i]);
					}
					loadedTexture2D[asset.path] = sprites[0].texture;
					m_resourcesAssets.Add (sprites[0].texture);
				}
				break;
			}
			// Counted whether or not anything was stored.
			m_loadIndex++;
		}else {
			// Streaming assets branch: only Texture2D and Sprite entries are checked for an
			// earlier load and stored after download.
			bool needsLoad = true;
			if (asset.type == BasePageManager.AssetType.Texture2D) {
				if (loadedTexture2D.ContainsKey (asset.path)) {
					needsLoad = false;
				}
			} else if (asset.type == BasePageManager.AssetType.Sprite) {
				if (loadedSprite.ContainsKey (asset.path)) {
					needsLoad = false;
				}
			}
			if (needsLoad) {
				WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
				yield return www;
				// An empty error string counts as success, as does a null one.
				if (www.error == null || www.error.Length == 0) {
				
					switch (asset.type) {
					case BasePageManager.AssetType.Texture2D:
					case BasePageManager.AssetType.Sprite:
						Texture2D texture = www.textureNonReadable;
						loadedTexture2D [asset.path] = texture;
						if (asset.type == BasePageManager.AssetType.Sprite) {
							// The texture is also kept under the same path in loadedTexture2D, so
							// OnDestroy destroys both; the pivot is the centre, with 100 pixels
							// per unit and no extrusion.
							loadedSprite [asset.path] = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, asset.meshType);
						}
						break;				
					}
				} else {
					// A failed download is only printed; it still counts as finished below.
					print (www.error);
				}
				www.Dispose();
			}
			m_loadIndex++;

		}

		// Whichever coroutine finishes last triggers PreLoadComplete after 0.1 s; the others just
		// wait for the end of the frame.
		if (m_loadIndex == m_loadTotal) {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine (PreLoadComplete ());
		} else {
			yield return new WaitForEndOfFrame();
		}
	}
    private IEnumerator PreLoadComplete()
    {
        // OnStart fires before the open animation, OnShow after it.
        OnStart();
        yield return new WaitForSeconds(0.05f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup,0,1);
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(0f, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else{
            // The move from scaleCenter is not awaited; it runs alongside the 0.8 s scale, which
            // is what the coroutine waits for.
            if (scaleCenter)
            {
				container.position = scaleCenter.position;
                container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(1, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion(); 
        }


        foreach (Graphic go in animDisables)
		{
			if (go!=null)
			{
				go.raycastTarget = true;
			}
		}
        OnShow();

    }
	/// <summary>
	/// Downloads a streaming asset into a SpriteRenderer. The current sprite and its texture are
	/// destroyed only when the sprite is not packed and has a texture; otherwise the reference is
	/// just cleared. On failure the callback gets null and the old sprite stays gone.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath+url);
		yield return www;
		
		if (www.isDone) {
			if (sr) {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
					DestroyImmediate(sr.sprite.texture, false);
					DestroyImmediate(sr.sprite, false);
				}
                else
                {
					sr.sprite = null;
				}
			}
			if (www.error == null || www.error.Length == 0) {
				Texture2D t = www.textureNonReadable;
				t.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
					sr.sprite = Sprite.Create (t, new Rect (0, 0, t.width, t.height), Vector2.one * 0.5f);
				}
				// The texture is named after its url so a callback can tell which download it came
				// from.
				t.name = url;
				if (callBack != null)
				{
					callBack(t);
				}
			} else {
				if (callBack != null)
				{
					callBack(null);
				}
			}
		}
		www.Dispose();
	}

    /// <summary>
    /// Same steps as the SpriteRenderer version, for a UI Image.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image image, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (image)
            {
                if (image.sprite && !image.sprite.packed && image.sprite.texture)
                {
                    DestroyImmediate(image.sprite.texture, false);
                    DestroyImmediate(image.sprite, false);
                }
                else
                {
                    image.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Clamp;
                if (image)
                {
					image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f);
                    // Resizes the image to the pixel size of the downloaded texture.
                    image.SetNativeSize();
                }
                t.name = url;
                if (callBack != null)
                {
                    callBack(t);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Unlike the sprite versions, any texture already on the RawImage is destroyed, whatever its
    /// source.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage rawImage, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;

		if (www.isDone) {
			if (rawImage && rawImage.texture) {
				DestroyImmediate (rawImage.texture, false);
			}
			if (www.error == null || www.error.Length == 0) {
				Texture2D t = www.textureNonReadable;
				t.wrapMode = TextureWrapMode.Clamp;
				rawImage.texture = t;
				t.name = url;
				if (callBack != null) {
					callBack (t);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

	/// <summary>
	/// Downloads a texture without assigning it anywhere; it is not put in the dictionaries, so
	/// OnDestroy does not free it and the callback's receiver owns it.
	/// </summary>
	protected IEnumerator LoadTexture(string url,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW (FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (www.error == null || www.error.Length == 0) {
				Texture2D t = www.textureNonReadable;
				t.wrapMode = TextureWrapMode.Clamp;
				t.name = url;
				if (callBack != null) {
					callBack (t);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}

    protected virtual void OnStart()
    {
        this.onStartEvent.Invoke();
    }

    protected virtual void OnShow()
    {
        this.onShowEvent.Invoke();
    }

    public virtual void Close()
    {
        StartCoroutine(_Close());
    }

    /// <summary>
    /// The BlockLayer is shown before the 0.5 s wait and removed only after the mask fade, so input
    /// stays blocked for the whole close.
    /// </summary>
    IEnumerator _Close()
    {
        BlockLayer.Show();
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup,0,1);
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(1200f, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
        }
        else{
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }

		yield return mask.DOFade (0, 0.35f).WaitForCompletion();
		BlockLayer.Remove(0);
        // OnClose runs before Destroy, while the panel still exists.
        OnClose();
        // Destruction leads to OnDestroy, which frees the loaded assets.
        Destroy(gameObject);
    }

	protected virtual void OnClose()
    {
        this.onCloseEvent.Invoke();
    }


	/// <summary>
	/// 场景销毁时调用
	/// </summary>
	protected virtual void OnDestroy()
	{
		foreach (var sprite in loadedSprite.Values)
		{
			// Only sprites that cover their full texture are destroyed here (sprites cut from a
			// sheet share its texture); what came from Resources is left alone.
			if (sprite!=null&&!m_resourcesAssets.Contains(sprite)&&sprite.textureRect.width==sprite.texture.width&&sprite.textureRect.height==sprite.texture.height)
				DestroyImmediate (sprite, true);
		}

		// This includes the textures behind sprites made from streaming assets, which were stored
		// under the same path.
		foreach (var texture in loadedTexture2D.Values)
			if (texture!=null&&!m_resourcesAssets.Contains(texture))
				DestroyImmediate (texture, true);

		// The dictionaries are cleared so no destroyed object stays reachable through them.
		loadedSprite.Clear ();
		loadedTexture2D.Clear ();
		Messenger.RemoveListener ("event_unlock_content",OnUnlockContents);
		Messenger.RemoveListener ("event_unlock_level",OnUnlockLevels);
	}
	/// <summary>
	/// Instantiates the prefab at this Resources path under the object tagged Canvas and resets its
	/// scale and local position. scaleCenter is set here, before the panel's Start runs. Returns
	/// the component of type T on the new object, which may be missing.
	/// </summary>
	public static T Show<T> (string name,Transform scaleCenter=null)
    {
        Transform obj = GameObject.Instantiate(Resources.Load<Transform>(name));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        obj.SetParent(canvas.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        BasePopUp pop = obj.GetComponent<BasePopUp>();
        if (pop)
        {
            pop.scaleCenter = scaleCenter;
        }
        return obj.GetComponent<T>();
    }
}
