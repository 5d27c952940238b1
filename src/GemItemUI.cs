/*
 * Each time it is enabled, ticks the attached Toggle if this gem type is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemItemUI : MonoBehaviour {

	public GemType type;

	void OnEnable()
	{
		bool state = Controller.IsGemUnlocked (type);
		GetComponent<Toggle> ().isOn = state;
	}
}
