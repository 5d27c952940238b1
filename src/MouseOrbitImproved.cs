/*
 * Orbits a camera around the player's CameraCenter at a fixed distance, driven by Orbit input. The
 * first call seeds the yaw, the pitch and the distance from the camera's current pose. Each call
 * then adds yaw scaled by distance, subtracts pitch, clamps the pitch to [yMinLimit, yMaxLimit]
 * and places the camera distance units behind the rotation.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour {

	public Transform target;
	private float x = 0.0f;
	private float y = 0.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	public float distanceMin = .50f;
	public float distanceMax = 15f;
	private float distance = 5f;

	// Use this for initialization
	void Start () {
		if(GameController.SharedController()) {
			GameController.SharedController().onInitPlayer += OnPlayerInit;
		}


	}
	
	void OnPlayerInit(bool isOnlineGame) {
		GameController.SharedController().onInitPlayer -= OnPlayerInit;
		target = GameController.SharedController().player.transform.Find("AttackCheckCollider").Find("CameraCenter");
	}
	
	public void Orbit(float xValue,float yValue) {

		// Lazy seeding: if the accumulated angles ever return to exactly (0, 0), they are reseeded
		// from the transform.
		if(x == 0 && y == 0) {
			x = transform.eulerAngles.y;
			y = transform.eulerAngles.x;
			distance = Vector3.Distance(transform.position,target.position);
		}

		// Yaw grows with distance. With xValue 1, xSpeed 120 and distance 5, it turns 12° per
		// call.
		x += xValue * xSpeed * distance * 0.02f;
		// With yValue 1 and ySpeed 120, the pitch changes by 2.4° per call.
		y -= yValue * ySpeed * 0.02f;

		y = ClampAngle(y, yMinLimit, yMaxLimit);

		Quaternion rotation = Quaternion.Euler(y, x, 0);
	
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
		// Rotates the offset (0, 0, -distance) and adds the pivot, so the camera faces
		// target.position.
		Vector3 position = rotation * negDistance + target.position;
		
		transform.rotation = rotation;
		transform.position = position;
	}

	/// <summary>
	/// Clamps the angle.
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="angle">Angle.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}	
}
