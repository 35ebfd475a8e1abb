using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves this object to target, tilts it, pours, tilts back, then may slide off and be destroyed.
/// </summary>
public class PourIngredient : MonoBehaviour {
	
	public delegate void VoidDelegate();
	
	public GameObject target;           // the destinate pos to pour ing
	public GameObject triggle;			// if don't set , is this game object
	public enum PourAnimationType{		//how to pour in the ingredient
		Normal,    
		Jump,	
		Circle,	
	}
	public PourAnimationType animationType = PourAnimationType.Normal;

	public float rotateAngle = 90f;		//the angle rotate
	public float pourTime = 3f;		//the time of pour effect
	public float tweenTimeDisappear = 1f;	//the time of disappear

	public Vector3 targetOffset = Vector3.zero;		// target offset 
	public bool disAppearAffterEffect = true;		//disapper or not
	public bool destoryAffterDisppear = true;      //if disapper , is destory or not
	

	public VoidDelegate onPouring;                  // the event when is pouring
	public VoidDelegate onPourFinish;				// the event pour finish

	/// <summary>
	/// Static flag shared by all pourers; it is true from the start of the pour until its finish
	/// callback.
	/// </summary>
	public static bool isPouring = false;

	// Use this for initialization
	void Start () {
		if (triggle == null) {
			triggle = gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () {
	} 

	public void DoPourIngredient(){
		isPouring = true;
		DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence ();

		// SetDelay here affects the whole sequence, so the start waits 0.2 s.
		seq.Append(gameObject.transform.DOMove (target.transform.position + targetOffset , 1, false)).SetDelay (0.2f); //move to the target pos
		seq.Append(gameObject.transform.DORotate (new Vector3(0, 0, rotateAngle), 0.5f, RotateMode.LocalAxisAdd));		// rotate 
		seq.AppendCallback (()=>{
			if(onPouring != null){
				onPouring();
			}
		});		//event of starting to pour
		// Circle has no branch, so it pours with no pause.
		if (animationType == PourAnimationType.Normal) { // do nothing , wait for some time
			seq.AppendInterval (pourTime);		//pouring effect
		} else if (animationType == PourAnimationType.Jump) {
			Vector3 targetPos = target.transform.position + targetOffset;
			// Local jump to a world position; they only match when the parent has no offset.
			seq.Append (gameObject.transform.DOLocalJump (targetPos, 1f,4, pourTime, false));		//jump
		}
		seq.AppendCallback (() => {
			isPouring = false;
			if(onPourFinish != null){
				onPourFinish();
			}
				
		});				//pour finish
		// Rotations are relative, so tilting back by minus the angle returns to the start pose.
		seq.Append(gameObject.transform.DORotate (new Vector3(0, 0, -rotateAngle), 0.5f, RotateMode.LocalAxisAdd));		// back rotate

		if (disAppearAffterEffect) {
			// Moves to world x 10, expected to be off screen.
			seq.Append (gameObject.transform.DOMove (new Vector3 (10, 0, 0), tweenTimeDisappear, false));
		}
		seq.AppendCallback (() => {
			if(destoryAffterDisppear){
				Destroy(gameObject.gameObject);
			}
			
		});				//disppear or destroy
	}
}
