/*
 * Handles the local player's per-frame upkeep and contacts. Each frame it drains stamina while
 * double running, refills water while drinking, keeps a looping run sound in step with movement,
 * and looks for an edible dead enemy to toggle the eat button. Trigger enter and exit route what
 * was touched, by component or tag, to pickups, bonfires, clan members or UI buttons, and remember
 * touched food for eating or carrying. Action verbs only raise events and do nothing once the
 * player is dead, while eating, carrying, respawn and skin updates act directly.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The player character. UI and GameController call its verbs; it raises the matching events, which
/// OfflinePlayerController (offline) or NetworkCharacter (online) forward to PlayerActions. It also
/// handles what the player touches: pickups, bonfires, family members, food, water and lava.
/// </summary>
public class KTPlayer : MonoBehaviour
{
    public event Action<int> onDeath;
    public event Action onJump, onAttack;
    public event Action onMagicInvincible, onMagicLightening, onMagicFireball, onMagicFrostBall;
    public event Action onMagicHealth, onMagicPoison, onMagicPlasma, onMagicSuper;
    public event Action<bool> onStartDrink;
    public event Action onEndDrink, onStartFeetBurn, onEndFeetBurn, onStartHighFly, onEndHighFly;

    public int damageValue = 20;
    public float eatRadius = 3f, drinkRefillSeconds = 1f;
    public Vector3 carryOffset = new Vector3(0f, 1f, 1.5f);
    /// <summary>
    /// Empty by default, so the skin and tattoo loops do nothing when left unset.
    /// </summary>
    public Renderer[] meshRenderers = new Renderer[0];
    public Texture[] skinTextures = new Texture[0];
    public GameObject[] tatoos = new GameObject[0];
    public AudioClip runningClip, howlClip;

    [HideInInspector] public bool isInvincible, isDoubleRunning;
    /// <summary>
    /// Cleared and found again every frame by CheckForFood.
    /// </summary>
    [HideInInspector] public Enemy eatingEnemy;
    [HideInInspector] public PlayerSpawnPoint[] spawnPoints;

    /// <summary>
    /// eatingFood is set when Food is touched and cleared on exit, on eating or on pickup.
    /// carriedFood holds food between PickedUpFood and DroppedFood.
    /// </summary>
    GameObject eatingFood, carriedFood;
    AudioSource runningSource;
    /// <summary>
    /// isEatButtonShown remembers the last UI state so ShowEatButton is called only when it
    /// changes.
    /// </summary>
    bool isDrinking, isEating, isEatButtonShown;
    float drinkTime;

    public Constants.PlayerState State { get; set; }

    void Update()
    {
        GameController gc = GameController.SharedController();
        // Only the character the GameController holds as its player runs upkeep; other copies skip
        // it.
        if (gc.player != this || State == Constants.PlayerState.kPlayerDead)
        {
            return;
        }
        // Double run spends stamina while running and stops when the bar is empty.
        if (isDoubleRunning && State == Constants.PlayerState.kPlayerRunning && !gc.uiController.DepleteStaminaBar())
        {
            isDoubleRunning = false;
        }
        // Holding the drink button refills thirst every drinkRefillSeconds.
        if (isDrinking && !isEating)
        {
            drinkTime += Time.deltaTime;
            // With drinkRefillSeconds 1 at 60 frames per second, water refills about every 60
            // frames. Resetting to 0 drops the leftover fraction.
            if (drinkTime >= drinkRefillSeconds)
            {
                drinkTime = 0;
                gc.RefillWater();
            }
        }
        // A time scale of zero counts as not moving, so pausing stops the run sound.
        bool isMoving = (State == Constants.PlayerState.kPlayerWalking || State == Constants.PlayerState.kPlayerRunning) && Time.timeScale > 0;
        // runningSource stays null until SetupStartingSound creates it, so nothing plays before
        // then.
        if (runningSource && isMoving != runningSource.isPlaying)
        {
            if (isMoving)
            {
                runningSource.Play();
            }
            else
            {
                runningSource.Stop();
            }
        }
        CheckForFood();
    }

    /// <summary>
    /// A dead enemy within eatRadius, or touched food, shows the eat button.
    /// </summary>
    void CheckForFood()
    {
        eatingEnemy = null;
        // The first edible enemy returned by the overlap wins, and the rest are ignored.
        foreach (Collider hit in Physics.OverlapSphere(transform.position, eatRadius))
        {
            Enemy enemy = hit.GetComponent<Enemy>();
            if (enemy && enemy.CanBeEaten())
            {
                eatingEnemy = enemy;
                break;
            }
        }
        bool canEat = eatingEnemy || eatingFood;
        if (canEat != isEatButtonShown)
        {
            isEatButtonShown = canEat;
            GameController.SharedController().uiController.ShowEatButton(canEat);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        GameController gc = GameController.SharedController();
        if (gc.player != this || State == Constants.PlayerState.kPlayerDead)
        {
            return;
        }
        GameObject item = other.gameObject;
        FamilyMember member = item.GetComponent<FamilyMember>();
        // Only the first matching kind is handled. A clan member that is not idle falls through to
        // the tag checks.
        if (item.GetComponent<Book>())
        {
            item.GetComponent<Book>().PickUp();
        }
        else if (item.GetComponent<Gem>())
        {
            item.GetComponent<Gem>().PickUp();
        }
        else if (item.GetComponent<Chest>())
        {
            item.GetComponent<Chest>().PickUp();
        }
        else if (item.GetComponent<Bonfire>())
        {
            item.GetComponent<Bonfire>().TouchBoneFire();
        }
        else if (member && member.state == Constants.FamilyMemberState.kFamilyMemberIdle)
        {
            member.Join();
            CheckForEnablingCallButton();
        }
        else if (item.CompareTag("Food"))
        {
            eatingFood = item;
            gc.uiController.ShowPickUpButton(true);
        }
        else if (item.CompareTag("Water"))
        {
            gc.uiController.ShowDrinkButton(true);
        }
        else if (item.CompareTag("Lava") && onStartFeetBurn != null)
        {
            onStartFeetBurn();
        }
    }

    void OnTriggerExit(Collider other)
    {
        GameController gc = GameController.SharedController();
        // Exit is handled even when dead, so the pick-up and drink buttons still hide.
        if (gc.player != this)
        {
            return;
        }
        if (other.gameObject == eatingFood)
        {
            eatingFood = null;
            gc.uiController.ShowPickUpButton(false);
        }
        else if (other.CompareTag("Water"))
        {
            gc.uiController.ShowDrinkButton(false);
        }
        else if (other.CompareTag("Lava") && onEndFeetBurn != null)
        {
            onEndFeetBurn();
        }
    }

    void Raise(Action action)
    {
        // Every verb routed here is silent with no subscriber or a dead player.
        if (action != null && State != Constants.PlayerState.kPlayerDead)
        {
            action();
        }
    }

    public void Attack()
    {
        Raise(onAttack);
    }

    public void Jump()
    {
        Raise(onJump);
    }

    public void ApplyInvincibility()
    {
        Raise(onMagicInvincible);
    }

    public void ThrowIceBall()
    {
        Raise(onMagicFrostBall);
    }

    public void ThrowFireball()
    {
        Raise(onMagicFireball);
    }

    public void ApplyThunderbolt()
    {
        Raise(onMagicLightening);
    }

    public void ApplyHealth()
    {
        Raise(onMagicHealth);
    }

    public void ApplyPoison()
    {
        Raise(onMagicPoison);
    }

    public void ApplyPlasma()
    {
        Raise(onMagicPlasma);
    }

    public void ApplySuper()
    {
        Raise(onMagicSuper);
    }

    public void StartHighFly()
    {
        Raise(onStartHighFly);
    }

    public void EndHighFly()
    {
        Raise(onEndHighFly);
    }

    public void StartDoubleRun()
    {
        // No event is raised; Update spends the stamina and clears the flag when the bar runs out.
        isDoubleRunning = true;
    }

    public void EndDoubleRun()
    {
        isDoubleRunning = false;
    }

    public void StartDrink(bool isEating)
    {
        isDrinking = true;
        this.isEating = isEating;
        // Restarts the refill timer so each drink waits a full interval before its first refill.
        drinkTime = 0;
        if (onStartDrink != null)
        {
            onStartDrink(isEating);
        }
    }

    public void EndDrink()
    {
        isDrinking = false;
        if (onEndDrink != null)
        {
            onEndDrink();
        }
    }

    public void Die(int attackerId)
    {
        // Guarded so death, the sound stop and onDeath happen only once until State is reset.
        if (State != Constants.PlayerState.kPlayerDead)
        {
            State = Constants.PlayerState.kPlayerDead;
            StopRunningSound();
            if (onDeath != null)
            {
                onDeath(attackerId);
            }
        }
    }

    public void ApplyDamage(int damage, bool isStrongAttack, bool isPlayerAttack)
    {
        if (!isInvincible && State != Constants.PlayerState.kPlayerDead)
        {
            // Damage goes to the UI health bar and is skipped while invincible or dead.
            GameController.SharedController().uiController.ReduceHealth(damage);
        }
    }

    public void OnlineRespawn()
    {
        State = Constants.PlayerState.kPlayerIdle;
        isInvincible = false;
        if (spawnPoints.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so with 3 spawn points the index is
            // 0, 1 or 2. The player lands 2 units above the point.
            transform.position = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].transform.position + new Vector3(0f, 2f, 0f);
        }
        GameController.SharedController().RefillEverything();
        GameController.SharedController().uiController.RefillHunger();
    }

    /// <summary>
    /// Eats the given enemy or food, or, when both are null, the one the player is touching.
    /// </summary>
    public void EatComplete(bool shouldRefill, Enemy enemy, GameObject food)
    {
        // Only when both are null does it fall back to what the player is touching, so a caller
        // may name either one.
        if (!enemy && !food)
        {
            enemy = eatingEnemy;
            food = eatingFood;
        }
        GameController gc = GameController.SharedController();
        if (shouldRefill)
        {
            gc.RefillEverything();
            gc.uiController.RefillHunger();
        }
        gc.soundManager.PlayFoodEatenSound();
        // An enemy takes precedence, so touched food stays when an enemy is eaten.
        if (enemy)
        {
            enemy.Remove(true);
            eatingEnemy = null;
        }
        else if (food)
        {
            // Networked food removes itself through NetworkFood; plain food is destroyed here.
            if (food.GetComponent<NetworkFood>())
            {
                food.GetComponent<NetworkFood>().DestroySelf();
            }
            else
            {
                Destroy(food);
            }
            eatingFood = null;
            gc.uiController.ShowPickUpButton(false);
        }
    }

    public void CheckForOwnershipForOnlineGame()
    {
        if (eatingEnemy && eatingEnemy.GetComponent<NetworkEnemy>())
        {
            eatingEnemy.GetComponent<NetworkEnemy>().CheckAndRequestOwnership();
        }
        if (eatingFood && eatingFood.GetComponent<NetworkFood>())
        {
            eatingFood.GetComponent<NetworkFood>().RequestOwnership();
        }
    }

    public void SetEatingEnemyBeEaten(bool canBeEaten)
    {
        if (eatingEnemy && eatingEnemy.GetComponent<NetworkEnemy>())
        {
            eatingEnemy.GetComponent<NetworkEnemy>().SetCanBeEaten(canBeEaten);
        }
    }

    public void PickedUpFood()
    {
        carriedFood = eatingFood;
        eatingFood = null;
        // Needs touched food; with none, carriedFood is null and this line throws. The collider is
        // switched off while the food rides along at carryOffset.
        carriedFood.GetComponent<Collider>().enabled = false;
        carriedFood.transform.SetParent(transform);
        carriedFood.transform.localPosition = carryOffset;
    }

    /// <summary>
    /// The food lands in front of the player; its trigger touches the player again, so it can be
    /// eaten or picked up again.
    /// </summary>
    public void DroppedFood()
    {
        // Needs food being carried, or carriedFood is null and this throws.
        carriedFood.transform.SetParent(null);
        // Placed 2 units ahead along the player's facing.
        carriedFood.transform.position = transform.position + transform.forward * 2f;
        carriedFood.GetComponent<Collider>().enabled = true;
        carriedFood = null;
    }

    public void UpdateMaterial()
    {
        UpdateMaterial(Controller.GetTextureIndex(0));
        UpdateTatoo(Controller.GetTatooIndex(0));
    }

    public void UpdateMaterial(int textureIndex)
    {
        // An index past the end leaves the skin unchanged. Only the first material of each
        // renderer is retextured.
        if (textureIndex < skinTextures.Length)
        {
            foreach (Renderer meshRenderer in meshRenderers)
            {
                meshRenderer.materials[0].mainTexture = skinTextures[textureIndex];
            }
        }
    }

    public void UpdateTatoo(int tatooIndex)
    {
        for (int i = 0; i < tatoos.Length; i++)
        {
            // Exactly one tattoo stays active; an index outside the array, such as -1, hides them
            // all.
            tatoos[i].SetActive(i == tatooIndex);
        }
    }

    public IEnumerator SetupStartingSound()
    {
        if (runningClip)
        {
            runningSource = gameObject.AddComponent<AudioSource>();
            runningSource.clip = runningClip;
            runningSource.loop = true;
            // The SFX volume is read once here, so later volume changes do not reach this source.
            runningSource.volume = Controller.GetSFXValue();
        }
        // Waits for the family members, placed shortly after the player, before the call button
        // check and the starting howl.
        yield return new WaitForSeconds(1f);
        CheckForEnablingCallButton();
        Howl(false);
    }

    public void StopRunningSound()
    {
        if (runningSource)
        {
            runningSource.Stop();
        }
    }

    /// <summary>
    /// A call already plays the call sound (GameController.AskForHelp), so only a plain howl plays
    /// howlClip.
    /// </summary>
    public void Howl(bool isCalling)
    {
        StopRunningSound();
        if (!isCalling && howlClip)
        {
            GameController.SharedController().soundManager.PlayCustomSound(howlClip);
        }
    }

    public void BecomeIdle(bool stopMoving)
    {
        if (State != Constants.PlayerState.kPlayerDead)
        {
            State = Constants.PlayerState.kPlayerIdle;
        }
        if (stopMoving)
        {
            // Needs a PlayerActions component on the same object.
            GetComponent<PlayerActions>().Move(Vector2.zero);
        }
        StopRunningSound();
    }

    /// <summary>
    /// Members found follow the player; with none found the caller shows "no soldiers".
    /// </summary>
    public Constants.HelpState CallFamilyMembers()
    {
        Constants.HelpState helpState = Constants.HelpState.kHelpNoFamily;
        foreach (FamilyMember member in FindObjectsOfType<FamilyMember>())
        {
            // Idle members are skipped. The result is kHelpOn if at least one member was told to
            // follow.
            if (member.state != Constants.FamilyMemberState.kFamilyMemberIdle)
            {
                member.Follow(transform);
                helpState = Constants.HelpState.kHelpOn;
            }
        }
        return helpState;
    }

    /// <summary>
    /// The call button shows once the clan is in the world, found or not.
    /// </summary>
    public void CheckForEnablingCallButton()
    {
        // Counts members in any state, so the button turns on as soon as any member exists.
        if (FindObjectsOfType<FamilyMember>().Length > 0)
        {
            GameController.SharedController().uiController.EnableCallButton();
        }
    }
}
