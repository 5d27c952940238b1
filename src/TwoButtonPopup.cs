/*
 * Holds the choices for one question at a time: each Init replaces the message and both actions.
 * Hiding before the action runs lets an action open the popup again with new choices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no dialog; either button hides it and then runs its action.
/// </summary>
public class TwoButtonPopup : MonoBehaviour
{
    public Text messageText;

    private Action onYes, onNo;

    public void Init(string message, Action onYes, Action onNo)
    {
        this.onYes = onYes;
        this.onNo = onNo;
        messageText.text = message;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnYesPressed()
    {
        Hide();
        if (onYes != null)
        {
            onYes();
        }
    }

    public void OnNoPressed()
    {
        Hide();
        if (onNo != null)
        {
            onNo();
        }
    }
}
