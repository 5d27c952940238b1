/*
 * A chest that stays hidden until Show activates it and adds a minimap icon. On pickup it plays a
 * sound, shows a notification, removes the icon, briefly aims the shared cut-scene camera at
 * itself, and then records the chest as unlocked and destroys itself. The unlock is written in
 * DestroySelf, so it happens after the two-second camera delay, or at once when no cut-scene
 * camera exists.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
	public ChestType type;
	public bool showAtStart;
	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;

	private Camera cutSceneCamera;
	private bl_MiniMapItem mapItem;

	void Start ()
	{
		// Only chests with showAtStart set reveal themselves here; the others wait for an outside
		// call to Show. A chest that is already unlocked is shown and then destroyed straight
		// away, together with its icon.
		if (showAtStart)
		{
			Show ();

			if (Controller.IsChestUnlocked (type)) {
				DestroyMiniMapItem ();
				Destroy (gameObject);
			}
		}
	}

	private	void DestroySelf()
	{	
		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive (false);
		}

		Controller.UnlockChest (type);

		Destroy (gameObject);
	}

	private void DestroyMiniMapItem()
	{
		if (this.mapItem != null) {
			this.mapItem.DestroyItem (true);
			Destroy (this.mapItem);
		}
	}

	private void CreateMiniMapItem()
	{
		if (miniMapGraphicPrefab != null && miniMapIcon != null) 
		{
			this.mapItem = this.gameObject.AddComponent<bl_MiniMapItem> ();
			this.mapItem.GraphicPrefab = this.miniMapGraphicPrefab;
			this.mapItem.Icon = this.miniMapIcon;
			this.mapItem.Size = 15f;
			this.mapItem.OffScreen = false;
			this.mapItem.isInteractable = false;
			this.mapItem.BorderOffScreen = 0.01f;
			this.mapItem.OffScreenSize = 10;
			this.mapItem.m_Effect = ItemEffect.None;
		}
	}

	public void Show()
	{
		gameObject.SetActive (true);
		CreateMiniMapItem ();
	}
	
	public void PickUp()
	{	    
	    GetComponent<Collider>().enabled = false;

		string chestTitle = string.Empty;

		switch (type) {
		case ChestType.kBlue:
			chestTitle = "Blue";
			break;
		case ChestType.kGreen:
			chestTitle = "Green";
			break;
		case ChestType.kRed:
			chestTitle = "Red";
			break;
		case ChestType.kWood:
			chestTitle = "Wood";
			break;
		default:
			break;
		}

		chestTitle += " Chest";

		GameController.SharedController ().soundManager.PlayChestSound ();
		GameController.SharedController ().ShowAchNotification (chestTitle + " Collected!", 20);

		cutSceneCamera = GameController.SharedController ().cutSceneCamera;

		DestroyMiniMapItem ();

		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive (true);
			cutSceneCamera.transform.position = transform.TransformPoint (transform.forward + new Vector3 (0, 4, 1));
			cutSceneCamera.transform.LookAt (transform);
			Invoke ("DestroySelf", 2);
		}
		else
		{
			DestroySelf ();
		}   
	}
}
