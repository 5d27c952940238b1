using UnityEngine;
using SWS;

/// <summary>
/// Intro camera that follows a spline path while keeping the player's head in view, then hands
/// control to KTCamera.
/// </summary>
public class CameraLookAt : MonoBehaviour {

	Transform target;
	Transform myTransform;
	float speed = 5f;

	// Use this for initialization
	void Start () {
		// Subscribes only when a GameController exists; otherwise this camera never gets a target
		// and LateUpdate does nothing.
		if(GameController.SharedController()) {
			GameController.SharedController().onInitPlayer += OnInitPlayer;
		}
	}

	/// <summary>
	/// Handles the init player event.
	/// </summary>
	/// <param name="isOnlineGame">If set to <c>true</c> is online game.</param>
	void OnInitPlayer(bool isOnlineGame) {
		// Unsubscribes first so a second player init cannot run the intro twice.
		GameController.SharedController().onInitPlayer -= OnInitPlayer;
		target = GameController.SharedController().player.transform.Find("TargetHead");
		myTransform = transform;

		// Online games skip the intro flight and enable the normal camera at once.
		if(isOnlineGame) {
			RevertToNormalCamera();
		} else {
			Invoke("StartMove",1.5f);
		}
	} 

	/// <summary>
	/// Sets the speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void SetSpeed(float speed) {
		this.speed = speed;
	}

	/// <summary>
	/// Starts the move.
	/// </summary>
	void StartMove() {
		// The path is reparented under the player with fixed local offsets, so the flight is the
		// same wherever the player spawns.
		Transform container = GetComponent<splineMove>().pathContainer.transform;
		container.SetParent(GameController.SharedController().player.transform);
		
		container.localScale = Vector3.one;
		container.localPosition = new Vector3(-0.06399586f, 2.068001f, 1.22649f);
		container.localEulerAngles = new Vector3(0f, -92.76189f, 0f);

		GetComponent<splineMove>().speed = speed;
		GetComponent<splineMove>().StartMove();

	}
	
	// LateUpdate is called once per frame
	void LateUpdate () {
		// Target stays null until player init, which keeps LateUpdate from running too early.
		if(target) {
			myTransform.LookAt(target);
		}
	}

	/// <summary>
	/// Reverts to normal camera.
	/// </summary>
	public void RevertToNormalCamera() {
	
		gameObject.GetComponent<KTCamera>().enabled = true;
	}
}
