/*
 * Drives the in-game HUD: the health, thirst and hunger meters, the stamina, eat and level
 * progress bars, the spell and action buttons, and the score and currency text. Init resets the
 * meters and subscribes their threshold events to handlers that pass warnings to GameController,
 * and OnDestroy removes the same handlers. Each frame, Update drains hunger, regenerates stamina
 * and advances the eat bar while the eat button is held. A spell button spends one stored charge
 * through MagicSpellButton's PlayerPrefs counts, and UpdateUI then hides any button whose count
 * has reached zero before the player casts. Most gameplay buttons act only while GameController
 * reports both CanInteract and HasGameStarted.
 */
using UnityEngine;
using UnityEngine.UI;
using MadLevelManager;

public class GameUI : BaseUIPanel {

    public GameObject inGameMiniMapCanvasObj;
    public UIMessagesPanel messagesPanel;
    public MenuUI menuUI;

    public KTSlider healthSlider;
    public KTSlider thirstSlider;
    public KTSlider hungerSlider;

    public ChatUIPanel chatPanel;

    public Text scoreText;
    public Text[] levelTexts;
    public Text currencyText;
    public Text leaderboardText;
    public Text timeText;
    public Button invincibilityButton;
    public Button iceBallButton;
    public Button fireballButton;
    public Button lighteningButton;
    public Button healthButton;
    public Button poisonButton;
    public Button plasmaButton;
    public Button superButton;

    public Button drinkButton;
    public Button eatButton;

    public Button runButton;
    public Button meResetBossesButton;

    public Button pickUpButton;
    public Button dropButton;

    public Button questsButton;

    public Button callButton;

    public Button gameQuitButton;
    public Button chatButton;

    public UIProgressBar eatProgressBar;
    public UIProgressBar staminaSlider;
    public UIProgressBar levelProgressSlider;

    public TwoButtonPopup twoButtonPopup;
    public GameQuit gameQuitPopup;

    public Text pointsCollectedUI;
    private bool isDrinkButtonPressed;
    /// <summary>
    /// Holds the state of the eat button: UpdateEatBar fills the bar only while this is true, and
    /// both EatButtonReleased and ShowEatButton(false) clear it.
    /// </summary>
    private bool isEatButtonPressed;

    /// <summary>
    /// While true, CheckHungerCondition drains hunger every frame.
    /// </summary>
    private bool canDecreaseMeters = true;
	// Use this for initialization
	void OnEnable () {
        // Re-syncs spell button visibility and level text with stored values each time the HUD is
        // shown, because purchases made in the menu change the counts while the HUD is hidden.
        UpdateUI();
	}

    /// <summary>
    /// Mirrors the subscriptions made in Init so the sliders stop calling into a destroyed panel;
    /// removing a handler that was never added has no effect on a C# delegate.
    /// </summary>
    void OnDestroy()
    {
        healthSlider.SliderEmpty -= SliderEmpty;
        healthSlider.SliderLessThan20 -= HealthSliderLessThan20;

        thirstSlider.SliderEmpty -= SliderEmpty;
        thirstSlider.SliderLessThan30 -= WaterSliderLessThan30;

        hungerSlider.SliderEmpty -= SliderEmpty;
        hungerSlider.SliderLessThan30 -= HungerSliderLessThan30;
    }

