/*
 * Makes a craft button interactable only when the recipe's book, potion and other magic item are
 * all unlocked and the magic is not yet crafted. It also swaps the child objects named "active"
 * and "deactive" to match that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftButton : MonoBehaviour {

	public BookUIItem bookItem;
	public PotionUIItem potionItem;
	public OtherMagicUIItem otherMagicItem;
	public MagicItemUI magicItem;

	void OnEnable()
	{
		bool state = Controller.IsBookUnlocked (bookItem.type) && 
			Controller.IsPotionUnlocked (potionItem.type) && 
			Controller.IsOtherMagicItemUnlocked (otherMagicItem.type) && 
			!Controller.IsMagicCrafted(magicItem.type);

		Button button = GetComponent<Button> ();
		button.interactable = state;
		// Listeners are cleared on every enable so handlers don't pile up across repeated enables.
		// The click handler crafts the magic, refreshes the magic toggle and the upgrades UI,
		// plays a sound and switches the children to the inactive look.
		button.onClick.RemoveAllListeners ();
		if (state) {			
			button.onClick.AddListener (() => {Controller.CraftMagic(magicItem.type); magicItem.UpdateState(); transform.Find("active").gameObject.SetActive(false); transform.Find("deactive").gameObject.SetActive(true); GameController.SharedController().uiController.UpdateUpgradesUI(); GameController.SharedController().soundManager.PlayCraftSound();});
			transform.Find ("active").gameObject.SetActive (true);
			transform.Find ("deactive").gameObject.SetActive (false);
		} else {
			transform.Find ("active").gameObject.SetActive (false);
			transform.Find ("deactive").gameObject.SetActive (true);
		}
	}
}
