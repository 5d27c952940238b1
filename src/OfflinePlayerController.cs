/*
 * Connects a locally controlled player to its action component. Start looks up the KTPlayer and
 * PlayerActions on the same object and subscribes handlers to the player's events, the camera's
 * rotation-complete event and the game controller's move event; OnDestroy removes them again. Most
 * handlers forward straight to PlayerActions. Melee attack and the damaging spells also hurt every
 * hit Enemy that is not in the dead state. Spell handlers start the effect first, then install a
 * callback on PlayerActions that later receives the hit colliders and the damage. Feet burn runs a
 * repeating self-damage timer until the matching end event cancels it.
 */
using UnityEngine;

public class OfflinePlayerController : MonoBehaviour
{
    /// <summary>
    /// Both references come from this same GameObject in Start, so KTPlayer and PlayerActions must
    /// be attached next to this component.
    /// </summary>
    private KTPlayer player;
    private PlayerActions playerActions;

    void Start()
    {
        playerActions = GetComponent<PlayerActions>();
        player = GetComponent<KTPlayer>();
        // Each handler is added with += and removed in OnDestroy; without the removal, the player,
        // camera and game controller would keep references to this component and invoke its
        // handlers after it is destroyed.
        player.onDeath += PlayerDeath;
        player.onJump += Jump;
        player.onAttack += Attack;
        player.onMagicInvincible += MagicInvincible;
        player.onMagicLightening += MagicLightening;
        player.onMagicFireball += MagicFireBall;
        player.onMagicFrostBall += MagicFrostBall;
        player.onMagicHealth += MagicHealth;
        player.onMagicPoison += MagicPoision;
        player.onMagicPlasma += MagicPlasma;
        player.onMagicSuper += MagicSuper;
        player.onStartDrink += StartDrink;
        player.onEndDrink += EndDrink;
        player.onStartFeetBurn += OnStartFeetBurn;
        player.onEndFeetBurn += OnEndFeetBurn;
        player.onStartHighFly += OnStartHighFly;
        player.onEndHighFly += OnEndHighFly;
        // Camera.main is the camera tagged MainCamera and is looked up on each access; it must
        // carry a KTCamera component here.
        Camera.main.GetComponent<KTCamera>().onCameraRotationComplete += CameraRotationComplete;
        GameController.SharedController().onMove += Move;
        // Material and tattoo setup is deferred by a short Invoke rather than run inside Start;
        // CancelInvoke in OnDestroy drops it if this object goes away first.
        Invoke("SetupMaterialAndTatoo", 0.01f);
    }

    private void OnDestroy()
    {
        // Unity's overloaded bool test is false once the player component is destroyed, so
        // unsubscribing is skipped in that case.
        if(player)
        {
            player.onDeath -= PlayerDeath;
            player.onJump -= Jump;
            player.onAttack -= Attack;
            player.onMagicInvincible -= MagicInvincible;
            player.onMagicLightening -= MagicLightening;
            player.onMagicFireball -= MagicFireBall;
            player.onMagicFrostBall -= MagicFrostBall;
            player.onStartDrink -= StartDrink;
            player.onEndDrink -= EndDrink;
            player.onStartFeetBurn -= OnStartFeetBurn;
            player.onEndFeetBurn -= OnEndFeetBurn;
            player.onStartHighFly -= OnStartHighFly;
            player.onEndHighFly -= OnEndHighFly;
            player.onMagicHealth -= MagicHealth;
            player.onMagicPoison -= MagicPoision;
            player.onMagicPlasma -= MagicPlasma;
            player.onMagicSuper -= MagicSuper;
        }
        // Camera.main can be null while a scene is being torn down; the check prevents a
        // NullReferenceException here.
        if(Camera.main)
        {
            Camera.main.GetComponent<KTCamera>().onCameraRotationComplete -= CameraRotationComplete;
        }

        GameController.SharedController().onMove -= Move;
        // Cancels both the pending setup call and any running self-damage repeat from feet burn.
        CancelInvoke();
    }

    private void Move(Vector2 moveVector)
    {
        playerActions.Move(moveVector);
    }

    private void CameraRotationComplete()
    {
        playerActions.CameraRotationComplete();
    }

    void PlayerDeath(int killingId) {
        // Unsubscribes itself so later death events no longer reach PlayerActions; the second
        // removal in OnDestroy is then a no-op.
        player.onDeath -= PlayerDeath;
        playerActions.PlayerDeath();
    }

    void Jump()
    {
        playerActions.Jump();
    }

