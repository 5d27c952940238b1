using System;
using UnityEngine;

/// <summary>
/// Saved progress and settings, kept in PlayerPrefs. Adventure Points can be spent; the lifetime
/// total only grows and sets the level.
/// </summary>
public static class Controller {

	public static bool canPlayStartingAd = true;
	public static bool isProVersion;
	public static bool isBattlesMode;
	public static GameModeType gameModeType = GameModeType.kOffline;
	public static int adventureNumber = 1;
	public static bool shouldSwitchToUpgrades;

	public static string mainCharacter = "";
	public static string gameTitleMenu = "";
	public static string iOSBundleId, googlePlayBundleId, amazonBundleId, appleId, sharingMessage;

	const int maxLevel = 30;

	// Every boss stage is checked against the whole group, so the scene's normal and super stages
	// use the kBoss members and the clan stage the kEnemy members.
	static readonly BossType[] bosses = {
		BossType.kBossSpider, BossType.kBossPlantMonster, BossType.kBossBee, BossType.kBossDragonFly,
		BossType.kBossRhinoBeetle, BossType.kBossScorpion, BossType.kBossAnt, BossType.kBossEagle
	};
	static readonly BossType[] enemyClans = { BossType.kEnemyButterFly };

	/// <summary>
	/// Called on every scene load (twice), and by AdHelper before ads are cached; it only reads
	/// saved state. Every scene starts on the menu, so the mode goes back to offline.
	/// </summary>
	public static void Init () {
		isProVersion = PlayerPrefs.GetInt ("proVersion", 0) == 1;
		gameModeType = GameModeType.kOffline;
	}

	public static void SetIds (string mainCharacterName, string gameTitleMenu, string iOSBundleId, string googlePlayBundleId, string amazonBundleId, string appleId, string sharingMessage) {
		mainCharacter = mainCharacterName;
		Controller.gameTitleMenu = gameTitleMenu;
		Controller.iOSBundleId = iOSBundleId;
		Controller.googlePlayBundleId = googlePlayBundleId;
		Controller.amazonBundleId = amazonBundleId;
		Controller.appleId = appleId;
		Controller.sharingMessage = sharingMessage;
	}

	static void SetFlag (string key) {
		PlayerPrefs.SetInt (key, 1);
		PlayerPrefs.Save ();
	}

	static bool GetFlag (string key) {
		return PlayerPrefs.GetInt (key, 0) == 1;
	}

	static void SaveInt (string key, int value) {
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}

	#region Currency and level
	public static int GetCurrency () {
		return PlayerPrefs.GetInt ("adventurePoints", 0);
	}

	public static int GetTotalCurrency () {
		return PlayerPrefs.GetInt ("totalAdventurePoints", 0);
	}

