/*
 * Drives the game camera around the player. The player-init event caches the pivot and offsets. An
 * online game snaps to the back pose after 0.25 s; otherwise the camera starts at a set pose and
 * eases in each frame until it reaches the back pose. After that, dragging orbits the camera
 * horizontally around the pivot, and releasing lets it spring back. SwitchCamera blends between
 * the back and top poses through the rotating state. onCameraRotationComplete fires once the intro
 * ends.
 */
using UnityEngine;
using System;

public class KTCamera : MonoBehaviour
{
	#region Public Variables
	/// <summary>
	/// Invoked from DisableStartingRotation, after the intro glide or the online delay; cleared in
	/// OnDestroy.
	/// </summary>
	public Action onCameraRotationComplete;
	public float speed;
	public bool changeZPos;
	public bool isRotationInverted;
	/// <summary>
	/// Intro pose, used only for offline games; all poses are in the parent's local space.
	/// </summary>
	public Vector3 startingLocalPos;
	public Vector3 startingLocalAngles;
	/// <summary>
	/// Back pose, which is the resting target for the intro, for revert and for SwitchCamera.
	/// </summary>
	public Vector3 targetPos;
	public Vector3 targetRotation;
	/// <summary>
	/// Top pose, reached through SwitchCamera; revert returns here while in the top state.
	/// </summary>
	public Vector3 topTargetPos;
	public Vector3 topTargetRotation;
	/// <summary>
	/// Orbit pivot that replaces target when changeZPos is set.
	/// </summary>
	public Transform targetTransform;
	#endregion

	#region Private Variables
	Transform ragdoll;
	Transform myTransform;
	Transform target;
	/// <summary>
	/// Camera-minus-target offset. Revert happens only while it is nonzero, which is true once
	/// SetUpDiffs has run with the camera away from the target.
	/// </summary>
	Vector3 posDiff = Vector3.zero;
	Vector3 angleDiff = Vector3.zero;
	Vector3 rPosDiff = Vector3.zero;
	MouseOrbitImproved mouseOrbit;
	/// <summary>
	/// Set by every drag and cleared when the camera is within 0.05 units of its pose.
	/// </summary>
	bool shouldRevert;
	bool isIndependent;
	bool shouldChangeZPos;
	/// <summary>
	/// True during the intro glide; it blocks live rotation until the glide ends.
	/// </summary>
	[HideInInspector]public bool startingRotation;

	Constants.CameraState state;
	Constants.CameraState targetState;
	#endregion

	#region Methods 

	#region Events method
	/// <summary>
	/// Unsubscribes itself, so it runs once. Until target is found, LateUpdate returns early and
	/// the camera stays still.
	/// </summary>
	void OnPlayerInit(bool isOnlineGame) {
		GameController.SharedController().onInitPlayer -= OnPlayerInit;
		myTransform = transform;
		target = GameController.SharedController().player.transform.Find("AttackCheckCollider");
		mouseOrbit = GetComponent<MouseOrbitImproved>();
		SetUpDiffs();
		SetMinMaxPositions();

		if(isOnlineGame) {

			// Skips the intro glide and snaps to the back pose shortly after init.
			Invoke("DisableStartingRotation",0.25f);

		} else {

            myTransform.localPosition = startingLocalPos;
            myTransform.localEulerAngles = startingLocalAngles;
            state = Constants.CameraState.kCameraStarting;
            startingRotation = true;
        }

    }

    void OnDestroy() {
        onCameraRotationComplete = null;
    }

	void SetUpDiffs() {
		// Component-wise form of camera position minus target position, both local.
		posDiff = new Vector3(myTransform.localPosition.x-target.localPosition.x,myTransform.localPosition.y-target.localPosition.y,myTransform.localPosition.z-target.localPosition.z);
		// Raw Euler difference without wrapping; for example, 350 minus 10 gives 340.
		angleDiff = new Vector3(myTransform.localEulerAngles.x-target.localEulerAngles.x,myTransform.localEulerAngles.y-target.localEulerAngles.y,myTransform.localEulerAngles.z-target.localEulerAngles.z);
	}

	void DisableStartingRotation() {
		SetNormalValues();
		SetUpDiffs();
		SetMinMaxPositions();
		if(onCameraRotationComplete != null) {
			onCameraRotationComplete();
		}
	}
	#endregion

	/// <summary>
	/// Registers for player init event.
	/// </summary>
	public void RegisterForPlayerInitEvent() {
		// Must be called before the player is initialised, or the event is missed and the camera
		// never activates.
		if(GameController.SharedController()) {
			GameController.SharedController().onInitPlayer += OnPlayerInit;
		}
	}

	/// <summary>
	/// Sets the normal values.
	/// </summary>
	public void SetNormalValues(bool stopSplineMove = false) {

		// Assumes the object also has CameraLookAt and SWS.splineMove. It hides the spline path
		// and hands control back from the look-at script.
		if(GetComponent<CameraLookAt>().enabled) {
			GetComponent<SWS.splineMove>().pathContainer.gameObject.SetActive(false);
			GetComponent<CameraLookAt>().enabled = false;
		}

		if(stopSplineMove) {
			GetComponent<SWS.splineMove>().Stop();
		}

		// Reassigned here because this can run before OnPlayerInit has cached the transform.
		myTransform = transform;
		myTransform.localEulerAngles = targetRotation;
		myTransform.localPosition = targetPos;

		startingRotation = false;		
		state = Constants.CameraState.kCameraBack;
	}
	
