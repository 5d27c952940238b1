/*
 * Handles the game-over buttons. Most of them play the click sound and set GameController's static
 * restart type before calling RestartPressed. The boss reset instead clears all bosses and then
 * unlocks the spider boss.
 */
using Stores;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : BaseUIPanel
{
    public void OnShowMoreGamesPressed()
    {
        PlayButtonClickSound();
        GameController.restartType = RestartType.kMoreGames;
        GameController.SharedController().RestartPressed();
    }

    public void OnRestartPressed(string eventName)
    {
        PlayButtonClickSound();
        Controller.UpdateRestartCount();

        GameController.restartType = RestartType.kOffline;
        // Battle mode replaces the offline default with the battles restart type.
        if (Controller.isBattlesMode)
        {
            GameController.restartType = RestartType.kBattles;
        }

        GameController.SharedController().RestartPressed();
    }

    public void OnRemoveAdsPressed()
    {

    }

    public void OnExitPressed()
    {
        PlayButtonClickSound();
        GameController.restartType = RestartType.kNone;
        AdManager.ShowInterstial(false);
        GameController.SharedController().RestartPressed();
    }

    public void OnResetBossesPressed(GameObject button)
    {
        Controller.ResetAllBosses();
        button.SetActive(false);
        PlayButtonClickSound();
        // The spider boss is unlocked only after the reset has cleared every boss.
        Controller.SetUnlockBoss(Constants.EnemyBossType.kBossSpider);
    }
}
