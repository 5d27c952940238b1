using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds level number and percentage texts alongside a progress bar.
/// </summary>
[RequireComponent(typeof(UIProgressBar))]
public class LevelUpProgressBar : MonoBehaviour
{

    public Text levelNumberText;
    public Text percantageText;
}
