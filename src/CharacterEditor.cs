using UnityEngine;

/// <summary>
/// Character edit screen: opening hides the default UI and mini map, closing brings them back and
/// re-applies the player's look.
/// </summary>
public class CharacterEditor : BaseUIPanel
{
    public void OpenMe()
    {
        gameObject.SetActive(true);
        GameController.SharedController().ShowEditScreen();
    }

    public void OnClosePressed()
    {
        PlayButtonClickSound();
        gameObject.SetActive(false);
        GameController.SharedController().HideEditScreen();
    }
}
