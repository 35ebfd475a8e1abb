/*
 * Places a bouncing hint arrow at a point. One overload picks a direction from where the point
 * lies relative to the screen center, offsets the point, and hands off to the other. The other
 * overload names the object, rotates it, and loops a short move-out-and-back tween.
 */
using UnityEngine;
using DG.Tweening;

public class ToolTips : MonoBehaviour {
	
	/// <summary>
	/// Indicators treats FACE_DEFAULT as the request to use the automatic overload.
	/// </summary>
	public enum Direction {
		FACE_DEFAULT = 0,
		FACE_TOP = 1,
		FACE_BOTTOM = 2,
		FACE_LEFT= 3,
		FACE_RIGHT = 4,
		FACE_TOP_RIGHT = 5,
		FACE_BOTTOM_RIGHT = 6,
		FACE_BOTTOM_LEFT = 7,
		FACE_TOP_LEFT = 8,
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public  void showIndicator(Vector3 pos , string name){
		Vector3 screenCenter = Native2dScreenUtil.GetScreenCenter (); //POS center 
		Direction dire =Direction.FACE_DEFAULT;
		Vector3 posNew = pos;
		float distance = 0.1f;
		
		if (pos.x < screenCenter.x) {//left
			// A point within 0.01 of the center height counts as the middle row. Example with the
			// center at (0,0): pos (-1,2) is left and above, so the arrow faces bottom right and
			// moves to (-1.1,2.1).
			if(pos.y > screenCenter.y-0.01f && pos.y< screenCenter.y+0.01f){//center
				dire = Direction.FACE_RIGHT;
				posNew.x -= distance;
			}else if(pos.y > screenCenter.y){	//top
				dire = Direction.FACE_BOTTOM_RIGHT;
				posNew.x -= distance;
				posNew.y += distance;
			}else{		//bottom
				dire = Direction.FACE_TOP_RIGHT;
				posNew.x -= distance;
				posNew.y -= distance;
			}
		} else {//right
			if(pos.y > screenCenter.y-0.01f && pos.y< screenCenter.y+0.01f){//center
				dire = Direction.FACE_LEFT;
				posNew.x += distance;
			}else if(pos.y > screenCenter.y){	//top
				dire = Direction.FACE_BOTTOM_LEFT;
				posNew.x += distance;
				posNew.y += distance;
			}else{		//bottom
				dire = Direction.FACE_TOP_LEFT;
				posNew.x += distance;
				posNew.y -= distance;
			}
		}
		// The z comes from the tooltip's own transform, replacing the z of pos.
		posNew.z = transform.position.z;
		showIndicator (posNew, dire,name);
	}
	
	
	public  void showIndicator(Vector3 pos ,Direction dire, string name){
		gameObject.name = name;
		transform.position = pos;
		Vector3 tarPlace = pos;		//the tween position
		Vector3 tarRota = transform.rotation.eulerAngles;		//the rotation 
		float dis = 0.1f;		//the distance between the pos and tween position
		float time = 0.25f;		
		// Rotation climbs in 45 degree steps, starting at 0 for FACE_BOTTOM, and tarPlace lies 0.1
		// from pos on the arrow's side. FACE_DEFAULT keeps the current rotation, and its tarPlace
		// equals pos, so nothing moves.
		if(dire == Direction.FACE_BOTTOM){
			tarRota = new Vector3(0 , 0, 0);
			tarPlace = new Vector3(pos.x , pos.y + dis, pos.z);
		}else if(dire == Direction.FACE_BOTTOM_RIGHT){
			tarRota = new Vector3(0 , 0, 45);
			tarPlace = new Vector3(pos.x - dis , pos.y + dis, pos.z);
		}else if(dire == Direction.FACE_RIGHT){
			tarRota = new Vector3(0 , 0, 90);
			tarPlace = new Vector3(pos.x - dis , pos.y, pos.z);
		}else if(dire == Direction.FACE_TOP_RIGHT){
			tarRota = new Vector3(0 , 0, 135);
			tarPlace = new Vector3(pos.x - dis , pos.y - dis, pos.z);
		}else if(dire == Direction.FACE_TOP){
			tarRota = new Vector3(0 , 0, 180);
			tarPlace = new Vector3(pos.x  , pos.y - dis, pos.z);
		}else if(dire == Direction.FACE_TOP_LEFT){
			tarRota = new Vector3(0 , 0, 225);
			tarPlace = new Vector3(pos.x + dis , pos.y - dis, pos.z);
		}else if(dire == Direction.FACE_LEFT){
			tarRota = new Vector3(0 , 0, 270);
			tarPlace = new Vector3(pos.x + dis , pos.y , pos.z);
		}else if(dire == Direction.FACE_BOTTOM_LEFT){
			tarRota = new Vector3(0 , 0, 315);
			tarPlace = new Vector3(pos.x + dis , pos.y + dis, pos.z);
		}
		
		//pos and direction
		transform.rotation = Quaternion.Euler (tarRota);
		
		// The bounce of an earlier call is stopped so only the new one moves the hint.
		DG.Tweening.DOTween.Kill (this);
		Sequence seq = DG.Tweening.DOTween.Sequence ();
		seq.Append (transform.DOMove (tarPlace, time, false));
		seq.Append (transform.DOMove (pos, time, false));
		// The id lets the Kill above find this sequence. Each loop lasts 0.5 seconds, so 10000
		// loops run about 83 minutes.
		seq.SetId (this).Play ().SetLoops (10000);
	}
	
}
