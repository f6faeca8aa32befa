using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh host with the example's scenes, as the start does. Scripts'
/// exceptions are kept in Host.Errors; a test fails when any was thrown.
/// </summary>
public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Host.Log = TextWriter.Null;
        Scenes.WithBonusRun = false;
        IPAdManager.Instance.rewardVideoAvailable = false;
        Scenes.Register();
    }

    /// <summary>
    /// Loads the Game scene through the loading screen as a first launch does: the tutorial plays.
    /// With the tutorial won, it is skipped and the app launched again, stored data kept: the menu
    /// shows and zooms out, and its play (unless not asked for) starts the level's intro.
    /// </summary>
    protected static void LoadGame(bool tutorialWon, bool play = true)
    {
        Launch();
        if (!tutorialWon) return;
        Program.TapButton(UIButtonName.skip);
        Program.ThroughLoading();
        Host.Relaunch();
        Launch();
        if (!play) return;
        Host.Run(3f);
        Program.TapButton(UIButtonName.playnow);
        Assert.True(Host.RunUntil(() => PlayerController.Instance.transform.parent != null, 1));
    }

    static void Launch()
    {
        SceneManager.LoadScene(Scenes.Loading);
        Program.ThroughLoading();
        Host.Step();
    }

    public void Dispose() => Assert.Empty(Host.Errors);
}
