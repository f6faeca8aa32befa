using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the engine host's part. It registers the scenes, loads the home screen, runs
/// frames, delivers what a player does (a tap on a shown button goes through ButtonController's
/// handler for the UIButtonName it carries; taps and swipes go through Input) and prints what happens.
/// </summary>
public static class Program
{
    public static readonly Vector2 ScreenCentre = new Vector2(207, 448);

    public static void Main()
    {
        Scenes.Register();
        // The publisher's service offers more games and has reward videos.
        IPAdManager.Instance.moreGameButtonAvailable = true;
        IPAdManager.Instance.rewardVideoAvailable = true;
        Say("first launch");
        Launch();
        if (GameKey.isHelpPlayable)
        {
            PlayTutorial();
            TapButton(UIButtonName.playnext);
            ThroughLoading();
        }
        PlayLevel(120, 5);
        TapButton(UIButtonName.pause);
        Run(2f);
        TapButton(UIButtonName.resume);
        while (PlayLevel())
        {
            TapButton(UIButtonName.playnext);
            RunUntil(() => !PlayerController.Instance.IsPlayerWin(), 2);
        }
        if (!GameOver.Instance.IsGameOver()) PlayLevel(0);
        Run(2f);
        TapButton(UIButtonName.playagain);
        ThroughLoading();
        PlayLevel(0);
        Run(2f);

        Say("second launch, with what the first one stored");
        Host.Relaunch();
        Launch();
        Run(3f);
        TapTile(CharacterName.kungkid);
        Run(0.5f);
        TapTile(CharacterName.parth);
        Run(0.5f);
        Say("the share dialog is cancelled");
        FB.NextAnswerCancelled = true;
        TapTile(CharacterName.bot);
        Run(0.5f);
        TapTile(CharacterName.bot);
        Run(0.5f);
        TapTile(CharacterName.sheep);
        Run(0.5f);
        TapTile(CharacterName.mummy);
        Run(0.5f);
        int asked = IPAdManager.Instance.Requests.Count;
        TapButton(UIButtonName.moregame);
        Run(0.2f);
        TapButton(UIButtonName.moregame);
        Say("the two taps asked the ad service: " + string.Join(", ", IPAdManager.Instance.Requests.Skip(asked)));
        TapButton(UIButtonName.playnow);
        PlayLevel(0);
        Run(2f);
        Say(Host.Errors.Count == 0 ? "done" : "done, with " + Host.Errors.Count + " script errors");
    }

    /// <summary>A launch: the home screen, its play button, the loading screen, the Game scene.</summary>
    public static void Launch()
    {
        SceneManager.LoadScene(Scenes.Home);
        Run(2.5f);
        Say("tap: play");
        Object.FindObjectOfType<HomeScreenAnimation>().PlayTheGame();
        RunUntil(() => Host.ActiveScene == Scenes.Game, 20);
    }

    /// <summary>Answers each tutorial prompt: a tap for the dot and the diamond, the swipe it shows.</summary>
    public static bool PlayTutorial()
    {
        return RunUntil(() =>
        {
            var help = HelpBoolean.instance;
            string prompt = Prompt();
            if (prompt == "tap for the dot" || prompt == "tap for the diamond") { Tap(); Run(1f); }
            else if (prompt == "swipe right") { SwipeDownLeft(); Run(1f); }
            else if (prompt == "swipe left") { SwipeDownRight(); Run(1f); }
            return GameObject.Find("HelpWin") != null;
        }, 90);
    }

    /// <summary>The tutorial prompt on screen, once it is fully shown.</summary>
    public static string Prompt()
    {
        var help = HelpBoolean.instance;
        float Fill(Transform t) => t.GetComponent<UnityEngine.UI.Image>().fillAmount;
        return Fill(help.rubby_Img_Line) >= 1 ? "tap for the dot"
            : Fill(help.diamond_Img_line) >= 1 ? "tap for the diamond"
            : help.rightHand_Img.gameObject.activeSelf ? "swipe right"
            : help.leftHand_Img.gameObject.activeSelf ? "swipe left" : "none";
    }

    /// <summary>
    /// The level, played looking ahead for the given seconds (before each hop it plans its way to the
    /// next pickup), then carelessly (a swipe at each hop), until it is won
    /// (its win screen shows: true), the game is over or the seconds run out.
    /// </summary>
    public static bool PlayLevel(float lookAhead = 120, float seconds = 120)
    {
        Transform seen = null;
        float careless = Time.unscaledTime + lookAhead;
        RunUntil(() =>
        {
            var player = PlayerController.Instance;
            if (player.pauseOnGiftCollect && gift != PathSwapner.Instance.GiftReference())
            {
                // The first gift is opened, the next sent away, and so on.
                gift = PathSwapner.Instance.GiftReference();
                Run(1f);
                TapButton(gifts++ % 2 == 0 ? UIButtonName.giftopen : UIButtonName.giftclose);
            }
            if (player.IsGameStarted() && !player.IsPlayerWin() && player.currentPathCube != seen)
            {
                seen = player.currentPathCube;
                if (Time.unscaledTime < careless) LookAhead(seen); else SwipeDownLeft();
            }
            return GameOver.Instance.IsGameOver() || GameObject.Find("Win") != null;
        }, seconds);
        return GameObject.Find("Win") != null;
    }

