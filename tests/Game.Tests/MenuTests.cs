using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : PlayTest
{
    [Fact]
    public void M1_StartShowsNameLevelPointsAndTitle_PlaysMusic_PausesBehindMenu()
    {
        Boot();
        string screen = Screen();
        Assert.Contains("GameTitle: Dragon Lands", screen);
        Assert.Contains("Level: 1", screen);
        Assert.Contains("AdventurePoints: 0", screen);
        Assert.Contains("NameField: [Player]", screen);
        Assert.Contains(EngineHost.FindAll<AudioSource>(false), s => s.isPlaying && s.clip != null && s.clip.name == "Menu-Music");
        Assert.Equal(0f, Time.timeScale);
    }
}
