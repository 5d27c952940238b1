/*
 * Base panel whose subclasses play the shared button click sound, only when a game controller
 * exists.
 */
using UnityEngine;

public class BaseUIPanel : MonoBehaviour
{
    protected void PlayButtonClickSound()
    {
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
        }
    }
}