    static GameObject gift;
    static int gifts;

    /// <summary>
    /// Plans as a player who looks ahead: before each hop swipes may turn the movable cubes (a turn
    /// is a down-left swipe, three are one down-right). It takes the turns after which the hop lands,
    /// on no bomb, where the most cubes with a pickup can still be reached, the nearest first.
    /// </summary>
    static void LookAhead(Transform cube)
    {
        var ahead = new Dictionary<(Transform, int), Transform>();
        Transform Next(Transform from, int turns)
        {
            if (!ahead.TryGetValue((from, turns), out var next)) ahead[(from, turns)] = next = Ahead(from, turns);
            return next == null || Worth(next) == 2 ? null : next;
        }
        // The cubes with a pickup that can be reached from a hop's landing, and the hops to the nearest.
        (int, int) Prospect(Transform landing, int turns)
        {
            var seen = new HashSet<(Transform, int)> { (landing, turns) };
            var steps = new Queue<(Transform, int, int)>();
            steps.Enqueue((landing, turns, 0));
            var pickups = new HashSet<Transform>();
            int nearest = int.MaxValue;
            while (steps.Count > 0)
            {
                var (from, turnsSoFar, hops) = steps.Dequeue();
                if (Worth(from) == 0 && pickups.Add(from)) nearest = Math.Min(nearest, hops);
                for (int t = 0; t < 4; t++)
                {
                    var next = Next(from, t);
                    if (next != null && seen.Add((next, t))) steps.Enqueue((next, t, hops + 1));
                }
            }
            return (pickups.Count, -nearest);
        }
        var moves = Enumerable.Range(0, 4).Where(t => Next(cube, t) != null).ToList();
        if (moves.Count > 0) Turn(moves.OrderByDescending(t => Prospect(Next(cube, t), t)).First());
    }

    static void Turn(int turns)
    {
        if (turns == 3) SwipeDownRight();
        else for (int i = 0; i < turns; i++) SwipeDownLeft();
    }

    static int Worth(Transform cube)
    {
        var c = cube.GetComponent<RotationAngleForMovingCubes>();
        return c.collectabelObject == null ? 1 : c.collectableType == CollectableType.SkullBomb ? 2 : 0;
    }

    /// <summary>The cube that a hop from this one lands on after some down-left swipes, each turning the movable cubes 90 degrees.</summary>
    static Transform Ahead(Transform cube, int turns)
    {
        bool movable = cube.GetComponent<RotationAngleForMovingCubes>().kState == KineticState.Movable;
        Vector3 along = Quaternion.Euler(0, movable ? 90 * turns : 0, 0) * cube.right;
        return Physics.Raycast(cube.position + along * cube.lossyScale.x + Vector3.up * 3, -Vector3.up, out RaycastHit hit, 10, 256) ? hit.collider.transform : null;
    }

    /// <summary>Runs through the loading screen until the Game scene is open again.</summary>
    public static void ThroughLoading()
    {
        RunUntil(() => Host.ActiveScene == Scenes.Loading, 5);
        RunUntil(() => Host.ActiveScene == Scenes.Game, 5);
    }

    /// <summary>
    /// A tap on a shown button: its own script where it has one (the more-games button), else
    /// ButtonController's handler for the UIButtonName it carries.
    /// </summary>
    public static void TapButton(UIButtonName name)
    {
        Say("tap: " + name);
        var button = GameObject.Find(name.ToString());
        if (button == null) return;
        var moreGames = button.GetComponent<MoreGameButtonScript>();
        if (moreGames != null) moreGames.SHowMoreGameButton();
        else ButtonController.Instance.OnButtonClick(name);
    }

    /// <summary>A tap on a shown character tile of the menu: ButtonController's handler for the tiles.</summary>
    public static void TapTile(CharacterName name)
    {
        Say("tap: tile " + name);
        var tile = Object.FindObjectsOfType<ScrollButtonScript>().FirstOrDefault(t => t.characterID == name);
        if (tile != null) ButtonController.Instance.OnCharacterTileClick(tile);
    }

