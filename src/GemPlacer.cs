/*
 * Keeps a gem hidden until all listed enemies have died, counting deaths through each enemy's
 * onDeath event and then calling the gem's Show. If the gem is already unlocked, the enemies are
 * deactivated and no handlers are added.
 */
using UnityEngine;

public class GemPlacer : MonoBehaviour
{
	public Gem gem;
	public Enemy[] enemies;

	private int maxEnemiesCount;
	private int deadEnemiesCount;


	// Use this for initialization
	void Start ()
	{
		gem.gameObject.SetActive (false);
		if (Controller.IsGemUnlocked(gem.type))
		{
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

	void OnEnemyDeath(Enemy enemy)
	{
		enemy.onDeath -= OnEnemyDeath;

		deadEnemiesCount++;
		if (deadEnemiesCount == maxEnemiesCount) {
			PlaceGem ();
		}
	}
	
	void PlaceGem()
	{
		gem.Show ();
	}
}
