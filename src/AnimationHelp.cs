/*
 * Plays a frame animation on this object's sprite by loading one image path per step, from
 * Resources or StreamingAssets, through SpriteLoader. The frame list comes from SetAnimationList
 * or SetDatas, or from m_animationPath in Start. PlayAnimation resets m_count and runs
 * updateImage, which shows the next frame every m_duration seconds. At the end of the list it
 * either stops, restores the Awake texture if asked and calls finishCallback, or starts over and
 * calls loopFinishCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimationHelp : MonoBehaviour {
	
	public enum ResourceType
	{
		Resources,
		StreamingAssets,
	}
	public delegate void VoidDelegate();
	public ResourceType m_resourceType = ResourceType.StreamingAssets;
	public float m_duration = 0.3f;
	public string[] m_animationPath;
	public bool m_returnFirst = false;
	public bool m_loop = false;
	public VoidDelegate finishCallback;
	public VoidDelegate loopFinishCallback;
	private List<string> m_animationList = new List<string> ();
	private Texture2D m_texuteOrig;
	private int m_count;

	// Use this for initialization
	void Start () {
		if (m_animationPath != null && m_animationPath.Length > 0) {
			SetAnimationList (m_animationPath);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Awake()
	{
		// Awake runs before Start, so the texture shown before any frame loads is kept for the
		// m_returnFirst restore. This needs a SpriteRenderer that has a sprite.
		m_texuteOrig = gameObject.GetComponent<SpriteRenderer>().sprite.texture;
	}

	public void SetAnimationList(string path,int beginIndex,int endIndex, bool isPng = true)
	{
		m_animationList.Clear ();
		// Builds numbered names counting up or down. For example, path "a" from 3 to 1 with isPng
		// false gives a3.jpg, a2.jpg, a1.jpg, because the loop whose direction doesn't match adds
		// nothing.
		for (int i = beginIndex; i <= endIndex; i++) {
			m_animationList.Add (path+i+(isPng?".png":".jpg"));
		}

		for (int i = beginIndex; i >= endIndex; i--) {
			m_animationList.Add (path+i+(isPng?".png":".jpg"));
		}
	}

	public void SetAnimationList(string[] list)
	{
		m_animationList.Clear ();
		for (int i = 0; i < list.Length; i++) {
			m_animationList.Add (list[i]);
		}
	}

	public void SetDatas(string[] list,ResourceType type=ResourceType.StreamingAssets, float dt = 0.3f,bool returnOrig =false,bool loop = false ){
		m_animationList.Clear ();
		for (int i = 0; i < list.Length; i++) {
			m_animationList.Add (list[i]);
		}
		m_resourceType = type;
		m_duration = dt;
		m_returnFirst = returnOrig;
		m_loop = loop;
	}

	public void PlayAnimation()
	{
		m_count = 0;
		StartCoroutine ("updateImage");
	}

	public void StopAnimation()
	{
		StopCoroutine ("updateImage");
	}

	IEnumerator updateImage()
	{
		while (true) {
			// The wait comes before each frame. With four frames at 0.3 s, they show at 0.3, 0.6,
			// 0.9 and 1.2 s, and the end check is reached at 1.5 s.
			yield return new WaitForSeconds (m_duration);
			// With looping on, the count goes back to zero at the end of each cycle, so the loop
			// callback fires once per cycle.
			if (m_count == m_animationList.Count) {
				if(!m_loop){
					if (m_returnFirst) {
						this.gameObject.GetComponent <SpriteRenderer> ().sprite = Sprite.Create (m_texuteOrig, new Rect (0, 0, m_texuteOrig.width, m_texuteOrig.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
					}
					StopCoroutine ("updateImage");
					if (finishCallback != null)
						finishCallback ();
					yield return false;
				}else{
					m_count = 0;
					if(loopFinishCallback!=null)
						loopFinishCallback();
				}
			}
			Debug.Log ("=======updateImage===="+m_animationList [m_count%m_animationList.Count]);
			if(m_resourceType == ResourceType.Resources)
			{
				StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.Resources, m_animationList [m_count%m_animationList.Count], this.gameObject,null));
			}
			else{
				StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, m_animationList [m_count%m_animationList.Count], this.gameObject,null));
			}
			m_count++;
		}
	}
}
