/*
 * Mirrors one enemy's state across a Photon room. When the local Enemy raises an event, the view's
 * owner sends it as an RPC to every client, and each client's RPC handler replays it through an
 * EnemyActions component added at runtime. Clients that do not own the view ease the transform
 * toward the pose read in OnPhotonSerializeView. Fields record the last provocation, whether the
 * enemy can be eaten and whether it was eaten. The master sends these to a late joiner in one
 * UpdateStateProperties RPC, which replays them after a half-second delay. Most entry points call
 * CheckToSetupReferences first, so a handler reached before Start still has its references.
 */
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;

public class NetworkEnemy : Photon.MonoBehaviour
{
    /// <summary>
    /// When false, a killing blow by the local player still applies damage but adds no score or
    /// kill count.
    /// </summary>
    public bool canIncrementPlayerKills = false;

    private Enemy enemy = null;
    /// <summary>
    /// Filled by AddComponent, not looked up, so each NetworkEnemy adds its own EnemyActions the
    /// first time references are set up.
    /// </summary>
    private EnemyActions enemyActions = null;

    private Transform myTransform;

    /// <summary>
    /// Latest pose written by the owner; Update lerps non-owned copies toward these values.
    /// </summary>
    private Vector3 realPosition;
    private Quaternion realRotation;

    // To Mid Join Viewers
    private bool canBeEaten = false;
    /// <summary>
    /// Last provocation sent by this client as owner, kept so UpdateProperties on a late joiner can
    /// call Provoked with the same arguments.
    /// </summary>
    private bool isLastForcedProvoked = false;
    /// <summary>
    /// PhotonView viewID of the provoking player; receivers resolve it back with PhotonView.Find.
    /// </summary>
    private int provokedViewId;
    /// <summary>
    /// Set only on the owner just before a removal RPC, and forwarded to late joiners so
    /// RemoveEnemy replays with the same flag.
    /// </summary>
    private bool isEnemyEaten = false;

    void Start()
    {
        CheckToSetupReferences();
        
        // Seeding the targets with the current pose stops a non-owned enemy from lerping toward
        // the origin before the first stream update arrives.
        realPosition = myTransform.position;
        realRotation = myTransform.rotation;

        // Only the owner drives the enemy; CallProvoked refreshes this after ownership may have
        // moved.
        enemy.isControllable = photonView.isMine;
        enemy.onProvoked += OnProvoked;
        enemy.onAttack += OnAttack;
        enemy.onBecomeSafe += OnBecomeSafe;
        enemy.onEndAttack += OnEndAttack;
        enemy.onApplyDamage += OnApplyDamage;
        enemy.onRemove += OnRemove;
        enemy.onRemovedForced += OnRemovedForced;
        // The master asks for every enemy's view at start, so once granted the master's copy is
        // the one that broadcasts events.
        if(PhotonNetwork.isMasterClient)
        {
            photonView.RequestOwnership();
        }
    }

    void OnDestroy()
    {
        // Removes the seven handlers added in Start; the check skips this when the Enemy is
        // already gone.
        if(enemy)
        {
            enemy.onProvoked -= OnProvoked;
            enemy.onAttack -= OnAttack;
            enemy.onBecomeSafe -= OnBecomeSafe;
            enemy.onEndAttack -= OnEndAttack;
            enemy.onApplyDamage -= OnApplyDamage;
            enemy.onRemove -= OnRemove;
            enemy.onRemovedForced -= OnRemovedForced;
        }
    }

