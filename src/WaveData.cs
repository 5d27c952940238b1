/*
 * Level data: a group holds waves, and each wave lists enemy entries.
 */
using UnityEngine;

[System.Serializable]
public class WaveData
{
    public EnemyData[] enemyDatas;
}
[System.Serializable]
public class WaveGroup
{
    public WaveData[] waves;
}
