/*
 * Covers the main menu pages: start screen, player name, points shop, 2X multiplier, magic shop,
 * collection crafting, character editor, sound settings, page toggles and the level curve. Each
 * test boots, drives the menu with PlayTest's text commands, then checks printed screen text
 * together with state read from Controller and related classes. A second Boot inside a test acts
 * as an app restart, so what it asserts is what was saved. Music and Shown pick components out of
 * EngineHost.FindAll, Shown skipping any copy that is not active in the hierarchy.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : PlayTest
{
    [Fact]
    public void StartShowsNameLevelPointsAndTitle_PlaysMusic_PausesBehindMenu()
    {
        Boot();
        string screen = Screen();
        Assert.Contains("GameTitle: Dragon Lands", screen);
        Assert.Contains("Level: 1", screen);
        Assert.Contains("AdventurePoints: 0", screen);
        Assert.Contains("NameField: [Player]", screen);
        Assert.Contains(EngineHost.FindAll<AudioSource>(false), s => s.isPlaying && s.clip != null && s.clip.name == "Menu-Music");
        // A time scale of 0 shows the game is paused behind the menu.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void NameIsSavedAndShownAfterRestart_EmptyNameIgnored()
    {
        Boot();
        // Typing an empty name after Rex leaves Rex stored.
        Do("type NameField Rex", "type NameField ");
        Assert.Equal("Rex", Controller.GetUserName());
        // Booting again shows the name came back from saved data.
        Boot();
        Assert.Contains("NameField: [Rex]", Screen());
    }

    [Fact]
    public void VideoPaysAndRaisesNextReward_PackPurchaseAnsweredUnpaidGivesNothing()
    {
        Boot();
        string shop = Do("click GetPointsButton");
        Assert.Contains("FreeVideoPoints: Get 500 Free Points", shop);
        Assert.Contains("Pack2Points: 200,000", shop);
        // The first video pays 500 and the second 750, so the shop shows 1,250 and the next offer
        // rises to 1000.
        string seen = Do("click WatchVideoButton", "click YesButton", "click PopupOkButton", "click WatchVideoButton", "click YesButton");
        Assert.Contains("PopupMessage: Video Complete. / You earned 500.", seen);
        Assert.Contains("PopupMessage: Video Complete. / You earned 750.", seen);
        Assert.Contains("ShopAdventurePoints: 1,250", seen);
        Assert.Contains("FreeVideoPoints: Get 1000 Free Points", seen);
        Do("click PopupOkButton");
        // Clicked straight through EngineHost instead of a command so the Please Wait popup can be
        // seen before the store answers.
        EngineHost.Click(Shown<Button>("BuyPack1Button"));
        Assert.Contains("PopupMessage: Please Wait...", Screen());
        // With BillingStandIn.AnswerPaid left off, the answer is unpaid: the popup closes, points
        // stay 1,250 and the price shows only dots.
        Do("wait 0.2");
        string after = Screen();
        Assert.DoesNotContain("PopupMessage", after);
        Assert.Contains("ShopAdventurePoints: 1,250", after);
        Assert.Contains("Pack1Price: ...", after);
        Assert.Equal(1250, Controller.GetCurrency());
    }

    [Fact]
    public void TwoXDoublesPlayPoints_ShowsCountdown_EndsAtExpiry()
    {
        Boot();
        Assert.Contains("Question: Do you want to watch an ad and DOUBLE your points for the next 10 minutes?", Do("click 2XButton"));
        Assert.Contains("PopupMessage: You have enabled 2X Points", Do("click YesButton"));
        Assert.Equal(2, PointsMultiplayerController.GetMultiplayer());
        // Expiry is set 10 minutes ahead; the 9.9 lower bound allows for time spent since.
        Assert.InRange((PointsMultiplayerController.GetExpiryDateTime() - DateTime.Now).TotalMinutes, 9.9, 10);
        Do("click PopupOkButton", "click OfflineButton", "click StartOfflineButton", "wait 1");
        // 100 play points show as 200 while 2X is on.
        GameController.SharedController().UpdateData(100);
        Assert.Contains("Points: 200", Screen());
        Boot();
        // After a restart the popup counts down from the saved expiry, reading 09:5x.
        Assert.Contains("PopupMessage: You are getting 2X Points /  / 09:5", Do("click 2XButton"));
        // Writing a past expiry in round-trip "o" format forces the multiplier to end; 0.1 seconds
        // later the popup has closed and the multiplier is back to 1.
        PlayerPrefs.SetString("pointsMultiplierExpiry", DateTime.Now.AddSeconds(-1).ToString("o"));
        Do("wait 0.1");
        Assert.DoesNotContain("PopupMessage", Screen());
        Assert.Equal(1, PointsMultiplayerController.GetMultiplayer());
        Assert.Contains("Question: Do you want to watch an ad", Do("click 2XButton"));
    }

    [Fact]
    public void MagicShopChecksPointsAndLevel_PurchaseDeductsAndCounts()
    {
        Boot();
        // With 0 points the invincibility purchase is refused for cost.
        Assert.Contains("PopupMessage: Not Enough Adventure Points to purchase this item", Do("click MagicButton", "click BuyInvincibilityButton"));
        Assert.Contains("PopupMessage: You must achieve level 2 to purchase this item.", Do("click PopupOkButton", "click BuyIceBallButton"));
        // 2500 points reach level 2, so the ice ball can be bought; at 1500 it leaves 1,000, and
        // the level stays 2 because spending does not lower lifetime points.
        Controller.UpdateCurrency(2500);
        // Switching to the main page and back refreshes the magic page.
        string bought = Do("click PopupOkButton", "toggle MainToggle", "toggle MagicToggle", "click BuyIceBallButton");
        Assert.Contains("MagicAdventurePoints: 1,000", bought);
        Assert.Contains("IceBallCount: 1", bought);
        Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(MagicType.kIceBall));
        Assert.Equal(2, Controller.GetLevel());
    }

    [Fact]
    public void CollectionTogglesShowUnlocks_CraftOnlyWhenAllPartsUnlocked()
    {
        Boot();
        Controller.UnlockBook(BookType.kBlack);
        Controller.UnlockGem(GemType.kBlue);
        // With only the black book and blue gem unlocked, the craft button for invincibility stays
        // disabled.
        Do("toggle UpgradesToggle");
        Assert.Contains("BookBlack [x], BookBlue [ ]", Screen());
        Assert.Contains("PotionBlue [x]", Screen());
        Assert.Contains("CraftInvincibilityButton (disabled)", Screen());
        Controller.UnlockChest(ChestType.kBlue);
        // The page is reopened to refresh it after the blue chest unlock; invincibility crafting
        // is then allowed while ice ball crafting is still disabled.
        Do("toggle MainToggle", "toggle UpgradesToggle");
        string screen = Screen();
        Assert.Contains("ChestBlue [x], ChestGreen [ ]", screen);
        Assert.Contains("KeyBlue [x]", screen);
        Assert.Contains("OtherMagicBlue [x]", screen);
        Assert.Contains("MagicInvincibility [ ]", screen);
        Assert.DoesNotContain("CraftInvincibilityButton (disabled)", screen);
        Assert.Contains("CraftIceBallButton (disabled)", screen);
        Do("click CraftInvincibilityButton");
        Assert.True(Controller.IsMagicCrafted(MagicType.kInvincibility));
        Assert.Contains("MagicInvincibility [x]", Screen());
        // A crafted item shows its deactive child instead of active, and stays disabled when the
        // page is rebuilt.
        Button craft = Shown<Button>("CraftInvincibilityButton");
        Assert.False(craft.transform.Find("active").gameObject.activeSelf);
        Assert.True(craft.transform.Find("deactive").gameObject.activeSelf);
        Do("toggle MainToggle", "toggle UpgradesToggle");
        Assert.Contains("CraftInvincibilityButton (disabled)", Screen());
    }

    [Fact]
    public void EditorPicksTextureAndTattoo_CloseAppliesThem_NewGameWearsThem()
    {
        Boot();
        GameController gc = GameController.SharedController();
        Do("click EditorButton");
        string screen = Screen();
        Assert.Contains("EditorTitle: Edit Character", screen);
        Assert.DoesNotContain("GameTitle", screen);
        // Texture buttons run only up to the number of skin textures.
        Assert.DoesNotContain("TextureButton" + (gc.player.skinTextures.Length + 1), screen);
        Assert.False(gc.miniMap.activeSelf);
        // Buttons are numbered from 1, so button 2 selects index 1, as the saved indexes below
        // show.
        Do("click TextureButton2", "click TattooButton2");
        // The preview model is the only Animator in the scene; closing the editor destroys it.
        GameObject preview = EngineHost.FindAll<Animator>(false).Single().gameObject;
        Assert.Equal("Skin2", preview.GetComponentsInChildren<Renderer>()[0].material.mainTexture.name);
        Assert.Equal("Tattoo2(Clone)", preview.transform.GetChild(1).name);
        Do("click EditorCloseButton");
        Assert.Empty(EngineHost.FindAll<Animator>(false));
        Assert.Contains("GameTitle: Dragon Lands", Screen());
        Assert.DoesNotContain("EditorTitle", Screen());
        Assert.True(gc.miniMap.activeSelf);
        Assert.Equal(1, Controller.GetTextureIndex(0));
        Assert.Equal(1, Controller.GetTatooIndex(0));
        Assert.Same(gc.player.skinTextures[1], gc.player.meshRenderers[0].material.mainTexture);
        // Of the three tattoos only index 1 is shown on the player.
        Assert.Equal(new[] { false, true, false }, gc.player.tatoos.Select(t => t.activeSelf));
        Do("click OfflineButton", "click StartOfflineButton", "wait 2");
        Assert.Contains("wearing Skin2, Tattoo2", Screen());
    }

    [Fact]
    public void VolumesAreSavedAndAppliedToPlayingSources()
    {
        Boot();
        // The type command sets each slider's value.
        Do("toggle SettingsToggle", "type MusicSlider 0.3", "type SfxSlider 0.6");
        Assert.Equal(0.3f, Controller.GetMusicValue(), 3);
        Assert.Equal(0.6f, Controller.GetSFXValue(), 3);
        Assert.Equal(0.3f, Music().volume, 3);
        // The sfx volume reaches sources such as the one playing buttonClip.
        Assert.Equal(0.6f, EngineHost.FindAll<AudioSource>(false).First(s => s.clip != null && s.clip.name == "buttonClip").volume, 3);
        Boot();
        Assert.Equal(0.3f, Music().volume, 3);
        string screen = Do("toggle SettingsToggle", "screen");
        // Slider values print with two decimals.
        Assert.Contains("MusicSlider: 0.30", screen);
        Assert.Contains("SfxSlider: 0.60", screen);
    }

    [Fact]
    public void BottomTogglesSwitchPages_MapShowsFullMap_MoreGamesFromMenuAndGameOver()
    {
        Boot();
        GameController gc = GameController.SharedController();
        Assert.Contains("MapTitle: Map", Do("toggle MapToggle"));
        Assert.True(gc.ShowingMap);
        Assert.True(gc.fullMiniMap.activeSelf);
        Do("toggle MainToggle");
        Assert.False(gc.ShowingMap);
        Assert.False(gc.fullMiniMap.activeSelf);
        Assert.Contains("MoreGamesTitle: More Games", Do("click MoreGamesButton"));
        Assert.Contains("MoreGamesToggle [x]", Screen());
        Assert.DoesNotContain("GameTitle", Screen());
        Do("toggle MainToggle", "click OfflineButton", "click StartOfflineButton", "wait 1");
        // Game over is shown directly from the HUD menu, without ending the run, to reach its more
        // games button.
        gc.uiController.uIHandler.menuUI.ShowGameOver();
        Do("click GameOverMoreGamesButton", "wait 1");
        Assert.Contains("MoreGamesTitle: More Games", Screen());
        Assert.Contains("MoreGamesToggle [x]", Screen());
    }

    [Theory]
    [InlineData(999, 1, 0, 1000)]
    [InlineData(1000, 2, 1000, 3000)]
    [InlineData(10000000, 30, 435000, 465000)]
    public void LevelFollowsLifetimePoints_CappedAt30_SpendingKeepsLevel(int total, int level, int current, int next)
    {
        Boot();
        Controller.UpdateCurrency(total);
        // Half is spent with integer division, e.g. 999 spends 499 and keeps 500, while the
        // lifetime total stays at 999.
        Controller.UpdateCurrency(-total / 2);
        Assert.Equal(total - total / 2, Controller.GetCurrency());
        Assert.Equal(total, Controller.GetTotalCurrency());
        // Level follows lifetime points: 999 is level 1 with bounds 0 to 1000, 1000 is level 2
        // with 1000 to 3000, and 10,000,000 stops at level 30 with 435000 to 465000.
        Assert.Equal(level, Controller.GetLevel());
        Assert.Equal(current, Controller.GetCurrentLevelValue());
        Assert.Equal(next, Controller.GetNextLevelValue());
    }

    static AudioSource Music()
    {
        return EngineHost.FindAll<AudioSource>(false).First(s => s.clip != null && s.clip.name == "Menu-Music");
    }

    /// <summary>
    /// Names can repeat across pages, so only a component whose object is active in the hierarchy
    /// counts.
    /// </summary>
    static T Shown<T>(string name) where T : Component
    {
        return EngineHost.FindAll<T>(false).First(c => c.name == name && c.gameObject.activeInHierarchy);
    }
}
