using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 0..1 bar over an Image's fill; without an Image the value is kept on its own.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public Image fillImage;

    private float value;

    public float fillAmount
    {
        get
        {
            return fillImage ? fillImage.fillAmount : value;
        }
        set
        {
            this.value = Mathf.Clamp01(value);
            if (fillImage)
            {
                fillImage.fillAmount = this.value;
            }
        }
    }
}
