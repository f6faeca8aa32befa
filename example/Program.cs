using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine host's part. It registers the scenes, loads the home screen, runs
/// frames and delivers what a player does, and prints what happens.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Home);
        Host.Step();
    }
}
