/*
 * Takes a picture of a chosen set of objects. Each target hierarchy is moved to the ScreenShot
 * layer, renderCamera draws into a full-screen RenderTexture cleared to transparent, and a screen
 * rectangle is copied into a new Texture2D before every object's layer is restored. The rectangle
 * comes from the two marker children of m_camereZone when that object is active, and otherwise
 * from captureSize and captureOffset around this object. With capture true, the texture is also
 * shown on the output sprites and painters. CaculateTransparentPercent instead counts visible
 * pixels against a baseline kept per key.
 */
using System.Collections.Generic;
using System.Linq;
using FormulaBase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen copture rect
/// 区域截图工具
/// 逻辑: 相机的指定方形区域截图工具
/// </summary>
[ExecuteInEditMode]
public class ScreenCaptureRect : MonoBehaviour
{
	public Camera renderCamera;
	public GameObject m_camereZone;
	public Vector2 captureOffset = Vector2.zero;
	/// <summary>
	/// Measured in units of 100 screen pixels, so the default 0.5 by 0.5 becomes a 50 by 50 pixel
	/// rectangle.
	/// </summary>
	public Vector2 captureSize = new Vector2(0.5f, 0.5f);

	public RenderTexturePainter outPutPainter;
	public SpriteRenderer outPutSprite;

	public RenderTexturePainter[] outPutPainters;
	public SpriteRenderer[] outPutSprites;
    protected SpriteRenderer defaultRender;

	/// <summary>
	/// The capture list.
	/// </summary>
	public Transform[] captureList;
    /// <summary>
    /// Set after the first capture that updates outputs. From then on the output transforms keep
    /// their scale, and only their sprite or texture is swapped.
    /// </summary>
    bool scaleOnce = false;
	protected List < Transform > _captureList = new List < Transform > ();
	/// <summary>
	/// Original layer of each capture target and of each object under it, in _captureList order,
	/// so each can be restored after rendering.
	/// </summary>
	protected List < int >       _captureListLayer = new List < int > ();
	/// <summary>
	/// Visible pixel count recorded the first time each key is measured, used as the denominator
	/// for later measurements under that key.
	/// </summary>
	protected Dictionary < string, int > _alphaDic = new Dictionary < string, int > ();
	public string screenShotLayer = "ScreenShot";
	// Use this for initialization
	void Start()
	{
		if (captureList != null)
		{
			_captureList = captureList.ToList();
		}
	}

	public void SetCaptureList(Transform[] list)
	{
		captureList = list;
		_captureList.Clear();
		_captureList = captureList.ToList();
	}

	public void AddCaptureTarget(Transform target)
	{
		_captureList.Add(target);
	}

	public void ClearAllCaptureTarget()
	{
		_captureList.Clear();
	}

	/// <summary>
	/// Capture this instance.
	/// </summary>
	public Texture2D Capture(bool capture = true)
	{
		if (_captureList.Count == 0)
		{
			return null;
		}
		renderCamera.gameObject.SetActive(true);
		_captureListLayer.Clear();
		// Saves layers in the order GetComponentsInChildren returns them, target first and
		// inactive objects included, before setLayer overwrites the whole hierarchy.
		for (int i = 0; i < _captureList.Count; i++)
		{
			Transform targetTrans = _captureList[i];
			foreach (Transform t in targetTrans.GetComponentsInChildren<Transform>(true))
				_captureListLayer.Add(t.gameObject.layer);
			setLayer(targetTrans, LayerMask.NameToLayer("ScreenShot"));
		}
		Texture2D texture = CaptureScreenRect(capture);
		// Gives every object back the layer it had, in the order they were saved.
		int n = 0;
		// The restore walks the same hierarchies in the same order. Counter n lines up with the
		// saved list only if no object is added, removed or reparented during the render.
		for (int i = 0; i < _captureList.Count; i++)
		{
			Transform targetTrans = _captureList[i];
			foreach (Transform t in targetTrans.GetComponentsInChildren<Transform>(true))
				t.gameObject.layer = _captureListLayer[n++];
		}
		return texture;
	}

	/// <summary>
	/// Renders without touching the outputs and counts pixels with alpha above 0.001. The first
	/// call for a key stores that count and returns 1; later calls return the ratio, so a baseline
	/// of 2000 followed by a count of 500 gives 0.25. A stored baseline of 0 makes the float
	/// division yield Infinity, or NaN when the new count is also 0.
	/// </summary>
	public float CaculateTransparentPercent(string key)
	{
		Texture2D texture = Capture(false);
		var       pxs     = texture.GetPixels();
		int       visible = 0;
		for (int i = 0; i < pxs.Length; i++)
		{
			Color c = pxs[i];
			if (c.a > 0.001f)
			{
				visible++;
			}
		}
		Destroy(texture);
		if ( ! _alphaDic.ContainsKey(key))
		{
			_alphaDic[key] = visible;
			Debug.Log("alphaCount: " + visible);
			return 1;
		}
		else
		{
			Debug.Log("alphaCount: " + visible);
			Debug.Log("_alphaDic [key]: " + _alphaDic [ key ]);
			return visible * 1f / _alphaDic[key];
		}
	}

	public void ClearTransparentPercent(string key)
	{
		_alphaDic.Remove(key);
	}

