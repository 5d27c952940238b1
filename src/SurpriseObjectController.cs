using UnityEngine;

/// <summary>
/// Its children are the surprise spawn points. Offline, a random half of them is switched on with
/// what they hold; online, NetworkEnemyGenerator picks points for enemies with GetRandomUniqueIndexes.
/// </summary>
public class SurpriseObjectController : MonoBehaviour
{
    public GameObject startingMagicItemPrefab;
    public Vector3 startingMagicItemOffset = new Vector3(0f, 0f, 5f);

    public void Init()
    {
        if (Controller.gameModeType != GameModeType.kOffline)
        {
            return;
        }
        int[] indexes = GetRandomUniqueIndexes(transform.childCount, transform.childCount / 2);
        for (int i = 0; i < indexes.Length; i++)
        {
            transform.GetChild(indexes[i]).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// count distinct indexes from 0..range-1 in random order; count is clamped to range.
    /// </summary>
    public int[] GetRandomUniqueIndexes(int range, int count)
    {
        count = Mathf.Clamp(count, 0, range);
        int[] all = new int[range];
        for (int i = 0; i < range; i++)
        {
            all[i] = i;
        }
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            int j = Random.Range(i, range);
            int swap = all[i];
            all[i] = all[j];
            all[j] = swap;
            result[i] = all[i];
        }
        return result;
    }

    /// <summary>
    /// Online: places the starting magic item in front of the newly spawned player, if one is set.
    /// </summary>
    public void SetupStartingMagicItem(KTPlayer player)
    {
        if (startingMagicItemPrefab != null)
        {
            GameObject item = Instantiate(startingMagicItemPrefab);
            item.transform.position = player.transform.TransformPoint(startingMagicItemOffset);
        }
    }
}
