/*
 * Keeps a chest hidden until every listed enemy has died. It counts deaths through each enemy's
 * onDeath event, then calls the chest's Show. If the chest is already unlocked, the enemies are
 * deactivated instead and no handlers are added.
 */
using UnityEngine;

public class ChestPlacer : MonoBehaviour
{
	public Enemy[] enemies;
	public Chest chest;

	private int maxEnemiesCount;
	private int deadEnemiesCount;


	// Use this for initialization
	void Start () 
	{		
		chest.gameObject.SetActive (false);
		if (Controller.IsChestUnlocked (chest.type)) {
			for (int i = 0; i < enemies.Length; ++i) {
				enemies [i].gameObject.SetActive (false);
			}
		} else {
			maxEnemiesCount = enemies.Length;
			for (int i = 0; i < enemies.Length; ++i) {
				enemies [i].onDeath += OnEnemyDeath;
			}
		}
	}

	void OnDestroy()
	{
		for (int i = 0; i < enemies.Length; ++i) {
			enemies [i].onDeath -= OnEnemyDeath;
		}
	}

	void OnEnemyDeath(Enemy enemy)
	{
		// Each enemy is unsubscribed after its first death, so a repeated event from the same
		// enemy is not counted again.
		enemy.onDeath -= OnEnemyDeath;

		deadEnemiesCount++;
		if (deadEnemiesCount == maxEnemiesCount) {
			PlaceChest ();
		}
	}
	
	void PlaceChest()
	{
		chest.Show ();
	}
}
