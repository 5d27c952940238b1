/*
 * Drives one gameplay scene. It exposes a static shared instance, turns joystick input into scaled
 * movement for onMove subscribers, and keeps a game state that gates input and the end-of-game
 * paths. Start acts on the static restartType, which outlives a scene reload, to auto-start
 * offline, battles or more-games flows, then clears it. InitializePlayer clones a skin's Player
 * prefab and removes its networking components, then InitializeItems wires the camera, mini-map
 * and listeners to it. Death, wins, purchases and alerts are routed to the UI and sound managers.
 * Timers use Invoke, CancelInvoke and StartCoroutine with method names as strings, so those
 * strings must match the method names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Purchasing;

public class GameController : MonoBehaviour
{
    public delegate void MateDelegate();

    /// <summary>
    /// Invoked by InitializeItems with true for an online game and false for the offline player.
    /// OnDestroy clears it.
    /// </summary>
    public Action<bool> onInitPlayer;
    /// <summary>
    /// Receives stick input already scaled by joystickMultiplier, and Vector2.zero on release. It
    /// only fires while the state is Started.
    /// </summary>
    public Action<Vector2> onMove;

    public KTPlayer player;
    public EnemyGenerator enemyGenerator;
    public SoundManager soundManager;
    public UIController uiController;
    public TutorialController tutorialController;
    public AmbushController amubshController;
    public FamilyController familyController;
    public ScoringController scoringController;

    public PlayerSpawnPoint[] spawnPoints, nearerSpawnPoints;
    public Camera cutSceneCamera;
    public UIJoystick joystick;
    public float mateAttackTimeInSeconds;
    public Light shadowsLight;
    public GameObject miniMap, fullMiniMap;
    public Transform menuUITransform;
    public Transform miniMapUITransform, gameUITransform, gameOverUITransform;
    public bl_MiniMap smallMiniMap;
    public BackAndForth arrow;
    public FadeInFadeOut fadeInfadeOut;

    public RectTransform removeAdsButtonRectTransform, restartButtonRectTransform,
                            moreGamesButtonRectTransform, resetBossesRectTransform;
    public GameObject defaultUI, menuUI, gameUI;
    
    public CharacterEditor characterEditor;

    public Toggle mapToggle;
    public GameObject magicItemsParent;
    public SurpriseObjectController surpriseObjectController;
    public BossAndClanController bossAndClanController;

    public Light playerExtraLight;
    [HideInInspector] public EffectsHandler effectsHandler;
    /// <summary>
    /// isUsingControls is true between joystick start and end. isShowingMap is only changed through
    /// ShowingMap.
    /// </summary>
    private bool isUsingControls, mateAttackEnabled, canAttackMate, isShowingMap;
    /// <summary>
    /// collectedCurrency is the in-scene points total after the multiplier. battleWonCount counts
    /// positive UpdateData calls in the battles game type.
    /// </summary>
    private int collectedCurrency, battleWonCount, adventuresCompleteBonus;

    //variables for ClanArrivalEvents
    private int achLabelShowCount, helpLabelShowCount, lowEnergyShowCount;
    private int adShowCounter;
    /// <summary>
    /// Last level seen by UpdateData. A higher Controller.GetLevel() value triggers the level-up
    /// sound and notification.
    /// </summary>
    private int prevLevel;
    /// <summary>
    /// Latches SliderEmpty so a death is handled once. Only OnlineRespawn clears it.
    /// </summary>
    private bool isSliderEmptyCalled;
    /// <summary>
    /// Latches ShowOnlineGameWon. OnlineRespawn clears it.
    /// </summary>
    private bool isOnlineGameDecisionTaken;

    /// <summary>
    /// Start sets NotStarted. PauseGame switches between Paused and Started. HideMessagePanel,
    /// AdventuresPlayClicked and StartOnlineGame set Started, and the game-over paths set Ended.
    /// CanInteract and HasGameStarted read it.
    /// </summary>
    private Constants.GameState state;
    [HideInInspector]
    public bool isGameStarted;
    /// <summary>
    /// Per-axis scale for raw stick input: with the defaults, a stick value of (0.5, 1) becomes
    /// (20, 12).
    /// </summary>
    public Vector2 joystickMultiplier = new Vector2(40, 12);
    public float gameOverNormalYPos = 60, gameOverSpecialYPos = 140;
    public event MateDelegate MateKilled;
    /// <summary>
    /// Set by the first Awake only, so later instances leave the shared reference unchanged.
    /// </summary>
    private static GameController sharedInstance = null;


    //RESTART VARIABLES
    public static RestartType restartType = RestartType.kNone;
    public ReskinGameType CurrentSkin { get; set; }
    public float NewEffectYAddValue { get; set; }
    public float ExtraLightIntensity { get; set; }

    void Awake()
    {
        // Time.timeScale persists across scene loads and PauseGame sets it to 0, so it is restored
        // before anything in this scene is timed.
        Time.timeScale = 1;
		if (sharedInstance == null){
			sharedInstance = this;
		}
        MoreGamesDownloader.Init();
        // Paired with the unsubscriptions in OnDestroy.
        joystick.OnJoystickStart += On_JoystickMoveStart;
        joystick.OnJoystickMove += On_JoystickMove;
        joystick.OnJoystickEnd += On_JoystickMoveEnd;
    }

    // Use this for initialization
    void Start()
    {

        Resources.UnloadUnusedAssets();
        Controller.Init();
        // Reapplies the stored quality. ChangeQuality then sets the shadow mode from it.
        Controller.SetQuality(Controller.GetQuality());
        ChangeQuality(true);

        isUsingControls = false;
        int level = Controller.GetLevel();
        if (level > 30)
        {
            level = 30;
        }
        
        collectedCurrency = 0;
        battleWonCount = 0;
        adventuresCompleteBonus = 0;

        //******ClanArrivalCode*****
        achLabelShowCount = 0;
        helpLabelShowCount = 0;

        //UPDATE PLAYER LEVEL AND STATS
        int newLevel = Controller.GetLevel();
        uiController.UpdateGameplayLevel();
        // Seeding prevLevel with the current level keeps the UpdateData(0) call below from
        // announcing a level-up.
        prevLevel = newLevel;

        // A zero value refreshes the currency and level displays without adding points or counting
        // a battle win, since that check needs val > 0.
        UpdateData(0);
        state = Constants.GameState.kGameStateNotStarted;

        //Hide Loading Panel
        StartCoroutine(HideLoadingPanel());

        //********ClanArrivalCode**********
        Camera.main.GetComponent<KTCamera>().RegisterForPlayerInitEvent();
        //Initialize IAP
        IAPController.SharedController().Init();

        // After 0.5 s this pauses at time scale 0 if the menu UI is showing. HideLoadingPanel's
        // one-second WaitForSeconds uses scaled time, so it then finishes only once the game is
        // unpaused.
        Invoke("PauseGameAfterDelay", 0.5f);
        CheckToAutoStartGame();
    }

    /// <summary>
    /// restartType is static and survives the reload. It is reset to kNone at the end, so a later
    /// load with no new request does nothing here.
    /// </summary>
    private void CheckToAutoStartGame()
    {
        switch (restartType)
        {
            case RestartType.kOffline:
                Controller.isBattlesMode = false;
                uiController.uIHandler.menuUI.PlayOfflineGame();
                AdManager.duringGamePlay = true;
                AdManager.ShowInterstial(false);
                break;
            case RestartType.kBattles:
                // Restarts battles at the level number stored on BattlesController.
                FindObjectOfType<BattlesController>().Init(BattlesController.lastLevelNumber);
                break;
            case RestartType.kMoreGames:
                uiController.uIHandler.menuUI.moreGamesToggle.isOn = true;
                break;

        }
        restartType = RestartType.kNone;
    }

    private void OnEnable() {
        // The subscription is tied to enable/disable so a disabled controller gets no purchase
        // callbacks.
        IAPController.SharedController().OnPurchaseComplete += Handle_OnPurchaseComplete;
    }

    private void OnDisable() {
        IAPController.SharedController().OnPurchaseComplete -= Handle_OnPurchaseComplete;   
    }

    
    void OnDestroy()
    {
        joystick.OnJoystickStart -= On_JoystickMoveStart;
        joystick.OnJoystickMove -= On_JoystickMove;
        joystick.OnJoystickEnd -= On_JoystickMoveEnd;
        onInitPlayer = null;
        // Cancels every pending Invoke timer on this component, such as the label blinks and
        // delayed menu returns.
        CancelInvoke();
        if(sharedInstance != null){
            Destroy(sharedInstance);
        }
    }

    /// <summary>
    /// The popup is hidden whether or not the purchase succeeded. Rewards are granted only on
    /// success.
    /// </summary>
    void Handle_OnPurchaseComplete(bool success, string productId, string error) {
        if (success) {
            CheckForReward(productId);
        }
        uiController.HidePopup();
    }

    /// <summary>
    /// Maps product ids to rewards: PACK_1, PACK_2 and PACK_3 add 80,000, 200,000 and 500,000
    /// currency. VALUE_PACK sets the pro flag, removes ads and unlocks spells. Unknown ids grant
    /// nothing. Each matched branch refreshes the menu and gameplay displays.
    /// </summary>
    void CheckForReward(string productId) {
        //PACK_1
        if (productId.Equals("PACK_1")) {
            Controller.UpdateCurrency(80000);
            uiController.UpdateMenuUI();
            UpdateData(0);
        } else if (productId.Equals("PACK_2")) {
            //PACK_2
            Controller.UpdateCurrency(200000);
            uiController.UpdateMenuUI();
            UpdateData(0);
        } else if (productId.Equals("PACK_3")) {
            Controller.UpdateCurrency(500000);
            uiController.UpdateMenuUI();
            UpdateData(0);
        } else if (productId.Equals("VALUE_PACK")) {
            Controller.isProVersion = true;
            Controller.PurchaseRemoveAds();

            // Iterates every value of the MagicType enum, so every spell type defined there gets
            // unlocked.
            Array magicTypes = Enum.GetValues(typeof(MagicType));
            foreach (MagicType item in magicTypes) {
                MagicSpellButton.Unlock(item);
            }

            uiController.UpdateMenuUI();
            UpdateData(0);
        }
    }

    void PauseGameAfterDelay()
    {
        if (menuUITransform.gameObject.activeSelf)
        {
            PauseGame(true);
        }

    }

    /// <summary>
    /// After one second, a non-adventure game starts the 4.5-second timer that moves the state to
    /// Started, and battles also play the start sound. Adventures stay NotStarted until
    /// AdventuresPlayClicked.
    /// </summary>
    IEnumerator HideLoadingPanel()
    {
        yield return new WaitForSeconds(1.0f);

        if (Controller.GetGameType() != Constants.GameType.kGameTypeAdventures)
        {
            StartCoroutine(HideMessagePanel());

            if(Controller.GetGameType() == Constants.GameType.kGameTypeBattles) {
                soundManager.PlayBattleStartSound();
            }
        }

        miniMap.SetActive(true);
        // Freezes only rotation on the player's rigidbody, leaving position free.
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

        StartCoroutine(EnableComps());
        StartCoroutine(player.SetupStartingSound());
    }

    IEnumerator EnableComps()
    {
        yield return new WaitForSeconds(0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Quits on Escape, which is also the Android back button.
            Application.Quit();
        }
    }

    /// <summary>
    /// Handles the energy reaching empty once per life. Online games pass the local attacker id to
    /// Die and play the loss sound. Offline battles end the battle and pick the message by health:
    /// zero means defeat, otherwise time ran out. They then return to the menu after 3 seconds.
    /// Other offline games show the game-over items after 3 seconds.
    /// </summary>
    public void SliderEmpty()
    {
        if (!isSliderEmptyCalled)
        {
            isSliderEmptyCalled = true;
            // Offline deaths pass -1 as the attacker id.
            int attackerID = -1;
            if (Controller.gameModeType == GameModeType.kOnline)
            {
                attackerID = PhotonMatchMaker.localPlayerAttackerId;
            }
            player.Die(attackerID);

            if (Controller.gameModeType == GameModeType.kOnline)
            {
                ShowOnlineGameLost();
            }
            else
            {
                uiController.DisableGameQuitButton();
                if (Controller.isBattlesMode)
                {
                    FindObjectOfType<BattlesController>().GameOver();
                    if(uiController.uIHandler.gameUI.healthSlider.CurrentValue == 0) {
                        ShowMessage("You were Defeated!!", 3);
                        FindObjectOfType<BattlesController>().PlayLostSound();
                    }else {
                        ShowMessage("Sorry, you ran out of time", 3);
                        FindObjectOfType<BattlesController>().PlayOutOfTimeSound();
                    }
                    Invoke("ShowBattlesGameOverItems", 3);
                }
                else
                {
                    Invoke("ShowGameOverItemsAndAd", 3);
                }
            }
        }
    }

    public void ShowBattlesGameWon()
    {
        // The Ended guard means a repeat call, or a call after ShowGameOverItems has run, does
        // nothing.
        if (state != Constants.GameState.kGameStateEnded)
        {
            state = Constants.GameState.kGameStateEnded;
            // The points figure is the battle award, shown with thousands separators: 4,000.
            ShowMessage("You Won!!\n" + BattlesController.awardValue.ToString("n0") + " Points", 3);
            uiController.DisableGameQuitButton();
            Invoke("ShowBattlesWonAfterDelay", 3);

        }
    }
    void ShowBattlesWonAfterDelay()
    {
        // Stops the low-energy show/hide loop before the ad and the scene reload.
        CancelInvoke("ShowLowEnergyLabel");
        CancelInvoke("HideLowEnergyLabel");
        uiController.HideMessageText();
        AdManager.ShowInterstial(false);
        GoBackToMainMenu();
    }

    /// <summary>
    /// Uses the default stars of -1, so adventures skip the three-star reward branch.
    /// </summary>
    void ShowGameOverItemsAndAd()
    {
        ShowGameOverItems();
    }

    void ShowBattlesGameOverItems()
    {
        AdManager.ShowInterstial(false);
        GoBackToMainMenu();
    }

    public void SliderLessThan20(string text)
    {
        soundManager.PlayLowEnergySound();
        // Starts a blink cycle: a count of 6 gives six half-second flashes. The label is shown at
        // 0, 1.0 … 5.0 s and finally hidden at 5.5 s.
        lowEnergyShowCount = 6;
        uiController.SetMessageText(text);
        ShowLowEnergyLabel();
    }

    void HideMessageLabel()
    {
        uiController.HideMessageText();
        // The arrow is hidden only while its BackAndForth component is enabled, and it is disabled
        // at the same time.
        if (arrow.enabled)
        {
            arrow.gameObject.SetActive(false);
            arrow.enabled = false;
        }
    }

    void HideAdText()
    {
        uiController.HideAdText();
    }

    void ShowLowEnergyLabel()
    {
        uiController.ShowMessageText();
        Invoke("HideLowEnergyLabel", 0.5f);
    }

    void HideLowEnergyLabel()
    {
        // Each hide uses one count. When the count reaches 0, no further show is scheduled.
        lowEnergyShowCount--;
        uiController.HideMessageText();
        if (lowEnergyShowCount > 0)
        {
            Invoke("ShowLowEnergyLabel", 0.5f);
        }
    }


    /// <summary>
    /// Reached from UpdateBattleWonCount on the third counted win.
    /// </summary>
    void BattleWon()
    {
        ShowGameOverItems();
    }

    /// <summary>
    /// Runs once per game through the Ended guard and stops enemy generation. In adventures, only
    /// stars == 3 grants adventuresCompleteBonus, unlocks the next adventure and records three
    /// stars. Other game types decide whether to offer the boss reset. Then it stops the low-energy
    /// blinking and shows the game-over UI and sound.
    /// </summary>
    void ShowGameOverItems(int stars = -1)
    {
        if (state != Constants.GameState.kGameStateEnded)
        {
            state = Constants.GameState.kGameStateEnded;
            enemyGenerator.StopGeneration();
            if (Controller.GetGameType() == Constants.GameType.kGameTypeAdventures)
            {
                if (stars == 3)
                {
                    Controller.UpdateCurrency(adventuresCompleteBonus);

                    UpdateData(adventuresCompleteBonus);
                    // Unlocks the following adventure number before recording three stars for the
                    // current one.
                    Controller.UnlockAdventure(Controller.adventureNumber + 1);
                    Controller.SetAventureStars(Controller.adventureNumber, 3);
                    player.BecomeIdle(true);
                }

            }
            else
            {
                UpdateGameOverUI();
            }


            CancelInvoke("ShowLowEnergyLabel");
            CancelInvoke("HideLowEnergyLabel");
            uiController.HideMessageText();
            uiController.ShowGameOverItems();
            soundManager.PlayGameOverSound();
        }


    }

    void UpdateGameOverUI()
    {
        // The reset button appears only when all bosses, super bosses and enemy clans are
        // defeated.
        bool showBossReset = Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() 
                            && Controller.AreAllEnemyClansDefeated();
        resetBossesRectTransform.gameObject.SetActive(showBossReset);
    }

    void LoadLevel(string levelName)
    {
        // Frees unreferenced assets before the synchronous scene load.
        Resources.UnloadUnusedAssets();
        SceneManager.LoadScene(levelName);
    }

    IEnumerator HideMessagePanel()
    {
        // Scaled time, so time spent paused at time scale 0 does not count toward the 4.5 seconds.
        yield return new WaitForSeconds(4.5f);
        state = Constants.GameState.kGameStateStarted;
    }

    void HideInstructionsMessage()
    {
        uiController.HideInstructionsText();
    }

    void On_JoystickMoveStart(Vector2 moveValue)
    {
        // Forwards input only in the Started state, since CanInteract already implies
        // HasGameStarted.
        if (CanInteract && HasGameStarted)
        {
            if (onMove != null)
            {
                // Each axis is scaled separately: a stick at (1, -0.5) sends (40, -6) with the
                // default multiplier.
                onMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
            }
            isUsingControls = true;
        }
    }

    void On_JoystickMove(Vector2 moveValue)
    {
        if (CanInteract && HasGameStarted)
        {
            if (onMove != null)
            {
                onMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
            }
        }
    }

    void On_JoystickMoveEnd(Vector2 moveValue)
    {
        // A release is acted on only in Started. Then movement is zeroed and isUsingControls is
        // cleared.
        if (CanInteract && HasGameStarted)
        {
            if (onMove != null)
            {
                onMove(Vector2.zero);
            }
            isUsingControls = false;
        }
    }

    void CheckKeyboardControls() {
    }

    public static GameController SharedController()
    {
        // Returns the instance set by the first Awake. It is null until some GameController has
        // awoken.
        return sharedInstance;
    }

    public bool UsingControls
    {
        get
        {
            return isUsingControls;
        }
    }

    /// <summary>
    /// Adds val to the in-scene total, multiplied when the points multiplier exceeds 1, so val 100
    /// with multiplier 2 adds 200. Then it refreshes the display and announces a level-up once the
    /// stored level passes prevLevel. In the battles game type, each positive val counts toward the
    /// three wins that end the battle.
    /// </summary>
    public void UpdateData(int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, Constants.ExtraType extra = Constants.ExtraType.kExtraNone)
    {
        if (PointsMultiplayerController.GetMultiplayer() > 1)
        {
            val = val * PointsMultiplayerController.GetMultiplayer();
        }

        collectedCurrency += val;

        uiController.UpdateGameplayCurrencyText(collectedCurrency);
        //SET PLAYER LEVEL
        int newLevel = Controller.GetLevel();
        uiController.UpdateGameplayLevel();

        //UPDATE NEW LEVEL STATUS
        if (newLevel > prevLevel)
        {
            prevLevel = newLevel;
            soundManager.PlayLevelUpSound();
            ShowAchNotification("Level Up", 5);
        }


        //if battles mode update battle won count
        if (val > 0)
        {
            if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
            {
                UpdateBattleWonCount();
            }
        }
    }

    public void ReduceEnemies(Enemy enemy)
    {
        enemyGenerator.ReduceEnemies(enemy);
    }

    /// <summary>
    /// Time scale 0 freezes scaled-time timers such as Invoke and WaitForSeconds as well as
    /// physics. Unpausing always sets Started, even from NotStarted or Ended.
    /// </summary>
    public void PauseGame(bool isPaused)
    {
        if (isPaused)
        {
            state = Constants.GameState.kGameStatePaused;
            Time.timeScale = 0;
        }
        else
        {
            state = Constants.GameState.kGameStateStarted;
            Time.timeScale = 1;
        }
    }

    public void HomePressed()
    {
        LoadLevel("MenuScene");
    }

    public void RestartPressed()
    {
        // Restores time scale before reloading the active scene, because the value carries over to
        // the new scene.
        Time.timeScale = 1;
        LoadLevel(SceneManager.GetActiveScene().name);
    }

    public void HealPlayer(float healVal)
    {
        uiController.HealPlayerHealth(healVal);
    }

    void UpdateBattleWonCount()
    {
        battleWonCount++;
        // Checks for exactly 3, so later increments never trigger BattleWon again.
        if (battleWonCount == 3)
        {
            BattleWon();
        }
    }

    public void AdventuresPlayClicked()
    {
        // The first click starts the adventure. Later clicks advance adventureNumber, capped at
        // 12, and reload the scene, so adventure 12 reloads as 12.
        if (!HasGameStarted)
        {
            state = Constants.GameState.kGameStateStarted;
        }
        else
        {
            if (Controller.adventureNumber < 12)
            {
                Controller.adventureNumber++;
            }
            RestartPressed();
        }
    }

    public void CallEnemyGenerator()
    {
        enemyGenerator.Init();
    }

    public void UpgradesPressed()
    {
        // The flag is set before MenuScene loads.
        Controller.shouldSwitchToUpgrades = true;
        HomePressed();
    }

    public void AskForHelp()
    {
        // Family members are called even when the player is dead. The message appears only for a
        // living player and when helpState is not kHelpNoEnemy. kHelpOn gives the on-the-way text,
        // and any other state gives the no-soldiers text.
        Constants.HelpState helpState = player.CallFamilyMembers();
        if (player.State != Constants.PlayerState.kPlayerDead)
        {
            if (helpState != Constants.HelpState.kHelpNoEnemy)
            {
                string message = "You don't have any Soliders yet";
                if (helpState == Constants.HelpState.kHelpOn)
                {
                    message = "Help is on the Way";
                }
                soundManager.PlayCallSound();
                uiController.SetHelpText(message);
                uiController.ShowHelpText();
                // Cancelling first restarts the 2-second hide timer on repeated presses instead of
                // stacking timers.
                CancelInvoke("RemoveHelpLabel");
                Invoke("RemoveHelpLabel", 2.0f);
                player.Howl(true);
            }
        }
    }

    void RemoveHelpLabel()
    {
        CancelInvoke("RemoveHelpLabel");
        uiController.HideHelpText();
    }

    //*******ClanArrivalCode************
    public void ShowFamilyAlert()
    {
        ShowAchNotification("You found a\nfamily member!!");
    }

    public void ShowBossAlert()
    {
        soundManager.PlayBossSound();
        ShowAchNotification("Boss Defeated");
    }

    public void ShowSuperBossAlert()
    {
        soundManager.PlayBossSound();
        ShowAchNotification("Super Boss Defeated");
    }

    public void ShowEnemyClanAlert() {
        soundManager.PlayBossSound();
        ShowAchNotification("Enemy Clan Defeated");
    }

    public void ShowGameWonAlert()
    {
        // Waits one second, then announces with 40 blink steps, which is ten seconds at 0.25 s
        // each.
        Invoke("ShowGameWon", 1.0f);
    }

    void ShowGameWon()
    {
        soundManager.PlayGameWonSound();
        ShowAchNotification("You Won The Game!!!!", 40);
    }

    /// <summary>
    /// Alternates every 0.25 s and decrements achLabelShowCount each step. With a count of 5,
    /// ShowAchNotification shows the text, then the steps run hide, show, hide, show, hide, ending
    /// hidden at 1.25 s.
    /// </summary>
    IEnumerator ShowLabel(bool show)
    {
        yield return new WaitForSeconds(0.25f);
        if (show)
        {
            uiController.ShowMessageText();
        }
        else
        {
            uiController.HideMessageText();

        }
        achLabelShowCount--;
        if (achLabelShowCount <= 0)
        {
            achLabelShowCount = 0;
            uiController.HideMessageText();
        }
        else
        {
            CallLabelAgain(!show);
        }
    }

    void CallLabelAgain(bool show)
    {
        // Started by string name so that StopCoroutine("ShowLabel") in ShowAchNotification and
        // ShowMessage can stop the chain, because stopping by name only reaches coroutines started
        // by name.
        StartCoroutine("ShowLabel", show);
    }

    /// <summary>
    /// Same alternating pattern for the help text. Because it is started by IEnumerator, no
    /// name-based StopCoroutine can stop it.
    /// </summary>
    IEnumerator ShowHelpLabel(bool show)
    {
        yield return new WaitForSeconds(0.25f);
        if (show)
        {
            uiController.ShowHelpText();
        }
        else
        {
            uiController.HideHelpText();

        }
        helpLabelShowCount--;
        if (helpLabelShowCount <= 0)
        {
            helpLabelShowCount = 0;
            uiController.HideHelpText();
        }
        else
        {
            CallHelpLabelAgain(!show);
        }
    }

    void CallHelpLabelAgain(bool show)
    {
        StartCoroutine(ShowHelpLabel(show));
    }

    public void ShowAchNotification(string text, int val = 5)
    {
        // Stopping the running chain first makes a new notification restart the count instead of
        // interleaving with an older chain.
        StopCoroutine("ShowLabel");
        achLabelShowCount = val;
        uiController.SetMessageText(text);
        uiController.ShowMessageText();
        StartCoroutine("ShowLabel", false);
    }

    public void ShowTaskComplete()
    {
        // Eight blink steps, about two seconds.
        ShowAchNotification("Task Complete", 8);
    }

    public IEnumerator ShowMessageAfterDelay(string msg, float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowMessage(msg, 3);
    }

    public IEnumerator ShowAchNotificationAfterDelay(string msg, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Sixteen blink steps, about four seconds, after the scaled-time delay.
        ShowAchNotification(msg, 16);
    }

    void ShowTaskNotification(string text, int val = 5)
    {
        // Default of 5 steps ends the help text hidden after 1.25 s.
        helpLabelShowCount = val;
        uiController.SetHelpText(text);
        uiController.ShowHelpText();
        StartCoroutine(ShowHelpLabel(false));
    }
    //********ClanArrivalCode************
    void CheckForMateAttack()
    {
        canAttackMate = true;
    }

    public void RefillEnergy()
    {
        uiController.RefillHealth();
        soundManager.PlayHealthRechargeSound();
    }


    public void ResetJoystick()
    {
    }

    public void ShowTaskText(string text)
    {
        ShowTaskNotification(text);
    }

    public void ShowMateAttackText()
    {
        ShowAchNotification("Your Mate Is Under Attack\nreturn home");
    }

    public void ShowMessage(string text, float delay = 3)
    {
        // Stops any achievement blink and any pending hide, so the message stays for the full
        // delay, counted in scaled seconds.
        StopCoroutine("ShowLabel");
        CancelInvoke("HideMessageLabel");
        uiController.SetMessageText(text);
        uiController.ShowMessageText();
        Invoke("HideMessageLabel", delay);
    }

    public void StopSaveTimer()
    {
    }

    public void MenuPressed()
    {
        player.StopRunningSound();
        menuUI.SetActive(true);
        gameUI.SetActive(false);
        PauseGame(true);
        // MenuPressed pauses in every mode, unlike MapPressed.
        if (ShowingMap)
        {
            fullMiniMap.SetActive(true);
        }
    }

    public void MapPressed()
    {
        // Only offline games pause for the map, so online play keeps running behind it.
        if(Controller.gameModeType == GameModeType.kOffline) {
            PauseGame(true);
        }
        player.StopRunningSound();
        menuUI.SetActive(true);
        gameUI.SetActive(false);

        if (ShowingMap)
        {
            fullMiniMap.SetActive(true);
        }
        mapToggle.isOn = true;
    }


    //MEAL CLICKED
    public void RefillEverything()
    {
        RefillEnergy();
        uiController.RefillWater();
        // Meal refill: energy with its sound, plus water and stamina.
        uiController.RefillStamina();
    }

    public void RefillWater()
    {
        uiController.RefillWater();
    }

    public void ShowTipText(string text, float delay = 5)
    {
        // Unlike ShowMessage, this neither stops the blink chain nor cancels an earlier hide
        // timer, which can end the tip sooner than the delay.
        uiController.SetMessageText(text);
        uiController.ShowMessageText();
        Invoke("HideMessageLabel", delay);
    }

    public void ChangeQuality(bool reScaleUI)
    {
        // Soft shadows only at high quality. Any other quality turns shadows off.
        if (Controller.GetQuality() == Constants.Quality.kQualityHigh)
        {
            shadowsLight.shadows = LightShadows.Soft;
        }
        else
        {
            shadowsLight.shadows = LightShadows.None;
        }

        if (Application.platform == RuntimePlatform.Android && reScaleUI)
        {
            float scaleFactor = 1.0f;
            Constants.Quality quality = Controller.GetQuality();
            if (quality == Constants.Quality.kQualityHigh)
            {
                scaleFactor = 1.0f;
            }
            else if (quality == Constants.Quality.kQualityMedium)
            {
                scaleFactor = 0.75f;
            }
            else if (quality == Constants.Quality.kQualityLow)
            {
                scaleFactor = 0.5f;
            }

        }
    }

    public void ShowEditScreen()
    {
        defaultUI.SetActive(false);
        miniMap.SetActive(false);
    }

    public void HideEditScreen()
    {
        defaultUI.SetActive(true);
        miniMap.SetActive(true);
        // Unity's implicit bool is false both for null and for a destroyed player.
        if (player)
        {
            player.UpdateMaterial();
        }
    }

    public void StartFly()
    {
        player.StartHighFly();
    }

    public void EndFly()
    {
        player.EndHighFly();
    }

    public void StopJoystickMovement()
    {
        // Ends the joystick drag directly, with no pointer event data.
        joystick.OnEndDrag(null);
    }

    void ShowStartingMessage()
    {
        // Counts offline starts in KTPlayerPrefs. The tip shows for the first five starts,
        // including this one, with 20 steps (five seconds).
        int storedOfflineGameStart = KTPlayerPrefs.GetInt("OfflineGameStart");
        storedOfflineGameStart++;
        KTPlayerPrefs.SetInt("OfflineGameStart", storedOfflineGameStart);

        if (storedOfflineGameStart <= 5)
        {
            ShowAchNotification("Build your Magic and Skills in the Offline Map", 20);
        }
    }
    public void InitializePlayer() {
        // The prefab path depends on CurrentSkin, so each skin needs its own Player prefab under
        // Resources.
        KTPlayer playerOriginal = (KTPlayer)Resources.Load(CurrentSkin.ToString() + "/Player", typeof(KTPlayer));
        
        KTPlayer playerClone = Instantiate(playerOriginal);
        playerClone.transform.position = playerOriginal.transform.position;
        playerClone.transform.localScale = Vector3.one;
        Destroy(playerClone.gameObject.GetComponent<PhotonView>());
        Destroy(playerClone.gameObject.GetComponent<NetworkCharacter>());
        // The energy bar object is destroyed through NetworkHealth's reference, along with the
        // component itself.
        Destroy(playerClone.gameObject.GetComponent<NetworkHealth>().energyBar.transform.gameObject);
        Destroy(playerClone.gameObject.GetComponent<NetworkHealth>());

        //activate magic items
        if (magicItemsParent)
        {
            magicItemsParent.SetActive(true);
        }


        // Health is sized from the stored strength before the player is wired in.
        uiController.InitializeHealth(Controller.GetStrength());
        InitializeItems(playerClone, false);
        // After 0.4 scaled seconds, bosses, enemy generation and ambushes start.
        Invoke("SetBossAndClanController", 0.4f);
        //Show mesage to spend money in magic
        ShowStartingMessage();
    }

    void SetBossAndClanController() {
        // Only offline non-battles games get bosses, clans, enemies and ambushes.
        if (Controller.gameModeType == GameModeType.kOffline && !Controller.isBattlesMode)
        {
            bossAndClanController.Init(player.transform);
            CallEnemyGenerator();
            amubshController.ScheduleAmbush();
        }

    }

    /// <summary>
    /// Shared by offline and online player setup. It replaces the player field and points the
    /// camera follow and mini-map at the new player. It parents the main camera to the player with
    /// its listener off, then notifies onInitPlayer before sound and UI setup.
    /// </summary>
    public void InitializeItems(KTPlayer player, bool isOnlineGame) {
        this.player = player;
        player.spawnPoints = spawnPoints;
        if (FindObjectOfType<SmoothFollow>())
        {
            FindObjectOfType<SmoothFollow>().target = player.transform;
            FindObjectOfType<SmoothFollow>().lookAtTransform = player.transform;
        }

        if (FindObjectOfType<bl_MiniMap>())
        {
            FindObjectOfType<bl_MiniMap>().m_Target = this.player.gameObject;
        }

        effectsHandler = FindObjectOfType<EffectsHandler>();

        // GoBackToMainMenu undoes this parenting and re-enables the listener.
        Camera.main.GetComponent<AudioListener>().enabled = false;
        Camera.main.transform.SetParent(player.transform);

        if (onInitPlayer != null) {
            onInitPlayer(isOnlineGame);
        }
        if (!Controller.isBattlesMode)
        {
            soundManager.PlayGameBackgroundSound();
        }
        isGameStarted = true;

        if (surpriseObjectController && !Controller.isBattlesMode)
        {
            surpriseObjectController.Init();
        }

        uiController.SetupScoreText();
        uiController.SetupChatItems(ChatController.SharedController().IsChatAvailable());


    }

    public bool CanAttackMate
    {
        get
        {
            return canAttackMate;
        }

        set
        {
            canAttackMate = value;
        }
    }

    public bool CanInteract
    {
        get
        {
            // Paused, Ended and NotStarted all block joystick input.
            if (state == Constants.GameState.kGameStateStarted)
            {
                return true;
            }
            return false;
        }
    }

    public bool HasGameStarted
    {
        get
        {
            // True for Started, Paused and Ended alike.
            if (state == Constants.GameState.kGameStateNotStarted)
            {
                return false;
            }
            return true;
        }
    }

    public bool ShowingMap
    {
        get
        {
            return isShowingMap;
        }
        set
        {
            isShowingMap = value;
        }
    }

    public Constants.GameState GameState {
        get
        {
            return state;
        }
    }

    //ONLINE GAME
    public void StartOnlineGame(bool showMessage = true)
    {
        // Shows the game UI and unpauses to Started. Respawns skip the kill-target message. The
        // timer text appears only in battles mode.
        uiController.EnableGameUI();
        uiController.DisableMenuUI();
        uiController.PersistSoundValues();
        uiController.UpdateGameUI();
        PauseGame(false);
        if (magicItemsParent)
        {
            magicItemsParent.SetActive(false);
        }
        if (showMessage)
        {
            ShowMessage("First Player to " + PhotonMatchMaker.maxPlayerKills + " Kills wins the game", 4);
        }
        uiController.uIHandler.gameUI.timeText.gameObject.SetActive(Controller.isBattlesMode);
    }

    public void ShowOnlineGameWon()
    {
        if (!isOnlineGameDecisionTaken)
        {
            isOnlineGameDecisionTaken = true;
            soundManager.PlayMultiplayerGameOverSound(true);
            uiController.DisableGameQuitButton();
            ShowOnlineGameWonMessage();
        }
    }


    void ShowOnlineGameWonMessage()
    {
        ShowMessage("Game Over - Winner is " + uiController.GetWinnerPlayerName(), 6);
        // Returns to the menu after the same 6 seconds the winner message stays up.
        Invoke("GoBackToMainMenu", 6);
    }

    void AskToPlayAgain()
    {
        uiController.uIHandler.gameUI.twoButtonPopup.Init("Do you wish to play again?", () =>
        {
        }, () =>
        {
            GoBackToMainMenu();
        });
    }

    IEnumerator ShowGiantBossesMessage()
    {
        yield return new WaitForSeconds(7);
    }

    void ShowOnlineGameLost()
    {
        soundManager.PlayMultiplayerGameOverSound(false);
    }
    public void AskForRespawn()
    {
        uiController.uIHandler.gameUI.twoButtonPopup.Init("Do you wish to respawn?", () =>
        {
            OnlineRespawn();
        }, () =>
        {
            GoBackToMainMenu();
        });
    }

    public void OnlineRespawn()
    {
        player.OnlineRespawn();
        // Clearing both latches lets the next death or win be handled again.
        isOnlineGameDecisionTaken = false;
        isSliderEmptyCalled = false;
        StartOnlineGame(false);
        uiController.EnableGameQuitButton();
    }

    void GoBackToMainMenu()
    {
        // Detaches the camera from the player and restores its listener, then leaves the Photon
        // room and reloads the active scene. The interstitial is requested only outside battles
        // mode.
        Camera.main.transform.SetParent(transform.parent);
        if (Camera.main.GetComponent<AudioListener>())
        {
            Camera.main.GetComponent<AudioListener>().enabled = true;
        }
        PhotonMatchMaker.SharedInstance().LeaveRoom();
        RestartPressed();
         
        if (!Controller.isBattlesMode)
        {
            AdManager.ShowInterstial(false);
        }
    }
}
