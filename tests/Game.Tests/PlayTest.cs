using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the example's scene in a fresh data folder and plays typed commands, as a user of the start would.
public abstract class PlayTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected void Boot(RuntimePlatform? platform = null, bool serverDown = false)
    {
        Directory.CreateDirectory(dataDir);
        GameStart.Boot(dataDir, platform, serverDown);
    }

    protected string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(GameStart.Do));
    }

    protected string Screen()
    {
        return GameStart.Screen();
    }

    public void Dispose()
    {
        UnityEngine.Purchasing.BillingStandIn.AnswerPaid = false;
        Assert.Empty(EngineHost.Exceptions);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
