/*
 * Runs boss encounters in three stages: normal bosses, then clan bosses, then super bosses. Init
 * records each stage's boss types and spawns the first stage that still has unkilled bosses, then
 * places family members and water enemies. Each main boss gets a GiantBossKill whose kill event
 * starts the next stage once every boss of the current stage is recorded as killed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossAndClanController : MonoBehaviour {
	public BossEnemyData[] normalBossesData;
	public BossEnemyData[] clanBossesData;
	public BossEnemyData[] superBossesData;
	public MyClanData[] myClanData;
	public WaterEnemyData[] waterEnemiesData;
	public FamilyMember familyMemberPrefab;
	public Transform spawnPointsParent;
	public Transform[] waterPoints;
	public Vector3 familyMemberPosOffset;

	List<BossType> bossTypes = new List<BossType> ();
	List<BossType> superBossTypes = new List<BossType> ();
	List<BossType> enemyClanTypes = new List<BossType> ();

	void OnDestroy () {
		familyMemberPrefab.gameObject.SetActive (true);
	}

	/// <summary>
	/// Stops at the first boss still alive; an empty list counts as all killed, so an empty stage
	/// is skipped.
	/// </summary>
	bool CheckIfKilled (List<BossType> bosses, bool isSuper) {
		bool isAllKilled = true;
		for (int i = 0; i < bosses.Count; i++) {
			isAllKilled = isAllKilled && OfflineBossItem.IsBossKilled (bosses [i], isSuper);
			if (!isAllKilled) {
				break;
			}
		}

		return isAllKilled;
	}

	bool AreAllNormalBossesKilled () {
		return CheckIfKilled (bossTypes, false);
	}

	bool AreAllSuperBossesKilled () {
		return CheckIfKilled (superBossTypes, true);
	}

	bool AreAllEnemyClansKilled () {
		return CheckIfKilled (enemyClanTypes, false);
	}

	/// <summary>
	/// Six directions fanning behind the spawn point; the main boss takes the first, so maxHelpers
	/// can be at most 5.
	/// </summary>
	Vector3[] GetPlacementDirections () {
		return new Vector3[]{
			new Vector3 (0.2f, 0, -1),
			new Vector3 (-0.2f, 0, -1),
			new Vector3 (0.4f, 0, -1),
			new Vector3 (-0.4f, 0, -1),
			new Vector3 (0.6f, 0, -1),
			new Vector3 (-0.6f, 0, -1)
		};
	}

	/// <summary>
	/// Integer range gives 5..14, so distances run 15..24; direction (0.2, 0, -1) times 15 is (3,
	/// 0, -15) locally.
	/// </summary>
	float GetAddValue () {
		float addValue = 10;
		addValue += Random.Range (5, 15);
		return addValue;
	}

	/// <summary>
	/// Copies the prefab scale, starts the enemy at height 200 and parents it to this controller.
	/// </summary>
	Enemy PlaceEnemy (Enemy enemyPrefab, Vector3 pos) {
		Enemy newEnemy = Instantiate (enemyPrefab, transform.parent);
		newEnemy.transform.localScale = enemyPrefab.transform.localScale;
		pos.y = 200;
		newEnemy.transform.position = pos;
		newEnemy.isColliderTriggerEnemy = true;
		newEnemy.canColliderTriggerEnemyBeAttacked = true;
		newEnemy.transform.parent = transform;

		return newEnemy;
	}

	void GiantBossKill_OnKilledGiant (GiantBossKill bossKill) {
		// Unsubscribes first so each boss reports its kill only once.
		bossKill.OnKilledGiant -= GiantBossKill_OnKilledGiant;
		// Each branch also checks that the killed boss belongs to that stage, so a kill from
		// another stage cannot start the next one.
		if (AreAllNormalBossesKilled () && bossTypes.Contains (bossKill.bossType) && !bossKill.isSuper) {
			GameController.SharedController ().ShowAchNotification ("Killed All Bosses!\nGet Ready for Clan Enemies", 10);
			PlaceEnemies (clanBossesData, false);
		} else if (AreAllEnemyClansKilled () && enemyClanTypes.Contains (bossKill.bossType) && !bossKill.isSuper) {
			GameController.SharedController ().ShowAchNotification ("Killed All Clan Enemies!\nGet Ready for Super Bosses", 10);
			PlaceEnemies (superBossesData, true);
		} else if (AreAllSuperBossesKilled () && superBossTypes.Contains (bossKill.bossType) && bossKill.isSuper) {
			GameController.SharedController ().ShowAchNotification ("Killed All Super Bosses!", 10);
		}
	}

	/// <summary>
	/// Entry i uses spawn point child i, so there must be at least as many children as entries.
	/// Killed bosses are skipped together with their helpers.
	/// </summary>
	void PlaceEnemies (BossEnemyData[] bossEnemiesData, bool isSuper) {
		for (int i = 0; i < bossEnemiesData.Length; i++) {
			Vector3[] directions = GetPlacementDirections();
			BossEnemyData bossData = bossEnemiesData [i];
			int currentPlacementForDirection = 0;

			if (!OfflineBossItem.IsBossKilled (bossData.bossType, isSuper)) {
				Vector3 pos = spawnPointsParent.GetChild (i).transform.TransformPoint (directions [currentPlacementForDirection] * GetAddValue ());
				Enemy mainBoss = PlaceEnemy (bossData.mainBossPrefab, pos);

				GiantBossKill bossKill = mainBoss.gameObject.AddComponent<GiantBossKill> ();
				bossKill.bossType = bossData.bossType;
				bossKill.isSuper = isSuper;
				bossKill.Init ();

				bossKill.OnKilledGiant += GiantBossKill_OnKilledGiant;
				currentPlacementForDirection++;

				for (int j = 0; j < bossData.maxHelpers; j++) {
					pos = spawnPointsParent.GetChild (i).transform.TransformPoint (directions [currentPlacementForDirection] * GetAddValue ());
					PlaceEnemy (bossData.helperPrefab, pos);
					currentPlacementForDirection++;
				}
			}
		}
	}

	void PlaceFamilyMembers (Transform playerTransform) {
		// Clones are created inactive, so their setup is finished before they activate; OnDestroy
		// reactivates the prefab.
		familyMemberPrefab.gameObject.SetActive (false);
		for (int i = 0; i < myClanData.Length; i++) {
			MyClanData clanData = myClanData [i];

			Vector3 pos = spawnPointsParent.GetChild (i).transform.position + familyMemberPosOffset;
			if (clanData.shouldBeNear) {
				// Random integers put near members 25..49 units to the side and 50..74 behind the
				// player.
				pos = playerTransform.TransformPoint (new Vector3 (Random.Range (25, 50), 0, -Random.Range (50, 75)));
			}
			pos.y = 1000;

			FamilyMember newFamilyMember = Instantiate (familyMemberPrefab, transform);
			newFamilyMember.transform.localScale = familyMemberPrefab.transform.localScale;
			newFamilyMember.transform.position = pos;
			newFamilyMember.familyNumber = clanData.familyNumber;
			// Each member gets its own material copy, so skins do not share one instance.
			newFamilyMember.meshRenderers [0].material = new Material (clanData.skinMat);
			newFamilyMember.meshRenderers [0].material.mainTexture = clanData.skinMat.mainTexture;

			newFamilyMember.gameObject.SetActive (true);

			RaycastHit hit;
			// Cast down from height 1000 to land the member on the ground.
			if (Physics.Raycast (pos, Vector3.down, out hit)) {
				newFamilyMember.transform.position = hit.point;
			}
		}
	}

	void PlaceWaterBosses () {
		for (int i = 0; i < waterPoints.Length; i++) {
			Transform point = waterPoints [i];

			WaterEnemyData waterEnemyData = GetRandomWaterEnemyData ();

			// Six 20-unit offsets around each water point, so maxCount can be at most 6.
			Vector3[] directions = new Vector3[]{
				new Vector3 (-20, 0, 0),
				new Vector3 (20, 0, 0),
				new Vector3 (-20, 0, 20),
				new Vector3 (20, 0, 20),
				new Vector3 (-20, 0, -20),
				new Vector3 (20, 0, -20)
			};

			for (int j = 0; j < waterEnemyData.maxCount; j++) {
				Enemy prefab = waterEnemyData.enemyPrefab;

				Vector3 pos = point.position + (directions [j]);
				Enemy newWaterEnemy = PlaceEnemy (prefab, pos);
				// Suffixes the name with point and enemy numbers, for example "2_3" for the third
				// enemy at the second point.
				newWaterEnemy.name += (i + 1).ToString () + "_" + (j + 1).ToString ();
			}
		}
	}

	WaterEnemyData GetRandomWaterEnemyData () {
		return waterEnemiesData [Random.Range (0, waterEnemiesData.Length)];
	}

	public void Init (Transform playerTransform) {
		for (int i = 0; i < normalBossesData.Length; i++) {
			bossTypes.Add (normalBossesData [i].bossType);
		}

		for (int i = 0; i < clanBossesData.Length; i++) {
			enemyClanTypes.Add (clanBossesData [i].bossType);
		}

		for (int i = 0; i < superBossesData.Length; i++) {
			superBossTypes.Add (superBossesData [i].bossType);
		}

		if (!AreAllNormalBossesKilled ()) {
			PlaceEnemies (normalBossesData, false);
		} else if (!AreAllEnemyClansKilled ()) {
			PlaceEnemies (clanBossesData, false);
		} else if (!AreAllSuperBossesKilled ()) {
			PlaceEnemies (superBossesData, true);
		}

		PlaceFamilyMembers (playerTransform);
		PlaceWaterBosses ();
	}
}

[System.Serializable]
public class BossEnemyData {
	public Enemy mainBossPrefab;
	public Enemy helperPrefab;
	public int maxHelpers;
	public BossType bossType;
}