	/// <summary>
	/// A negative delta spends points; only gains count towards the lifetime total.
	/// </summary>
	public static void UpdateCurrency (int delta) {
		PlayerPrefs.SetInt ("adventurePoints", GetCurrency () + delta);
		if (delta > 0) {
			PlayerPrefs.SetInt ("totalAdventurePoints", GetTotalCurrency () + delta);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Total points needed for a level: 0, 1000, 3000, 6000, ... (500 * n * (n - 1)).
	/// </summary>
	static int GetLevelValue (int level) {
		return 500 * level * (level - 1);
	}

	public static int GetLevel () {
		int total = GetTotalCurrency ();
		int level = 1;
		while (level < maxLevel && total >= GetLevelValue (level + 1)) {
			level++;
		}
		return level;
	}

	public static int GetCurrentLevelValue () {
		return GetLevelValue (GetLevel ());
	}

	public static int GetNextLevelValue () {
		return GetLevelValue (GetLevel () + 1);
	}

	public static int GetRewardVideoValue () {
		return PlayerPrefs.GetInt ("rewardVideoValue", 500);
	}

	public static void UpdateRewardVideoValue () {
		SaveInt ("rewardVideoValue", GetRewardVideoValue () + 250);
	}

	public static void UnlockAdventure (int number) {
		SetFlag ("adventureUnlocked" + number);
	}

	public static void SetAventureStars (int number, int stars) {
		SaveInt ("adventureStars" + number, stars);
	}
	#endregion

	#region Player
	public static int GetStrength () {
		return PlayerPrefs.GetInt ("strength", 100);
	}

	public static int GetStaminaPoints () {
		return PlayerPrefs.GetInt ("staminaPoints", 4);
	}

	public static int GetTextureIndex (int slot) {
		return PlayerPrefs.GetInt ("textureIndex" + slot, 0);
	}

	public static int GetTatooIndex (int slot) {
		return PlayerPrefs.GetInt ("tattooIndex" + slot, 0);
	}

	public static void SetTextureIndex (int slot, int index) {
		SaveInt ("textureIndex" + slot, index);
	}

	public static void SetTatooIndex (int slot, int index) {
		SaveInt ("tattooIndex" + slot, index);
	}

	public static string GetUserName () {
		return PlayerPrefs.GetString ("userName", "Player");
	}

	public static void SetUserName (string name) {
		PlayerPrefs.SetString ("userName", name);
		PlayerPrefs.Save ();
	}
	#endregion

	#region Settings
	public static Constants.Quality GetQuality () {
		return (Constants.Quality)PlayerPrefs.GetInt ("quality", (int)Constants.Quality.kQualityHigh);
	}

	public static void SetQuality (Constants.Quality quality) {
		SaveInt ("quality", (int)quality);
	}

	public static Constants.GameType GetGameType () {
		return (Constants.GameType)PlayerPrefs.GetInt ("gameType", (int)Constants.GameType.kGameTypeNormal);
	}

	public static float GetMusicValue () {
		return PlayerPrefs.GetFloat ("musicVolume", 1f);
	}

	public static void SetMusicValue (float value) {
		PlayerPrefs.SetFloat ("musicVolume", value);
		PlayerPrefs.Save ();
	}

	public static float GetSFXValue () {
		return PlayerPrefs.GetFloat ("sfxVolume", 1f);
	}

	public static void SetSFXValue (float value) {
		PlayerPrefs.SetFloat ("sfxVolume", value);
		PlayerPrefs.Save ();
	}

	public static int GetBackgroundMusicIndex () {
		return PlayerPrefs.GetInt ("backgroundMusicIndex", 0);
	}

	public static void SetBackgroundMusicIndex (int index) {
		SaveInt ("backgroundMusicIndex", index);
	}

	public static int GetCallSoundIndex () {
		return PlayerPrefs.GetInt ("callSoundIndex", 0);
	}

	public static void PurchaseRemoveAds () {
		SetFlag ("proVersion");
	}

	public static void UpdateRestartCount () {
		SaveInt ("restartCount", PlayerPrefs.GetInt ("restartCount", 0) + 1);
	}
	#endregion

	#region Bosses and spawn points
	static bool AreAllKilled (BossType[] types, bool isSuper) {
		foreach (BossType type in types) {
			if (!OfflineBossItem.IsBossKilled (type, isSuper)) {
				return false;
			}
		}
		return true;
	}

	public static bool AreAllBossesDefeated () {
		return AreAllKilled (bosses, false);
	}

	public static bool AreAllSuperBossesDefeated () {
		return AreAllKilled (bosses, true);
	}

	public static bool AreAllEnemyClansDefeated () {
		return AreAllKilled (enemyClans, false);
	}

	public static void ResetAllBosses () {
		foreach (BossType type in Enum.GetValues (typeof(BossType))) {
			PlayerPrefs.DeleteKey (OfflineBossItem.GetKillKey (type, false));
			PlayerPrefs.DeleteKey (OfflineBossItem.GetKillKey (type, true));
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Stores the boss the offline boss progression starts from.
	/// </summary>
	public static void SetUnlockBoss (Constants.EnemyBossType bossType) {
		SaveInt ("unlockedBoss", (int)bossType);
	}

	public static void UnlockSpawnPoint (int spawnPointNumber) {
		SetFlag ("spawnPointUnlocked" + spawnPointNumber);
	}
	#endregion

	#region Collectibles and crafting
	public static bool IsBookUnlocked (BookType type) {
		return GetFlag ("bookUnlocked" + type);
	}

	public static void UnlockBook (BookType type) {
		SetFlag ("bookUnlocked" + type);
	}

	public static bool IsChestUnlocked (ChestType type) {
		return GetFlag ("chestUnlocked" + type);
	}

	public static void UnlockChest (ChestType type) {
		SetFlag ("chestUnlocked" + type);
	}

	public static bool IsGemUnlocked (GemType type) {
		return GetFlag ("gemUnlocked" + type);
	}

	public static void UnlockGem (GemType type) {
		SetFlag ("gemUnlocked" + type);
	}

	/// <summary>
	/// Each key lies in the chest of the same kind (KeyType follows ChestType's order).
	/// </summary>
	public static bool IsKeyUnlocked (KeyType type) {
		return IsChestUnlocked ((ChestType)type);
	}

	/// <summary>
	/// Each potion is brewed from the gem of its colour (PotionType follows GemType's order).
	/// </summary>
	public static bool IsPotionUnlocked (PotionType type) {
		return IsGemUnlocked ((GemType)type);
	}

	/// <summary>
	/// Each other magic item comes from the chest of its kind (it follows ChestType's order).
	/// </summary>
	public static bool IsOtherMagicItemUnlocked (OtherMagicItemType type) {
		return IsChestUnlocked ((ChestType)type);
	}

	public static bool AreAllMagicItemsCollected () {
		foreach (BookType type in Enum.GetValues (typeof(BookType))) {
			if (!IsBookUnlocked (type)) {
				return false;
			}
		}
		foreach (GemType type in Enum.GetValues (typeof(GemType))) {
			if (!IsGemUnlocked (type)) {
				return false;
			}
		}
		foreach (ChestType type in Enum.GetValues (typeof(ChestType))) {
			if (!IsChestUnlocked (type)) {
				return false;
			}
		}
		return true;
	}

	public static bool IsMagicCrafted (MagicType type) {
		return GetFlag ("magicCrafted" + type);
	}

	public static void CraftMagic (MagicType type) {
		SetFlag ("magicCrafted" + type);
	}
	#endregion
}