    #region Update Functions    
	// Update is called once per frame
	void Update ()
    {
        CheckHungerCondition();
        IncreaseStamina();
        UpdateEatBar();
	}
    void UpdateEatBar()
    {
        // Runs only while the eat button is visible, so hiding the button freezes the bar where it
        // is.
        if (eatButton.gameObject.activeSelf)
        {
            if (eatProgressBar.fillAmount < 1 && isEatButtonPressed)
            {
                // Fills at 0.5 per second of frame time, so a continuous hold from empty reaches 1
                // in about 2 seconds.
                eatProgressBar.fillAmount += (Time.deltaTime * 0.5f);
            }
            // On reaching full, the eat completes and EatButtonReleased resets the bar to 0 and
            // clears the held flag, so the next frame does not complete it a second time.
            if (eatProgressBar.fillAmount >= 1)
            {
                GameController.SharedController().player.EatComplete(true, null, null);
                EatButtonReleased();
            }
        }  
    }
    void IncreaseStamina()
    {
        if (staminaSlider.fillAmount < 1)
        {
            // Regenerates 0.05 per second of frame time, so refilling from 0 takes about 20
            // seconds.
            staminaSlider.fillAmount += (Time.deltaTime * 0.05f);
        }
    }
    void CheckHungerCondition()
    {
        if (canDecreaseMeters)
        {
            // Passes 0.002 times the frame time, which is 0.002 per second of play, to the
            // slider's decrement.
            hungerSlider.DecrementSliderValue(Time.deltaTime * 0.002f);
        }      
    }
    #endregion
    #region Slider Empty Response
    /// <summary>
    /// One handler is shared by the empty events of all three meters, so GameController is not told
    /// which meter emptied.
    /// </summary>
    void SliderEmpty()
    {
        GameController.SharedController().SliderEmpty();
    }
    void QueenSliderEmpty()
    {
        SliderEmpty();
        GameController.SharedController().ShowTipText("Your King is out of energy. Game over!", 5f);
    }
    /// <summary>
    /// Each warning handler sends its message through GameController.SliderLessThan20, including
    /// the thirst and hunger handlers, which are wired to the sliders' 30 threshold events.
    /// </summary>
    void HealthSliderLessThan20()
    {
        GameController.SharedController().SliderLessThan20("Energy Low,\nHunt Now!");
    }
    void QueenHealthSliderLessThan20()
    {
        GameController.SharedController().SliderLessThan20("Your King is getting hungry!");
    }
    void WaterSliderLessThan30()
    {
        // The message is built from Controller.mainCharacter, giving "Your " + that value + " is
        // getting thirsty!".
        GameController.SharedController().SliderLessThan20("Your " + Controller.mainCharacter + " is getting thirsty!");
    }
    void HungerSliderLessThan30()
    {
        GameController.SharedController().SliderLessThan20("Your " + Controller.mainCharacter + " is getting hungry!");
    }
    #endregion
    #region Magic Pressed
    void InvincibilityPressed()
    {
        // Does nothing while the player is already invincible, so pressing again during the effect
        // spends no charge; the other spells below spend a charge unconditionally.
        if (!GameController.SharedController().player.isInvincible)
        {
            // The charge is spent and UpdateUI runs before the effect, so using the last charge
            // hides this button at once; UpdateMagicSpellCount keeps the stored count from going
            // below 0.
            MagicSpellButton.UpdateMagicSpellCount(MagicType.kInvincibility, -1);
            UpdateUI();
            GameController.SharedController().player.ApplyInvincibility();
        }
    }

