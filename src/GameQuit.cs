using UnityEngine;

/// <summary>
/// In-game quit confirmation: Yes leaves the match for the menu, No closes the popup.
/// </summary>
public class GameQuit : BaseUIPanel
{
    public void Show()
    {
        PlayButtonClickSound();
        gameObject.SetActive(true);
    }

    public void OnYesPressed()
    {
        PlayButtonClickSound();
        if (Controller.gameModeType == GameModeType.kOnline)
        {
            PhotonMatchMaker.SharedInstance().LeaveRoom();
        }
        GameController.restartType = RestartType.kNone;
        GameController.SharedController().RestartPressed();
    }

    public void OnNoPressed()
    {
        PlayButtonClickSound();
        gameObject.SetActive(false);
    }
}
