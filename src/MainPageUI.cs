/*
 * Runs the main menu: a main section with offline and battle subsections, navigation to the
 * get-points and more-games panels along with their tab toggles, the player's name and level, and
 * a 2X points offer. Enabling the panel always returns it to the main section. The 2X offer either
 * shows a live countdown, which Update drives while shouldUpdateTime is set, or plays a rewarded
 * ad whose completion sets the points multiplier. Offline and battle games both start through
 * menuUI.PlayOfflineGame, after Controller.isBattlesMode has been set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPageUI : BaseUIPanel {

    public MenuUI menuUI;
    public CharacterEditor characterEditor;

    public GameObject getPointsObj;
    public GameObject moreGamesObj;
    public GameObject mainItemsObj;
    public GameObject offlineItemsObj;
    public GameObject battleItemsObj;

    public Toggle mainToggle;
    public Toggle getPointsToggle;
    public Toggle moreGamesToggle;
    public Toggle magicToggle;

    public InputField nameTextField;

    public Text gameTitleText;
    public Text levelText;
    public Text totalAdventurePointsText;

    private const int defaultMultiplier = 2;
    
    /// <summary>
    /// True while the 2X countdown popup is open; the popup's close button clears it, and so does
    /// running out of time.
    /// </summary>
    private bool shouldUpdateTime;

	void OnEnable () {
        ShowMainUI();
	}

    private void ShowMainUI()
    {
        mainItemsObj.SetActive(true);
        offlineItemsObj.SetActive(false);
        battleItemsObj.SetActive(false);
        UpdateUI();
    }
    void Update()
    {
        if (shouldUpdateTime)
        {
            // Seconds left until the 2X expiry; at zero or below, the popup is hidden and updates
            // stop after this frame's text is set.
            int totalSeconds = (int)(PointsMultiplayerController.GetExpiryDateTime() - System.DateTime.Now).TotalSeconds;
            if (totalSeconds <= 0)
            {
                menuUI.HidePopup();
                shouldUpdateTime = false;
            }
            System.TimeSpan t = System.TimeSpan.FromSeconds(totalSeconds);

            // Formats minutes and seconds with two digits each, so 125 seconds shows as "02:05".
            menuUI.popup.SetText(string.Format("You are getting 2X Points\n\n{0}:{1}",t.Minutes.ToString("00"), t.Seconds.ToString("00"))); 
        }
    }

    #region Rewarded video
    /// <summary>
    /// Sets the multiplier to defaultMultiplier, which is 2, after unregistering the callback so a
    /// later ad does not grant it again through this panel.
    /// </summary>
    private void RewardedVideoComplete()
    {
        menuUI.ShowPopup("You have enabled 2X Points", menuUI.HidePopup, true);
        AdManager.UnRegisterRewardVideoCompletion();
        PointsMultiplayerController.SetMultiplayer(defaultMultiplier);
    }
    #endregion
    public void OnEditorPressed()
    {
        PlayButtonClickSound();
        characterEditor.OpenMe();
    }

    public void OnMoreGamesPressed()
    {
        PlayButtonClickSound();
        gameObject.SetActive(false);
        moreGamesObj.SetActive(true);
        mainToggle.isOn = false;
        moreGamesToggle.isOn = true;
        PlayButtonClickSound();
    }

    public void OnRestartPressed(string eventName)
    {
        GameController.SharedController().RestartPressed();
        PlayButtonClickSound();
		Controller.UpdateRestartCount ();
    }

    public void OnGetPointsPressed()
    {
        gameObject.SetActive(false);
        getPointsObj.SetActive(true);
        // Switching panels also moves the tab toggles so the tab bar matches the visible panel.
        mainToggle.isOn = false;
        getPointsToggle.isOn = true;
        PlayButtonClickSound();
    }

    public void OnEndEditName(string name)
    {
        // Null or empty names are ignored and the stored name stays; UpdateUI later writes the
        // stored name back into the field.
        if(name!=null && !name.Equals(string.Empty))
            Controller.SetUserName(name);       
    }
    public void OnOnlineGamePressed()
    {
        // The ShowItems object is shown only if one exists in the scene, and the mode is set to
        // online before the lobby is joined.
        if (FindObjectOfType<ShowItems>())
            FindObjectOfType<ShowItems>().Show();
        Controller.gameModeType = GameModeType.kOnline;
        PhotonMatchMaker.SharedInstance().JoinLobby();
        PlayButtonClickSound();
    }

    public void OnOfflineGamePressed()
    {
        PlayButtonClickSound();
        offlineItemsObj.SetActive(true);
        mainItemsObj.SetActive(false);
    }

    public void OnStartOfflineGamePressed()
    {
        // This flag is the only difference from OnStartBattlesGamePressed.
        Controller.isBattlesMode = false;
        menuUI.PlayOfflineGame();
        PlayButtonClickSound();
    }

    public void UpdateUI()
    {
        string name = Controller.GetUserName();
        nameTextField.text = name;
        // The level and title texts are optional and skipped when unassigned, while the name field
        // and points text must be assigned.
        if (levelText != null)
        {
            levelText.text = Controller.GetLevel().ToString();
        }
        if (gameTitleText != null)
        {
            gameTitleText.text = "" + Controller.gameTitleMenu;
        }
        totalAdventurePointsText.text = Controller.GetCurrency().ToString("n0");
    }

    public void OnBattlePressed()
    {
        PlayButtonClickSound();
        battleItemsObj.SetActive(true);
        mainItemsObj.SetActive(false);
    }

    public void OnStartBattlesGamePressed()
    {
        Controller.isBattlesMode = true;
        menuUI.PlayOfflineGame();
        PlayButtonClickSound();
    }

    public void OnMagicPressed()
    {
        PlayButtonClickSound();
        magicToggle.isOn = true;
    }
    public void On2XPressed()
    {
        PlayButtonClickSound();
        int multiplayer = PointsMultiplayerController.GetMultiplayer();
        // A multiplier above 1 means 2X is already active, so the countdown popup opens instead of
        // a second ad offer.
        if (multiplayer > 1)
        {
            
            menuUI.popup.Init("You are getting 2X Points", () =>
            {
                shouldUpdateTime = false;
                menuUI.popup.Hide();
            },true);
            shouldUpdateTime = true;
        }
        else
        {
            menuUI.twoButtonPopup.Init("Do you want to watch an ad and DOUBLE your points for the next " + PointsMultiplayerController.timeInMinutesFor2X + " minutes?", () =>
            {
                bool available = AdManager.ShowRewardedVideo();
                if (available)
                {
                    AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
                    // As in the points panel, completion is called at once on platforms other than
                    // Android and iPhone.
                    if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
                        RewardedVideoComplete();
                }
                else
                {
                    menuUI.ShowPopup("No Video Available\nTry Again Later.", menuUI.HidePopup, true);
                }
            }, () => { });
        }
    }

    public void OnOfflineBackPressed()
    {
        ShowMainUI();
    }

    public void OnBattlesBackPressed()
    {
        ShowMainUI();
    }
}
