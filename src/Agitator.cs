/*
 * Swaps an agitator's look while another collider hovers over it: entering a hover starts work and
 * leaving stops it, with the BaseObject flag on the same object (0 idle, 1 working) pairing each
 * start with one stop. An electric agitator animates its stick through numbered frames and
 * restores the stick sprite on stop, while a normal one switches its own sprite between the
 * in-container image and the original image. Start must run first, since it subscribes the hover
 * handlers and fills in a default original path.
 */
using UnityEngine;

public class Agitator : MonoBehaviour {

	public enum AgitatorType{
		eNormal,
		eElectric
	};

	public AgitatorType m_type = AgitatorType.eNormal;

	public string m_originalPath;
	public GameObject m_stick;
	public string m_inContainerPath;

	public string m_stickPath = "tool/agitator/agitator2_";
	public int m_stickBegin = 3;
	public int m_stickEnd = 5;
	public string m_sortingLayerName = "Default";

	// Use this for initialization
	void Start () {
		CollisionSpriteTool collition = gameObject.GetComponent<CollisionSpriteTool> ();
		collition.m_onHoverCollisions += OnHoverCollision;
		collition.m_onHoverOutCollisions += OnHoverOutCollision;

		// Only an empty path gets a default, so a path set in the inspector is kept.
		if (m_originalPath == "") {

			if(m_type == AgitatorType.eElectric)
			{
				m_originalPath = "tool/agitator/agitator2_2.png";
			}else{
				m_originalPath = "tool/agitator/agitator1_1.png";
			}

		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StopStickAnimation(){
		StopWork ();
		BaseObject obj = gameObject.GetComponent<BaseObject> ();
		// Resetting the flag to 0 lets the next hover start work again.
		obj.flag = 0;
	}

	public void OnHoverCollision(Collider2D col)
	{
		
		BaseObject obj = gameObject.GetComponent<BaseObject> ();
		if (obj.flag == 0) {
			StartWork ();
			obj.flag = 1;
		}
	}

	public void OnHoverOutCollision(Collider2D col)
	{
		BaseObject obj = gameObject.GetComponent<BaseObject> ();
		if (obj.flag == 1) {

			obj.flag = 0;
			StopWork ();
		}
	}


	void StartWork()
	{
		if (m_type == AgitatorType.eElectric) {
			AnimationHelp anim=m_stick.GetComponent<AnimationHelp>();
			// Uses the frames from m_stickBegin to m_stickEnd under m_stickPath, which are 3 to 5
			// by default.
			anim.SetAnimationList(m_stickPath,m_stickBegin,m_stickEnd,true);
			anim.PlayAnimation();
		} else {
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, m_inContainerPath, gameObject));
		}
	}


	void StopWork()
	{
		if (m_type == AgitatorType.eElectric) {
						
			AnimationHelp anim = m_stick.GetComponent<AnimationHelp> ();
						anim.StopAnimation ();
						StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, m_originalPath, m_stick));
		} else {
			StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, m_originalPath, gameObject));
		}
	}
}
