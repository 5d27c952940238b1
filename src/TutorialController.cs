using UnityEngine;

/// <summary>
/// Scene anchor for the tutorial (GameController.tutorialController); no members are used.
/// </summary>
public class TutorialController : MonoBehaviour
{
}
