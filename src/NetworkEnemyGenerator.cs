/*
 * Spawns the match's enemies as Photon scene objects and registers each with PhotonMatchMaker,
 * whose master replays their state to late joiners. GenerateEnemies runs three passes in order:
 * one giant per giant spawn point, then normal and then clan enemies at randomly drawn surprise
 * spots. The two random passes share the surprise objects, and a spot activated by an earlier pass
 * is skipped, so normal enemies claim spots before clan enemies do.
 */
using System;
using UnityEngine;

public class NetworkEnemyGenerator : MonoBehaviour
{
    public int maxNormalEnemies = 0;
    public int maxClanEnemies = 0;

    public Transform[] giantSpawnPoints;
    public Transform[] giantSpawnNearerPoints;

    void GenerateGiantEnemies()
    {
        for(int i = 0;i < giantSpawnPoints.Length;i++)
        {
            Vector3 spawnLocation = giantSpawnPoints[i].position;
            // Prefab names are numbered from one by spawn point order, so giantSpawnPoints[0]
            // spawns Giant_1 and the array must not outgrow the Giant_ prefabs.
            GameObject enemyObject = PhotonNetwork.InstantiateSceneObject("GiantBosses/Giant_" + (i + 1), spawnLocation, Quaternion.identity, 0, null);
            PhotonMatchMaker.SharedInstance().AddEnemy(enemyObject.GetComponent<NetworkEnemy>());
        }
    }

    void GenerateNormalEnemies()
    {
        Transform surpriseParent = GameController.SharedController().surpriseObjectController.transform;
        // The count is childCount / 2 with integer division, so 9 surprise children give 4 draws.
        int[] surpriseIndexes = GameController.SharedController().surpriseObjectController.GetRandomUniqueIndexes(surpriseParent.childCount, surpriseParent.childCount / 2);
        for(int i = 0;i < surpriseIndexes.Length;i++)
        {
            Transform selected = surpriseParent.GetChild(surpriseIndexes[i]);
            // Only inactive spots are turned on and used; active ones are passed over, so fewer
            // enemies than draws may spawn.
            if(!selected.gameObject.activeSelf)
            {
                selected.gameObject.SetActive(true);
                if(selected.GetComponent<ParticleSystem>())
                {
                    Destroy(selected.GetComponent<ParticleSystem>());
                }
                Vector3 spawnLocation = selected.position;
                // Integer Random.Range excludes its maximum, so with maxNormalEnemies 3 the ids
                // are 1, 2 or 3.
                int enemyId = UnityEngine.Random.Range(0, maxNormalEnemies) + 1;
                GameObject enemyObject = PhotonNetwork.InstantiateSceneObject("NormalEnemies/Enemy_" + enemyId, spawnLocation, Quaternion.identity, 0, null);
                PhotonMatchMaker.SharedInstance().AddEnemy(enemyObject.GetComponent<NetworkEnemy>());
            }
        }
    }

    void GenerateClanEnemies()
    {
        Transform surpriseParent = GameController.SharedController().surpriseObjectController.transform;
        // The cast truncates: 9 children give 5.4, so 5 draws.
        int[] surpriseIndexes = GameController.SharedController().surpriseObjectController.GetRandomUniqueIndexes(surpriseParent.childCount, (int) (surpriseParent.childCount * 0.6f));
        for(int i = 0;i < surpriseIndexes.Length;i++)
        {
            Transform selected = surpriseParent.GetChild(surpriseIndexes[i]);
            if(!selected.gameObject.activeSelf)
            {
                selected.gameObject.SetActive(true);
                if(selected.GetComponent<ParticleSystem>())
                {
                    Destroy(selected.GetComponent<ParticleSystem>());
                }
                Vector3 spawnLocation = selected.position;
                // Same 1-based range as the normal pass, bounded by maxClanEnemies.
                int clanEnemyId = UnityEngine.Random.Range(0, maxClanEnemies) + 1;
                GameObject enemyObject = PhotonNetwork.InstantiateSceneObject("ClanEnemies/EnemyClan_" + clanEnemyId, spawnLocation, Quaternion.identity, 0, null);
                PhotonMatchMaker.SharedInstance().AddEnemy(enemyObject.GetComponent<NetworkEnemy>());
            }
        }
    }

    public void GenerateEnemies()
    {
        GenerateGiantEnemies();
        GenerateNormalEnemies();
        GenerateClanEnemies();
    }
}
