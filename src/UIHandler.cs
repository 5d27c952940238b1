using UnityEngine;

/// <summary>
/// Holds the two canvases and the character-editor preview settings of the current reskin.
/// </summary>
public class UIHandler : MonoBehaviour
{
    public GameUI gameUI;
    public MenuUI menuUI;

    [HideInInspector] public Animator characterEditorPrefab;
    [HideInInspector] public string mainTextureProperty;
    [HideInInspector] public float lightIntensity;

    public void SetCharacter(Animator characterEditorPrefab, string mainTextureProperty, float lightIntensity)
    {
        this.characterEditorPrefab = characterEditorPrefab;
        this.mainTextureProperty = mainTextureProperty;
        this.lightIntensity = lightIntensity;
    }
}
