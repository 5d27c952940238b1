/*
 * Plays online mode with a typed player name, checking the matchmaking messages, leaderboard text,
 * kill counting, respawning and the master's spawn order. StartMatch's 2.6 s wait covers the
 * connect, lobby, find, create and join steps, which the first test times at 1, 0.5, 0.5 and 0.5
 * s, 2.5 s in all. Meet moves a chosen living enemy into reach. The server-down test instead boots
 * with serverDown and reads the recorded FirebaseAnalytics events.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class OnlineTests : PlayTest
{
    static GameController Gc { get { return GameController.SharedController(); } }

    string Leaderboard() { return Gc.uiController.uIHandler.gameUI.leaderboardText.text; }

    void StartMatch(string name)
    {
        Boot();
        Do("type NameField " + name, "click OnlineButton", "wait 2.6");
    }

    // Puts the first living enemy named NAME just in front of the player.
    Enemy Meet(string name)
    {
        // Dead enemies are skipped, so repeated calls with one prefix pick a fresh one. First
        // throws if none remain.
        Enemy e = EngineHost.FindAll<Enemy>(false).First(x => x.name.StartsWith(name) && x.State != Constants.EnemyState.kEnemyDead);
        // 2.5 units along the player's facing, inside attack reach.
        e.transform.position = Gc.player.transform.position + Gc.player.transform.forward * 2.5f;
        return e;
    }

    [Fact]
    public void MatchmakesThenPlays_KillsScore_DyingAsksToRespawn()
    {
        Boot();
        Do("type NameField Rex");
        Assert.Contains("MatchMakerMessage: Connecting to Server...", Do("click OnlineButton"));
        Assert.Contains("MatchMakerMessage: Joining Lobby...", Do("wait 1"));
        Assert.Contains("MatchMakerMessage: Finding Games...", Do("wait 0.5"));
        Assert.Contains("MatchMakerMessage: Creating new Room...", Do("wait 0.5"));
        string joined = Do("wait 0.5");
        Assert.Equal("Joined Game. Waiting for 5 more Players!", EngineHost.FindAll<MatchMakerPopup>(true)[0].messageText.text);
        Assert.Contains("Message: First Player to 5 Kills wins the game", joined);
        Assert.Contains("Leaderboard: 1. Rex 0 kills", joined);
        object[] data = Gc.player.GetComponent<PhotonView>().instantiationData;
        // Entries after the first three of the instantiation data carry the typed name and the
        // Photon user id.
        Assert.Equal(new object[] { "Rex", PhotonNetwork.player.UserId }, data.Skip(3));

        Enemy enemy = Meet("Enemy_");
        // Six rounds of attack plus a 0.5 s wait, joined so a message from any round counts. One
        // kill gives a score of 150.
        string fight = string.Join("\n", Enumerable.Range(0, 6).Select(i => Do("click AttackButton", "wait 0.5")));
        Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
        Assert.Contains("Score: Score: 150", fight);
        Assert.Contains("Leaderboard: 1. Rex 1 kills", fight);

        Meet("EnemyClan_");
        // The clan enemy is left in front for up to 30 s until the player dies and the respawn
        // question appears.
        string dying = string.Join("\n", Enumerable.Range(0, 30).Select(i => Do("wait 1")));
        Assert.Contains("GameQuestion: Do you wish to respawn?", dying);
        Do("click GameYesButton");
        Meet("Giant_");
        Do("wait 1.5");
        Assert.NotEqual(Constants.PlayerState.kPlayerDead, Gc.player.State);
        // After respawning next to a giant for 1.5 s, health must lie between 70 and 85.
        Assert.InRange(Gc.uiController.healthSlider.CurrentValue, 70, 85);
        Assert.Contains("AttackButton", Screen());
    }

    [Fact]
    public void EachEnemyKillCountsOnce_TheKillTargetWinsForTheTopPlayer_BackToMenu()
    {
        StartMatch("Rex");
        NetworkCharacter me = Gc.player.GetComponent<NetworkCharacter>();
        me.IncrementPlayerKills(2001, false);
        // Repeating enemy id 2001 adds nothing; the leaderboard shows 1 kill.
        me.IncrementPlayerKills(2001, false);
        Assert.Equal("1. Rex 1 kills\n", Leaderboard());
        for (int id = 2002; id <= 2004; id++) me.IncrementPlayerKills(id, false);
        Assert.DoesNotContain("Game Over", Screen());
        // Ids 2002–2004 bring the count to 4 with no game over. 2005 is the fifth kill, which ends
        // the match.
        me.IncrementPlayerKills(2005, false);
        Assert.Contains("Message: Game Over - Winner is Rex", Screen());
        // 6.5 s after the win the title screen is back and the room has been left.
        Assert.Contains("GameTitle: Dragon Lands", Do("wait 6.5"));
        Assert.Null(PhotonNetwork.room);
    }

    [Fact]
    public void ScoresUpsertById_SortHighestFirst_AndAreRemovedById()
    {
        StartMatch("Rex");
        UIController ui = Gc.uiController;
        ui.AddPlayerScore("Ann", 3, "a");
        ui.AddPlayerScore("Bob", 1, "b");
        // Reusing id b updates that entry's score to 4 but keeps the name Bob. Rows sort highest
        // first.
        ui.AddPlayerScore("Renamed", 4, "b");
        Assert.Equal("1. Bob 4 kills\n2. Ann 3 kills\n3. Rex 0 kills\n", Leaderboard());
        Assert.Equal("Bob", ui.GetWinnerPlayerName());
        ui.RemovePlayerScore("b");
        // Removing an unknown id changes nothing.
        ui.RemovePlayerScore("nobody");
        Assert.Equal("1. Ann 3 kills\n2. Rex 0 kills\n", Leaderboard());
    }

    [Fact]
    public void MasterSpawnsPlayerAtFirstPoint_ThenGiants_ThenNormal_ThenClanEnemiesOnFreePoints()
    {
        StartMatch("Rex");
        Vector3 spawn = Gc.spawnPoints[0].transform.position, at0 = Gc.player.transform.position;
        // Only x and z are compared, so spawn height does not matter.
        Assert.Equal(new Vector2(spawn.x, spawn.z), new Vector2(at0.x, at0.z));
        // viewID order reflects spawn order.
        string[] order = EngineHost.FindAll<NetworkEnemy>(false).OrderBy(n => n.photonView.viewID).Select(n => n.name.Split('_')[0]).ToArray();
        Assert.Equal(new[] { "Giant", "Giant" }, order.Take(2));
        // OrderBy is stable, so equality means every normal enemy spawned before any clan enemy.
        Assert.Equal(order.Skip(2).OrderBy(k => k == "EnemyClan" ? 1 : 0), order.Skip(2));
        Assert.Contains("Enemy", order);
        Assert.Contains("EnemyClan", order);
        Vector3[] at = EngineHost.FindAll<NetworkEnemy>(false).Select(n => n.transform.position).ToArray();
        Assert.Equal(at.Length, at.Distinct().Count());
        // The local master owns every networked enemy, and each has EnemyActions.
        Assert.True(EngineHost.FindAll<NetworkEnemy>(false).All(n => n.photonView.isMine && n.GetComponent<EnemyActions>()));
    }

    [Fact]
    public void ServerDown_LogsCause_RefreshAfter4s_ClosingLeaves()
    {
        FirebaseAnalytics.Events.Clear();
        Boot(serverDown: true);
        Assert.Contains("MatchMakerMessage: Connecting to Server...", Do("click OnlineButton"));
        // The Refresh button is still absent 2.5 s after the click and shows up 0.5 s later.
        Assert.DoesNotContain("RefreshButton", Do("wait 2.5") + Screen());
        Assert.Contains("NotConnectedToPhoton cause=ExceptionOnConnect", FirebaseAnalytics.Events);
        Do("wait 0.5");
        Assert.Contains("RefreshButton", Screen());
        Do("click CloseButton");
        string screen = Screen();
        // Closing drops the matchmaking message and returns to the menu without a room.
        Assert.DoesNotContain("MatchMakerMessage", screen);
        Assert.Contains("OnlineButton", screen);
        Assert.Null(PhotonNetwork.room);
    }
}
