using UnityEngine;

/// <summary>
/// Character edit screen: opening hides the default UI and mini map and shows a preview of the
/// character; the player picks one of the current skin's textures and tattoos, which is saved for
/// slot 0. Closing brings the UI back and re-applies the player's look.
/// </summary>
public class CharacterEditor : BaseUIPanel
{
    GameObject preview, previewTatoo;

    public void OpenMe()
    {
        gameObject.SetActive(true);
        GameController.SharedController().ShowEditScreen();
        UIHandler uiHandler = GameController.SharedController().uiController.uIHandler;
        preview = Instantiate(uiHandler.characterEditorPrefab).gameObject;
        preview.AddComponent<Light>().intensity = uiHandler.lightIntensity;
        ShowPick();
    }

    public void OnTexturePressed(int index)
    {
        PlayButtonClickSound();
        Controller.SetTextureIndex(0, index);
        ShowPick();
    }

    public void OnTatooPressed(int index)
    {
        PlayButtonClickSound();
        Controller.SetTatooIndex(0, index);
        ShowPick();
    }

    // The preview wears the saved texture, under the skin's texture property, and the saved tattoo.
    void ShowPick()
    {
        KTPlayer skinPlayer = (KTPlayer)Resources.Load(GameController.SharedController().CurrentSkin + "/Player", typeof(KTPlayer));
        string textureProperty = GameController.SharedController().uiController.uIHandler.mainTextureProperty;
        int textureIndex = Controller.GetTextureIndex(0);
        int tatooIndex = Controller.GetTatooIndex(0);
        if (textureIndex < skinPlayer.skinTextures.Length)
        {
            foreach (Renderer meshRenderer in preview.GetComponentsInChildren<Renderer>())
            {
                meshRenderer.material.SetTexture(textureProperty, skinPlayer.skinTextures[textureIndex]);
            }
        }
        if (previewTatoo)
        {
            Destroy(previewTatoo);
        }
        if (tatooIndex < skinPlayer.tatoos.Length)
        {
            previewTatoo = Instantiate(skinPlayer.tatoos[tatooIndex], preview.transform);
            previewTatoo.SetActive(true);
        }
    }

    public void OnClosePressed()
    {
        PlayButtonClickSound();
        Destroy(preview);
        gameObject.SetActive(false);
        GameController.SharedController().HideEditScreen();
    }
}
