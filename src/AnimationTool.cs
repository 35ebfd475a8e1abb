/*
 * A draggable tool that moves onto its target when it reaches it and plays a Spine animation lined
 * up with the same point. It hides the animation when it leaves. While placed, small drags are
 * held at the spot recorded on arrival. When done, it locks input and sends the drag back, and
 * input returns once the drag's tween ends.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimationTool : StayTool
{
	public Transform animationTrans;
	public Transform animFixPosition;
	public string animationName;
	public float stayOffset = 0.3f;
	public bool loop;

	protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragTool(drag, eventData);
		// While placed, if the drag target is less than stayOffset (0.3 by default) from the
		// drag's world target, the target is reset to toolStayPos, so small movements leave the
		// tool where it is.
		if(isToolInPlace && Vector2.Distance(m_drag.dragTarget.position , m_drag.dragTargetWorldPos) < stayOffset)
		{
			m_drag.dragTargetWorldPos = toolStayPos;
		}
	}

	Vector3 toolStayPos;

	protected override void toolInPlace(Vector3 colliderPos)
	{
		base.toolInPlace(colliderPos);
		showAnimation(colliderPos);
		// Moves the tool in x and y only, keeping z, so the trigger point lands on the collider.
		// For example, a collider at (2, 1) and a trigger at (1.5, 1.2) move it by (0.5, -0.2).
		Vector3 offset = colliderPos - m_drag.triggerPos.position;
		this.transform.position = new Vector3(this.transform.position.x + offset.x, this.transform.position.y + offset.y, this.transform.position.z);
		// Recorded after the move, so OnDragTool pins small drags to the snapped spot.
		toolStayPos = m_drag.dragTarget.position;
	}

	protected override void toolLeavePlace()
	{
		base.toolLeavePlace();
		hideAnimation();
	}

	void showAnimation(Vector3 colliderPos)
	{
		animationTrans.gameObject.SetActive(true);

		var animCtrl = animationTrans.GetComponent < SkeletonAnimation >();
		// Resetting the pose and clearing the tracks restarts the animation from its first frame
		// on every placement.
		animCtrl.skeleton.SetToSetupPose();
		animCtrl.state.ClearTracks();
		animCtrl.state.SetAnimation(0, animationName, loop);

		Vector3 offset = colliderPos - animFixPosition.position;
		animationTrans.position = new Vector3(animationTrans.position.x + offset.x, animationTrans.position.y + offset.y, animationTrans.position.z);
	}

	void hideAnimation()
	{
		animationTrans.gameObject.SetActive(false);
	}

	protected override void toolDone()
	{
		base.toolDone();
		removeIndicators();
		toolLeavePlace();
		this.SetDragEnable(false);
		this.SetTouchEnable(false);
		m_drag.BackPosition();
		this.finishTool();

	}

	protected override void OnDragToolTweenOver(UGUIDrag drag)
	{
		base.OnDragToolTweenOver(drag);
		this.SetDragEnable(true);
		this.SetTouchEnable(true);
	}
}
