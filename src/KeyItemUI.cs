/*
 * Each time it is enabled, ticks the attached Toggle if this key type is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyItemUI : MonoBehaviour {

	public KeyType type;

	void OnEnable()
	{
		bool state = Controller.IsKeyUnlocked (type);
		GetComponent<Toggle> ().isOn = state;
	}
}
