/// <summary>
/// One wave entry: maxCount copies of prefab are spawned.
/// </summary>
[System.Serializable]
public class EnemyData {
	public Enemy prefab;
	public int maxCount;
}
