using UnityEngine;

/// <summary>
/// Whether this dead enemy's body may be eaten now; false while another player is eating it.
/// </summary>
public class EnemyEatTransform : MonoBehaviour
{
    public bool canBeEaten = true;

    public void SetCanBeEaten(bool canBeEaten)
    {
        this.canBeEaten = canBeEaten;
    }
}
