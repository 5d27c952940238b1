/*
 * Moves and acts for one player from joystick input and spell calls. Update turns the joystick
 * vector into rotation and forward movement, sets KTPlayer.State from it and, while flying, moves
 * the player toward highFlyHeight. Attacks and spells find targets with HitColliders; spells wait
 * effectDelay through ApplyAfterDelay, then pass hits to whichever onApply field is set at that
 * moment, and a null field drops them. Drinking stops movement, and PlayerDeath clears input,
 * drinking, flying and velocity.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// The player's local actions: joystick movement, jump, melee and spell hit tests, drinking and
/// flying. A spell reports its hits through its onApply*Effect field after effectDelay (the flight
/// of the effect), so the caller may assign the handler right after casting.
/// </summary>
public class PlayerActions : MonoBehaviour
{
    /// <summary>
    /// Area spells report all hits in one call; the single-target set below is called once per hit
    /// collider.
    /// </summary>
    public Action<Collider[], int> onApplyThunderEffect, onApplyFireBallEffect, onApplyFrostBallEffect;
    public Action<Collider, int> onApplyPoisonMagicEffect, onApplyPlasmaMagicEffect, onApplySuperMagicEffect;

    /// <summary>
    /// effectDelay is in seconds; the super spell searches twice magicRadius.
    /// </summary>
    public float attackRadius = 3f, magicRadius = 12f, throwDistance = 10f, effectDelay = 0.5f;
    public float runMultiplier = 2f, jumpSpeed = 8f, highFlyHeight = 15f, flySpeed = 5f;
    public GameObject feetSmoke;

    KTPlayer player;
    Rigidbody body;
    Vector2 moveVector;
    /// <summary>
    /// isDrinking blocks movement; isHighFlying keeps moving the player toward highFlyHeight every
    /// frame.
    /// </summary>
    bool isDrinking, isHighFlying;

    void Awake()
    {
        player = GetComponent<KTPlayer>();
        body = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // A dead player neither moves nor changes State.
        if (player.State == Constants.PlayerState.kPlayerDead)
        {
            return;
        }
        // x turns (degrees per second), y moves forward; both arrive scaled by joystickMultiplier.
        bool isMoving = moveVector != Vector2.zero && !isDrinking;
        if (isMoving)
        {
            // Example: moveVector (90, 4) while double running turns 90 degrees and moves 8 units
            // per second.
            float speed = player.isDoubleRunning ? runMultiplier : 1f;
            transform.Rotate(0f, moveVector.x * Time.deltaTime, 0f);
            transform.Translate(Vector3.forward * moveVector.y * speed * Time.deltaTime);
        }
        // State is rewritten every frame while alive, so any other write lasts only until the next
        // Update.
        player.State = isMoving ? (player.isDoubleRunning ? Constants.PlayerState.kPlayerRunning : Constants.PlayerState.kPlayerWalking) : Constants.PlayerState.kPlayerIdle;
        if (isHighFlying)
        {
            Vector3 pos = transform.position;
            // MoveTowards climbs or descends at flySpeed and stops exactly at highFlyHeight; from
            // 0 at speed 5 it takes 3 s.
            pos.y = Mathf.MoveTowards(pos.y, highFlyHeight, flySpeed * Time.deltaTime);
            transform.position = pos;
        }
    }

    public void Move(Vector2 moveVector)
    {
        this.moveVector = moveVector;
    }

    /// <summary>
    /// Input held through a camera change no longer matches the view, so it is dropped.
    /// </summary>
    public void CameraRotationComplete()
    {
        moveVector = Vector2.zero;
    }

    public void PlayerDeath()
    {
        moveVector = Vector2.zero;
        isDrinking = false;
        // EndHighFly turns gravity back on, so the body falls.
        EndHighFly();
        body.velocity = Vector3.zero;
    }

    public void Jump()
    {
        // Jumps only when vertical speed is almost zero, which is also true at the top of an arc.
        if (Mathf.Abs(body.velocity.y) < 0.01f)
        {
            body.velocity = new Vector3(body.velocity.x, jumpSpeed, body.velocity.z);
        }
    }

    public Collider[] Attack()
    {
        // Uses the AttackCheckCollider child when found, else the player's own position; the
        // lookup runs on every attack.
        Transform attackCheck = transform.Find("AttackCheckCollider");
        return HitColliders(attackCheck ? attackCheck.position : transform.position, attackRadius);
    }

    /// <summary>
    /// One collider per object hit, never the player's own.
    /// </summary>
    Collider[] HitColliders(Vector3 center, float radius)
    {
        // Example: a body whose capsule and box colliders both lie in the sphere is reported once,
        // by whichever collider OverlapSphere listed first.
        return Physics.OverlapSphere(center, radius).Where(c => c.gameObject.GetComponentInParent<KTPlayer>() != player)
            .GroupBy(c => c.gameObject).Select(g => g.First()).ToArray();
    }

    Vector3 ThrowTarget()
    {
        // Point throwDistance ahead along the facing direction, the centre for thrown spells.
        return transform.position + transform.forward * throwDistance;
    }

    IEnumerator ApplyAfterDelay(Action apply)
    {
        yield return new WaitForSeconds(effectDelay);
        // The lambdas read position and handler fields only now, so both reflect the moment the
        // effect lands.
        apply();
    }

    void ReportEach(Action<Collider, int> effect, Vector3 center, float radius, int damage)
    {
        // With no handler, no hit test is made.
        if (effect != null)
        {
            foreach (Collider hit in HitColliders(center, radius))
            {
                effect(hit, damage);
            }
        }
    }

    public void MagicInvincible(int durationSec)
    {
        player.isInvincible = true;
        GameController.SharedController().soundManager.PlayInvincibilitySound();
        // Recasting restarts the timer at the new duration instead of ending at the first cast's
        // time.
        CancelInvoke("EndInvincible");
        Invoke("EndInvincible", durationSec);
    }

    void EndInvincible()
    {
        player.isInvincible = false;
    }

    public void MagicLightening(int damage)
    {
        StartCoroutine(ApplyAfterDelay(() => onApplyThunderEffect?.Invoke(HitColliders(transform.position, magicRadius), damage)));
    }

    public void MagicFireBall(int damage)
    {
        // Fire and frost differ only in which field reports; both search around ThrowTarget.
        StartCoroutine(ApplyAfterDelay(() => onApplyFireBallEffect?.Invoke(HitColliders(ThrowTarget(), magicRadius), damage)));
    }

    public void MagicFrostBall(int damage)
    {
        StartCoroutine(ApplyAfterDelay(() => onApplyFrostBallEffect?.Invoke(HitColliders(ThrowTarget(), magicRadius), damage)));
    }

    public void MagicPoison(int damage)
    {
        // Poison and super centre on the player, plasma on ThrowTarget.
        StartCoroutine(ApplyAfterDelay(() => ReportEach(onApplyPoisonMagicEffect, transform.position, magicRadius, damage)));
    }

    public void MagicPlasma(int damage)
    {
        StartCoroutine(ApplyAfterDelay(() => ReportEach(onApplyPlasmaMagicEffect, ThrowTarget(), magicRadius, damage)));
    }

    public void MagicSuper(int damage)
    {
        StartCoroutine(ApplyAfterDelay(() => ReportEach(onApplySuperMagicEffect, transform.position, magicRadius * 2f, damage)));
    }

    public void MagicHealth()
    {
        // Heals by half of Controller.GetStrength(), e.g. 30 for strength 60.
        GameController.SharedController().HealPlayer(Controller.GetStrength() * 0.5f);
        GameController.SharedController().soundManager.PlayHealthRechargeSound();
    }

    public void StartDrink(bool canPlayEatSound)
    {
        isDrinking = true;
        if (canPlayEatSound)
        {
            GameController.SharedController().soundManager.PlayEatSound();
        }
    }

    public void EndDrink()
    {
        isDrinking = false;
    }

    public void StartFeetSmoke()
    {
        // feetSmoke is optional; without it these calls do nothing.
        if (feetSmoke)
        {
            feetSmoke.SetActive(true);
        }
    }

    public void EndFeetSmoke()
    {
        if (feetSmoke)
        {
            feetSmoke.SetActive(false);
        }
    }

    public void StartHighFly(bool isInstant)
    {
        isHighFlying = true;
        // Gravity is off so Update's MoveTowards alone sets the height; with isInstant the player
        // is placed at highFlyHeight at once.
        body.useGravity = false;
        if (isInstant)
        {
            transform.position = new Vector3(transform.position.x, highFlyHeight, transform.position.z);
        }
    }

    public void EndHighFly()
    {
        isHighFlying = false;
        body.useGravity = true;
    }
}
