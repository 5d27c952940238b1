/*
 * Shows a matchmaking message with optional leave, close and refresh buttons and reports back
 * through two events. Show and Hide both stop running coroutines, so at most one timer is pending
 * and a hidden popup never fires onTimerEnd. The refresh button hides itself and asks the shared
 * PhotonMatchMaker to join the lobby.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Matchmaking status popup. Each Show restarts a timer (real time, the menu runs paused) that
/// raises onTimerEnd; its close and leave buttons raise onCloseButtonPressed.
/// </summary>
public class MatchMakerPopup : MonoBehaviour
{
    public Text messageText;
    public GameObject leaveButton;
    public GameObject closeButton;
    public GameObject refreshButton;
    public float timerDuration = 4f;

    public event Action onTimerEnd;
    public event Action onCloseButtonPressed;

    public void Show(string text)
    {
        messageText.text = text;
        gameObject.SetActive(true);
        // Stopping first means a repeated Show restarts the full timerDuration instead of letting
        // an earlier timer fire early.
        StopAllCoroutines();
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        yield return new WaitForSecondsRealtime(timerDuration);
        if (onTimerEnd != null)
        {
            onTimerEnd();
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void ShowLeaveButton(bool show)
    {
        leaveButton.SetActive(show);
    }

    public void ShowCloseButton(bool show)
    {
        closeButton.SetActive(show);
    }

    public void ShowRefreshButton(bool show)
    {
        refreshButton.SetActive(show);
    }

    public void OnClosePressed()
    {
        // Hides before raising the event, so a handler that calls Show again leaves the popup
        // visible.
        Hide();
        if (onCloseButtonPressed != null)
        {
            onCloseButtonPressed();
        }
    }

    public void OnRefreshPressed()
    {
        // The button disappears at once, so it cannot request the lobby again until it is shown
        // again.
        ShowRefreshButton(false);
        PhotonMatchMaker.SharedInstance().JoinLobby();
    }
}
