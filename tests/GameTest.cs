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
        GameKey.PlayerLifes = 0;
        IPAdManager.Instance.rewardVideoAvailable = false;
        PathSwapner.ListSquareSequenceDirection.Clear();
        Scenes.Register();
    }

    /// <summary>Loads the Game scene through the loading screen, with the tutorial won or not yet.</summary>
    protected static void LoadGame(bool tutorialWon)
    {
        if (tutorialWon) PlayerPrefsX.SetBool(GameKey.kprefFirstTimeHelp, true);
        GameKey.isFirstTimeShowMenuScreen = !tutorialWon;
        SceneManager.LoadScene(Scenes.Loading);
        Host.Step();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == Scenes.Game, 5));
        Host.Step();
    }

    public void Dispose() => Assert.Empty(Host.Errors);
}
