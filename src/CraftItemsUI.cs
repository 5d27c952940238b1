/*
 * Refreshes the currency total on each enable, with group separators, for example 12345 shown as
 * "12,345".
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftItemsUI : MonoBehaviour
{

    public MenuUI menuUI;
    public Text totalAdventurePointsText;

    private void OnEnable()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        totalAdventurePointsText.text = Controller.GetCurrency().ToString("n0");
    }
}
