using UnityEngine;

/// <summary>
/// PlayerPrefs wrapper for plain counters; a missing key reads 0.
/// </summary>
public static class KTPlayerPrefs {

	public static int GetInt (string key) {
		return PlayerPrefs.GetInt (key, 0);
	}

	public static void SetInt (string key, int value) {
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}
}
