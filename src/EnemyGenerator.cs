using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps up to maxEnemies roaming offline enemies around the player, placementDifference away from
/// it; a killed one is replaced after respawnDelay seconds while generating.
/// </summary>
public class EnemyGenerator : MonoBehaviour
{
    public Enemy[] enemyPrefabs;
    public int maxEnemies = 5;
    public float placementDifference = 30f;
    public float respawnDelay = 10f;

    private List<Enemy> enemies = new List<Enemy>();
    private bool isGenerating;

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void Init()
    {
        isGenerating = true;
        // Spread evenly on a circle around the player.
        for (int i = enemies.Count; i < maxEnemies; i++)
        {
            GenerateEnemy(i * 360f / maxEnemies);
        }
    }

    void GenerateNewEnemy()
    {
        GenerateEnemy(Random.Range(0f, 360f));
    }

    void GenerateEnemy(float angle)
    {
        KTPlayer player = GameController.SharedController().player;
        if (!isGenerating || enemies.Count >= maxEnemies || enemyPrefabs.Length == 0 || player == null)
        {
            return;
        }
        Enemy enemy = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)]);
        enemy.isGenerated = true;
        Vector3 pos = player.transform.position + Quaternion.Euler(0f, angle, 0f) * Vector3.forward * placementDifference;
        // Dropped from above onto the ground; if the ray misses, the enemy stays in the air.
        pos.y = player.transform.position.y + 20f;
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit))
        {
            pos = hit.point;
        }
        enemy.transform.position = pos;
        enemies.Add(enemy);
    }

    public void ReduceEnemies(Enemy enemy)
    {
        enemies.Remove(enemy);
        if (isGenerating)
        {
            Invoke("GenerateNewEnemy", respawnDelay);
        }
    }

    public void StopGeneration()
    {
        isGenerating = false;
        CancelInvoke();
    }
}
