using UnityEngine;

/// <summary>
/// Added at runtime by NetworkEnemy: plays each networked action locally on the Enemy of this
/// GameObject, without raising the Enemy's network hooks again.
/// </summary>
public class EnemyActions : MonoBehaviour
{
    private Enemy enemy;

    Enemy GetEnemy()
    {
        if (enemy == null)
        {
            enemy = GetComponent<Enemy>();
        }
        return enemy;
    }

    public void Provoked(KTPlayer player, bool isForced)
    {
        GetEnemy().ProvokedLocal(player, isForced);
    }

    public void Attack()
    {
        GetEnemy().DoAttack();
    }

    public void BecomeSafe()
    {
        GetEnemy().BecomeSafeLocal();
    }

    public void EndAttack()
    {
        GetEnemy().EndAttackLocal();
    }

    /// <summary>
    /// Returns whether the enemy died; (0, false) only refreshes the health display and death.
    /// </summary>
    public bool ApplyDamage(int damage, bool isPlayerAttack)
    {
        return GetEnemy().ApplyDamageLocal(damage, isPlayerAttack);
    }

    public void Remove(bool isEaten)
    {
        GetEnemy().RemoveLocal(isEaten);
    }

    public void RemoveForced()
    {
        GetEnemy().RemoveLocal(true);
    }
}
