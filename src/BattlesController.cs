/*
 * Runs a battle-mode level. Init picks the wave group for the chosen level, shows a kill list,
 * starts looping music and waits for the camera's rotation-complete event. That event starts a
 * one-second countdown and the first wave. Each wave drops its enemies around the player and
 * schedules the next wave ten seconds later, until the group runs out. Enemy deaths are counted
 * against the kill-list total; reaching that total awards currency and saves three stars.
 * CancelInvoke stops both the countdown and pending waves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattlesController : MonoBehaviour
{
    public const int awardValue = 4000;
    /// <summary>
    /// Seconds remaining on the level clock; it is counted down in place, so it also holds the
    /// current time left.
    /// </summary>
    public int maxTimerDuration = 150;

    /// <summary>
    /// Kept static; ShowGameWon saves the three stars under this level number.
    /// </summary>
    public static int lastLevelNumber;

    /// <summary>
    /// Seconds between waves, and also the base drop distance used in GetAddValue.
    /// </summary>
    private const float waveTime = 10;

    public AudioClip enemiesInComingClip, outOfTimeClip, youWonClip, youLostClip;

    [HideInInspector]
    public WaveGroup[] waveGroups;

    private AudioSource backgroundSource;

    private WaveGroup currentWaveGroup;

    private int currentWaveIndex;

    private int enemyKillCount;

    /// <summary>
    /// Summed in GetStartingMessage from the enemy counts of every wave; once kills reach it, the
    /// level is won.
    /// </summary>
    private int totalEnemiesToKill;

    private void OnDestroy()
    {
        if (Camera.main && Camera.main.GetComponent<KTCamera>())
        {
            // Removes the handler added in Init so the camera no longer calls into this destroyed
            // object.
            Camera.main.GetComponent<KTCamera>().onCameraRotationComplete -= CameraRotationComplete;
        }

        CancelInvoke();
    }

    private void CameraRotationComplete()
    {
        // The first tick comes one second after the event, and then one each second.
        InvokeRepeating("DecreaseTimer", 1, 1);
        StartWave();
    }

    private void DecreaseTimer()
    {
        maxTimerDuration--;
        // Clamped at zero; the repeating timer and any pending wave are cancelled before
        // SliderEmpty is called.
        if (maxTimerDuration <= 0)
        {
            maxTimerDuration = 0;
            CancelInvoke();
            GameController.SharedController().SliderEmpty();
        }

        SetTimerText();
    }

    private void SetTimerText()
    {
        // Example: 150 seconds is shown as "02:30".
        TimeSpan t = TimeSpan.FromSeconds(maxTimerDuration);
        GameController.SharedController().uiController.uIHandler.gameUI.timeText.text = t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
    }

    private void PlayTempSource(AudioClip clip)
    {
        AudioSource tempSource = GetAudioSource(clip, Controller.GetSFXValue());
        tempSource.Play();
        // Only the AudioSource component is destroyed, once the clip's length has passed.
        Destroy(tempSource, tempSource.clip.length);
    }

    private AudioSource GetAudioSource(AudioClip clip, float volume = 0.75f)
    {
        // Each call adds a new AudioSource to the main camera object, so overlapping sounds each
        // get their own source.
        AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.loop = false;
        source.volume = volume;
        return source;
    }

    /// <summary>
    /// Running total of enemies that share one display name across all waves of the group.
    /// </summary>
    private class EnemyCollection
    {
        public string name;

        public EnemyCollection(string name)
        {
            this.name = name;
            Count = 0;
        }

        public int Count { get; private set; }

        public void IncrementCount(int incCount)
        {
            Count += incCount;
        }
    }

    private EnemyCollection GetExistingEnemyCollection(List<EnemyCollection> collections, string enemyName)
    {
        EnemyCollection existingEnemyCollection = null;

        for (int i = 0; i < collections.Count; i++)
        {
            if (collections[i].name == enemyName)
            {
                existingEnemyCollection = collections[i];
                break;
            }
        }

        return existingEnemyCollection;
    }

    private string GetStartingMessage()
    {
        string message = "Kill";
        List<EnemyCollection> enemyCollections = new List<EnemyCollection>();

        for (int i = 0; i < currentWaveGroup.waves.Length; i++)
        {
            for (int j = 0; j < currentWaveGroup.waves[i].enemyDatas.Length; j++)
            {
                var enemyData = currentWaveGroup.waves[i].enemyDatas[j];
                // Stripping these words merges variants; for example, "GiantSpider" with count 2
                // and "Spider" with count 1 become one "Spider" entry of 3.
                var enemyName = enemyData.prefab.name.Replace("Boss", string.Empty);
                enemyName = enemyName.Replace("Giant", string.Empty);
                enemyName = enemyName.Replace("Super", string.Empty);
                var enemyCollection = GetExistingEnemyCollection(enemyCollections, enemyName);

                if (enemyCollection == null)
                {
                    enemyCollection = new EnemyCollection(enemyName);
                    enemyCollections.Add(enemyCollection);
                }

                enemyCollection.IncrementCount(enemyData.maxCount);
            }
        }

        for (int i = 0; i < enemyCollections.Count; i++)
        {
            var enemy = enemyCollections[i];
            string plural = "s";
            // Plural suffix: a count of one gets none, a name ending in "s" gets "es", and all
            // others get "s".
            if (enemy.Count == 1)
            {
                plural = string.Empty;
            }
            else if (enemy.name[enemy.name.Length - 1].Equals('s'))
            {
                plural = "es";
            }
            message += "\n" + enemy.Count + " " + ToSentence(enemy.name) + plural;

            // The kill target is built here as a side effect, so this must run before any enemy
            // can die.
            totalEnemiesToKill += enemy.Count;
        }

        return message;
    }
    
    string ToSentence(String Input)
    {
        // Inserts a space before each capital except the first character, so "FireBat" becomes
        // "Fire Bat".
        return new String(Input.SelectMany((c, i) => i > 0 && Char.IsUpper(c) ? new[] { ' ', c } : new[] { c }).ToArray());
    }

    private float GetAddValue()
    {
        var add = waveTime;

        // The integer Range excludes 15, so the result lies between 15 and 24.
        add += UnityEngine.Random.Range(5, 15);

        return add;
    }

    private void OnEnemyDeath(Enemy enemy)
    {
        enemy.onDeath -= OnEnemyDeath;
        enemyKillCount++;

        if (enemyKillCount >= totalEnemiesToKill)
        {
            ShowGameWon();
        }
    }

    private void ShowGameWon()
    {
        Controller.UpdateCurrency(awardValue);
        GameController.SharedController().UpdateData(awardValue, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
        GameController.SharedController().ShowBattlesGameWon();
        PlayTempSource(youWonClip);
        BattleButton.SetStars(lastLevelNumber, 3);
        CancelInvoke();
    }

    private void StartWave()
    {
        // Once every wave has spawned, nothing more is scheduled, and the level ends on the kill
        // count or the timer.
        if (currentWaveIndex < currentWaveGroup.waves.Length)
        {
            GameController.SharedController().ShowMessage("Enemy Incoming", 3);
            PlayTempSource(enemiesInComingClip);

            var dropPoints = new[]
            {
            new Vector3(0.2f, 0, - 1),
            new Vector3(-0.2f, 0, - 1),
            new Vector3(0.4f, 0, - 1),
            new Vector3(-0.4f, 0, - 1),
            new Vector3(0.6f, 0, - 1),
            new Vector3(-0.6f, 0, - 1)
            };

            System.Random rnd = new System.Random();
            // Shuffles the six offsets with random sort keys, so spawn positions change between
            // waves.
            dropPoints = dropPoints.OrderBy(x => rnd.Next()).ToArray();

            var dropPointIndex = 0;

            for (int i = 0; i < currentWaveGroup.waves[currentWaveIndex].enemyDatas.Length; i++)
            {
                var enemyPrefab = currentWaveGroup.waves[currentWaveIndex].enemyDatas[i].prefab;

                for (int j = 0; j < currentWaveGroup.waves[currentWaveIndex].enemyDatas[i].maxCount; j++)
                {
                    var enemy = Instantiate(enemyPrefab, transform.parent);
                    enemy.transform.localScale = enemyPrefab.transform.localScale;
                    // The offset is scaled by 15 to 24 and read in the player's local space; for
                    // example, (0.2, 0, -1) times 20 lands 4 units right of and 20 units behind
                    // the player.
                    var dropPoint = GameController.SharedController().player.transform.TransformPoint(dropPoints[dropPointIndex] * GetAddValue());
                    // The height is then fixed at 200 so enemies drop in from above.
                    dropPoint.y = 200;
                    enemy.transform.position = dropPoint;
                    enemy.isColliderTriggerEnemy = true;
                    enemy.canColliderTriggerEnemyBeAttacked = true;
                    enemy.Provoked(GameController.SharedController().player.GetComponent<KTPlayer>(), true);
                    enemy.onDeath += OnEnemyDeath;
                    enemy.transform.parent = transform.root.parent;
                    dropPointIndex++;
                }
            }

            // Schedules the next wave; the index is advanced right after, before that call can
            // run.
            Invoke("StartWave", waveTime);
            currentWaveIndex++;
        }
    }

    public void Init(int levelNumber)
    {
        lastLevelNumber = levelNumber;
        // Level numbers start at 1, so level 1 uses waveGroups[0].
        currentWaveGroup = waveGroups[levelNumber - 1];
        currentWaveIndex = 0;
        GameController.SharedController().uiController.uIHandler.menuUI.mainPageUI.OnStartBattlesGamePressed();
        GameController.SharedController().magicItemsParent.gameObject.SetActive(false);
        GameController.SharedController().ShowMessage(GetStartingMessage(), 4);
        // No wave or countdown starts here; both wait for the camera rotation event.
        Camera.main.GetComponent<KTCamera>().onCameraRotationComplete += CameraRotationComplete;
        GameController.SharedController().soundManager.StopBackgroundMusic();
        var backgroundMusicClip = Resources.Load<AudioClip>("Sounds/Battle-Arena-Music1");
        backgroundSource = GetAudioSource(backgroundMusicClip, Controller.GetMusicValue());
        backgroundSource.Stop();
        backgroundSource.loop = true;
        backgroundSource.Play();
        SetTimerText();
    }

    public void PlayOutOfTimeSound()
    {
        PlayTempSource(outOfTimeClip);
    }

    public void PlayLostSound()
    {
        PlayTempSource(youLostClip);
    }

    public void GameOver()
    {
        // Stops the countdown and any scheduled wave.
        CancelInvoke();
    }
}
