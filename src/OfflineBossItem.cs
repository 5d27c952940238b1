using UnityEngine;

/// <summary>
/// Saved kill state of the offline bosses, one flag per boss type and stage (normal or super).
/// </summary>
public class OfflineBossItem : MonoBehaviour {

	public static string GetKillKey (BossType bossType, bool isSuper) {
		return "bossKilled" + bossType + (isSuper ? "Super" : "");
	}

	public static bool IsBossKilled (BossType bossType, bool isSuper) {
		return PlayerPrefs.GetInt (GetKillKey (bossType, isSuper), 0) == 1;
	}

	public static void SetBossKilled (BossType bossType, bool isSuper) {
		PlayerPrefs.SetInt (GetKillKey (bossType, isSuper), 1);
		PlayerPrefs.Save ();
	}
}