    void Update()
    {
        // Dead or eaten enemies stop following the stream. At 60 fps the factor is 5/60 ≈ 0.083,
        // so each frame closes about 8% of the remaining gap.
        if(!photonView.isMine && enemy.State != Constants.EnemyState.kEnemyDead && enemy.State != Constants.EnemyState.kEnemyEaten)
        {
            myTransform.position = Vector3.Lerp(myTransform.position, realPosition, Time.deltaTime * 5f);
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, realRotation, Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Each reference is filled only while null, so calling this from every RPC does the lookups
    /// and the AddComponent just once.
    /// </summary>
    void CheckToSetupReferences()
    {
        if(myTransform == null)
        {
            myTransform = gameObject.transform;
        }
        if(enemyActions == null)
        {
            enemyActions = gameObject.AddComponent<EnemyActions>();
        }
        if(enemy == null)
        {
            enemy = GetComponent<Enemy>();
        }
    }

    #region Action Methods

    private void OnProvoked(KTPlayer player, bool isForced)
    {
        // Any client whose Enemy reports a provocation first asks for ownership, then CallProvoked
        // waits before checking whether it got it.
        CheckAndRequestOwnership();
        StartCoroutine(CallProvoked(player, isForced));
    }

    IEnumerator CallProvoked(KTPlayer player, bool isForced)
    {
        // Half a second, the same value as ownershipTransferCallDelay in PhotonMatchMaker, lets
        // the ownership request land; if it has not, isMine stays false and nothing is sent.
        yield return new WaitForSeconds(0.5f);
        enemy.isControllable = photonView.isMine;
        if(photonView.isMine)
        {
            isLastForcedProvoked = isForced;
            provokedViewId = player.GetComponent<PhotonView>().viewID;
            // Sent to All, the sender included, so the owner applies the provocation through the
            // same handler as every other client.
            photonView.RPC("Provoked", PhotonTargets.All, isForced, player.GetComponent<PhotonView>().viewID);
        }
    }

    [PunRPC]
    void Provoked(bool isForced, int viewId)
    {
        CheckToSetupReferences();
        // Precondition: viewId must belong to a live PhotonView whose object carries a KTPlayer.
        PhotonView view = PhotonView.Find(viewId);
        KTPlayer enemyPlayer = view.GetComponent<KTPlayer>();
        enemyActions.Provoked(enemyPlayer, isForced);
    }

    private void OnAttack()
    {
        // Attack, BecomeSafe and EndAttack share this pattern: only the owner broadcasts, and
        // every client, owner included, runs the EnemyActions call inside the RPC handler.
        if(photonView.isMine)
        {
            photonView.RPC("Attack", PhotonTargets.All);
        }
    }

    [PunRPC]
    void Attack()
    {
        CheckToSetupReferences();
        enemyActions.Attack();
    }

    private void OnBecomeSafe()
    {
        if(photonView.isMine)
        {
            photonView.RPC("BecomeSafe", PhotonTargets.All);
        }
    }

    [PunRPC]
    void BecomeSafe()
    {
        CheckToSetupReferences();
        enemyActions.BecomeSafe();
    }

    private void OnEndAttack()
    {
        if(photonView.isMine)
        {
            photonView.RPC("EndAttack", PhotonTargets.All);
        }
    }

    [PunRPC]
    void EndAttack()
    {
        CheckToSetupReferences();
        enemyActions.EndAttack();
    }

    /// <summary>
    /// Returns false in every case; damage and any death are applied only in ApplyEnemyDamage when
    /// the owner's RPC arrives, so a non-owner's hit sends nothing.
    /// </summary>
    private bool OnApplyDamage(int damage, int playerId)
    {
        if(photonView.isMine)
        {
            photonView.RPC("ApplyEnemyDamage", PhotonTargets.All, damage, playerId);
        }
        return false;
    }

    [PunRPC]
    void ApplyEnemyDamage(int damage, int playerId)
    {
        CheckToSetupReferences();
        bool isPlayerAttack = false;
        // isPlayerAttack is true only on the client whose own player view id equals playerId, so
        // only that client credits the kill; the -1 passed from UpdateProperties matches no
        // assigned view id.
        if(PhotonNetwork.player.IsLocal && playerId == GameController.SharedController().player.GetComponent<PhotonView>().viewID)
        {
            isPlayerAttack = true;
        }
        // ApplyDamage reports whether this hit killed the enemy; on a kill the local player gains
        // rewardValue and a kill tagged with this enemy's view id.
        bool isDeath = enemyActions.ApplyDamage(damage, isPlayerAttack);
        if(isDeath && isPlayerAttack && canIncrementPlayerKills)
        {
            GameController.SharedController().player.GetComponent<NetworkCharacter>().UpdateScore(enemy.rewardValue);
            GameController.SharedController().player.GetComponent<NetworkCharacter>().IncrementPlayerKills(photonView.viewID, false);
        }
    }

    private void OnRemove(bool isEaten)
    {
        if(photonView.isMine)
        {
            // Stored before broadcasting so a later UpdateState can tell joiners how this enemy
            // was removed.
            isEnemyEaten = isEaten;
            photonView.RPC("RemoveEnemy", PhotonTargets.All, isEaten);
        }
    }

    private void OnRemovedForced()
    {
        if(photonView.isMine)
        {
            // A forced removal is recorded as eaten, so a late joiner replays it through
            // RemoveEnemy(true).
            isEnemyEaten = true;
            photonView.RPC("RemoveForcedEnemy", PhotonTargets.All);
        }
    }

    [PunRPC]
    void RemoveEnemy(bool isEaten)
    {
        CheckToSetupReferences();
        enemyActions.Remove(isEaten);
    }

    [PunRPC]
    void RemoveForcedEnemy()
    {
        CheckToSetupReferences();
        enemyActions.RemoveForced();
    }

    #endregion

    #region CanBeEaten Methods

    IEnumerator CallCanBeEaten(bool canBeEaten)
    {
        // Same half-second wait as CallProvoked, and again only the owner broadcasts.
        yield return new WaitForSeconds(0.5f);
        if(photonView.isMine)
        {
            photonView.RPC("SetEnemyCanBeEaten", PhotonTargets.All, canBeEaten);
        }
    }

    [PunRPC]
    void SetEnemyCanBeEaten(bool canBeEaten)
    {
        CheckToSetupReferences();
        // EnemyEatTransform is optional; the flag is cached either way so UpdateState can forward
        // it.
        if(GetComponent<EnemyEatTransform>())
        {
            GetComponent<EnemyEatTransform>().SetCanBeEaten(canBeEaten);
        }
        this.canBeEaten = canBeEaten;
    }

    #endregion

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        CheckToSetupReferences();
        // Writer and reader must keep one order, position then rotation; the owner writes, and
        // other clients overwrite the targets that Update lerps toward.
        if(stream.isWriting)
        {
            stream.SendNext(myTransform.position);
            stream.SendNext(myTransform.rotation);
        }
        else
        {
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
        }
    }

    public void SetCanBeEaten(bool canBeEaten)
    {
        // Skipped once the enemy is dead or eaten, so this path never makes a removed enemy edible
        // again.
        if(enemy.State != Constants.EnemyState.kEnemyDead && enemy.State != Constants.EnemyState.kEnemyEaten)
        {
            StartCoroutine(CallCanBeEaten(canBeEaten));
        }
    }

    public void CheckAndRequestOwnership()
    {
        // Safe to call repeatedly; an owner makes no request.
        if(!photonView.isMine)
        {
            photonView.RequestOwnership();
        }
    }

    public void UpdateState(PhotonPlayer photonPlayer)
    {
        // Called by the master for each registered enemy when a player connects; the snapshot goes
        // only to that player, and the argument order must match UpdateStateProperties.
        photonView.RPC("UpdateStateProperties", photonPlayer, enemy.State, enemy.health, canBeEaten, isLastForcedProvoked, provokedViewId, isEnemyEaten);
    }

    [PunRPC]
    void UpdateStateProperties(Constants.EnemyState state, int health, bool canBeEaten, bool isLastForceProvoked, int provokedViewId, bool isEnemyEaten)
    {
        StartCoroutine(UpdateProperties(state, health, canBeEaten, isLastForceProvoked, provokedViewId, isEnemyEaten));
    }

    IEnumerator UpdateProperties(Constants.EnemyState state, int health, bool canBeEaten, bool isLastForceProvoked, int provokedViewId, bool isEnemyEaten)
    {
        // Waits half a second before touching references, as the other delayed calls do.
        yield return new WaitForSeconds(0.5f);
        CheckToSetupReferences();

        enemy.health = health;
        // A zero-damage pass runs the copied health through ApplyDamage without any player being
        // credited.
        enemyActions.ApplyDamage(0, false);

        if(health > 0)
        {
            // Attacking and running enemies are reset to idle, then Provoked runs locally with the
            // recorded provoker, plus Attack for an attacking one. Free and idle only set the
            // state and play idle, and any other living state is left as it is.
            switch(state)
            {
                case Constants.EnemyState.kEnemyAttacking:
                enemy.State = Constants.EnemyState.kEnemyIdle;
                GetComponent<Enemy>().EnableComponents(true, false);
                Provoked(isLastForceProvoked, provokedViewId);
                Attack();
                break;

                case Constants.EnemyState.kEnemyFree:
                enemy.State = state;
                GetComponent<Enemy>().EnableComponents(false, false);
                GetComponent<Enemy>().PlayIdleAnimation();
                break;

                case Constants.EnemyState.kEnemyIdle:
                enemy.State = state;
                GetComponent<Enemy>().EnableComponents(false, false);
                GetComponent<Enemy>().PlayIdleAnimation();
                break;

                case Constants.EnemyState.kEnemyRunning:
                enemy.State = Constants.EnemyState.kEnemyIdle;
                GetComponent<Enemy>().EnableComponents(true, false);
                Provoked(isLastForceProvoked, provokedViewId);
                break;
            }
        }
        else
        {
            // At zero health or below, an eaten enemy is marked dead and removed with the recorded
            // flag; otherwise a dead state is copied and the enemy is either made edible or given
            // a zero-damage ApplyEnemyDamage with playerId -1.
            GetComponent<Enemy>().EnableComponents(false, false);
            if(state == Constants.EnemyState.kEnemyEaten)
            {
                enemy.State = Constants.EnemyState.kEnemyDead;
                RemoveEnemy(isEnemyEaten);
            }
            else
            {
                if(state == Constants.EnemyState.kEnemyDead)
                {
                    enemy.State = state;
                }
                if(canBeEaten)
                {
                    SetEnemyCanBeEaten(canBeEaten);
                }
                else
                {
                    ApplyEnemyDamage(0, -1);
                }
            }
        }
    }
}
