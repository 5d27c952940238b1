using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-button popup; the button runs the action given to Init (which usually hides the popup).
/// </summary>
public class Popup : MonoBehaviour
{
    public Text messageText;
    public Button okButton;

    private Action onButton;

    public void Init(string message, Action onButton, bool showButton)
    {
        this.onButton = onButton;
        SetText(message);
        okButton.gameObject.SetActive(showButton);
        gameObject.SetActive(true);
    }

    public void SetText(string text)
    {
        messageText.text = text;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnButtonPressed()
    {
        if (onButton != null)
        {
            onButton();
        }
    }
}