    void IceBallPressed()
    {
        // Does not check the count first; the button is visible only while UpdateUI found the
        // count above zero.
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kIceBall, -1);
        UpdateUI();
        GameController.SharedController().player.ThrowIceBall();
    }

    void FireballPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kFireball, -1);
        UpdateUI();
        GameController.SharedController().player.ThrowFireball();
    }

    void LighteningPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kLightening, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyThunderbolt();
    }

    void HealthPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kHealth, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyHealth();
    }
    void PoisonPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kPoison, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyPoison();
    }

    void PlasmaPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kPlasma, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyPlasma();
    }

    void SuperPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kSuper, -1);
        UpdateUI();
        GameController.SharedController().player.ApplySuper();
    }
    #endregion
    #region Button Pressed
    /// <summary>
    /// Hides the HUD and minimap, hands control to the menu, then increments a persistent press
    /// counter.
    /// </summary>
    public void OnMenuPressed()
    {
        gameObject.SetActive(false);
        inGameMiniMapCanvasObj.SetActive(false);
        menuUI.OnGameMenuPressed();
        int count = KTPlayerPrefs.GetInt("MenuPressCount");
        count = count + 1;
        KTPlayerPrefs.SetInt("MenuPressCount", count);
        // Shows an interstitial on every third press: counts 3, 6 and 9 pass the modulo check,
        // while 1, 2 and 4 do not.
        if (count > 0 && count % 3 == 0)
        {
            AdManager.ShowInterstial(false);
        }
        GameController.SharedController().MenuPressed();
        PlayButtonClickSound();
    }

    public void OnAttackPressed()    
    {
        // Attack and jump are ignored before the game starts or while interaction is blocked.
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Attack();
        }
    }
    /// <summary>
    /// Double run is not gated by CanInteract or HasGameStarted, so presses and releases always
    /// reach the player.
    /// </summary>
    public void OnDoubleRunPressed()
    {
        GameController.SharedController().player.StartDoubleRun();
    }

    public void OnDoubleRunReleased()
    {
        GameController.SharedController().player.EndDoubleRun();
    }

    public void OnJumpPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Jump();
        }
    }

    /// <summary>
    /// Uses the same gate as attack; the click sound plays only when the gate passes.
    /// </summary>
    public void OnInvincibilityPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            InvincibilityPressed();
            PlayButtonClickSound();
        }
    }

    public void OnIceBallPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            IceBallPressed();
            PlayButtonClickSound();
        }
    }

    public void OnFireballPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            FireballPressed();
            PlayButtonClickSound();
        }
    }

    public void OnLighteningPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            LighteningPressed();
            PlayButtonClickSound();
        }
    }

    public void OnHealthPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            HealthPressed();
            PlayButtonClickSound();
        }
    }
    public void OnPoisonPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            PoisonPressed();
            PlayButtonClickSound();
        }
    }

    public void OnPlasmaPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            PlasmaPressed();
            PlayButtonClickSound();
        }
    }
    public void OnSuperPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            SuperPressed();
            PlayButtonClickSound();
        }
    }

    public void OnCallPressed()
    {
        // Not gated; help is requested regardless of game state.
        GameController.SharedController().AskForHelp();
    }

    public void OnSpecialAttackPressed()
    {
        
    }

    public void OnDrinkButtonPressed()
    {
        DrinkButtonPressed();
    }

    public void OnDrinkButtonReleased()
    {
        DrinkButtonReleased();
    }

    public void OnEatPressed()
    {
        EatButtonPressed();
    }

    public void OnEatReleased()
    {
        EatButtonReleased();
    }

    public void OnPickUpPressed()
    {
        PickUpPressed();
    }

    public void OnDropDownPressed()
    {
        DropDownPressed();
    }

    public void OnChatPressed()
    {
        // Init hides the chat panel, so it opens only on demand.
        chatPanel.Show(true);
    }
    #endregion
    #region Init Functions
    /// <summary>
    /// Each spell button is shown only while its stored count is above zero, so a count of 0 hides
    /// it; the level text is refreshed as well.
    /// </summary>
    public void UpdateUI()
    {
        invincibilityButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kInvincibility) > 0);
        iceBallButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kIceBall) > 0);
        fireballButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kFireball) > 0);
        lighteningButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kLightening) > 0);
        healthButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kHealth) > 0);
        poisonButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kPoison) > 0);
        plasmaButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kPlasma) > 0);
        superButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kSuper) > 0);
        UpdateGamePlayLevel();
    }

    public void UpdateGamePlayLevel()
    {
        // Writes the same current level into every text in the array; an empty array leaves
        // nothing to update.
        for (int i = 0; i < levelTexts.Length; i++)
        {
            levelTexts[i].text = Controller.GetLevel().ToString(); 
        }
    }

    public void OnResumePressed()
    {
        // Acts only while the controller reports CanInteract as false, and then calls
        // PauseGame(false).
        if(!GameController.SharedController().CanInteract)
        {
            GameController.SharedController().PauseGame(false);
            PlayButtonClickSound();
        }
        
    }

    public void SetupScoreText()
    {
        if (Controller.gameModeType == GameModeType.kOffline)
        {
            //If we are in Adventure Mode, do not show.
            scoreText.gameObject.SetActive(false);
        }
        else
        {
            // In modes other than offline, the score restarts at "Score: 0".
            scoreText.text = "Score: " + "0";
            scoreText.gameObject.SetActive(true);
        }
    }

    public void UpdateScore(int score)
    {
        scoreText.text = "Score: " + score;

    }
    public void EatButtonPressed()
    {
        isEatButtonPressed = true;
        // Eating calls the player's StartDrink with true, while the drink button calls it with
        // false.
        GameController.SharedController().player.StartDrink(true);
        // When the player is eating an enemy, ownership is checked for online play and the enemy's
        // be-eaten flag is set to false for the length of the hold; EatButtonReleased sets it back
        // to true.
        if (GameController.SharedController().player.eatingEnemy)
        {
            GameController.SharedController().player.CheckForOwnershipForOnlineGame();
            GameController.SharedController().player.SetEatingEnemyBeEaten(false);

        }
    }

    public void EatButtonReleased()
    {
        isEatButtonPressed = false;
        // The bar always resets to 0, so releasing early loses progress and the next hold starts
        // from empty.
        eatProgressBar.fillAmount = 0;
        GameController.SharedController().player.EndDrink();
        if (GameController.SharedController().player.eatingEnemy)
        {
            GameController.SharedController().player.SetEatingEnemyBeEaten(true);
        }
    }

    public void ShowEatButton(bool show)
    {
        // Unity's object check skips everything when no eat button is assigned. Showing the button
        // resets the bar; hiding it clears the held flag so a stale hold does not resume filling
        // when the button returns.
        if (eatButton)
        {
            if (show)
            {
                eatProgressBar.fillAmount = 0;
            }
            else
            {
                isEatButtonPressed = false;
            }
            eatButton.gameObject.SetActive(show);
        }
    }
    /// <summary>
    /// Starts the drink sound and the player's drink; drinking has no progress bar here.
    /// </summary>
    public void DrinkButtonPressed()
    {
        isDrinkButtonPressed = true;
        GameController.SharedController().soundManager.PlayDrinkSound();
        GameController.SharedController().player.StartDrink(false);
    }

    /// <summary>
    /// Reached both from the button and from ShowDrinkButton(false), so it checks for a live
    /// controller and player before stopping the sound and the drink.
    /// </summary>
    public void DrinkButtonReleased()
    {
        isDrinkButtonPressed = false;
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.StopDrinkSound();
            if (GameController.SharedController().player)
            {
                GameController.SharedController().player.EndDrink();
            }
        }
    }

    public void ShowPickUpButton (bool show)
    {
        // The pickup and drop buttons change only in offline mode; in other modes these calls
        // leave the buttons as they are.
        if(Controller.gameModeType == GameModeType.kOffline)
            pickUpButton.gameObject.SetActive(show);
    }

    public void ShowDropDownButton (bool show)
    {
        if (Controller.gameModeType == GameModeType.kOffline)
            dropButton.gameObject.SetActive(show);
    }

    public void ShowDrinkButton(bool show)
    {
        if (drinkButton)
        {
            drinkButton.gameObject.SetActive(show);
            // Hiding the drink button also ends any drink in progress, so a hold cannot outlast
            // the button.
            if (!show)
            {
                DrinkButtonReleased();
            }
        }
    }
    /// <summary>
    /// Picking food up hides the eat and pickup buttons and offers drop; outside offline mode only
    /// the eat button changes, but PickedUpFood still runs.
    /// </summary>
    public void PickUpPressed()
    {
        ShowEatButton(false);
        ShowPickUpButton(false);
        ShowDropDownButton(true);
        GameController.SharedController().player.PickedUpFood();
    }

    public void DropDownPressed()
    {
        ShowDropDownButton(false);
        GameController.SharedController().player.DroppedFood();
    }
    public void EnableCallButton()
    {           
       callButton.gameObject.SetActive(true);    
    }

    public void DisableCallButton()
    {
        callButton.gameObject.SetActive(false);
    }


    public void DisableGameQuitButton()
    {
        gameQuitButton.gameObject.SetActive(false);
    }

    public void EnableGameQuitButton()
    {
        gameQuitButton.gameObject.SetActive(true);
    }
    public void SetupChatItems(bool isChatAvailable)
    {
        chatButton.gameObject.SetActive(false);
    }

    public void Init()
    {
        messagesPanel.Init();
        // Thirst and hunger are initialised at 1 and then decremented by 0.2, so they begin below
        // full; health is set separately through InitializeHealth.
        thirstSlider.Init(1f);
        thirstSlider.DecrementSliderValue(0.2f);
        hungerSlider.Init(1f);
        hungerSlider.DecrementSliderValue(0.2f);

        // These subscriptions must match the removals in OnDestroy.
        healthSlider.SliderEmpty += SliderEmpty;
        healthSlider.SliderLessThan20 += HealthSliderLessThan20;

        thirstSlider.SliderEmpty += SliderEmpty;
        thirstSlider.SliderLessThan30 += WaterSliderLessThan30;

        hungerSlider.SliderEmpty += SliderEmpty;
        hungerSlider.SliderLessThan30 += HungerSliderLessThan30;

        // The contextual buttons and the chat panel start hidden, and their public Show and Enable
        // methods turn them on later.
        ShowDrinkButton(false);
        ShowEatButton(false);
        ShowDropDownButton(false);
        ShowPickUpButton(false);
        DisableCallButton();
        chatPanel.Show(false);
    }

    public void InitializeHealth(int health)
    {
        // Health gets its starting value from the caller, unlike thirst and hunger, which Init
        // fixes at 1.
        healthSlider.Init(health);
    }
    #endregion

    /// <summary>
    /// Shows total currency against the next level's threshold and places the bar between
    /// thresholds: with currency 1500, a current level value of 1000 and a next value of 2000, the
    /// fill is (1500-1000)/(2000-1000) = 0.5.
    /// </summary>
    public void UpdateGameplayCurrencyText(int collectedCurrency)
    {
        int currency = Controller.GetTotalCurrency();
        int nextLevelValue = Controller.GetNextLevelValue();
        currencyText.text = currency + "/" + nextLevelValue;
        float currentLevelValue = Controller.GetCurrentLevelValue();
        // Because currentLevelValue is a float, the subtractions and the division are done in
        // floating point, not integer division.
        levelProgressSlider.fillAmount = (currency - currentLevelValue) / (nextLevelValue - currentLevelValue);
        UpdatePointsCollectedUI(collectedCurrency);
    }
   
    public bool ReduceHealth(int decValue)
    {
        // Returns whatever the health slider's decrement reports.
        return healthSlider.DecrementSliderValue(decValue);
    }

    #region Utilities
    public void RefillHealth()
    {
        healthSlider.Refill();
    }
    public void RefillWater()
    {
        thirstSlider.Refill();
    }
    public void RefillHunger()
    {
        hungerSlider.Refill();
    }
    public void RefillStamina()
    {
        // Stamina is a plain progress bar, so refilling sets its fill to 1 directly instead of
        // calling a slider refill.
        staminaSlider.fillAmount = 1f;
    }

    public void HealPlayerHealth(float healVal)
    {
        healthSlider.IncrementCurrentHealth(healVal);
    }

    public bool DepleteStaminaBar()
    {
       // Removes 0.1 times the frame time on each call, so a full bar drained every frame lasts
       // about 10 seconds; the method returns false once fill reaches 0 or below and true
       // otherwise.
       staminaSlider.fillAmount -= (Time.deltaTime * 0.1f);

        if (staminaSlider.fillAmount <= 0)
        {
            return false;
        }

       return true;
    }

    public void DepleteHunger()
    {
        // Removes half the current value, so 0.8 becomes 0.4.
        hungerSlider.DecrementSliderValue(hungerSlider.CurrentValue / 2);
    }

    public void DepleteWater()
    {
        thirstSlider.DecrementSliderValue(thirstSlider.CurrentValue / 2);
    }

    #endregion

    #region CollectedPoints
    void UpdatePointsCollectedUI(int points)
    {
        // Shows the amount passed in, not a running total.
        pointsCollectedUI.text = "Points: " + points;
    }
    #endregion

}