	/// <summary>
	/// Runs in LateUpdate so it follows the player's movement from the same frame.
	/// </summary>
	void LateUpdate() {
		if(target == null) {
			return;
		}

		// GetToRotate returns false on every path, so live rotation is gated only by state and by
		// its own startingRotation check.
		bool isGettingToRotation = GetToRotate();

		if(!isGettingToRotation) {
			if(state == Constants.CameraState.kCameraBack || state == Constants.CameraState.kCameraTop) {
				CheckForLiveRotation();
			}
		}

		if(state == Constants.CameraState.kCameraRotating) {
			ChangeCameraAngles();
		}
	}

	/// <summary>
	/// Gets to rotation.
	/// </summary>
	/// <returns><c>true</c>, if to rotate is gotten, <c>false</c> otherwise.</returns>
	bool GetToRotate() {
		bool inRotation = false;
		if(startingRotation) {
			// The factor is deltaTime, so at 60 fps each frame covers about 1.7% of the remaining
			// distance. The approach is exponential and never exact, which is why the thresholds
			// below exist.
			myTransform.localPosition = Vector3.Slerp (myTransform.localPosition, targetPos, Time.deltaTime * 1.0f);
			
			float dist = Vector3.Distance(targetPos,myTransform.localPosition);
			
			// Rotation starts blending only once within 25 units, so the camera turns during the
			// final stretch of the glide.
			if(dist <= 25.0f) {
				myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation,Quaternion.Euler(targetRotation) ,Time.deltaTime * 1.0f); 
				// Below 0.1 units the intro ends. DisableStartingRotation snaps to the exact pose
				// and fires the completion callback.
				if(dist < 0.1f) {
					inRotation = false;
					DisableStartingRotation();
				} else {
					inRotation = false;
				}
			} else {
				inRotation = false;	
			}
		}

