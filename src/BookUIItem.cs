/*
 * Each time it is enabled, sets the attached Toggle to whether this book type is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BookUIItem : MonoBehaviour {

	public BookType type;

	void OnEnable()
	{
		bool state = Controller.IsBookUnlocked (type);
		GetComponent<Toggle> ().isOn = state;
	}
}
