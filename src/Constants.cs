/*
 * Shared enums, a mission data struct and game-wide tuning values.
 */
using UnityEngine;

public static class Constants  {

	/// <summary>
	/// Each enum starts at 0 and counts up in declaration order, so kBreathFire is 9. Inserting a
	/// member mid-list shifts the values of every later member, which matters wherever these values
	/// are cast to int or stored.
	/// </summary>
	public enum PlayerState {
		kPlayerIdle = 0,
		kPlayerWalking,
		kPlayerRunning,
		kPlayerJumpingUp,
		kPlayerJumpingDown,
		kPlayerJumping,
		kPlayerAttacking,
		kPlayerTakingDamage,
		kPlayerDead,
        kBreathFire,
	}
	

	
	public enum CameraState {
		kCameraStarting = 0,
		kCameraBack,
		kCameraTop,
		kCameraRotating,
	}
	
	public enum EnemyState {
		kEnemyFree = 0,
		kEnemyIdle,
		kEnemyRunning,
		kEnemyDead,
		kEnemyChangingDirection,
		kEnemyAttacking,
		kEnemeyChangingForcedDirection,
		kEnemyEaten,
		kEnemyRunAway,
	}

	public enum EnemyTriggerType {
		kEnemyTriggerSmall = 0,
		kEnemyTriggerBig,
	}

	public enum EnemyType {
		kEnemyNone = 0,
		kEnemyWater,
		kEnemyLand,
	}
	
	public enum GameState {
		kGameStateNotStarted = 0,
		kGameStateStarted,
		kGameStatePaused,
		kGameStateEnded,
		kGameStateWaiting,
	}

	public enum GameType {
		kGameTypeNormal = 0,
		kGameTypeAdventures,	
		kGameTypeBattles,
	}

	public enum HelpState {
		kHelpNoFamily = 0,
		kHelpNoEnemy,
		kHelpOn
	}

	public enum Quality {
		kQualityHigh = 0,
		kQualityMedium,
		kQualityLow,
	}

	public enum FamilyMemberState {
		kFamilyMemberIdle = 0,
		kFamilyMemberRunning,
		kFamilyMemberDead,
		kFamilyMemberAttacking,
		kFamilyMemberRunningBack,
		kFamilyMemberFree,
		kFamilyMemberChangingDirection,
		kFamilyMemberFollow,
	}

	public enum LogOwner {
		kOwnerNone = 0,
		kOwnerPlayer,
		kOwnerPlayerMate,
	}

	public enum ExtraType {
		kExtraNone = 0,
		kExtraMate,
		kExtraSpecialLion,
		kExtraBabyPteranodon,
		kExtraBabyFireAnt,
		/// <summary>
		/// Equals the number of members before it, which is 5, so it can size arrays indexed by
		/// ExtraType.
		/// </summary>
		kExtraCount,
	}

    public enum BossCategory {
        kBossNormal = 0,
        kBossSuper,
    }

    public enum EnemyBossType {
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

	public enum AdventuresPanelType {
		kAdventuresPanelStart = 0,		
		kAdventuresPanelFailed,
		kAdventuresPanelCompleted,

	}

	/// <summary>
	/// Immutable once built: the fields are private and exposed only through getter methods. The
	/// array getters return the same arrays passed to the constructor, so changing their elements
	/// changes the stored data. default(AdventuresData) has null strings and arrays.
	/// </summary>
	public struct AdventuresData {
		string heading;
		string description;
		EnemyType[] targetType;
		int[] killCount;
		int bonusValue;
		ExtraType extraType;
		int extraCount;

		public AdventuresData(string heading, string description, int[] killCount, int bonusValue, EnemyType[] targetType,ExtraType extraType,int extraCount) {
			this.heading = heading;
			this.description = description;
			this.killCount = killCount;
			this.bonusValue = bonusValue;
			this.targetType = targetType;
			this.extraType = extraType;
			this.extraCount = extraCount;
		}


		public string Heading () {
			return heading;
		}

		public string Description () {
			return description;
		}

		public int[] KillCount () {
			return killCount;
		}

		public int BonusValue () {
			return bonusValue;
		}

		public EnemyType [] TargetType () {
			return targetType;
		}

		public ExtraType Extra () {
			return extraType;
		}

		public int ExtraCount () {
			return extraCount;
		}
	}


	public const bool hideSavers = false;

	public const float damageMult = 1.5f;
	public const float maxHealthMult = 1.8f;

    /// <summary>
    /// Unlike the constants above, this is a mutable static shared by all code.
    /// </summary>
    public static bool canAttack = true;
}
