/*
 * Plays the first-launch tutorial with simulated taps and swipes, using the prompt text from
 * Program.Prompt to pace each step. The helpers wait for a given prompt, wait until the helper
 * character is parented to a given tutorial cube, read a cube's y turn in whole degrees, and check
 * whether any SoundManager source plays a clip whose name starts with a given prefix. The tests
 * cover the full tutorial up to the win popup, leaving it for level 1, ignored input, and the
 * unlock state stored on first launch.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : GameTest
{
    static HelpController Help => HelpBoolean.instance.helpController;

    static bool Sounds(string clip) => SoundManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name.StartsWith(clip));

    /// <summary>
    /// Rounding, then taking the value mod 360, makes a full turn read as 0, so comparisons with 0
    /// or 90 ignore small float error.
    /// </summary>
    static float Turn(int cube) => Mathf.Round(Help.cubes[cube].transform.eulerAngles.y) % 360;

    static void UntilPrompt(string prompt) => Assert.True(Host.RunUntil(() => Program.Prompt() == prompt, 8));

    /// <summary>
    /// The helper is known to stand on a cube when it becomes that cube's child.
    /// </summary>
    static void UntilOn(int cube) => Assert.True(Host.RunUntil(() => Help.transform.parent == Help.cubes[cube].transform, 4));

    [Fact] // the tutorial runs from its first hop through every prompt to the help win screen
    public void TutorialPlaysToItsWinScreen()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(GameKey.kprefSelectedPlayerNo, 3);
        LoadGame(false);
        // With character 3 selected, only renderer 3 of the first ten is active.
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 10).Where(i => Help.allRenderers[i].gameObject.activeSelf));
        Assert.Same(Help.cubes[0].transform, Help.transform.parent);
        // The camera starts zoomed in, between 2 and 3; by 2.9 s it has zoomed out past 15, and
        // the tween named "jump" starts within the next 0.2 s.
        Assert.InRange(Camera.main.orthographicSize, 2f, 3f);
        Host.Run(2.9f);
        Assert.True(Camera.main.orthographicSize > 15 && !DOTween.IsTweening("jump"));
        Assert.True(Host.RunUntil(() => DOTween.IsTweening("jump"), 0.2f));
        UntilPrompt("tap for the dot");
        Vector3 at = Help.transform.position;
        Host.Run(0.5f);
        // At a prompt the helper waits in place with its animator speed at 0 until the right input
        // comes.
        Assert.Equal((at, 0f), (Help.transform.position, Help.animatorC.speed));
        var dot = Help.cubes[1].GetComponentInChildren<Help_CollectableItems>().gameObject;
        Program.Tap();
        UntilOn(1);
        Assert.True(Sounds("BallCottectFX_kungkid"));
        Host.Run(0.2f);
        // A destroyed object converts to false, so this checks that the dot was collected and
        // removed.
        Assert.False(dot);
        UntilPrompt("swipe right");
        Assert.Same(Help.cubes[4].transform, Help.transform.parent);
        // The swipe right prompt is answered with SwipeDownLeft, which turns cubes 4 and 7 to 90;
        // SwipeDownRight at the swipe left prompt turns them back to 0.
        Program.SwipeDownLeft();
        UntilOn(5);
        Assert.Equal((90f, 90f), (Turn(4), Turn(7)));
        UntilPrompt("swipe left");
        Program.SwipeDownRight();
        UntilOn(8);
        Assert.Equal((0f, 0f), (Turn(4), Turn(7)));
        UntilPrompt("tap for the diamond");
        var diamond = Help.cubes[10].GetComponentInChildren<Help_CollectableItems>().transform;
        // The HUD icon's screen position is turned into a world point so the diamond's flight
        // toward it can be measured.
        Vector3 hud = PathController.Instance.uiCamera.ScreenToWorldPoint(PathController.Instance.diamondIconRef.position);
        float away = Vector3.Distance(diamond.position, hud);
        Program.Tap();
        Assert.True(Host.RunUntil(() => diamond.parent == null, 3));
        Host.Run(0.3f);
        // Within 0.3 s of leaving its cube, the diamond must be more than 100 units closer to the
        // icon.
        Assert.True(Vector3.Distance(diamond.position, hud) < away - 100);
        UntilOn(12);
        Assert.Equal("1", HelpBoolean.instance.textDiamond.text);
        Assert.True(Sounds("LevelFinish_kungkid"));
        // The first-time flag is stored once the helper reaches the last cube.
        Assert.True(PlayerPrefsX.GetBool(GameKey.kprefFirstTimeHelp, false));
        Host.Run(2f);
        Assert.Empty(Object.FindObjectsOfType<Help_CollectableItems>());
        Assert.Equal(3f, Camera.main.orthographicSize, 2);
        Assert.Equal(269.5f, Help.camera_Parent.transform.eulerAngles.y, 1);
        // The win screen is absent at 2 s and present by 2.4 s.
        Assert.Null(GameObject.Find("HelpWin"));
        Host.Run(0.4f);
        Assert.True(GameObject.Find("HelpWin") && Help.helpWin.rtWinPopUp.gameObject.activeSelf);
        Assert.True(Sounds("MenuLoop"));
    }

    [Theory] // The help win's play or the skip ends the tutorial into level 1; a fall shows play again, which gives a new level
    [InlineData(UIButtonName.playnext)]
    [InlineData(UIButtonName.skip)]
    public void TutorialEndsIntoLevelAndPlayAgainFollowsAFall(UIButtonName button)
    {
        LoadGame(false);
        // For playnext the tutorial is first played to its win screen; for skip the button is
        // tapped one second into the tutorial.
        if (button == UIButtonName.playnext) Assert.True(Program.PlayTutorial());
        Host.Run(1f);
        Program.TapButton(button);
        Program.ThroughLoading();
        Assert.True(PlayerPrefsX.GetBool(GameKey.kprefFirstTimeHelp, false) && !GameKey.isHelpPlayable && !HelpBoolean.instance.h1.activeSelf);
        var first = PlayerController.Instance;
        Assert.True(Host.RunUntil(first.IsGameStarted, 4) && GameObject.Find("playagain") == null);
        Program.PlayLevel(0);
        Assert.True(GameOver.Instance.IsGameOver());
        Program.TapButton(UIButtonName.playagain);
        Program.ThroughLoading();
        // The first player being destroyed shows that play again reloaded the level.
        Assert.True(first == null && Host.RunUntil(PlayerController.Instance.IsGameStarted, 4) && !GameOver.Instance.IsGameOver());
        Assert.Equal("1", PlayerController.Instance.levelText.text);
    }

    [Theory] // a swipe before any prompt or against the shown one, a tap at a swipe prompt or while the dot prompt fills: nothing turns or resumes
    [InlineData("none", true)]
    [InlineData("swipe right", true)]
    [InlineData("swipe right", false)]
    [InlineData("tap for the dot", false)]
    public void InputOutsideItsPromptChangesNothing(string prompt, bool swipe)
    {
        LoadGame(false);
        // Each case first waits until its state is reached: the swipe prompt after the dot, one
        // second with no prompt, or the helper stopped at the dot prompt.
        if (prompt == "swipe right") { UntilPrompt("tap for the dot"); Program.Tap(); UntilPrompt(prompt); }
        else if (prompt == "none") Host.Run(1f);
        else Assert.True(Host.RunUntil(() => Help.animatorC.speed == 0, 5));
        Vector3 at = Help.transform.position;
        if (swipe) Program.SwipeDownRight(); else Program.Tap();
        Host.Run(1f);
        // Neither cube turned, the helper did not move, and the prompt is unchanged.
        Assert.Equal((0f, 0f, at, prompt), (Turn(4), Turn(7), Help.transform.position, Program.Prompt()));
    }

    [Fact] // the first launch stores only the first character unlocked and plays the tutorial until it is won
    public void FirstLaunchUnlocksFirstCharacterAndPlaysTutorialUntilWon()
    {
        LoadGame(false);
        var unlocks = PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus);
        // One unlock slot per CharacterName value, with only slot 0 set.
        Assert.Equal(Enum.GetValues(typeof(CharacterName)).Length, unlocks.Length);
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, unlocks.Length).Where(i => unlocks[i]));
        Assert.True(GameKey.isHelpPlayable && HelpBoolean.instance.h1.activeSelf);
        // Unlocking character 3 and reloading through Home checks that a later load skips the
        // tutorial and keeps the stored unlock.
        unlocks[3] = true;
        PlayerPrefsX.SetBoolArray(GameKey.kprefUnlockStatus, unlocks);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Home);
        Host.Step();
        LoadGame(true);
        Assert.False(GameKey.isHelpPlayable || HelpBoolean.instance.h1.activeSelf);
        Assert.True(PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus)[3]);
    }
}
