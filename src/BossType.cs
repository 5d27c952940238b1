// The bosses and enemy clans go by two names in the game: BossType is Constants.EnemyBossType.
// The kBoss members are the normal and super bosses, the kEnemy members the enemy clans (see
// Controller.AreAll*Defeated). Names are part of the saved kill keys.
global using BossType = Constants.EnemyBossType;
