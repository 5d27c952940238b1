using UnityEngine;

/// <summary>
/// Leaderboard ids for the current skin.
/// </summary>
public class ScoringController : MonoBehaviour {

	public static string iOSBundleId;

	public static void SetIds (string iOSBundleId) {
		ScoringController.iOSBundleId = iOSBundleId;
	}
}