		return inRotation;
	}

	/// <summary>
	/// Checks for pre defined rotation.
	/// </summary>
	void CheckForPreDefinedRotation() {
		// Fixed yaw step per call around Vector3.down: 2.5° on mobile and 1° elsewhere.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			myTransform.RotateAround(target.position,Vector3.down,2.5f);
		} else {
			myTransform.RotateAround(target.position,Vector3.down,1.0f);
		}
	}

	/// <summary>
	/// Checks for live rotation.
	/// </summary>
	void CheckForLiveRotation() {

		if(startingRotation) {
			return;
		}

		// On desktop, holding the left mouse button drags; UsingControls keeps joystick input from
		// rotating the view.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {

			if (Input.GetMouseButton (0) && !GameController.SharedController().UsingControls) {
				RotateCamera (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y"),false);
			} else if (!GameController.SharedController().UsingControls&&posDiff != Vector3.zero && shouldRevert) {

				RevertCamera ();
			}
		} else {
		
			// Only a single touch rotates, so two-finger gestures are ignored here.
			if (!GameController.SharedController().UsingControls && Input.touchCount == 1) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Moved) {
					// Touch deltas are in pixels and scaled by 0.1. A 20-pixel swipe gives xVal 2,
					// which rotates 2×speed degrees.
					RotateCamera (touch.deltaPosition.x * 0.1f, touch.deltaPosition.y * 0.1f,true);
				}
			} else {
				if (!GameController.SharedController().UsingControls && posDiff != Vector3.zero && shouldRevert) {
					RevertCamera ();
				}
			}
		}
	}

	/// <summary>
	/// Checks for ragdoll movement.
	/// </summary>
	void CheckForRagdollMovement() {
		// Follows the ragdoll at the world offset captured in SetupForRagdoll and keeps looking at
		// it.
		if(isIndependent) {
			Vector3 pos = new Vector3(ragdoll.position.x+rPosDiff.x,ragdoll.position.y+rPosDiff.y,ragdoll.position.z+rPosDiff.z);
			myTransform.position = pos;
			myTransform.LookAt(ragdoll.position);
		}
	}

	/// <summary>
	/// Moves the camera to the player's parent and pivots on the collider's parent, then recomputes
	/// offsets for the new hierarchy.
	/// </summary>
	void DeAttachCamera() {
		myTransform.parent = GameController.SharedController().player.transform.parent;
		target = target.parent;
		SetUpDiffs();
	}


	/// <summary>
	/// Rotates the camera.
	/// </summary>
	/// <param name="xVal">X col.</param>
	/// <param name="yVal">Y col.</param>
	/// <param name="touch">If set to <c>true</c> touch.</param>
	void RotateCamera(float xVal,float yVal,bool touch) {
		// Input is ignored until the game has started and interaction is allowed.
		if(!GameController.SharedController().CanInteract ||!GameController.SharedController().HasGameStarted) {
			return;
		}
		if(!shouldRevert) {
			SetMinMaxPositions();
		}


		Vector3 up;
		Vector3 right;
		Vector3 trg = target.position;

    
		// Touch and mouse use opposite axes, so a finger drag moves the view the other way from a
		// mouse drag. isRotationInverted swaps both.
		if(touch) {
			up = Vector3.down;
			right = Vector3.left;
			
			if(isRotationInverted) {
				up = Vector3.up;
				right = Vector3.right;
			}
		} else {
			up = Vector3.up;
			right = Vector3.right;
			
			if(isRotationInverted) {
				up = Vector3.down;
				right = Vector3.left;
			} 
		}
		if(changeZPos) {
			trg = targetTransform.position;
		}

		// Only horizontal orbit is applied: yaw of xVal×speed degrees. For example, speed 3 and
		// xVal 2 give 6°.
		myTransform.RotateAround(trg,up,xVal*speed);
		shouldRevert = true;

	}

	/// <summary>
	/// Clamps the angle.
	/// </summary>
	/// <returns>The clamped angle.</returns>
	/// <param name="angle">Angle.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	float ClampAngle(float angle, float min, float max) {
		// Wraps at most once, then clamps. For example, -370 becomes -10 before clamping.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}

	/// <summary>
	/// Reverts the camera.
	/// </summary>
	void RevertCamera() {
		// The top view springs back to its own pose.
		bool isTop = state == Constants.CameraState.kCameraTop;
		Vector3 trgPos = isTop ? topTargetPos : targetPos;
		// Uses a factor of deltaTime×3, three times the intro rate, so the release snaps back
		// quickly.
		myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, trgPos, Time.deltaTime * 3.0f);
		
		Vector3 trgRotation = isTop ? topTargetRotation : targetRotation;
		myTransform.localRotation = Quaternion.Slerp (myTransform.localRotation, Quaternion.Euler (trgRotation), Time.deltaTime * 3.0f);
		

		
		float dist = Vector3.Distance(myTransform.localPosition,trgPos);
		
		// Stops reverting within 0.05 units, so a later drag starts a fresh revert cycle.
		if(dist < 0.05f) {
			shouldRevert = false;
		}
	}


	/// <summary>
	/// Sets the max position the camera should achieve.
	/// </summary>
	void SetMinMaxPositions() {
	
	}


	/// <summary>
	/// Moves the camera towards the target state.
	/// </summary>
	void ChangeCameraAngles() {
		Vector3 pos = Vector3.zero;
		Vector3 rot = Vector3.zero;
		
		if(targetState == Constants.CameraState.kCameraBack) {
			pos = targetPos;
			rot = targetRotation;
		} else if(targetState == Constants.CameraState.kCameraTop) {
			pos = topTargetPos;
			rot = topTargetRotation;
		}
		
		// Blends at a factor of deltaTime×2. The state stays rotating, which keeps live rotation
		// off, until the pose is reached.
		myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, pos, Time.deltaTime * 2.0f);
		myTransform.localRotation = Quaternion.Lerp (myTransform.localRotation, Quaternion.Euler (rot), Time.deltaTime * 2.0f);
		
		float dist = Vector3.Distance(myTransform.localPosition,pos);
		
		// Snaps exactly onto the pose and recomputes offsets, so later reverts measure from the
		// new view.
		if(dist <= 0.1f) {
			state = targetState;
			myTransform.localPosition = pos;
			myTransform.localEulerAngles = rot;
			SetUpDiffs();
			SetMinMaxPositions();
		}
	
	}

	/// <summary>
	/// Switches the camera.
	/// </summary>
	public void SwitchCamera() {
		// Ignored during the intro or a blend, so a second call mid-transition has no effect.
		if(state == Constants.CameraState.kCameraBack) {
			state = Constants.CameraState.kCameraRotating;
			targetState = Constants.CameraState.kCameraTop;
		} else if(state == Constants.CameraState.kCameraTop) {
			state = Constants.CameraState.kCameraRotating;
			targetState = Constants.CameraState.kCameraBack;
		}
	}

	/// <summary>
	/// Resets the camera.
	/// </summary>
	public void ResetCamera() {
		// Needs myTransform to have been cached by OnPlayerInit or SetNormalValues.
		myTransform.localPosition = targetPos;
		myTransform.localEulerAngles = targetRotation;
		SetUpDiffs();
		SetMinMaxPositions();
		state = Constants.CameraState.kCameraBack;
	}

	/// <summary>
	/// Setups for ragdoll.
	/// </summary>
	/// <param name="trg">Trg.</param>
	public void SetupForRagdoll(Transform trg) {	
		ragdoll = trg;
		// World-space offset from the ragdoll, kept fixed by CheckForRagdollMovement.
		rPosDiff = new Vector3(transform.position.x-trg.position.x,transform.position.y-trg.position.y,transform.position.z-trg.position.z);
		isIndependent = true;
	}

	/// <summary>
	/// Rotates the end camera.
	/// </summary>
	public void RotateEndCamera() {
	}
	#endregion
}
