using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD meter from 0 to max. Raises SliderEmpty when it reaches 0 and SliderLessThan20/30 when it
/// drops under 20% or 30%, once per crossing.
/// </summary>
public class KTSlider : MonoBehaviour
{
    public Image fillImage;

    public event Action SliderEmpty;
    public event Action SliderLessThan20;
    public event Action SliderLessThan30;

    private float maxValue;
    private float currentValue;

    public float CurrentValue
    {
        get
        {
            return currentValue;
        }
    }

    public void Init(float max)
    {
        maxValue = max;
        currentValue = max;
        UpdateFill();
    }

    /// <summary>
    /// Returns true when the meter is empty after the decrement.
    /// </summary>
    public bool DecrementSliderValue(float amount)
    {
        float previous = currentValue;
        currentValue = Mathf.Max(0f, currentValue - amount);
        UpdateFill();

        if (previous >= maxValue * 0.3f && currentValue < maxValue * 0.3f && SliderLessThan30 != null)
        {
            SliderLessThan30();
        }
        if (previous >= maxValue * 0.2f && currentValue < maxValue * 0.2f && SliderLessThan20 != null)
        {
            SliderLessThan20();
        }
        if (previous > 0f && currentValue <= 0f && SliderEmpty != null)
        {
            SliderEmpty();
        }
        return currentValue <= 0f;
    }

    public void Refill()
    {
        currentValue = maxValue;
        UpdateFill();
    }

    public void IncrementCurrentHealth(float value)
    {
        currentValue = Mathf.Min(maxValue, currentValue + value);
        UpdateFill();
    }

    void UpdateFill()
    {
        if (fillImage)
        {
            fillImage.fillAmount = maxValue > 0f ? currentValue / maxValue : 0f;
        }
    }
}
