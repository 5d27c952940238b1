using UnityEngine;

/// <summary>
/// A place the player can spawn at; Bonfire unlocks it by number (Controller.UnlockSpawnPoint).
/// </summary>
public class PlayerSpawnPoint : MonoBehaviour
{
    public int spawnPointNumber;
}
