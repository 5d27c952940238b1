using UnityEngine;

/// <summary>
/// Adds and removes this object's mini map icon, with the same settings Chest, Gem and Bonfire use.
/// </summary>
public class MiniMapItemPlacer : MonoBehaviour
{
	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;
	public float size = 15f;

	private bl_MiniMapItem mapItem;

	public void CreateMiniMapItem()
	{
		if (mapItem == null && miniMapGraphicPrefab != null && miniMapIcon != null)
		{
			mapItem = gameObject.AddComponent<bl_MiniMapItem> ();
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			mapItem.Size = size;
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10;
			mapItem.m_Effect = ItemEffect.None;
		}
	}

	public void DestroyMiniMapItem()
	{
		if (mapItem != null)
		{
			mapItem.DestroyItem (true);
			Destroy (mapItem);
			mapItem = null;
		}
	}
}
