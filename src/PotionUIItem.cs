using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ticks the toggle on every enable when the potion is unlocked.
/// </summary>
public class PotionUIItem : MonoBehaviour {

	public PotionType type;

	void OnEnable()
	{
		GetComponent<Toggle> ().isOn = Controller.IsPotionUnlocked (type);
	}
}
