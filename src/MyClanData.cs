/*
 * Serializable per-family settings edited in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class MyClanData {

	public int familyNumber;
	public Material skinMat;
	public bool shouldBeNear;

}
