/*
 * Connects a player prefab to a Photon room. Start runs once per copy: it reads the instantiation
 * data, sets up looks and health, and adds a leaderboard row. A remote copy is then made
 * kinematic; the local copy subscribes handlers to KTPlayer, GameController and the main camera,
 * and OnDestroy removes the last two. Each frame the local copy mirrors the HUD health slider into
 * lastHealth, and OnPhotonSerializeView streams position, rotation and that value to remote
 * copies, which ease toward them in Update. Damage goes through DamageEnemy, which takes ownership
 * of a NetworkEnemy before applying it, and kill counts travel by RPC to every client.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Online side of the player prefab. Every copy reads its look, strength and name from the
/// instantiation data and joins the leaderboard; the local copy forwards KTPlayer's events to
/// PlayerActions (in place of OfflinePlayerController) and damages enemies through their
/// NetworkEnemy; remote copies follow the streamed pose and health.
/// </summary>
public class NetworkCharacter : Photon.MonoBehaviour
{
    KTPlayer player;
    PlayerActions playerActions;
    NetworkHealth networkHealth;
    string userName, userId;
    /// <summary>
    /// lastKilledViewId starts at -1 so the first kill of any view counts; lastHealth is both what
    /// the overhead bar shows and the value streamed to others.
    /// </summary>
    int score, kills, lastHealth, lastKilledViewId = -1;
    bool isLocal;
    /// <summary>
    /// Latest pose received from the owner; remote copies ease toward it in Update.
    /// </summary>
    Vector3 realPosition;
    Quaternion realRotation;

    void Start()
    {
        // The offline clone has no room; GameController destroys this component there.
        if (PhotonNetwork.room == null)
        {
            // Leaves player null, which makes Update return at once.
            return;
        }
        player = GetComponent<KTPlayer>();
        playerActions = GetComponent<PlayerActions>();
        networkHealth = GetComponent<NetworkHealth>();
        // PlayerActions, driven by the handlers below, takes over from the offline controller,
        // which is removed from every copy, remote ones included.
        Destroy(GetComponent<OfflinePlayerController>());

        // {skinTexture, tattoo, strength, userName, userId} (PhotonMatchMaker.StartGame).
        object[] data = photonView.instantiationData;
        int strength = (int)data[2];
        userName = (string)data[3];
        userId = (string)data[4];
        player.UpdateMaterial((int)data[0]);
        player.UpdateTatoo((int)data[1]);
        // lastHealth starts at full strength, so ShowHealth does nothing until health actually
        // changes.
        networkHealth.Init(strength);
        lastHealth = strength;
        realPosition = transform.position;
        realRotation = transform.rotation;
        // Every client adds a zero-kill row for every copy; SetKills later calls AddPlayerScore
        // again with the new count.
        GameController.SharedController().uiController.AddPlayerScore(userName, 0, userId);

        isLocal = photonView.isMine;
        if (!isLocal)
        {
            // Remote copies are moved only by the streamed pose, so physics must not push them.
            GetComponent<Rigidbody>().isKinematic = true;
            return;
        }
        GameController.SharedController().uiController.InitializeHealth(strength);
        player.onDeath += PlayerDeath;
        player.onJump += playerActions.Jump;
        // Melee hits everything in the attack sphere at once with the player's base damage.
        player.onAttack += () => DamageEnemies(playerActions.Attack(), player.damageValue);
        // Example: 6 stamina points give (int)(4 + 6 * 0.5) = 7 seconds.
        player.onMagicInvincible += () => playerActions.MagicInvincible((int)(4f + Controller.GetStaminaPoints() * 0.5f));
        player.onMagicLightening += () =>
        {
            // Example: damageValue 20 and 4 stamina points give (int)(20 * 4 * 0.25) = 20 damage.
            playerActions.MagicLightening((int)(player.damageValue * Controller.GetStaminaPoints() * 0.25f));
            playerActions.onApplyThunderEffect = DamageEnemies;
        };
        player.onMagicFireball += () => { playerActions.MagicFireBall(player.damageValue); playerActions.onApplyFireBallEffect = DamageEnemies; };
        player.onMagicFrostBall += () => { playerActions.MagicFrostBall(player.damageValue); playerActions.onApplyFrostBallEffect = DamageEnemies; };
        player.onMagicHealth += playerActions.MagicHealth;
        // Area spells report an array and go to DamageEnemies; these single-target ones report one
        // collider per call and go to DamageEnemy.
        player.onMagicPoison += () => { playerActions.MagicPoison(player.damageValue); playerActions.onApplyPoisonMagicEffect = DamageEnemy; };
        player.onMagicPlasma += () => { playerActions.MagicPlasma(player.damageValue); playerActions.onApplyPlasmaMagicEffect = DamageEnemy; };
        player.onMagicSuper += () => { playerActions.MagicSuper(player.damageValue); playerActions.onApplySuperMagicEffect = DamageEnemy; };
        player.onStartDrink += playerActions.StartDrink;
        player.onEndDrink += playerActions.EndDrink;
        // While the feet burn, ApplyDamageToSelf runs every 2 s, first at 2 s, until onEndFeetBurn
        // cancels it.
        player.onStartFeetBurn += () => { playerActions.StartFeetSmoke(); InvokeRepeating("ApplyDamageToSelf", 2f, 2f); };
        player.onEndFeetBurn += () => { CancelInvoke("ApplyDamageToSelf"); playerActions.EndFeetSmoke(); };
        player.onStartHighFly += () => playerActions.StartHighFly(false);
        player.onEndHighFly += playerActions.EndHighFly;
        GameController.SharedController().onMove += playerActions.Move;
        Camera.main.GetComponent<KTCamera>().onCameraRotationComplete += playerActions.CameraRotationComplete;
    }

    void OnDestroy()
    {
        if (isLocal)
        {
            GameController.SharedController().onMove -= playerActions.Move;
            // Camera.main can be null during teardown, so it is checked before use.
            if (Camera.main)
            {
                Camera.main.GetComponent<KTCamera>().onCameraRotationComplete -= playerActions.CameraRotationComplete;
            }
        }
    }

    void Update()
    {
        if (player == null)
        {
            return;
        }
        if (isLocal)
        {
            // The HUD slider is the local health source; ShowHealth copies it to the overhead bar
            // and into lastHealth for streaming.
            ShowHealth((int)GameController.SharedController().uiController.healthSlider.CurrentValue);
        }
        else
        {
            // Closes the fraction 5 * deltaTime of the remaining gap each frame; at 60 fps about
            // 8% per frame.
            transform.position = Vector3.Lerp(transform.position, realPosition, Time.deltaTime * 5f);
            transform.rotation = Quaternion.Lerp(transform.rotation, realRotation, Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Mirrors health on the overhead bar; a refill after respawn shows the bar again.
    /// </summary>
    void ShowHealth(int health)
    {
        if (health != lastHealth)
        {
            lastHealth = health;
            // Above 30 the bar returns to its default colour; at 30 or less this method leaves the
            // colour alone.
            if (health > 30)
            {
                networkHealth.SetDefaultColor();
            }
            if (health > 0)
            {
                networkHealth.energyBar.gameObject.SetActive(true);
            }
            networkHealth.SetCurrentValue(health);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Writes and reads must keep the same order: position, rotation, health.
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(lastHealth);
        }
        else
        {
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
            // Remote copies take the owner's health through ShowHealth, which ignores unchanged
            // values.
            ShowHealth((int)stream.ReceiveNext());
        }
    }

    void PlayerDeath(int killingId)
    {
        playerActions.PlayerDeath();
        GameController.SharedController().AskForRespawn();
    }

    void ApplyDamageToSelf()
    {
        // Example: damageValue 20 burns (int)(20 * 0.25) = 5 per tick.
        player.ApplyDamage((int)(player.damageValue * 0.25f), false, false);
    }

    void DamageEnemies(Collider[] hitColliders, int damage)
    {
        foreach (Collider hit in hitColliders)
        {
            DamageEnemy(hit, damage);
        }
    }

    void DamageEnemy(Collider hitCollider, int damage)
    {
        Enemy enemy = hitCollider.GetComponent<Enemy>();
        // Dead enemies and enemies without a NetworkEnemy are skipped.
        if (enemy && enemy.State != Constants.EnemyState.kEnemyDead && enemy.GetComponent<NetworkEnemy>())
        {
            StartCoroutine(ApplyEnemyDamage(enemy, damage));
        }
    }

    /// <summary>
    /// NetworkEnemy sends the damage RPC only from the owner, so ownership is taken first.
    /// </summary>
    IEnumerator ApplyEnemyDamage(Enemy enemy, int damage)
    {
        NetworkEnemy networkEnemy = enemy.GetComponent<NetworkEnemy>();
        if (!networkEnemy.photonView.isMine)
        {
            networkEnemy.CheckAndRequestOwnership();
            // Waits the fixed ownershipTransferCallDelay and then applies damage whether or not
            // the transfer has completed.
            yield return new WaitForSeconds(PhotonMatchMaker.ownershipTransferCallDelay);
        }
        enemy.ApplyDamage(damage, photonView.viewID);
    }

    public void UpdateScore(int points)
    {
        // The score is kept only on this client: it is neither streamed nor sent by RPC.
        score += points;
        GameController.SharedController().uiController.UpdateScore(score);
    }

    /// <summary>
    /// Counts one kill per enemy view; the first player to the skin's kill target wins on every
    /// client.
    /// </summary>
    public void IncrementPlayerKills(int viewId, bool isPlayerKilled)
    {
        // Only consecutive reports for the same view are ignored; killing A, B, then A again
        // counts three.
        if (viewId != lastKilledViewId)
        {
            lastKilledViewId = viewId;
            GameController.SharedController().soundManager.PlayMultiplayerKillSound();
            // kills + 1 is sent rather than incremented here, so the field changes only when the
            // RPC runs.
            photonView.RPC("SetKills", PhotonTargets.All, kills + 1);
            if (kills >= PhotonMatchMaker.maxPlayerKills)
            {
                photonView.RPC("GameWon", PhotonTargets.All);
            }
        }
    }

    [PunRPC]
    void SetKills(int kills)
    {
        // Runs on every client that receives it, storing the count and passing it to the
        // leaderboard.
        this.kills = kills;
        GameController.SharedController().uiController.AddPlayerScore(userName, kills, userId);
    }

    [PunRPC]
    void GameWon()
    {
        GameController.SharedController().ShowOnlineGameWon();
    }

    public void UpdateState(PhotonPlayer photonPlayer)
    {
        // Sends this copy's kill count to the given player only, bringing that client's row up to
        // date.
        photonView.RPC("SetKills", photonPlayer, kills);
    }
}
