using UnityEngine;

/// <summary>
/// Added to an offline boss by BossAndClanController: when the boss's Enemy dies, the kill of
/// (bossType, isSuper) is saved, the defeat alert shows and OnKilledGiant is raised.
/// </summary>
public class GiantBossKill : MonoBehaviour
{
	public delegate void KilledGiantDelegate (GiantBossKill bossKill);
	public event KilledGiantDelegate OnKilledGiant;

	public BossType bossType;
	public bool isSuper;

	private Enemy enemy;

	public void Init ()
	{
		enemy = GetComponent<Enemy> ();
		enemy.onDeath += OnEnemyDeath;
	}

	void OnDestroy ()
	{
		if (enemy) {
			enemy.onDeath -= OnEnemyDeath;
		}
	}

	void OnEnemyDeath (Enemy deadEnemy)
	{
		deadEnemy.onDeath -= OnEnemyDeath;
		OfflineBossItem.SetBossKilled (bossType, isSuper);
		if (isSuper) {
			GameController.SharedController ().ShowSuperBossAlert ();
		} else {
			GameController.SharedController ().ShowBossAlert ();
		}
		if (OnKilledGiant != null) {
			OnKilledGiant (this);
		}
	}
}
