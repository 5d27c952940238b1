using UnityEngine;

/// <summary>
/// Cross-promotion ("more games"). The list is not fetched here; Init only marks it ready once.
/// </summary>
public static class MoreGamesDownloader {

	public static bool isInitialized;

	public static void Init () {
		if (isInitialized) {
			return;
		}
		isInitialized = true;
		Debug.Log ("MoreGamesDownloader: ready");
	}
}
