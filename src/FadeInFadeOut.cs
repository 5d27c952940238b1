using UnityEngine;

/// <summary>
/// The screen fader. GameController holds it; nothing in the game fades it yet.
/// </summary>
public class FadeInFadeOut : MonoBehaviour
{
}