	public void ClearAllTransparentPercent()
	{
		_alphaDic.Clear();
		_alphaDic = new Dictionary < string, int > ();
	}

	void setLayer(Transform parent, int index)
	{
		parent.gameObject.layer = index;
		Debug.Log("======setLayer =======" + parent.name + "======" + index);
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			child.gameObject.layer = index;
			setLayer(child, index);
		}
	}

	Texture2D CaptureScreenRect(bool capture = true)
	{
		var       size   = captureSize * 100;
		Rect      rect    = new Rect(0, 0, Screen.width, Screen.height);
		// Child 0 is taken as the upper-left corner and child 1 as the lower-right, in screen
		// space where y grows upward. Screen points (100, 400) and (300, 150) give a rectangle at
		// (100, 150) sized 200 by 250.
		if (m_camereZone && m_camereZone.activeSelf)
		{
			var pos = m_camereZone.transform.GetChild(0).position;
			var pos2 = m_camereZone.transform.GetChild(1).position;
			pos = this.renderCamera.WorldToScreenPoint(pos);
			pos2 = this.renderCamera.WorldToScreenPoint(pos2);
			rect.x = pos.x;
			rect.y = pos2.y;
			rect.width = pos2.x - pos.x;
			rect.height = pos.y - pos2.y;
		}
		else
		{
			Vector3 pos = this.renderCamera.WorldToScreenPoint(this.transform.position);
			// Centres the rectangle on this object's screen position, then shifts it by
			// captureOffset in pixels. At (400, 300) with the default size it spans x 375 to 425.
			rect.x = pos.x - size.x / 2 + captureOffset.x;
			rect.y = pos.y - size.y / 2 + captureOffset.y;
			rect.size = size;
		}

		Texture2D renderTexture = CaptureCamera(this.renderCamera, rect);
		if (capture)
		{
			if (outPutSprites != null)
			{
				Sprite mySprite = Sprite.Create(renderTexture, new Rect(0.0f, 0.0f, renderTexture.width, renderTexture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
				foreach (var render in outPutSprites)
				{
					render.sprite = mySprite;
                    // The scale is multiplied instead of set, so it must run only once; otherwise
                    // each capture would grow the renderers again.
                    if(!scaleOnce)
                    {
                        var renderScale = render.transform.localScale;
                        // Each axis is multiplied by Native2dScreenUtil's screen size times 100
                        // over the pixel size. For example, a width value of 10.24 with
                        // Screen.width 1024 gives a factor of 1.
                        renderScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
                        renderScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
                        render.transform.localScale = renderScale;
                    }


				}
			}
			if (outPutSprite != null)
			{
				Debug.Log("======outPutSprite not null=======");
				Sprite mySprite = Sprite.Create(renderTexture, new Rect(0.0f, 0.0f, renderTexture.width, renderTexture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
                outPutSprite.sprite = mySprite;
                if(!scaleOnce)
                {
                    var renderScale = outPutSprite.transform.localScale;
                    renderScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
                    renderScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
                    outPutSprite.transform.localScale = renderScale;
                }
			}
			if (outPutPainters != null)
			{
				foreach (var render in outPutPainters)
				{
					render.SetSourceTexture(renderTexture);

                    if(!scaleOnce)
                    {
                        var renderScale = render.transform.localScale;
                        renderScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
                            
                        renderScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
                        render.transform.localScale = renderScale;
                    }

				}
			}

			if (outPutPainter != null)
			{
				outPutPainter.SetSourceTexture(renderTexture);

                if(!scaleOnce)
                {
                    var renderScale = outPutPainter.transform.localScale;
                    renderScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
                    renderScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
                    outPutPainter.transform.localScale = renderScale;
                }

			}
            // Set only when outputs were updated, so measurement captures never use up the
            // one-time scaling.
            scaleOnce = true;
		}
		return renderTexture;
	}

	private Texture2D CaptureCamera(Camera camera, Rect rect)
	{
		Rect nRect = new Rect();
		nRect.size = new Vector2(Screen.width, Screen.height);

		RenderTexture target = new RenderTexture((int) nRect.width, (int) nRect.height, 0);
		Graphics.SetRenderTarget(target);
		// Clearing to alpha 0 leaves every pixel the camera does not draw transparent, which is
		// what the visible-pixel count relies on.
		GL.Clear(true, true, new Color(1, 1, 1, 0));

		RenderTexture.active = null;

		camera.targetTexture = target;
		camera.Render();

		// ReadPixels copies from the active RenderTexture, so the target must be active here.
		// Because the target is screen-sized, screen rectangle coordinates read directly.
		RenderTexture.active = target;

		Texture2D screenShot = new Texture2D((int) rect.width, (int) rect.height, TextureFormat.ARGB32, false);
		screenShot.ReadPixels(rect, 0, 0, false);
		screenShot.Compress(false);
		screenShot.Apply();

		camera.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate(target);
		return screenShot;
	}

	private Texture2D Capture(Rect rect)
	{
		Texture2D screenShot = new Texture2D((int) rect.width, (int) rect.height, TextureFormat.ARGB32, false);
		screenShot.ReadPixels(rect, 0, 0, false);
		screenShot.Apply();
		return screenShot;
	}
}
