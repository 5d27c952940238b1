/*
 * Glides its object to a local target pose over one second, then enables SmoothFollow.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
	public Vector3 targetPos;		
	public Vector3 targetAngles;
	bool isAnimDone;

	// Use this for initialization
	void Start () {
		isAnimDone = false;
		// Move and rotate run in parallel with the same duration and linear easing. Both name
		// MovementComplete as their callback, so it can run twice, which only repeats the same
		// assignments.
		iTween.MoveTo(this.gameObject, iTween.Hash("time",1.0f,"islocal",true,"x", targetPos.x,"y",targetPos.y,"z",targetPos.z,"easetype", iTween.EaseType.linear,"onCompleteTarget",this.gameObject,"onComplete", "MovementComplete"));
		iTween.RotateTo(this.gameObject, iTween.Hash("time",1.0f,"islocal",true,"x", targetAngles.x,"y",targetAngles.y,"z",targetAngles.z,"easetype", iTween.EaseType.linear,"onCompleteTarget",this.gameObject,"onComplete", "MovementComplete"));
	}
	
	void MovementComplete() {		
		isAnimDone = true;
		gameObject.GetComponent<SmoothFollow>().enabled = true;
	}

	public bool IsAnimDone {
		get {
			return isAnimDone;
		}
	}
}
