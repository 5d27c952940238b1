/*
 * A gem collectible that stays hidden until Show activates it and adds a minimap icon, and that
 * spins in place. PickUp plays a sound, shows a notification, removes the icon, tweens the spin
 * speed down and aims the shared cut-scene camera at the gem. DestroySelf then records the gem as
 * unlocked and destroys it, either two seconds later through Invoke or at once when no cut-scene
 * camera exists.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{    
    public GemType type;
	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;

	private Camera cutSceneCamera;
    private bl_MiniMapItem mapItem;
	private float speed = 20;

	void Update()
	{
		transform.Rotate (Vector3.up * Time.deltaTime * speed);
	}

    private void DestroyMiniMapItem()
    {
        if (this.mapItem != null)
        {
            this.mapItem.DestroyItem(true);
            Destroy(this.mapItem);
        }
    }

    private void CreateMiniMapItem()
    {
        if (miniMapGraphicPrefab != null && miniMapIcon != null)
        {
            this.mapItem = this.gameObject.AddComponent<bl_MiniMapItem>();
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

    private void DestroySelf()
    {
        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(false);
        }

        Controller.UnlockGem(type);

        Destroy(gameObject);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        CreateMiniMapItem();
    }
	
	public void PickUp()
    {	    
        GetComponent<Collider>().enabled = false;

		string gemTitle = string.Empty;

		switch (type) {
		case GemType.kBlue:
			gemTitle = "Blue";
			break;
		case GemType.kGreen:
			gemTitle = "Green";
			break;
		case GemType.kRed:
			gemTitle = "Red";
			break;
		// The kPink type is shown to the player as "Purple", so the notification reads "Purple Gem
		// Collected!".
		case GemType.kPink:
			gemTitle = "Purple";
			break;
		default:
			break;
		}

		gemTitle += " Gem";

		GameController.SharedController ().soundManager.PlayGemFoundSound ();
		GameController.SharedController ().ShowAchNotification (gemTitle + " Collected!", 20);

		cutSceneCamera = GameController.SharedController ().cutSceneCamera;

		DestroyMiniMapItem ();

		// The tween starts at 20 times the current speed and eases to 0 over four seconds; e.g. a
		// speed of 20 starts at 400 degrees per second.
		DG.Tweening.DOTween.To(x => speed = x, speed * 20, 0f, 4.0f);

		if(cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive (true);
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