    void Attack()
    {
        // PlayerActions returns the colliders struck by the melee hit. Each one carrying an Enemy
        // that is not already dead takes the player's full damageValue.
        var hitColliders = playerActions.Attack();

        if (hitColliders.Length > 0)
        {
            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i].gameObject.GetComponent<Enemy>())
                {
                    var enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                    var state = enemy.State;
                    if (state != Constants.EnemyState.kEnemyDead)
                    {
                        var damage = player.damageValue;
                        enemy.ApplyDamage(damage, -1);
                    }
                }
            }
        }
    }

    void MagicInvincible()
    {
        // Duration grows with stamina and is truncated: stamina 5 gives 4 + 2.5 = 6.5, which is
        // cast to 6.
        var duration = (int)(4f + Controller.GetStaminaPoints() * 0.5f);
        playerActions.MagicInvincible(duration);
    }

    void MagicLightening()
    {
        // Damage scales with both values: damageValue 20 and stamina 3 give 20 × 3 × 0.25 = 15.
        // Results below 1 truncate to 0.
        var lighteningDamage = (int)(player.damageValue * Controller.GetStaminaPoints() * 0.25f);
        playerActions.MagicLightening(lighteningDamage);
        // Plain assignment replaces any earlier callback, so only the latest cast's handler is
        // kept. The damage applied comes in as the callback's argument, not from this method's
        // local value.
        playerActions.onApplyThunderEffect = delegate (Collider[] hitColliders, int damage)
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        var enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        var state = enemy.State;
                        if (state != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(damage, -1);
                        }
                    }
                }
            }
        };
    }

    void MagicFireBall()
    {
        playerActions.MagicFireBall(player.damageValue);
        // Same pattern as lightning: the effect starts with the base damageValue, and the callback
        // applies whatever damage PlayerActions passes back.
        playerActions.onApplyFireBallEffect = delegate (Collider[] hitColliders, int damage)
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        var enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        var state = enemy.State;
                        if (state != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(damage, -1);
                        }
                    }
                }
            }
        };
    }

    void MagicFrostBall()
    {
        playerActions.MagicFrostBall(player.damageValue);
        playerActions.onApplyFrostBallEffect = delegate (Collider[] hitColliders, int damage)
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        var enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        var state = enemy.State;
                        if (state != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(damage, -1);
                        }
                    }
                }
            }
        };
    }

    void MagicHealth()
    {
        playerActions.MagicHealth();
    }

    void MagicPoision()
    {
        playerActions.MagicPoison(player.damageValue);
        // Poison, plasma and super callbacks receive one collider per call instead of an array, so
        // each hit is handled as a separate invocation.
        playerActions.onApplyPoisonMagicEffect = delegate (Collider hitCollider, int damage)
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                var enemy = hitCollider.gameObject.GetComponent<Enemy>();
                var state = enemy.State;
                if (state != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(damage, -1);
                }
            }
        };
    }

    void MagicPlasma()
    {
        playerActions.MagicPlasma(player.damageValue);
        playerActions.onApplyPlasmaMagicEffect = delegate (Collider hitCollider, int damage)
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                var enemy = hitCollider.gameObject.GetComponent<Enemy>();
                var state = enemy.State;
                if (state != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(damage, -1);
                }
            }
        };
    }

    void MagicSuper()
    {
        playerActions.MagicSuper(player.damageValue);
        playerActions.onApplySuperMagicEffect = delegate (Collider hitCollider, int damage)
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                var enemy = hitCollider.gameObject.GetComponent<Enemy>();
                var state = enemy.State;
                if (state != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(damage, -1);
                }
            }
        };
    }

    void SetupMaterialAndTatoo()
    {
        // The stored texture and tattoo indices are read and applied to the player model.
        var textureIndex = Controller.GetTextureIndex(0);
        var tatooIndex = Controller.GetTatooIndex(0);
        player.UpdateMaterial(textureIndex);
        player.UpdateTatoo(tatooIndex);
    }

    void StartDrink(bool canPlayEatSound)
    {
        playerActions.StartDrink(canPlayEatSound);
    }

    void EndDrink()
    {
        playerActions.EndDrink();
    }

    void OnStartFeetBurn()
    {
        playerActions.StartFeetSmoke();
        // The first self-damage tick comes 2 seconds after the burn starts and repeats every 2
        // seconds until OnEndFeetBurn cancels it by name.
        InvokeRepeating("ApplyDamageToSelf", 2f, 2f);
    }

    void OnEndFeetBurn()
    {
        CancelInvoke("ApplyDamageToSelf");
        playerActions.EndFeetSmoke();
    }

    void ApplyDamageToSelf()
    {
        // A quarter of the player's damage, truncated: damageValue 10 gives 2.
        var damage = (int)(player.damageValue * 0.25f);
        player.ApplyDamage(damage, false, false);
    }

    void OnStartHighFly()
    {
        playerActions.StartHighFly(false);
    }

    void OnEndHighFly()
    {
        playerActions.EndHighFly();
    }
}
