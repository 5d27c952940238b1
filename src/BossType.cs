/// <summary>
/// Mirrors Constants.EnemyBossType. The kBoss members are the normal and super bosses, the kEnemy
/// members the enemy clans (see Controller.AreAll*Defeated). Names are part of the saved kill keys.
/// </summary>
public enum BossType {
	kBossNone = 0,
	kBossSpider,
	kBossPlantMonster,
	kBossBee,
	kBossDragonFly,
	kBossRhinoBeetle,
	kBossScorpion,
	kBossAnt,
	kEnemyButterFly,
	kBossEagle,
}
