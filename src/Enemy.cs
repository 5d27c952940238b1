/*
 * Runs a per-frame state machine for one enemy. Free or idle enemies are provoked when the local
 * player comes within flat aggroRange. Running or attacking enemies close in to attackRange and
 * strike every attackInterval. Run-away enemies flee for runAwayDuration and then become free.
 * Each action goes through its public hook event when something has subscribed, and otherwise
 * straight to the matching *Local method, so a subscriber replaces that action entirely. Health
 * only falls, death happens once, and removal is guarded so it also runs only once.
 */
using System;
using UnityEngine;

/// <summary>
/// An enemy's health and AI: it chases and hits a player who comes within aggroRange or hurts it,
/// dies once, then stays as food until it is eaten or removed. The on* hooks let NetworkEnemy take
/// over an action; the *Local methods run it here (EnemyActions calls them on every client).
/// </summary>
public class Enemy : MonoBehaviour
{
    public int maxHealth = 100;
    /// <summary>
    /// Filled from maxHealth in Start and clamped at zero by ApplyDamageLocal.
    /// </summary>
    public int health;
    public int damageValue = 10;
    public int rewardValue = 100;
    public Constants.EnemyType enemyType = Constants.EnemyType.kEnemyLand;
    public float speed = 5f;
    public float aggroRange = 15f;
    public float attackRange = 3f;
    public float safeRange = 40f;
    public float attackInterval = 1f;
    public float runAwayDuration = 5f;
    public bool canFly;
    public bool isAmbushEnemy;
    public bool isColliderTriggerEnemy;
    public bool canColliderTriggerEnemyBeAttacked;
    /// <summary>
    /// When false, Update and the trigger provoke do nothing, so the enemy stands still.
    /// </summary>
    [HideInInspector] public bool isControllable = true;
    /// <summary>
    /// A generated enemy reports its death to GameController.ReduceEnemies.
    /// </summary>
    [HideInInspector] public bool isGenerated;

    public event Action<Enemy> onDeath;
    public event Action<KTPlayer, bool> onProvoked;
    public event Action onAttack, onBecomeSafe, onEndAttack, onRemovedForced;
    /// <summary>
    /// A subscriber returning false cancels the local damage, and ApplyDamage then returns false.
    /// </summary>
    public event Func<int, int, bool> onApplyDamage;
    public event Action<bool> onRemove;

    public Constants.EnemyState State { get; set; }

    private KTPlayer target;
    /// <summary>
    /// isDead is set only by Die and blocks every later action. isRemoved keeps RemoveLocal from
    /// running twice.
    /// </summary>
    private bool isForcedProvoke, isDead, isRemoved, canMove = true;
    /// <summary>
    /// attackTimer counts down to the next hit while in range. runAwayTimer counts down the flee
    /// time.
    /// </summary>
    private float attackTimer, runAwayTimer;

