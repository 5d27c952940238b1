/*
 * Drives battle mode end to end through PlayTest's text commands and checks what the screen
 * prints, the stars BattleButton saves and the currency Controller keeps. Stars are seeded with
 * BattleButton.SetStars after Boot and before the battle list is opened, so locking follows them.
 * Long fights go through Play, which keeps every step's output so that short-lived messages can
 * still be matched.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : PlayTest
{
    // Runs the game a second at a time (a message shows for 3 s only), returning all it printed.
    string Play(int seconds, string each = "wait 1")
    {
        // Each step runs the given command and then one more second of waiting; joining every
        // step's output keeps a message that showed mid-run even if it has gone by the last step,
        // e.g. Play(20, "click AttackButton") gives 20 clicks, each followed by a wait.
        return string.Join("\n", Enumerable.Range(0, seconds).Select(i => Do(each, "wait 1")));
    }

    /// <summary>
    /// Only enemies with isColliderTriggerEnemy set count, so these are the battle's spawned foes
    /// and not other Enemy components in the scene.
    /// </summary>
    int BattleEnemies() { return EngineHost.FindAll<Enemy>(false).Count(e => e.isColliderTriggerEnemy); }

    void BootWithStars(int upToLevel, int stars)
    {
        Boot();
        // Levels 1 to upToLevel inclusive get the stars; an upToLevel of 0 seeds none.
        for (int l = 1; l <= upToLevel; l++) BattleButton.SetStars(l, stars);
        Do("click BattlesButton");
    }

    [Fact]
    public void LevelButtonsShowSavedStars_LockedLevelSaysClearPrevious()
    {
        Boot();
        BattleButton.SetStars(1, 3);
        BattleButton.SetStars(2, 1);
        string shown = Do("click BattlesButton");
        Assert.Equal(12, Enumerable.Range(1, 12).Count(l => shown.Contains("BattleLevel: " + l)));
        // Three stars on level 1 plus one on level 2 give the four filled star lines expected.
        Assert.Equal(4, shown.Split('\n').Count(l => l.Trim() == "Stars: *"));
        // Level 3 has no stars, so level 4 stays locked.
        Assert.Contains("PopupMessage: Clear previous level to unlock this one.", Do("click BattleButton 4"));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void OnlyALevelWithMoreThanOneStarUnlocksTheNext(int starsOnLevel1, bool level2Opens)
    {
        // Boot, seed level 1, then open the list; level 2 opening is seen from its 02:30 battle
        // timer instead of the lock popup.
        BootWithStars(1, starsOnLevel1);
        string shown = Do("click BattleButton 2");
        Assert.Equal(level2Opens, shown.Contains("Timer: 02:30"));
        Assert.Equal(!level2Opens, shown.Contains("Clear previous level to unlock this one."));
    }

    [Fact]
    public void KillingAllWins_ThreeStarsSaved_BackToMenu()
    {
        Boot();
        Do("click BattlesButton");
        string start = Do("click BattleButton 1");
        Assert.Contains("Message: Kill / 1 Boar / 1 Bear", start);
        Assert.Contains("Timer: 02:30", start);
        // After 4 seconds the timer reads 02:2x, so only the prefix is matched.
        Assert.Contains("Timer: 02:2", Do("wait 4"));
        Assert.Equal(1, BattleEnemies());
        // A second enemy appears between the 4 and 14 second marks.
        Do("wait 10");
        Assert.Equal(2, BattleEnemies());
        string fight = Play(20, "click AttackButton");
        Assert.Contains("Message: You Won!! / 4,000 Points", fight);
        Assert.Contains("GameTitle: Dragon Lands", fight + Do("wait 4"));
        Assert.Equal(3, BattleButton.GetStars(1));
        // Lifetime total is the 4,000 win points plus the 150 and 200 also earned in this fight.
        Assert.Equal(4000 + 150 + 200, Controller.GetTotalCurrency());
    }

    [Theory]
    [InlineData(3, "Kill / 1 Raptor / 1 Wolf / 1 Troll")]
    [InlineData(6, "Kill / 2 Bears / 2 Raptors / 2 Wolfs / 1 Troll")]
    public void KillListSumsEachEnemyOverTheWaves_GiantsCountUnderTheirBaseName(int level, string list)
    {
        // All earlier levels get three stars so the target is unlocked, e.g. level 6 seeds levels
        // 1 to 5.
        BootWithStars(level - 1, 3);
        Assert.Contains("Message: " + list, Do("click BattleButton " + level));
    }

    [Theory]
    [InlineData(false, "Message: You were Defeated!!")]
    [InlineData(true, "Message: Sorry, you ran out of time")]
    public void LosingByDeathOrByTime_ShowsItsMessage_NoStars_BackToMenu(bool runAway, string message)
    {
        Boot();
        Do("click BattlesButton", "click BattleButton 1", "wait 3");
        // Holding the stick forward keeps the player moving for the rest of the battle, which is
        // the case expected to end on the timer.
        if (runAway) Do("stick 0 1");
        // 160 seconds outlasts the 02:30 timer, which is 150 seconds, so either kind of loss has
        // happened by the end.
        string shown = Play(160);
        Assert.Contains(message, shown);
        // Timer: 00:00 shows only when the loss came from time running out.
        Assert.Equal(runAway, shown.Contains("Timer: 00:00"));
        Assert.Contains("GameTitle: Dragon Lands", shown);
        Assert.Equal(0, BattleButton.GetStars(1));
    }
}
