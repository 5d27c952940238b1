using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ticks the toggle on every enable when the other magic item is unlocked.
/// </summary>
public class OtherMagicUIItem : MonoBehaviour {

	public OtherMagicItemType type;

	void OnEnable()
	{
		GetComponent<Toggle> ().isOn = Controller.IsOtherMagicItemUnlocked (type);
	}
}