    void Start()
    {
        health = maxHealth;
        if (GetComponent<NetworkHealth>())
        {
            GetComponent<NetworkHealth>().Init(maxHealth);
        }
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
        }
        // Ambush enemies spawn behind the player and attack at once.
        if (isAmbushEnemy && State == Constants.EnemyState.kEnemyFree)
        {
            // A forced provoke ignores safeRange, so distance alone never ends this chase.
            Provoked(GameController.SharedController().player, true);
        }
    }

    void Update()
    {
        KTPlayer player = GameController.SharedController().player;
        float dt = Time.deltaTime;
        // Frozen while the game is paused (timeScale 0).
        if (!isControllable || isDead || player == null || dt <= 0f)
        {
            return;
        }
        switch (State)
        {
            case Constants.EnemyState.kEnemyFree:
            case Constants.EnemyState.kEnemyIdle:
                // Uses flat distance, so a player standing above or below within aggroRange still
                // provokes.
                if (player.State != Constants.PlayerState.kPlayerDead && FlatDistance(player.transform) <= aggroRange)
                {
                    Provoked(player, false);
                }
                break;

            case Constants.EnemyState.kEnemyRunning:
            case Constants.EnemyState.kEnemyAttacking:
                // Gives up when the target is gone or dead, or when an unforced chase lets the
                // target get past safeRange (40 by default) on the ground plane.
                if (target == null || target.State == Constants.PlayerState.kPlayerDead || (!isForcedProvoke && FlatDistance(target.transform) > safeRange))
                {
                    BecomeSafe();
                }
                else if (Vector3.Distance(target.transform.position, transform.position) > attackRange)
                {
                    if (State == Constants.EnemyState.kEnemyAttacking)
                    {
                        EndAttack();
                    }
                    Move(target.transform.position, speed * dt);
                }
                else
                {
                    State = Constants.EnemyState.kEnemyAttacking;
                    // With attackInterval 1, the timer is 0 right after a provoke, so the first
                    // hit lands on the first frame in range; later hits come once 1 second of
                    // deltaTime has built up.
                    attackTimer -= dt;
                    if (attackTimer <= 0f)
                    {
                        attackTimer = attackInterval;
                        Attack();
                    }
                }
                break;

            case Constants.EnemyState.kEnemyRunAway:
                runAwayTimer -= dt;
                if (runAwayTimer <= 0f)
                {
                    State = Constants.EnemyState.kEnemyFree;
                    PlayIdleAnimation();
                }
                else
                {
                    // Heads for the player's position mirrored through the enemy: with the enemy
                    // at (0,0,0) and the player at (5,0,0), the goal is (-5,0,0).
                    Move(transform.position * 2f - player.transform.position, speed * dt);
                }
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only a free enemy reacts, and only to a collider that carries a KTPlayer.
        if (isColliderTriggerEnemy && isControllable && !isDead && State == Constants.EnemyState.kEnemyFree && other.GetComponent<KTPlayer>())
        {
            Provoked(other.GetComponent<KTPlayer>(), false);
        }
    }

    float FlatDistance(Transform other)
    {
        Vector3 diff = other.position - transform.position;
        // Height is dropped, so the distance is measured on the ground plane.
        diff.y = 0f;
        return diff.magnitude;
    }

    void Move(Vector3 point, float step)
    {
        if (!canMove)
        {
            return;
        }
        Vector3 pos = transform.position;
        if (!canFly)
        {
            // Ground enemies keep their own height. Flyers may climb or drop toward the point.
            point.y = pos.y;
        }
        Vector3 dir = point - pos;
        // Facing ignores height, so the enemy only turns about the vertical axis.
        dir.y = 0f;
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
        // MoveTowards never overshoots the point, so the enemy stops on it.
        transform.position = Vector3.MoveTowards(pos, point, step);
    }

    // The idle clip belongs to the model's animator; the models here carry no animations.
    public void PlayIdleAnimation()
    {
    }

    public void EnableComponents(bool isMovable, bool isPhysical)
    {
        canMove = isMovable;
        if (GetComponent<Rigidbody>())
        {
            // Non-physical enemies become kinematic and are no longer moved by the physics engine.
            GetComponent<Rigidbody>().isKinematic = !isPhysical;
        }
    }

    public void Provoked(KTPlayer player, bool isForced)
    {
        if (onProvoked != null)
        {
            onProvoked(player, isForced);
        }
        else
        {
            ProvokedLocal(player, isForced);
        }
    }

    void Attack()
    {
        if (onAttack != null)
        {
            onAttack();
        }
        else
        {
            DoAttack();
        }
    }

    void EndAttack()
    {
        if (onEndAttack != null)
        {
            onEndAttack();
        }
        else
        {
            EndAttackLocal();
        }
    }

    void BecomeSafe()
    {
        if (onBecomeSafe != null)
        {
            onBecomeSafe();
        }
        else
        {
            BecomeSafeLocal();
        }
    }

    public void ProvokedLocal(KTPlayer player, bool isForced)
    {
        // Already chasing this player: a repeated provoke (one per frame while the network call is
        // delayed) must not reset the attack timer.
        if (isDead || player == null || target == player)
        {
            return;
        }
        target = player;
        isForcedProvoke = isForced;
        // Resetting to zero makes the first in-range attack immediate.
        attackTimer = 0f;
        State = Constants.EnemyState.kEnemyRunning;
    }

    /// <summary>
    /// Runs on every client; only the client whose own player is the target and in reach takes the hit.
    /// </summary>
    public void DoAttack()
    {
        if (isDead)
        {
            return;
        }
        State = Constants.EnemyState.kEnemyAttacking;
        // Every client runs this, but damage is applied only to the local player, and only if
        // still within attackRange when the attack resolves.
        if (target != null && target == GameController.SharedController().player && Vector3.Distance(target.transform.position, transform.position) <= attackRange)
        {
            target.ApplyDamage(damageValue, false, false);
        }
    }

    public void EndAttackLocal()
    {
        if (!isDead)
        {
            State = Constants.EnemyState.kEnemyRunning;
        }
    }

    public void BecomeSafeLocal()
    {
        if (!isDead)
        {
            target = null;
            State = Constants.EnemyState.kEnemyIdle;
            PlayIdleAnimation();
        }
    }

    public void RunAway()
    {
        if (!isDead)
        {
            target = null;
            runAwayTimer = runAwayDuration;
            State = Constants.EnemyState.kEnemyRunAway;
        }
    }

    /// <summary>
    /// Returns whether this hit killed the enemy. Offline callers pass -1 as the attacker id.
    /// </summary>
    public bool ApplyDamage(int damage, int attackerId)
    {
        // Trigger enemies cannot be hurt unless canColliderTriggerEnemyBeAttacked is set.
        if (isDead || (isColliderTriggerEnemy && !canColliderTriggerEnemyBeAttacked))
        {
            return false;
        }
        if (State == Constants.EnemyState.kEnemyFree || State == Constants.EnemyState.kEnemyIdle)
        {
            // A hit on an unprovoked enemy sets it on the local player, whoever the attackerId is.
            Provoked(GameController.SharedController().player, false);
        }
        if (onApplyDamage != null && !onApplyDamage(damage, attackerId))
        {
            return false;
        }
        return ApplyDamageLocal(damage, true);
    }

    public bool ApplyDamageLocal(int damage, bool isPlayerAttack)
    {
        if (isDead)
        {
            return false;
        }
        // With health 15 and damage 20, health becomes 0, Die runs and true is returned. With
        // damage 10 it becomes 5 and false is returned.
        health = Mathf.Max(health - damage, 0);
        if (GetComponent<NetworkHealth>())
        {
            GetComponent<NetworkHealth>().SetCurrentValue(health);
        }
        if (health > 0)
        {
            return false;
        }
        Die(isPlayerAttack);
        return true;
    }

    void Die(bool isPlayerAttack)
    {
        isDead = true;
        target = null;
        canMove = false;
        State = Constants.EnemyState.kEnemyDead;
        HideMiniMapItem();
        // Currency and stats are awarded only for player kills in offline mode.
        if (isPlayerAttack && Controller.gameModeType == GameModeType.kOffline)
        {
            Controller.UpdateCurrency(rewardValue);
            GameController.SharedController().UpdateData(rewardValue, enemyType);
        }
        if (isGenerated)
        {
            // Runs before onDeath so the controller's enemy count drops first.
            GameController.SharedController().ReduceEnemies(this);
        }
        if (onDeath != null)
        {
            onDeath(this);
        }
    }

    public bool CanBeEaten()
    {
        EnemyEatTransform eatTransform = GetComponent<EnemyEatTransform>();
        // Edible only after death and before removal, and only if an EnemyEatTransform, when
        // present, allows it.
        return isDead && !isRemoved && (eatTransform == null || eatTransform.canBeEaten);
    }

    public void Remove(bool isEaten)
    {
        if (onRemove != null)
        {
            onRemove(isEaten);
        }
        else
        {
            RemoveLocal(isEaten);
        }
    }

    public void RemoveForced()
    {
        if (onRemovedForced != null)
        {
            onRemovedForced();
        }
        else
        {
            // A forced removal counts as eaten, so the state ends as kEnemyEaten.
            RemoveLocal(true);
        }
    }

    public void RemoveLocal(bool isEaten)
    {
        if (isRemoved)
        {
            return;
        }
        isRemoved = true;
        if (isEaten)
        {
            State = Constants.EnemyState.kEnemyEaten;
        }
        HideMiniMapItem();
        // Destroy takes effect at the end of the frame, so isRemoved is what stops a second call
        // within the same frame.
        Destroy(gameObject);
    }

    public void HideMiniMapItem()
    {
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
        }
    }
}