    public static void Tap() { Say("tap"); Host.Tap(ScreenCentre); }
    public static void SwipeDownLeft() { Say("swipe: down-left"); Host.Swipe(ScreenCentre, ScreenCentre + new Vector2(-120, -120)); }
    public static void SwipeDownRight() { Say("swipe: down-right"); Host.Swipe(ScreenCentre, ScreenCentre + new Vector2(120, -120)); }

    public static void Say(string text) => Host.Log.WriteLine($"[{Time.unscaledTime,6:F2}s] {text}");

    public static void Run(float seconds) => RunUntil(() => false, seconds);

    /// <summary>Runs frames until the condition holds, printing what changes on the way.</summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += Host.FrameTime)
        {
            if (done()) return true;
            Host.Step();
            Narrate();
        }
        return done();
    }

    static readonly Dictionary<string, string> seen = new Dictionary<string, string>();

    static void Narrate()
    {
        foreach (var (what, value) in Watch())
        {
            if (seen.TryGetValue(what, out var old) && old == value) continue;
            seen[what] = value;
            if (value != null) Say(what + ": " + value);
        }
    }

    static IEnumerable<(string, string)> Watch()
    {
        yield return ("scene", Host.ActiveScene.ToString());
        var sound = SoundManager.Instance;
        if (sound != null)
        {
            var fx = new[] { sound.audioSourceFX1, sound.audioSourceFX2, sound.audioSourceFX3, sound.audioSourceFX4, sound.audioSourceJump };
            yield return ("sound", string.Join(", ", fx.Where(s => s.isPlaying).Select(s => s.clip.name)));
            var music = new[] { sound.audioSourceBackgroundMusic1, sound.audioSourceBackgroundMusic2 }.FirstOrDefault(s => s.isPlaying);
            yield return ("music", music?.clip.name ?? "none");
        }
        if (Host.ActiveScene != Scenes.Game) yield break;
        if (GameKey.isHelpPlayable && HelpBoolean.instance != null)
        {
            var help = HelpBoolean.instance;
            yield return ("tutorial player on", help.helpController.transform.parent?.name);
            yield return ("prompt", Prompt());
            yield return ("diamonds", help.textDiamond.text);
        }
        else if (PlayerController.Instance != null)
        {
            var player = PlayerController.Instance;
            yield return ("level", player.levelText.text);
            yield return ("squares", (PathSwapner.Instance.lSqaurePathArray.Count + PathSwapner.Instance.lIntersectedSqaurePathArray.Count - 1).ToString());
            yield return ("pickups", Object.FindObjectsOfType<DiamondCollision>().GroupBy(d => d.name.Replace("(Clone)", ""))
                .Select(g => g.Count() + " " + g.Key).DefaultIfEmpty("none").Aggregate((a, b) => a + ", " + b));
            yield return ("diamonds owned", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(GameKey.kprefDiamond).ToString());
            yield return ("lives", GameKey.PlayerLifes.ToString());
            yield return ("game started", player.IsGameStarted().ToString());
            yield return ("player on", player.currentPathCube?.name);
            yield return ("falling", (!TouchController.Instance.enableTouchAtFalling).ToString());
            yield return ("paused", player.IsGamePaused().ToString());
            yield return ("game over", GameOver.Instance.IsGameOver().ToString());
        }
        if (ButtonController.Instance != null && ButtonController.Instance.homeMenu.activeSelf)
        {
            yield return ("tiles", string.Join(", ", Scenes.Tiles.Select(t => t.characterID + (t.rendererCube.localPosition.y > 0.25f ? " selected"
                : t.gPrice.activeSelf ? " locked (" + t.gPrice.GetComponent<TMPro.TextMeshPro>().text + ")" : " unlocked"))));
        }
        if (PlayerController.Instance != null)
        {
            var character = PlayerController.Instance.allRenderers.FirstOrDefault(r => r.gameObject.activeSelf);
            yield return ("character", (character?.name + " " + character?.GetComponentInChildren<Animator>().Triggers.LastOrDefault()).Trim());
        }
        if (PathSwapner.Instance != null && PathSwapner.Instance.lEnemyController.Count > 0)
            yield return ("enemies", string.Join(", ", PathSwapner.Instance.lEnemyController.Select(e => (e.animatorC == null ? "hidden" : e.animatorC.GetCurrentAnimatorStateInfo(0).IsName("Float") ? "hopping" : e.animatorC.Triggers.LastOrDefault() ?? "waiting") + (e.gBloodPartical.activeSelf ? ", blood" : ""))));
        yield return ("buttons", string.Join(", ", Enum.GetNames(typeof(UIButtonName)).Where(n => GameObject.Find(n) != null)));
        yield return ("menu cube", string.Join(", ", new[] { "Win", "HelpWin" }.Where(n => GameObject.Find(n) != null)));
    }
}
