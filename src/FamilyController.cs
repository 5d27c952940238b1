using UnityEngine;

/// <summary>
/// Scene anchor for the clan (GameController.familyController); no members are used.
/// </summary>
public class FamilyController : MonoBehaviour
{
}
