/*
 * Serializable enemy prefab and count pair for inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class WaterEnemyData {

	public Enemy enemyPrefab;
	public int maxCount;

}
