/*
 * Level grid for battle mode. On the first enable it creates twelve buttons numbered 1 to 12, and
 * on later enables it refreshes their stars. A click starts the level only when its number is at
 * most one above the highest level scored with more than one star.
 */
using UnityEngine;

public class BattleItems : MonoBehaviour
{
    public BattleButton battleButtonPrefab;
    public Transform buttonsParentTransform;

    private void OnEnable()
    {
        // An empty parent means the buttons have not been built yet.
        if (buttonsParentTransform.childCount == 0)
        {
            for (int i = 0; i < 12; i++)
            {
                var b = Instantiate(battleButtonPrefab, buttonsParentTransform);
                b.transform.localScale = battleButtonPrefab.transform.localScale;
                b.Init(i + 1, OnClickBattleButton);
            }
        }
        else
        {
            for (int i = 0; i < buttonsParentTransform.childCount; i++)
            {
                buttonsParentTransform.GetChild(i).GetComponent<BattleButton>().UpdateStars();
            }
        }
    }

    int GetMaximumUnlockedLevel()
    {
        int maxLevel = 0;
        for (int i = 0; i < buttonsParentTransform.childCount; i++)
        {
            if (buttonsParentTransform.GetChild(i).GetComponent<BattleButton>())
            {
                var button = buttonsParentTransform.GetChild(i).GetComponent<BattleButton>();
                // Only levels with more than one star count as cleared, and the highest such level
                // number wins.
                if (BattleButton.GetStars(button.LevelNumber) > 1 && button.LevelNumber > maxLevel)
                {
                    maxLevel = button.LevelNumber;
                }
            }
        }

        return maxLevel;
    }

    private void OnClickBattleButton(int levelNumber)
    {
        var maxUnlockedLevel = GetMaximumUnlockedLevel();
        // Example: if level 3 is the highest cleared level, levels 1 to 4 may be played; with none
        // cleared, only level 1 may be played.
        if (maxUnlockedLevel == 0)
        {
            maxUnlockedLevel = 1;
        }
        else
        {
            ++maxUnlockedLevel;
        }

        if (levelNumber <= maxUnlockedLevel)
        {
            FindObjectOfType<BattlesController>().Init(levelNumber);
        }
        else
        {
            // A locked level shows a popup whose callback just hides it.
            GameController.SharedController().uiController.uIHandler.menuUI.popup.Init("Clear previous level to unlock this one.", () =>
            {
                GameController.SharedController().uiController.uIHandler.menuUI.popup.Hide();
            }, true);
        }
    }
}
