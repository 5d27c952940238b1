using UnityEngine;

/// <summary>
/// Scene anchor for visual effects, found by GameController.InitializeItems; no members are used.
/// </summary>
public class EffectsHandler : MonoBehaviour
{
}
