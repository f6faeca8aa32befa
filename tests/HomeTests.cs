/*
 * Drives the Home and Loading scenes through the shared GameTest host and watches the overlay
 * image named "Hud" under SceneTransmit.instnace. The tests cover the title and play button
 * entrance, the play tap's fade into Loading and then Game, when a scene start fades the overlay
 * in, and which callback a fade-out without a scene change calls. Each test sets
 * GameKey.isFirstTimeShowMenuScreen and loads a scene through Open or LoadGame. It then advances
 * simulated time with Host.Run, Host.Step or Host.RunUntil before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests : GameTest
{
    /// <summary>
    /// Looked up again on every read, so a test that must follow one Image across a scene load
    /// keeps its own reference, as the hud locals do.
    /// </summary>
    static Image Hud => SceneTransmit.instnace.transform.Find("Hud").GetComponent<Image>();

    /// <summary>
    /// The flag is set before the load because the scene's start behaviour depends on it, as the
    /// fade theory shows; the single Host.Step lets that start code run before the test inspects
    /// objects.
    /// </summary>
    static void Open(int scene, bool firstMenu)
    {
        GameKey.isFirstTimeShowMenuScreen = firstMenu;
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    [Fact] // title and button fade in and slide; the play tap fades them out, then the screen, into the loading of "Game"
    public void PlayTapLeadsThroughLoadingScreenIntoGame()
    {
        Open(Scenes.Home, true);
        var home = Object.FindObjectOfType<HomeScreenAnimation>();
        RectTransform title = home.titleText.GetComponent<RectTransform>(), play = home.playBtn.GetComponent<RectTransform>();
        Host.Run(2.5f);
        Assert.Equal((1f, 1f), (home.titleText.color.a, home.playBtn.color.a));
        Assert.Equal((-110f, 360f), (title.anchoredPosition.y, play.anchoredPosition.y));
        var hud = Hud;
        home.PlayTheGame();
        // The fade-out is checked on both sides of about one second: at 0.95 s the overlay is
        // still inactive, and at 1.05 s the title and button are at alpha 0 in their exit
        // positions while the overlay has just appeared nearly transparent.
        Host.Run(0.95f);
        Assert.False(hud.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.Equal((0f, 0f), (home.titleText.color.a, home.playBtn.color.a));
        Assert.Equal((300f, -200f), (title.anchoredPosition.y, play.anchoredPosition.y));
        Assert.True(hud.gameObject.activeSelf && hud.color.a < 0.1f);
        // RunUntil's result is asserted, so Loading must become active within 3 s; by then the
        // overlay is fully opaque.
        Assert.True(Host.RunUntil(() => Host.ActiveScene == Scenes.Loading, 3));
        Assert.Equal(1f, hud.color.a);
        var slider = Object.FindObjectOfType<Slider>();
        var seen = new List<float>();
        // Samples the loading slider on every step until Game is active; the next two asserts
        // require the samples never to decrease and to take at least three distinct values, so a
        // bar that jumps straight to full fails.
        Assert.True(Host.RunUntil(() => { seen.Add(slider.value); return Host.ActiveScene == Scenes.Game; }, 1));
        Assert.Equal(seen.OrderBy(v => v), seen);
        Assert.True(seen.Distinct().Count() > 2);
    }

    [Theory] // a scene's start fades the overlay in, unless the menu was already shown (onStart forces it)
    [InlineData(Scenes.Home, true, true)]
    [InlineData(Scenes.Home, false, false)]
    [InlineData(Scenes.Game, false, true)]
    public void SceneStartFadesInOnlyWhenDue(int scene, bool firstMenu, bool fades)
    {
        // Game is opened through LoadGame(true, false) and still expects the fade, while Home with
        // the first-menu flag false expects none.
        if (scene == Scenes.Game) LoadGame(true, false); else Open(scene, firstMenu);
        var hud = Hud;
        Assert.True(hud.gameObject.activeSelf);
        Host.Run(2.5f);
        // After 2.5 s an overlay that faded in has been deactivated and one that did not fade
        // stays active; either way its alpha ends at 0.
        Assert.Equal(!fades, hud.gameObject.activeSelf);
        Assert.Equal(0f, hud.color.a);
    }

    [Theory] // a fade-out without a scene change calls only the last callback given, once
    [InlineData(false)]
    [InlineData(true)]
    public void FadeOutWithoutTransitCallsItsOneCallback(bool win)
    {
        Open(Scenes.Home, false);
        int first = 0, last = 0;
        var transmit = SceneTransmit.instnace;
        // Registers two callbacks back to back and expects only the second to run, exactly once;
        // the Win variant has already run it after one step, the plain variant later within the 3
        // s.
        if (win) { transmit.OnlyFadeOutWithoutTransistWin(() => first++); transmit.OnlyFadeOutWithoutTransistWin(() => last++); }
        else { transmit.OnlyFadeOutWithoutTransist(() => first++); transmit.OnlyFadeOutWithoutTransist(() => last++); }
        Host.Step();
        Assert.Equal(win ? 1 : 0, last);
        Host.Run(3f);
        Assert.Equal((0, 1), (first, last));
        // No scene change happens, and the overlay is left active after the fade-out.
        Assert.Equal(Scenes.Home, Host.ActiveScene);
        Assert.True(Hud.gameObject.activeSelf);
    }
}
