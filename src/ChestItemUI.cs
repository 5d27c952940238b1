/*
 * Each time it is enabled, ticks the attached Toggle if this chest type is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItemUI : MonoBehaviour {

	public ChestType type;

	void OnEnable()
	{
		bool state = Controller.IsChestUnlocked (type);
		GetComponent<Toggle> ().isOn = state;
	}
}
