/*
 * A collectible book that spins in place. On pickup it records the book as unlocked, adds
 * currency, shows a notification and briefly points the shared cut-scene camera at itself before
 * removing itself and its minimap marker. Start waits 0.3 seconds before checking saved state; if
 * the book is already unlocked, it removes itself together with its listed enemies. PickUp and
 * DestroySelf share the cutSceneCamera field: PickUp switches the camera on, and DestroySelf, run
 * two seconds later through Invoke, switches it off.
 */
using UnityEngine;
using DG.Tweening;

public class Book : MonoBehaviour
{
	//param
	public Enemy[] enemies;
	public BookType type;
	public GameObject particleEffect;
	//private params
	private Transform myTansform;
	private Camera cutSceneCamera;
	/// <summary>
	/// Spin speed in degrees per second around the world up axis, used by Update. PickUp tweens it
	/// from 20 times its value down to 0 over four seconds, e.g. from 400 down to 0.
	/// </summary>
	private float speed = 20;

	void Start ()
	{		
		myTansform = this.transform;

		if (GetComponent<MiniMapItemPlacer> ()) {
			GetComponent<MiniMapItemPlacer> ().CreateMiniMapItem ();
		}

		// Invoke finds the method by its name string after 0.3 seconds, so renaming
		// CheckForAlreadyQuestCompletion makes this call find nothing.
		Invoke ("CheckForAlreadyQuestCompletion", 0.3f);
	}

	private void CheckForAlreadyQuestCompletion()
	{
		if (Controller.IsBookUnlocked (type)) {
			if (enemies.Length > 0) {
				for (int i = 0; i < enemies.Length; ++i) {
					Enemy enemy = enemies [i];
					// Unity's bool test on an object skips entries that are null or already
					// destroyed.
					if (enemy) {
						enemy.HideMiniMapItem ();
						Destroy (enemy.gameObject);
					}
				}
			}

			if (GetComponent<MiniMapItemPlacer> ()) {
				GetComponent<MiniMapItemPlacer> ().DestroyMiniMapItem ();
			}
			Destroy (this.gameObject);
		}
	}

	private void Update()
	{
		myTansform.Rotate (Vector3.up * Time.deltaTime * speed);
	}

	private	void DestroySelf()
	{	
		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive (false);
		}

		if (GetComponent<MiniMapItemPlacer> ()) {
			GetComponent<MiniMapItemPlacer> ().DestroyMiniMapItem ();
		}
		Destroy (gameObject);
	}
	
	public void PickUp()
	{	    
	    // Turns the collider off at once, so the book stops taking collisions during the delay
	    // before it is removed.
	    GetComponent<Collider>().enabled = false;
		Controller.UnlockBook (type);

		string bookTitle = string.Empty;

		switch (type) 
		{
		case BookType.kBlack:
			bookTitle = "Black";
			break;
		case BookType.kBlue:
			bookTitle = "Blue";
			break;
		case BookType.kGreen:
			bookTitle = "Green";
			break;
		case BookType.kOrange:
			bookTitle = "Orange";
			break;
		default:
			break;
		}

		bookTitle += " Book";

		GameController.SharedController ().soundManager.PlayBookSound ();

		// This check runs after UnlockBook above, so the book just picked up counts toward the
		// all-collected test.
		if (Controller.AreAllMagicItemsCollected ()) {
			GameController.SharedController ().ShowAchNotification ("All Items have been collected, now you can craft your magic", 20);
			GameController.SharedController ().StartCoroutine ("ShowGiantBossesMessage");
		} else {
			GameController.SharedController ().ShowAchNotification (bookTitle + " Collected!", 20);
		}

		Controller.UpdateCurrency (2000);
		GameController.SharedController().UpdateData(2000, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);

		DG.Tweening.DOTween.To(x => speed = x, speed * 20, 0f, 4.0f);

		cutSceneCamera = GameController.SharedController ().cutSceneCamera;
		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive (true);
			// Places the camera at the book's forward direction plus one unit up, taken as a local
			// point and converted to world space, then aims the camera back at the book.
			cutSceneCamera.transform.position = transform.TransformPoint (transform.forward + new Vector3 (0, 1, 0));
			cutSceneCamera.transform.LookAt (transform);
			Invoke ("DestroySelf", 2);
		}
		else
		{
			DestroySelf ();
		}   
	}
}
