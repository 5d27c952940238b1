/*
 * Shows one page per child toggle, pairing them by index, and keeps the minimap and the
 * controller's map flag in step with the map page.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomToggleGroup : MonoBehaviour
{
    public GameObject[] pages;
    public GameObject miniFullMap;

    private Toggle[] toggles;

    void Start()
    {
        toggles = GetComponentsInChildren<Toggle>();

        for (int i = 0; i < toggles.Length; i++)
        {
            var toggle = toggles[i];
            // Every toggle reports to the same handler, which re-evaluates all pages rather than
            // only the one that changed.
            toggle.onValueChanged.AddListener(HandleToggleChanged);
        }

        UpdatePages();
    }

    private void HandleToggleChanged(bool isOn)
    {
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
        }

        UpdatePages();
    }

    private void UpdatePages()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // Pages beyond the number of toggles are left as they are.
            if (i >= toggles.Length)
            {
                break;
            }

            pages[i].SetActive(toggles[i].isOn);


            // The map page is recognised by its object name, in either of two spellings.
            if (pages[i].name.Equals("page_map") || pages[i].name.Equals("map"))
            {
                miniFullMap.gameObject.SetActive(pages[i].activeSelf);

                if (GameController.SharedController())
                {
                    GameController.SharedController().ShowingMap = pages[i].activeSelf;
                }
            }
        }
    }
}
