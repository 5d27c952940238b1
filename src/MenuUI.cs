using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the menu canvas: popups, the main page, settings, upgrades and the game-over page.
/// </summary>
public class MenuUI : BaseUIPanel
{
    public Popup popup;
    public TwoButtonPopup twoButtonPopup;
    public MainPageUI mainPageUI;
    public Toggle moreGamesToggle;
    public GameOverUI gameOverUI;
    public SettingsUI settingsUI;
    public UpgradesUI upgradesUI;
    public GameObject pauseItemsObj;

    public void Init()
    {
        popup.Hide();
        twoButtonPopup.Hide();
        gameOverUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// The pause items (Resume, Exit) show whenever the menu comes back over a running game,
    /// from the Menu or the Map button.
    /// </summary>
    void OnEnable()
    {
        pauseItemsObj.SetActive(GameController.SharedController() && GameController.SharedController().isGameStarted);
    }

    public void UpdateUI()
    {
        mainPageUI.UpdateUI();
        foreach (GetPointsUI getPointsUI in GetComponentsInChildren<GetPointsUI>())
        {
            getPointsUI.UpdateUI();
        }
    }

    public void ShowPopup(string msg, Action onOk, bool showButton)
    {
        popup.Init(msg, onOk, showButton);
    }

    public void HidePopup()
    {
        popup.Hide();
    }

    public void ShowGameOver()
    {
        GameController.SharedController().uiController.DisableGameUI();
        gameObject.SetActive(true);
        mainPageUI.mainItemsObj.SetActive(false);
        pauseItemsObj.SetActive(false);
        gameOverUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts solo play, or the shared part of battles play (BattlesController.Init calls this
    /// through MainPageUI.OnStartBattlesGamePressed and sets up the waves itself).
    /// </summary>
    public void PlayOfflineGame()
    {
        Controller.gameModeType = GameModeType.kOffline;
        GameController gameController = GameController.SharedController();
        gameController.StartOnlineGame(false);
        gameController.InitializePlayer();
    }

    /// <summary>
    /// In-game Menu: the menu comes back with the pause items instead of the mode buttons. GameUI
    /// hides the HUD and GameController pauses.
    /// </summary>
    public void OnGameMenuPressed()
    {
        gameObject.SetActive(true);
        mainPageUI.mainItemsObj.SetActive(false);
        pauseItemsObj.SetActive(true);
    }

    public void OnResumePressed()
    {
        UIController uiController = GameController.SharedController().uiController;
        pauseItemsObj.SetActive(false);
        uiController.DisableMenuUI();
        uiController.EnableGameUI();
        uiController.uIHandler.gameUI.OnResumePressed();
    }
}
