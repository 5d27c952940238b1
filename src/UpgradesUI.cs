using UnityEngine;

/// <summary>
/// Upgrades page (spell shop and crafting); UpdateUI redraws the crafted states and the points.
/// </summary>
public class UpgradesUI : MonoBehaviour
{
    public void UpdateUI()
    {
        foreach (MagicItemUI magicItem in GetComponentsInChildren<MagicItemUI>())
        {
            magicItem.UpdateState();
        }
        foreach (CraftItemsUI craftItemsUI in GetComponentsInChildren<CraftItemsUI>())
        {
            craftItemsUI.UpdateUI();
        }
    }
}
