/*
 * Copies whether this magic type has been crafted onto the attached Toggle, both on enable and
 * whenever UpdateState is called from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicItemUI : MonoBehaviour {

	public MagicType type;

	void OnEnable()
	{
		UpdateState ();
	}

	public void UpdateState()
	{
		bool state = Controller.IsMagicCrafted (type);
		GetComponent<Toggle> ().isOn = state;
	}
}
