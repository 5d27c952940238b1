/*
 * Exercises offline solo play: family members, the three boss stages and their saved kills,
 * ambushes, hunger and game over, the low-health warning, the in-game menu and the camera.
 * StartSolo boots, starts offline mode and lets 2 seconds run before the checks. Boss helpers work
 * on living GiantBossKill objects, killing them with damage equal to their health so stage changes
 * fire as in play. EmptyHunger drains the hunger meter and waits for the game over screen that
 * several tests start from.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using BossType = Constants.EnemyBossType;

public class OfflinePlayTests : PlayTest
{
    GameController Gc { get { return GameController.SharedController(); } }
    GameUI Hud { get { return Gc.uiController.uIHandler.gameUI; } }

    void StartSolo()
    {
        Boot();
        Do("click OfflineButton", "click StartOfflineButton", "wait 2");
    }

    static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

    // Living bosses of the stage now placed.
    static GiantBossKill[] Bosses() { return All<GiantBossKill>().Where(b => b.GetComponent<Enemy>().health > 0).ToArray(); }

    static void Kill(params GiantBossKill[] bosses)
    {
        // Damage equal to current health brings each boss to exactly 0, which Bosses then treats
        // as dead.
        foreach (GiantBossKill b in bosses) b.GetComponent<Enemy>().ApplyDamage(b.GetComponent<Enemy>().health, -1);
    }

    void EmptyHunger()
    {
        // Hunger starts at 0.8, so taking off 1 empties it; 3.5 seconds lets the game over screen
        // appear.
        Hud.hungerSlider.DecrementSliderValue(1);
        Do("wait 3.5");
    }

    [Fact]
    public void CallWithoutSoldiers_FindFamilyMember_CallBringsItAlong()
    {
        StartSolo();
        Assert.Contains("Help: You don't have any Soliders yet", Do("click CallButton"));
        FamilyMember member = All<FamilyMember>().First();
        // One unit from a family member is close enough for the find message within half a second.
        Gc.player.transform.position = member.transform.position + Vector3.right;
        Assert.Contains("Message: You found a / family member!!", Do("wait 0.5"));
        Assert.Contains("Help: Help is on the Way", Do("click CallButton"));
        // After moving 30 units away, the called member follows within 20 units in a second, while
        // the other member stays idle.
        Gc.player.transform.position += new Vector3(0, 0, 30);
        Do("wait 1");
        Assert.InRange(Vector3.Distance(member.transform.position, Gc.player.transform.position), 0, 20);
        Assert.Equal(Constants.FamilyMemberState.kFamilyMemberIdle, All<FamilyMember>().Single(m => m != member).state);
    }

    [Fact]
    public void BossStagesInOrder_KillsSaved_ResetFromGameOver()
    {
        StartSolo();
        GiantBossKill[] normal = Bosses();
        Assert.Equal(8, normal.Length);
        // Killing all but the first normal boss shows Boss Defeated and saves each kill as
        // non-super.
        Kill(normal.Skip(1).ToArray());
        Assert.Contains("Message: Boss Defeated", Screen());
        Assert.Equal(new[] { normal[0] }, Bosses());
        Assert.True(OfflineBossItem.IsBossKilled(normal[1].bossType, false));
        Kill(normal[0]);
        Assert.Contains("Message: Killed All Bosses! / Get Ready for Clan Enemies", Screen());
        // The next stage is placed within 0.1 seconds: a single butterfly clan enemy, then eight
        // super bosses.
        Do("wait 0.1");
        GiantBossKill clan = Bosses().Single();
        Assert.Equal(BossType.kEnemyButterFly, clan.bossType);
        Kill(clan);
        Assert.Contains("Message: Killed All Clan Enemies! / Get Ready for Super Bosses", Screen());
        Do("wait 0.1");
        Assert.Equal(8, Bosses().Count(b => b.isSuper));
        Kill(Bosses());
        Assert.Contains("Message: Killed All Super Bosses!", Screen());
        Assert.True(Controller.AreAllBossesDefeated() && Controller.AreAllEnemyClansDefeated() && Controller.AreAllSuperBossesDefeated());

        // Resetting is done from the game over screen; afterwards the button is gone and all three
        // stages read as not defeated.
        EmptyHunger();
        Do("click ResetBossesButton");
        Assert.DoesNotContain("ResetBossesButton", Screen());
        Assert.False(Controller.AreAllBossesDefeated() || Controller.AreAllEnemyClansDefeated() || Controller.AreAllSuperBossesDefeated());
    }

    // Saved kills decide the first stage placed; the reset button shows only when all are done.
    [Theory]
    [InlineData(1, "clan")]
    [InlineData(2, "super")]
    [InlineData(3, "")]
    public void BossStageOnStartFollowsSavedKills(int stagesKilled, string placed)
    {
        Boot();
        BossType[] bosses = { BossType.kBossSpider, BossType.kBossPlantMonster, BossType.kBossBee, BossType.kBossDragonFly,
            BossType.kBossRhinoBeetle, BossType.kBossScorpion, BossType.kBossAnt, BossType.kBossEagle };
        // stagesKilled above 0 saves the eight normal kills, above 1 the butterfly clan kill,
        // above 2 the super kills; e.g. 2 saves normal and clan, so super bosses are placed.
        foreach (BossType b in bosses)
        {
            if (stagesKilled > 0) OfflineBossItem.SetBossKilled(b, false);
            if (stagesKilled > 2) OfflineBossItem.SetBossKilled(b, true);
        }
        if (stagesKilled > 1) OfflineBossItem.SetBossKilled(BossType.kEnemyButterFly, false);
        Do("click OfflineButton", "click StartOfflineButton", "wait 1");
        GiantBossKill[] now = Bosses();
        // A stage is classed by its living bosses: none, all super, all butterflies, or otherwise
        // normal.
        string stage = now.Length == 0 ? "" : now.All(b => b.isSuper) ? "super" : now.All(b => b.bossType == BossType.kEnemyButterFly) ? "clan" : "normal";
        Assert.Equal(placed, stage);
        Assert.Equal(placed == "clan" ? 1 : placed == "" ? 0 : 8, now.Length);
        EmptyHunger();
        Assert.Equal(stagesKilled == 3, Screen().Contains("ResetBossesButton"));
    }

    [Fact]
    public void AmbushSpawnsBehindPlayerWithMessage_RunsAwayLater()
    {
        StartSolo();
        // Coarser 0.25-second frames make up to 200 simulated seconds cheaper; the usual 1/30 is
        // restored before asserting.
        EngineHost.FrameTime = 0.25f;
        string said = "";
        for (int i = 0; i < 200 && !said.Contains("Ambush Attack"); i++) said = Do("wait 1");
        EngineHost.FrameTime = 1f / 30;
        Assert.Contains("Ambush Attack", said);
        Enemy ambusher = All<AmbushEnemy>().Single().GetComponent<Enemy>();
        Assert.True(ambusher.isAmbushEnemy);
        Assert.True(ambusher.health < 30, "weakened");
        // A negative z in the player's local space means the ambusher stands behind the player.
        Assert.True(Gc.player.transform.InverseTransformPoint(ambusher.transform.position).z < 0, "behind");
        // The ambusher runs away within 15 seconds and is gone 8 seconds later.
        Do("wait 15");
        Assert.Equal(Constants.EnemyState.kEnemyRunAway, ambusher.State);
        Do("wait 8");
        Assert.Empty(All<AmbushEnemy>());
    }

    [Theory]
    [InlineData("RestartButton", "MenuButton")]
    [InlineData("GameOverExitButton", "OfflineButton")]
    [InlineData("GameOverMoreGamesButton", "MoreGamesToggle [x]")]
    public void HungerDrains_EmptyMeterEndsGame_GameOverButtons(string button, string shownAfter)
    {
        StartSolo();
        Assert.Contains("Hunger: 0.8", Screen());
        // In 5 seconds hunger falls only from 0.8 to 0.79.
        Do("wait 5");
        Assert.Contains("Hunger: 0.79", Screen());
        EmptyHunger();
        string over = Screen();
        Assert.Contains("player at (0.0, 0.0, 0.0) facing 0 deg, kPlayerDead", over);
        Assert.Contains("buttons: RestartButton, GameOverMoreGamesButton, RemoveAdsButton, GameOverExitButton", over);
        Assert.DoesNotContain("OfflineButton", over);
        Do("click " + button, "wait 2");
        string after = Screen();
        Assert.Contains(shownAfter, after);
        // Only Restart gives a started game with an idle player and all eight bosses back.
        Assert.Equal(button == "RestartButton", after.Contains("kPlayerIdle") && Bosses().Length == 8 && Gc.GameState == Constants.GameState.kGameStateStarted);
    }

    // The low-health warning shows once per crossing of 20; healing arms it again.
    [Fact]
    public void LowHealthWarnsOncePerCrossing()
    {
        StartSolo();
        const string warning = "Message: Energy Low, / Hunt Now!";
        // From 100, 78 leaves 22, still above 20; 4 more reach 18 and warn.
        Gc.uiController.ReduceHealth(78);
        Assert.DoesNotContain(warning, Screen());
        Gc.uiController.ReduceHealth(4);
        Assert.Contains(warning, Screen());
        Do("wait 7");
        // After the warning has faded, going from 18 down to 13 shows nothing, since the line was
        // already crossed.
        Gc.uiController.ReduceHealth(5);
        Assert.DoesNotContain("Message:", Screen());
        Gc.HealPlayer(100);
        // Healing re-arms the warning, so 85 off a healed 100 warns again at 15.
        Gc.uiController.ReduceHealth(85);
        Assert.Contains(warning, Screen());
    }

    [Fact]
    public void MenuPausesAndResumes_EveryThirdPressCounted_MapShowsMapPage()
    {
        StartSolo();
        for (int i = 0; i < 3; i++)
        {
            string menu = Do("click MenuButton") + Screen();
            Assert.Contains("buttons: ResumeButton, ExitButton, RestartGameButton", menu);
            Assert.Equal(0f, Time.timeScale);
            Do("click ResumeButton");
            Assert.Contains("MenuButton", Screen());
            Assert.Equal(1f, Time.timeScale);
        }
        // Three menu presses leave MenuPressCount at 3.
        Assert.Equal(3, KTPlayerPrefs.GetInt("MenuPressCount"));
        // The map button pauses the game and opens the map page of the menu.
        string map = Do("click MapButton");
        Assert.Contains("MapTitle: Map", map);
        Assert.Contains("MapToggle [x]", Screen());
        Assert.True(Gc.ShowingMap);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void CameraIntroThenBack_SwitchTop_DragSpringsBack_PinchZooms()
    {
        Boot();
        Do("click OfflineButton", "click StartOfflineButton");
        // The intro camera sits higher and farther back, then settles to the back view within 3
        // seconds.
        Assert.Contains("camera at local (0.0, 4.7, -8.7), angles (16, 0, 0)", Screen());
        Do("wait 3");
        const string back = "camera at local (0.0, 2.5, -6.0), angles (10, 0, 0), field of view 60";
        Assert.Contains(back, Screen());
        Do("click CameraButton", "wait 3");
        Assert.Contains("camera at local (0.0, 12.0, -3.0), angles (70, 0, 0)", Screen());
        // In the top view a drag keeps height and pitch, and switching back restores the back
        // view.
        Do("drag 5 0", "wait 3");
        Assert.Contains("12.0, -3.0), angles (70, ", Screen());
        Do("click CameraButton", "wait 3");
        Assert.Contains(back, Screen());

        // In the back view a drag moves the camera and it springs back after 3 seconds, printed as
        // -0.0 and a roll of 360.
        Do("drag 5 0");
        Assert.DoesNotContain(back, Screen());
        Do("wait 3");
        Assert.Contains("camera at local (-0.0, 2.5, -6.0), angles (10, 0, 360)", Screen());

        // Pinching zooms the field of view, stopping at 30 in and 80 out.
        Do("pinch 100");
        Assert.Contains("field of view 30", Screen());
        Do("pinch -1000");
        Assert.Contains("field of view 80", Screen());
    }
}
