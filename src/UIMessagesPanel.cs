/*
 * Keeps the HUD text labels and a yes/no popup behind set, show and hide calls. Init must run
 * first: it saves the starting instructions and message colour, which ResetInstructionsText and
 * the message methods restore, and hides every label but the instructions, plus the popup. Only
 * the message label has a coroutine, the fade, and every show, hide or fade call on it stops a
 * fade in progress.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD labels (message, help, ad, instructions) and the family yes/no popup. GameController
/// does any blinking by calling Show and Hide in turn.
/// </summary>
public class UIMessagesPanel : MonoBehaviour
{
    public Text messageText;
    public Text helpText;
    public Text adText;
    public Text instructionsText;
    public TwoButtonPopup familyAskPopup;

    /// <summary>
    /// Captured by Init; before Init, messageColor is the default, fully transparent colour, so
    /// restoring it would make the text invisible.
    /// </summary>
    private string defaultInstructions;
    private Color messageColor;

    public void Init()
    {
        defaultInstructions = instructionsText.text;
        messageColor = messageText.color;
        HideMessageText();
        HideHelpText();
        HideAdText();
        familyAskPopup.Hide();
    }

    public void SetMessageText(string text)
    {
        messageText.text = text;
    }

    public void ShowMessageText()
    {
        // Stopping the fade first keeps it from hiding the label again after it is shown.
        StopAllCoroutines();
        messageText.color = messageColor;
        messageText.gameObject.SetActive(true);
    }

    public void HideMessageText()
    {
        StopAllCoroutines();
        messageText.color = messageColor;
        messageText.gameObject.SetActive(false);
    }

    public void FadeOutMessageText()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        // Fades to transparent in 0.5 s, then hides the label and restores its colour.
        for (float alpha = 1f; alpha > 0f; alpha -= Time.deltaTime * 2f)
        {
            // Example: at 60 fps alpha drops by about 0.033 a frame, so the fade takes about 30
            // frames.
            messageText.color = new Color(messageColor.r, messageColor.g, messageColor.b, messageColor.a * alpha);
            yield return null;
        }
        messageText.color = messageColor;
        messageText.gameObject.SetActive(false);
    }

    public void SetHelpText(string text)
    {
        helpText.text = text;
    }

    public void ShowHelpText()
    {
        helpText.gameObject.SetActive(true);
    }

    public void HideHelpText()
    {
        helpText.gameObject.SetActive(false);
    }

    public void SetAdText(string text)
    {
        adText.text = text;
    }

    public void ShowAdText()
    {
        adText.gameObject.SetActive(true);
    }

    public void HideAdText()
    {
        adText.gameObject.SetActive(false);
    }

    public void SetInstructionsText(string text)
    {
        instructionsText.text = text;
    }

    public void ResetInstructionsText()
    {
        instructionsText.text = defaultInstructions;
    }

    public void ShowInstructionsText()
    {
        instructionsText.gameObject.SetActive(true);
    }

    public void HideInstructionsText()
    {
        instructionsText.gameObject.SetActive(false);
    }

    public void ShowFamilyAskPopup(Action yesAction, Action noAction)
    {
        // The question text is fixed; only the two actions vary.
        familyAskPopup.Init("Do you want this family member to join you?", yesAction, noAction);
    }
}
