using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Music and sound-effect volume sliders (0..1); every change is saved and applied to the playing
/// sources.
/// </summary>
public class SettingsUI : MonoBehaviour
{
    public Slider musicSlider;
    public Slider sfxSlider;

    private bool isLoaded, isLoading;

    void OnEnable()
    {
        LoadValues();
    }

    void LoadValues()
    {
        // Setting a slider raises its change handler; nothing is saved while loading.
        isLoading = true;
        musicSlider.value = Controller.GetMusicValue();
        sfxSlider.value = Controller.GetSFXValue();
        isLoading = false;
        isLoaded = true;
    }

    public void OnMusicChanged(float value)
    {
        if (!isLoading)
        {
            SetValues();
        }
    }

    public void OnSfxChanged(float value)
    {
        if (!isLoading)
        {
            SetValues();
        }
    }

    /// <summary>
    /// Sliders never shown yet are first loaded from the saved values, so saving them does not
    /// overwrite the volumes with the sliders' defaults.
    /// </summary>
    public void SetValues()
    {
        if (!isLoaded)
        {
            LoadValues();
        }
        Controller.SetMusicValue(musicSlider.value);
        Controller.SetSFXValue(sfxSlider.value);
        SoundManager soundManager = GameController.SharedController().soundManager;
        soundManager.ApplyVolume();
        soundManager.AdjustBackgroundVolume(musicSlider.value);
    }
}
