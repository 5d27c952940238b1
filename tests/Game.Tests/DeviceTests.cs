using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class DeviceTests : PlayTest, IDisposable
{
    /// <summary>
    /// Every line EngineHost logs while this test runs, in order.
    /// </summary>
    readonly List<string> log = new List<string>();

    public DeviceTests() { EngineHost.OnLog += log.Add; }

    void IDisposable.Dispose()
    {
        // Unhooking is needed because OnLog is static and would otherwise keep feeding this dead
        // instance's list.
        EngineHost.OnLog -= log.Add;
        // WatchToEnd is static, so a test that turns it off would leak into later tests without
        // this reset.
        HeyzapStandIn.WatchToEnd = true;
        // Within this explicit interface implementation, a plain Dispose call cannot bind to
        // itself, so it reaches the inherited Dispose.
        Dispose();
    }

    /// <summary>
    /// Counts only exact matches, so other Heyzap lines such as hide or available are not counted
    /// as shows.
    /// </summary>
    int Shown() { return log.Count(l => l == "Heyzap interstitial show"); }

    void BootPhone() { Boot(RuntimePlatform.Android); }

    void StartOffline() { Do("click OfflineButton", "click StartOfflineButton", "wait 2"); }

    [Fact]
    public void Phone_ShowsStartAd_AndEveryThirdMenuPressAsksForOne()
    {
        // Must be set before booting, because the start ad is decided during boot.
        Controller.canPlayStartingAd = true;
        BootPhone();
        Assert.Equal(1, Shown());
        StartOffline();
        Do("click MenuButton", "click ResumeButton", "click MenuButton", "click ResumeButton");
        Assert.Equal(1, Shown());
        Do("click MenuButton", "wait 200");
        Assert.Equal(2, Shown());
        Assert.Equal(3, PlayerPrefs.GetInt("MenuPressCount"));
        // The menu is still open after the ad, so the game stays paused with health untouched at
        // 100.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(100f, GameController.SharedController().uiController.healthSlider.CurrentValue);
    }

    [Fact]
    public void AdDuringPlay_PausesAndMutes_HideResumes()
    {
        BootPhone();
        StartOffline();
        int before = Shown();
        float scaleWhileShown = -1;
        bool mutedWhileShown = false;
        // Samples time scale and mute state while the ad is still up, at the moment its hide is
        // logged, since afterwards both are restored.
        Action<string> atHide = l =>
        {
            if (l != "Heyzap interstitial hide") return;
            scaleWhileShown = Time.timeScale;
            mutedWhileShown = EngineHost.FindAll<AudioSource>(false).Any(s => s.mute);
        };
        EngineHost.OnLog += atHide;
        // Emptying the slider and pressing restart after 4 seconds is what brings an interstitial
        // here.
        GameController.SharedController().SliderEmpty();
        Do("wait 4", "click RestartButton", "wait 1");
        EngineHost.OnLog -= atHide;
        Assert.Equal(before + 1, Shown());
        Assert.Equal(0f, scaleWhileShown);
        Assert.True(mutedWhileShown);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(EngineHost.FindAll<AudioSource>(false), s => s.mute);
        Assert.Contains("PointsCollected: Points: 0", Screen());
    }

    [Fact]
    public void ProUser_GetsNoInterstitials()
    {
        // Seeds saved prefs before boot; each line is name, type letter and value split by tabs,
        // here proVersion set to 1.
        Directory.CreateDirectory(dataDir);
        File.WriteAllText(Path.Combine(dataDir, "PlayerPrefs.txt"), "proVersion\ti\t1\n");
        Controller.canPlayStartingAd = true;
        BootPhone();
        StartOffline();
        Do("click MenuButton", "click ResumeButton", "click MenuButton", "click ResumeButton", "click MenuButton", "wait 1");
        // The game still asks for an interstitial, but a pro user never gets as far as checking
        // availability or showing one.
        Assert.Contains("Ad Show Interstial", log);
        Assert.DoesNotContain("Heyzap interstitial available", log);
        Assert.Equal(0, Shown());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RewardedVideo_PaysOnlyOnCompleteView(bool toEnd)
    {
        BootPhone();
        // Set after boot so only the rewarded video below is affected; disposal puts it back to
        // true.
        HeyzapStandIn.WatchToEnd = toEnd;
        string said = Do("click GetPointsButton", "click WatchVideoButton", "click YesButton", "wait 0.5");
        Assert.Equal(toEnd, said.Contains("Video Complete. / You earned 500."));
        Assert.Equal(toEnd ? 500 : 0, Controller.GetCurrency());
        Do("toggle MainToggle", "click 2XButton", "click YesButton", "wait 0.5");
        // The 2X offer also rides on a video, so the multiplier becomes 2 only for a full view and
        // stays 1 otherwise.
        Assert.Equal(toEnd ? 2 : 1, PointsMultiplayerController.GetMultiplayer());
    }

    [Theory]
    [InlineData("BuyPack1Button", "80,000")]
    [InlineData("BuyPack2Button", "200,000")]
    [InlineData("BuyPack3Button", "500,000")]
    public void PaidPack_GrantsItsPoints(string pack, string points)
    {
        Boot();
        BillingStandIn.AnswerPaid = true;
        string screen = Do("click GetPointsButton", "click " + pack, "wait 0.5", "screen");
        Assert.Contains("ShopAdventurePoints: " + points, screen);
        // Half a second is enough for the paid answer to clear the Please Wait popup.
        Assert.DoesNotContain("Please Wait", screen);
    }

    [Fact]
    public void PaidValuePack_MakesProRemovesAdsUnlocksEverySpell()
    {
        Boot();
        BillingStandIn.AnswerPaid = true;
        Do("click GetPointsButton", "click BuyValuePackButton", "wait 0.5");
        Assert.True(Controller.isProVersion);
        Assert.Equal(1, PlayerPrefs.GetInt("proVersion"));
        // The value pack gives pro status and spells but no points.
        Assert.Equal(0, Controller.GetCurrency());
        Assert.DoesNotContain("Lock: Level", Do("toggle MagicToggle", "screen"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Share_OnAndroidWritesImageAndCallsPlugin_ElsewhereNothing(bool android)
    {
        // The cast gives both branches one nullable type; null boots on the default platform.
        Boot(android ? RuntimePlatform.Android : (RuntimePlatform?)null);
        // Calls is a shared running list, so only entries after this baseline belong to this
        // share.
        int calls = AndroidJavaObject.Calls.Count;
        ShareController.SharedController().ShowView(Controller.sharingMessage, new byte[] { 1, 2, 3 }, 1, 3);
        string file = Path.Combine(Application.persistentDataPath, "sharingImage.png");
        Assert.Equal(android, File.Exists(file));
        List<string> made = AndroidJavaObject.Calls.Skip(calls).ToList();
        // One Android share makes three plugin calls, one of which passes the message and ends
        // with the image path.
        Assert.Equal(android ? 3 : 0, made.Count);
        if (android) Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        if (android) Assert.Contains(made, c => c.StartsWith("AndroidJavaClass com.ralvorix.sharelib.ShareController.Share(" + Controller.sharingMessage) && c.EndsWith(file + ")"));
        if (!android) return;
        // Sharing without an image overwrites the file with no bytes and makes three more calls,
        // six since the baseline.
        ShareController.SharedController().ShowView(Controller.sharingMessage);
        Assert.Empty(File.ReadAllBytes(file));
        Assert.Equal(6, AndroidJavaObject.Calls.Count - calls);
    }

    [Fact]
    public void AppActivatedAtStartAndOnResume_OnceAfterReturnsToMenu()
    {
        // The count is static and grows across tests, so only the change from this baseline is
        // checked.
        int before = FB.ActivateCount;
        BootPhone();
        Assert.Equal(before + 1, FB.ActivateCount);
        StartOffline();
        // Leaving to the menu, starting again and restarting must not start Heyzap a second time.
        Do("click MenuButton", "click ExitButton", "wait 1", "click OfflineButton", "click StartOfflineButton", "wait 2", "click MenuButton", "click RestartGameButton", "wait 1");
        Assert.Equal(1, log.Count(l => l.StartsWith("HeyzapAds.Start")));
        // Pausing does not activate; resuming does, adding one more.
        Do("pause");
        Assert.Equal(before + 1, FB.ActivateCount);
        Do("resume");
        Assert.Equal(before + 2, FB.ActivateCount);
    }
}
