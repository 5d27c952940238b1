/*
 * Level button for battle mode: it shows its level number and fills star images from a star count
 * saved in PlayerPrefs for each level.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BattleButton : MonoBehaviour
{
    const string battleModeKey = "battleModeKey";

    public Text levelText;
    public StarGroup[] stars;

    private int levelNumber;

    public int LevelNumber
    {
        get
        {
            return levelNumber;
        }
    }

    public static int GetStars(int levelNumber)
    {
        // The key is the constant prefix plus the number, so level 3 reads "battleModeKey3"; a
        // level that was never saved gives 0.
        return PlayerPrefs.GetInt(battleModeKey + levelNumber, 0);
    }

    public static void SetStars(int levelNumber, int stars)
    {
        PlayerPrefs.SetInt(battleModeKey + levelNumber, stars);
        PlayerPrefs.Save();
    }

    public void Init(int levelNumber, System.Action<int> OnClick)
    {
        levelText.text = levelNumber.ToString();
        // The lambda captures the level number, so a click hands that number to the callback.
        GetComponent<Button>().onClick.AddListener(() => OnClick(levelNumber));
        this.levelNumber = levelNumber;
        UpdateStars();
    }

    public void UpdateStars()
    {
        var numStars = GetStars(levelNumber);
        for (int i = 0; i < stars.Length; i++)
        {
            // Stars fill from the left: with 2 saved, indices 0 and 1 are shown and the rest are
            // hidden.
            if (i + 1 <= numStars)
            {
                stars[i].filledStar.gameObject.SetActive(true);
            }
            else
            {
                stars[i].filledStar.gameObject.SetActive(false);
            }
        }
    }
}

[System.Serializable]
public class StarGroup
{
    public Image emptyStar, filledStar;
}
