/*
 * Gives callers one component for reaching the game and menu UI: most public methods pass the call
 * straight on to uIHandler's gameUI, its messagesPanel, or menuUI. Awake initialises Controller
 * and both UI parts, and Start then refreshes the menu. The class also keeps a small leaderboard
 * as a list of PlayerScore entries keyed by id. After every add or remove, it sorts the list by
 * score and rebuilds the leaderboard text.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Linq;

public class UIController : MonoBehaviour
{
	public GameObject mapUIObj;
	public UIHandler uIHandler;

	/// <summary>
	/// Leaderboard entries, at most one per id, because AddPlayerScore updates a matching entry
	/// instead of adding a second one.
	/// </summary>
	private List<PlayerScore> scores = new List<PlayerScore>();

	void Awake ()
	{
		// Done in Awake, so Controller and both UI parts are set up before Start refreshes the
		// menu UI.
		Controller.Init ();

		uIHandler.gameUI.Init ();
		uIHandler.menuUI.Init ();
	}

	void Start()
	{
		uIHandler.menuUI.UpdateUI ();
	}

	public void InitializeHealth(int health)
	{
		uIHandler.gameUI.InitializeHealth (health);
	}

	public void ShowLowCurrencyPopup()
	{
		// HidePopup is passed as the callback, so dismissing this popup simply hides it again.
		uIHandler.menuUI.ShowPopup ("Not enough Adventure\nPoints to purchase this item.",
			uIHandler.menuUI.HidePopup,
			true);
	}

	public void UpdateMenuUI()
	{
		uIHandler.menuUI.UpdateUI ();
	}

	public void UpdateGameUI()
	{
		uIHandler.gameUI.UpdateUI ();
	}


	public void UpdateGameplayLevel()
	{
		uIHandler.gameUI.UpdateGamePlayLevel ();
	}

	public void UpdateGameplayCurrencyText (int collectedCurrency) {
		uIHandler.gameUI.UpdateGameplayCurrencyText (collectedCurrency);
	}

	public void SetMessageText(string text)
	{
		uIHandler.gameUI.messagesPanel.SetMessageText (text);
	}

	public void ShowMessageText()
	{
		uIHandler.gameUI.messagesPanel.ShowMessageText ();
	}

	public void HideMessageText()
	{
		uIHandler.gameUI.messagesPanel.HideMessageText ();
	}

	public void FadeOutMessageText()
	{
		uIHandler.gameUI.messagesPanel.FadeOutMessageText ();
	}

	public void SetHelpText(string text)
	{
		uIHandler.gameUI.messagesPanel.SetHelpText (text);
	}

	public void ShowHelpText()
	{
		uIHandler.gameUI.messagesPanel.ShowHelpText ();
	}

	public void HideHelpText()
	{
		uIHandler.gameUI.messagesPanel.HideHelpText ();
	}

	public void SetAdText(string text)
	{
		uIHandler.gameUI.messagesPanel.SetAdText (text);
	}

	public void ShowPickUpButton (bool show) 
	{
		uIHandler.gameUI.ShowPickUpButton (show);
	}

	public void ShowDropDownButton (bool show) 
	{
		uIHandler.gameUI.ShowDropDownButton (show);
	}


	public void PickUpPressed () 
	{
		uIHandler.gameUI.PickUpPressed ();
	}
	
	public void DropDownPressed () 
	{
		uIHandler.gameUI.DropDownPressed ();
	}

	public void SetInstructionsText(string text)
	{
		uIHandler.gameUI.messagesPanel.SetInstructionsText (text);
	}

	public void ResetInstructionsText()
	{
		uIHandler.gameUI.messagesPanel.ResetInstructionsText ();
	}

	public void ShowAdText()
	{
		uIHandler.gameUI.messagesPanel.ShowAdText ();
	}

	public void HideAdText()
	{
		uIHandler.gameUI.messagesPanel.HideAdText ();
	}

	public void ShowInstructionsText()
	{
		uIHandler.gameUI.messagesPanel.ShowInstructionsText ();
	}

	public void HideInstructionsText()
	{
		uIHandler.gameUI.messagesPanel.HideInstructionsText ();
	}

	public bool ReduceHealth(int decValue)
	{
		return uIHandler.gameUI.ReduceHealth (decValue);
	}
	
	public void RefillHealth()
	{
		uIHandler.gameUI.RefillHealth ();
	}

	public void RefillWater()
	{
		uIHandler.gameUI.RefillWater ();
	}

	public void RefillHunger()
	{
		uIHandler.gameUI.RefillHunger ();
	}

	public void RefillStamina()
	{
		uIHandler.gameUI.RefillStamina ();
	}

	public void HealPlayerHealth(float healVal)
	{
		uIHandler.gameUI.HealPlayerHealth (healVal);
	}

	public void ShowDrinkButton (bool show)
	{
		uIHandler.gameUI.ShowDrinkButton (show);
	}

	public void ShowEatButton (bool show)
	{
		uIHandler.gameUI.ShowEatButton (show);
	}

	public void DrinkButtonPressed()
	{
		uIHandler.gameUI.DrinkButtonPressed ();
	}

	public void DrinkButtonReleased()
	{
		uIHandler.gameUI.DrinkButtonReleased ();
	}



	
	public void ShowGameOverItems()
	{
		uIHandler.menuUI.ShowGameOver ();
	}

	public bool DepleteStaminaBar()
	{
		return uIHandler.gameUI.DepleteStaminaBar ();
	}

	public void UpdateQuestTitle(string title)
	{
		ShowInstructionsText ();
		SetInstructionsText (title);
	}

	public void ShowFamilyAskPopup(Action yesAction, Action noAction)
	{	
		uIHandler.gameUI.messagesPanel.ShowFamilyAskPopup (yesAction, noAction);
	}

	public GameObject gameOverItems
	{
		get{ 
			return uIHandler.menuUI.gameOverUI.gameObject;
		}
	}

	/// <summary>
	/// Hides the game UI and the map UI object together; EnableGameUI shows both again.
	/// </summary>
	public void DisableGameUI()
	{
		uIHandler.gameUI.gameObject.SetActive (false);
		mapUIObj.SetActive (false);
	}

	public void EnableGameUI()
	{
		uIHandler.gameUI.gameObject.SetActive (true);
		mapUIObj.SetActive (true);
	}

	public void DisableMenuUI()
	{
		uIHandler.menuUI.gameObject.SetActive (false);
	}

	public void EnableMenuUI()
	{
		uIHandler.menuUI.gameObject.SetActive (true);
	}

	public void EnableCallButton()
	{
		uIHandler.gameUI.EnableCallButton ();
	}

	public void DisableCallButton()
	{
		uIHandler.gameUI.DisableCallButton ();
	}

	public void DisableGameQuitButton()
	{
		uIHandler.gameUI.DisableGameQuitButton ();
	}

	public void EnableGameQuitButton()
	{
		uIHandler.gameUI.EnableGameQuitButton ();
	}

	public void DepleteHunger()
	{
		uIHandler.gameUI.DepleteHunger ();
	}

	public void DepleteWater()
	{
		uIHandler.gameUI.DepleteWater ();
	}

	public void SetupScoreText()
	{
		uIHandler.gameUI.SetupScoreText ();
	}

	public void UpdateScore(int score)
	{
		uIHandler.gameUI.UpdateScore (score);
	}

	public void SetupChatItems(bool isChatAvailable)
	{
		uIHandler.gameUI.SetupChatItems (isChatAvailable);
	}

	public ChatUIPanel chatPanel
	{
		get{ 
			return uIHandler.gameUI.chatPanel;
		}
	}

	public void OnChatPressed()
	{
		uIHandler.gameUI.OnChatPressed ();
	}

	public void HidePopup()
	{
		uIHandler.menuUI.HidePopup ();
	}

	public void EnemyEatPressed()
	{
	}

	public void EnemyEatReleased()
	{
	}

	public void PersistSoundValues()
	{
		uIHandler.menuUI.settingsUI.SetValues ();
	}

	public void UpdateUpgradesUI()
	{
		uIHandler.menuUI.upgradesUI.UpdateUI ();
	}


	public Button chatButton
	{
		get{ 
			return uIHandler.gameUI.chatButton;
		}
	}

	public KTSlider healthSlider
    {
		get{ 
			return uIHandler.gameUI.healthSlider;
		}
	}

	/// <summary>
	/// Each Purchase method asks MagicSpellButton for one unit of its magic type, then refreshes
	/// the game UI so the values shown stay current.
	/// </summary>
	public void PurchaseInvicibility(bool isForced = false)
	{
		MagicSpellButton.PurchaseMagicSpell (MagicType.kInvincibility, 1);
		uIHandler.gameUI.UpdateUI ();
	}

	public void PurchaseIceBall(bool isForced = false)
	{
		MagicSpellButton.PurchaseMagicSpell (MagicType.kIceBall, 1);
		uIHandler.gameUI.UpdateUI ();
	}

	public void PurchaseFireball(bool isForced = false)
	{
		MagicSpellButton.PurchaseMagicSpell (MagicType.kFireball, 1);
		uIHandler.gameUI.UpdateUI ();
	}

	public void PurchaseLightening(bool isForced = false)
	{
		MagicSpellButton.PurchaseMagicSpell (MagicType.kLightening, 1);
		uIHandler.gameUI.UpdateUI ();
	}

	/// <summary>
	/// Sorts the list by score, highest first, then writes one numbered line per player. For
	/// example, A with 3 and B with 5 give "1. B 5 kills" followed by "2. A 3 kills".
	/// OrderByDescending is stable, so equal scores keep their insertion order. An empty list gives
	/// an empty string, which clears the leaderboard text.
	/// </summary>
	private void UpdatePlayersScore()
	{
		scores = scores.OrderByDescending(s => s.score).ToList();

		string scoreStr = string.Empty;
		for (int i = 0; i < scores.Count; ++i) {
			scoreStr += string.Format ("{0}. {1} {2} kills\n", i + 1, scores [i].playerName, scores [i].score);
		}
		uIHandler.gameUI.leaderboardText.text = scoreStr;
	}

	public void AddPlayerScore(string playerName, int score, string id)
	{
		PlayerScore scoreObj = null;
		// Linear search by id. When an entry matches, it keeps its stored name and only its score
		// is replaced.
		for (int i = 0; i < scores.Count; ++i) {
			if (scores [i].id == id) {
				scoreObj = scores [i];
				break;
			}
		}

		if (scoreObj == null) {
			scoreObj = new PlayerScore (playerName, score, id);
			scores.Add (scoreObj);
		} else {
			scoreObj.score = score;
		}

		UpdatePlayersScore ();
	}

	/// <summary>
	/// An unknown id leaves the list unchanged, but the leaderboard text is still rebuilt.
	/// </summary>
	public void RemovePlayerScore(string id)
	{
		PlayerScore scoreObj = null;
		for (int i = 0; i < scores.Count; ++i) {
			if (scores [i].id == id) {
				scoreObj = scores [i];
				break;
			}
		}

		if (scoreObj != null) {
			scores.Remove (scoreObj);
		}

		UpdatePlayersScore ();
	}

	/// <summary>
	/// Depends on the list having been sorted by the last add or remove, so index 0 holds the
	/// highest score. With no entries, the indexer throws ArgumentOutOfRangeException.
	/// </summary>
	public string GetWinnerPlayerName()
	{
		return scores [0].playerName;
	}

	/// <summary>
	/// A mutable record for one leaderboard entry: id is used to match entries, while the name and
	/// score are what gets displayed.
	/// </summary>
	private class PlayerScore {
		public string playerName;
		public int score;
		public string id;
		public PlayerScore(string playerName, int score, string id) {
			this.playerName = playerName;
			this.score = score;
			this.id = id;
		}
	}
}
