// Stands in for the bl_MiniMap package: the map holds its target (m_Target); items register on Start and leave on DestroyItem.
using System.Collections.Generic;
using UnityEngine;

public enum ItemEffect { None, Pulsing, Fade }

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
    public static readonly List<bl_MiniMapItem> Items = new List<bl_MiniMapItem>();   // the icons on the map
}

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject GraphicPrefab;
    public Sprite Icon;
    public float Size = 20f;
    public bool OffScreen = true;
    public bool isInteractable = true;
    public float BorderOffScreen = 0.01f;
    public float OffScreenSize = 10f;
    public ItemEffect m_Effect = ItemEffect.None;

    void Start() { bl_MiniMap.Items.Add(this); }

    public void DestroyItem(bool immediate) { bl_MiniMap.Items.Remove(this); }

    void OnDestroy() { bl_MiniMap.Items.Remove(this); }
}
