/*
 * Spawns recurring, weakened ambush enemies near the player. ScheduleAmbush picks one of three
 * intervals and repeats CreateAmbush at that period until this component is destroyed. Each ambush
 * instantiates a random prefab, scales down its stats, announces itself, lands behind the player
 * and gets an AmbushEnemy that later makes it flee.
 */
using UnityEngine;

public class AmbushController : MonoBehaviour {

    public Enemy[] ambushEnemyPrefabs;
    public float ambushStartingTimeRange = 1f;
    public float ambushEndingTimeRange = 3f;
    public float runAwayDelayInSeconds = 15f;
    public float enemyAttributesMult = 0.3f;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// Stops the repeating CreateAmbush started by ScheduleAmbush.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke();
    }

    public void ScheduleAmbush()
    {
        // Yields 0..14, and 15 / 3 is 5, so 0..4, 5..9 and 10..14 each give a one-in-three chance
        // of the starting, middle or ending interval.
        int random = Random.Range(0, 15);

        float interval = ambushStartingTimeRange;
        if(random < 15 / 3)
        {
            interval = ambushStartingTimeRange;
        }
        else if (random < (15 / 3) * 2)
        {
            interval = (ambushStartingTimeRange + ambushEndingTimeRange) / 2f;
        }
        else
        {
            interval = ambushEndingTimeRange;
        }

        // Intervals are minutes, so the default middle value 2 fires after 120 seconds and every
        // 120 seconds after.
        InvokeRepeating("CreateAmbush", interval * 60f, interval * 60f);
    }

    private void CreateAmbush()
    {
        Enemy ambushEnemy = Instantiate(ambushEnemyPrefabs[Random.Range(0, ambushEnemyPrefabs.Length)]);
        ambushEnemy.isColliderTriggerEnemy = true;
        ambushEnemy.canColliderTriggerEnemyBeAttacked = true;
        ambushEnemy.isAmbushEnemy = true;
        // Casts truncate, so a maxHealth of 100 times 0.3 becomes 30.
        ambushEnemy.maxHealth = (int)(ambushEnemy.maxHealth * enemyAttributesMult);
        ambushEnemy.damageValue = (int)(ambushEnemy.damageValue * enemyAttributesMult);

        string ambushNotification = "Ambush Attack";
        if (ambushEnemy.canFly)
        {
            ambushNotification = "Flying Ambush Attack";
        }
        GameController.SharedController().ShowAchNotification(ambushNotification, 12);
        GameController.SharedController().soundManager.PlayAmbushSound();

        float direction = -0.5f;
        float distanceInBetweenEnemies = GameController.SharedController().enemyGenerator.placementDifference * 0.5f;
        // Offset is behind and to the left in the player's local space, at half the placement
        // spacing.
        Vector3 pos = GameController.SharedController().player.transform.TransformPoint(new Vector3(direction, 0f, -1f) * distanceInBetweenEnemies);
        pos.y = GameController.SharedController().player.transform.position.y + 20f;
        ambushEnemy.transform.position = pos;
        RaycastHit hit;
        // Drops the enemy onto the first surface below; otherwise it stays 20 units up.
        if(Physics.Raycast(pos, Vector3.down, out hit))
        {
            ambushEnemy.transform.position = hit.point;
        }
        else
        {
            ambushEnemy.transform.position = pos;
        }

        AmbushEnemy ae = ambushEnemy.gameObject.AddComponent<AmbushEnemy>();
        ae.Init(runAwayDelayInSeconds);

        GameController.SharedController().player.CheckForEnablingCallButton();
    }
}
