/*
 * Sells one magic spell type in the crafting menu and keeps the charge count for every spell type
 * in PlayerPrefs through static methods that GameUI also uses. Each key is a fixed prefix plus the
 * MagicType name, with one key for the count and one for an unlock flag. A button counts as
 * unlocked when the player's level reaches unlockLevel or the unlock flag is nonzero, and a
 * purchase also needs enough currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSpellButton : MonoBehaviour
{
    public CraftItemsUI craftItemsUI;
    public MagicType magicType;
    public int purchaseCount = 1;
    public Text priceText;
    public Text countText;
    public Text unlockLevelText;
    public int unlockLevel;
    public int purchasePrice;

    private const string magicSpellKey = "purchasedMagicSpell";
    private const string magicSpellUnlockKey = "magicSpellUnlock";

    bool IsUnlocked()
    {
        // magicType is concatenated directly, which gives the same enum-name key that Unlock
        // writes; any nonzero stored value unlocks the spell.
        if(Controller.GetLevel() >= unlockLevel || 0 != PlayerPrefs.GetInt(magicSpellUnlockKey + magicType, 0))
        {
            return true;
        }
        return false;
    }
    void OnEnable()
    {
        if (IsUnlocked())
        {
            unlockLevelText.transform.parent.gameObject.SetActive(false);
            UpdateCount();
        }
        else
        {
            unlockLevelText.text = "Level " + unlockLevel;
            unlockLevelText.transform.parent.gameObject.SetActive(true);
            // A locked button hides its count badge even when charges are stored.
            countText.transform.parent.gameObject.SetActive(false);
        }
        priceText.text =purchasePrice + "AP";
    }

    void UpdateCount()
    {
        int count = GetMagicSpellCount(magicType);
        // A count of 0 hides the badge instead of showing "0".
        if(count > 0)
        {
            countText.text = count.ToString();
            countText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            countText.transform.parent.gameObject.SetActive(false);
        }
    }


	
    public void OnPurchasePressed()
    {
        if (IsUnlocked())
        {
            // When currency equals the price, the purchase goes through and leaves 0.
            if (Controller.GetCurrency() >= purchasePrice)
            {
                GameController.SharedController().soundManager.PlayMagicPurchaseSound();
                // Currency is deducted before the charges are added, and each purchase adds
                // purchaseCount charges.
                Controller.UpdateCurrency(-purchasePrice);
                PurchaseMagicSpell(magicType, purchaseCount);
                UpdateCount();
                craftItemsUI.UpdateUI();
            }
            else
            {
                GameController.SharedController().soundManager.PlayButtonClickSound();
                craftItemsUI.menuUI.popup.Init("Not Enough Adventure Points to purchase this item", () =>
                {

                    craftItemsUI.menuUI.popup.Hide();
                }, true);
            }
        }
        else
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();

            craftItemsUI.menuUI.popup.Init("You must achieve level " + unlockLevel + " to purchase this item.", () =>
            {

                craftItemsUI.menuUI.popup.Hide();
            }, true);
        }
    }

    public static void Unlock(MagicType magicType)
    {
        // IsUnlocked checks only whether this stored value is nonzero.
        PlayerPrefs.SetInt(magicSpellUnlockKey + magicType, 1212);
        PlayerPrefs.Save();
    }

    public static void PurchaseMagicSpell(MagicType mType, int count)
    {
       
        UpdateMagicSpellCount(mType, count);
    }

    public static int GetMagicSpellCount(MagicType mType)
    {
        return PlayerPrefs.GetInt(magicSpellKey + mType.ToString(), 0);
    }


    public static void UpdateMagicSpellCount(MagicType mType, int count)
    {
        int currCount = GetMagicSpellCount(mType);
        currCount = currCount + count;
        // The count is clamped at zero, so a stored 0 plus -1 stays 0; each write is saved
        // immediately.
        if (currCount < 0)
            currCount = 0;
        PlayerPrefs.SetInt(magicSpellKey + mType.ToString(), currCount);
        PlayerPrefs.Save();
    }
}
