/*
 * Drives the game headlessly on a simulated clock to check gift rewards, the bonus cube run and
 * the sound manager. Each test loads the game, advances time with Host.Run or Host.RunUntil, and
 * inspects singletons such as PlayerController, PathSwapner and SoundManager. The shared helpers
 * read the stored diamond count, the four effect sources in order, whether a source is playing a
 * given clip, and a moving cube's renderer transform. The Run durations between steps are chosen
 * to land before, inside or after particular animations, so changing one shifts which state an
 * assertion sees.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RewardSoundTests : GameTest
{
    /// <summary>
    /// Read fresh from ObscuredPrefs on every access, so the difference before and after a tap is
    /// the amount paid.
    /// </summary>
    static int Diamonds => ObscuredPrefs.GetInt(GameKey.kprefDiamond);
    static SoundManager S => SoundManager.Instance;
    /// <summary>
    /// A new array in FX1 to FX4 order on each access; EffectSourceChoice compares clips against it
    /// by position.
    /// </summary>
    static AudioSource[] Fx => new[] { S.audioSourceFX1, S.audioSourceFX2, S.audioSourceFX3, S.audioSourceFX4 };
    static bool Plays(AudioSource a, AudioClip c) => a.isPlaying && a.clip == c;
    /// <summary>
    /// Tests read this transform's local y to see a cube fall: it is 0 at rest and -20 after the
    /// drop.
    /// </summary>
    static Transform Render(GameObject cube) => cube.GetComponent<RotationAngleForMovingCubes>().cubeRenderer.transform;

    // A level-2 gift taken pauses the run with its UI; open asks for the reward video, shows the
    // diamond at full lives and pays once; close sends the box away; either hands back control and lets the next gift come.
    [Theory, InlineData(UIButtonName.giftopen), InlineData(UIButtonName.giftclose)]
    public void GiftPausesTheRunUntilOpenedOrClosed(UIButtonName button)
    {
        // Set before loading so the open button can request the reward video.
        IPAdManager.Instance.rewardVideoAvailable = true;
        LoadGame(true);
        // Three lives is the full-lives case, so the reveal below must show the diamond and not
        // the heart.
        GameKey.PlayerLifes = 3;
        var p = PlayerController.Instance;
        p.nextLeveWithGift = 1;
        // Host.Step gives the restarted run one frame to build its path before the gift reference
        // and the start cube's path are read.
        p.RestartFromWin();
        Host.Step();
        var gift = PathSwapner.Instance.GiftReference().GetComponent<GiftBoxController>();
        // The second cube of the start cube's path; angle 0 points the player at it, so walking on
        // reaches the gift spawned there.
        var cube = p.startCube.GetComponent<RotationAngleForMovingCubes>().pathSelfController.pathsizeListAll[1];
        p.startCube.GetComponent<RotationAngleForMovingCubes>().SetStartingAngle(0);
        cube.SpwanCollectable(CollectableType.Gift, true, false);
        Assert.True(Host.RunUntil(() => p.pauseOnGiftCollect, 4));
        Assert.True(p.isGiftSpwaned && ButtonController.Instance.giftUI.activeSelf && !TouchController.Instance.enableTouch);
        Assert.Contains(Fx, a => Plays(a, S.musicsAndSounds.GiftCollectFX));
        // The position is taken once the pause begins; if it is unchanged after half a second, the
        // run is frozen.
        var pos = p.transform.position;
        Host.Run(0.5f);
        Assert.Equal(pos, p.transform.position);
        // Read only after the pause starts, so any payment counted below comes from the button.
        int before = Diamonds;
        Program.TapButton(button);
        if (button == UIButtonName.giftopen)
        {
            Assert.Equal("ShowRewardVideo open_gift", IPAdManager.Instance.Requests.Last());
            Assert.Contains(Fx, a => Plays(a, S.musicsAndSounds.GiftOpenFX));
            // Timeline after open: the diamond is shown at 0.1 s, reaches scale 1 at 1.0 s, the
            // walls are at 90 degrees at 1.2 s, and the diamond is back at 0.1 scale by 1.42 s.
            Host.Run(0.1f);
            Assert.True(gift.tDiamond.gameObject.activeSelf && !gift.tHeart.gameObject.activeSelf);
            Host.Run(0.9f);
            Assert.Equal(1f, gift.tDiamond.localScale.x, 2);
            Host.Run(0.2f);
            Assert.All(new[] { gift.boxWall_1, gift.boxWall_2, gift.boxWall_3, gift.boxWall_4 }, w => Assert.Equal(90f, w.localEulerAngles.x, 1));
            var cap = gift.boxCap.localPosition;
            // The cap must have moved more than 0.5 units on x, with |x| and |z| within 0.01 of
            // each other, which means a diagonal slide.
            Assert.True(Mathf.Abs(cap.x) > 0.5f && Mathf.Abs(Mathf.Abs(cap.x) - Mathf.Abs(cap.z)) < 0.01f);
            Host.Run(0.22f);
            Assert.Equal(0.1f, gift.tDiamond.localScale.x, 2);
        }
        // Unity's overloaded equality makes a destroyed gift compare equal to null.
        Assert.True(Host.RunUntil(() => gift == null, 3));
        int paid = Diamonds - before;
        Assert.True(button == UIButtonName.giftopen ? paid == 5 || paid == 10 : paid == 0);
        // The extra half second checks that no second payment arrives after the gift is gone.
        Host.Run(0.5f);
        Assert.Equal(before + paid, Diamonds);
        Assert.True(TouchController.Instance.enableTouch && !p.pauseOnGiftCollect && !p.IsGamePaused() && !p.isGiftSpwaned && !ButtonController.Instance.giftUI.activeSelf);
        // The moved position shows the run resumed after the pause.
        Assert.NotEqual(pos, p.transform.position);
        Assert.Contains(S.GetComponents<AudioSource>(), a => Plays(a, S.musicsAndSounds.BackroundLoop));
    }

    // A gift asked for when no cube left for it is static (a walked cube turned movable since): none is picked.
    [Fact]
    public void GiftIsNotPutOnACubeThatTurned()
    {
        LoadGame(true);
        var swapner = PathSwapner.Instance;
        // A Movable cube more than 10 units from the player is put into the static-cube candidate
        // list on purpose.
        var turned = Object.FindObjectsOfType<RotationAngleForMovingCubes>().First(c => c.kState == KineticState.Movable
            && Vector3.Distance(c.transform.position, PlayerController.Instance.currentPathCube.position) > 10);
        swapner.listPossibleCubesForGift.Add(turned);
        // The spawn runs on a background thread with a two-second join, so a call that never
        // returns fails the assertion instead of blocking the test run.
        var spawn = new System.Threading.Thread(() => swapner.SpwanCollecatble(CollectableType.Gift)) { IsBackground = true };
        spawn.Start();
        Assert.True(spawn.Join(2000));
        Assert.Null(turned.collectabelObject?.GetComponent<GiftBoxController>());
    }

    // Reward choice: full lives always give diamonds; else hearts too, one life each, paid once.
    [Theory, InlineData(3), InlineData(0)]
    public void GiftRewardChoiceByLives(int lives)
    {
        LoadGame(true);
        GameKey.PlayerLifes = lives;
        // Six gifts three units apart along x, each played directly without any path or player.
        var gifts = Enumerable.Range(0, 6).Select(i => Object.Instantiate(PathController.Instance.giftPref, Vector3.right * i * 3, Quaternion.identity)
            .GetComponent<GiftBoxController>()).ToArray();
        foreach (var g in gifts) g.Play();
        Host.Run(0.1f);
        // Counted at 0.1 s, after the reveal shown in the gift test.
        int hearts = gifts.Count(g => g.tHeart.gameObject.activeSelf);
        Assert.True(lives == 3 ? hearts == 0 : hearts > 0);
        Assert.True(Host.RunUntil(() => gifts.All(g => g == null), 4));
        Host.Run(0.5f);
        // Each heart adds exactly one life. Each other gift pays 5 to 10 diamonds, so with 2
        // hearts the 4 diamond gifts must total between 20 and 40.
        Assert.Equal(lives + hearts, GameKey.PlayerLifes);
        Assert.InRange(Diamonds, 5 * (gifts.Length - hearts), 10 * (gifts.Length - hearts));
    }

    // The bonus cube run, in a Game scene loaded again in the same launch: straight into the run.
    static ExtraBonusLevel LoadBonusRun()
    {
        LoadGame(true);
        // The flag must be set before the reload, and two frames let the new scene initialise
        // before ExtraBonusLevel.Instance is read.
        Scenes.WithBonusRun = true;
        SceneManager.LoadScene(Scenes.Game);
        Host.Run(2 * Host.FrameTime);
        return ExtraBonusLevel.Instance;
    }

    // The bonus run: start cube, next cube's angle, walked cubes drop, touch back at the end.
    [Fact]
    public void BonusRunCubesFallAndRunEnds()
    {
        var run = LoadBonusRun();
        var p = PlayerController.Instance;
        var cubes = run.bonusLevleCubes;
        // The run starts with the player parented to the first bonus cube.
        Assert.True(p.startCube == cubes[0].transform && p.transform.parent == cubes[0].transform);
        var next = PathSwapner.Instance.previosPath.GetComponent<PathSelfController>().pathsizeListAll[0];
        Assert.Same(next.gameObject, run.nextCubeToBonusCube);
        // The cube that follows the bonus cubes is turned to 90 degrees on y.
        Assert.Equal(90f, next.transform.localEulerAngles.y, 1);
        Assert.True(Host.RunUntil(() => p.currentPathCube == cubes[1].transform, 5));
        // Touch stays off while the bonus run walks itself.
        Assert.False(TouchController.Instance.enableTouch);
        Host.Run(0.45f);
        // At 0.45 s on cube 1 the walked cube is still up; by 1.05 s it is at -20 and hidden.
        Assert.Equal(0f, Render(cubes[1]).localPosition.y, 2);
        Host.Run(0.6f);
        Assert.True(Render(cubes[1]).localPosition.y == -20f && !Render(cubes[1]).gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => !run.gameObject.activeSelf, 4));
        Assert.True(TouchController.Instance.enableTouch);
        // Once the run object is inactive, every bonus cube after the first has dropped.
        Assert.All(cubes.Skip(1), c => Assert.Equal(-20f, Render(c).localPosition.y, 2));
    }

    // A walked bonus cube drops its predecessor too, and a second call starts no second fall.
    [Fact]
    public void BonusCubeDropsPredecessorOnce()
    {
        var run = LoadBonusRun();
        // Calling this on cube 2 also drops cube 1.
        run.FallDownBonusExtraCubes(run.bonusLevleCubes[2].transform);
        Host.Run(0.3f);
        // The repeat call comes 0.3 s into the fall; the cubes still end at -20 by 1.05 s, so no
        // second fall starts.
        run.FallDownBonusExtraCubes(run.bonusLevleCubes[2].transform);
        Host.Run(0.75f);
        Assert.All(run.bonusLevleCubes.Skip(1).Take(2), c => Assert.True(Render(c).localPosition.y == -20f && !Render(c).gameObject.activeSelf));
        // Cube 3 is never walked and stays at 0.
        Assert.Equal(0f, Render(run.bonusLevleCubes[3]).localPosition.y, 2);
    }

    // Music fades in, effects follow the character, music pauses and mutes, a second manager goes.
    [Fact]
    public void SoundsFollowCharacterSourcesAndMusic()
    {
        // Character 2 is selected so the per-character clip arrays are read at index 2.
        ObscuredPrefs.SetInt(GameKey.kprefSelectedPlayerNo, 2);
        LoadGame(true);
        var m = S.musicsAndSounds;
        var music = S.audioSourceBackgroundMusic1;
        // The loop starts below 0.2 volume and must reach 0.8 after one second.
        Assert.True(Plays(music, m.BackroundLoop) && music.loop && music.volume < 0.2f);
        Host.Run(1f);
        Assert.Equal(0.8f, music.volume, 3);
        S.PlaySoundMusicOf(SoundName.BombFX);
        S.PlaySoundMusicOf(SoundName.JumpOnlySoundFX);
        // The bomb takes FX1 and the jump uses its own source, so FX2 stays idle.
        Assert.True(Plays(S.audioSourceFX1, m.BombFX[2]) && Plays(S.audioSourceJump, m.JumpOnlySoundFX[2]) && !S.audioSourceFX2.isPlaying);
        S.MutePauseBackgroundMusic();
        Assert.False(music.isPlaying);
        S.UnMutePauseBackgroundMusic();
        Assert.True(music.isPlaying);
        S.MuteBackgroundMusic();
        S.UnMutePauseBackgroundMusic();
        // After a mute, unpausing does not restart the music.
        Assert.False(music.isPlaying);
        var first = S;
        // Reloading the scene creates a second SoundManager, which must be removed so that the
        // first stays the instance.
        SceneManager.LoadScene(Scenes.Game);
        Host.Run(0.1f);
        Assert.Same(first, Object.FindObjectsOfType<SoundManager>().Single());
        Assert.Same(first, S);
    }

    // Source choice: the first free source is taken; with all four busy the fourth restarts.
    [Fact]
    public void EffectSourceChoice()
    {
        LoadGame(true);
        var m = S.musicsAndSounds;
        // Waits past the one-second music fade before filling the effect sources.
        Host.Run(1.1f);
        foreach (var n in new[] { SoundName.BombFX, SoundName.CountDownFX, SoundName.DeathSpawnSoundFX, SoundName.TouchButtonFX }) S.PlaySoundMusicOf(n);
        Assert.Equal(new[] { m.BombFX[0], m.CountDownFX, m.DeathSpawnSoundFX, m.TouchButtonFX }, Fx.Select(a => a.clip));
        Host.Run(0.1f);
        // All four sources are busy, so the gift sound restarts FX4 and is still playing 0.45 s
        // later.
        S.PlaySoundMusicOf(SoundName.GiftOpenFX);
        Host.Run(0.45f);
        Assert.True(Plays(S.audioSourceFX4, m.GiftOpenFX));
        S.audioSourceFX2.Stop();
        // Once FX2 is stopped it is the first free source, and FX4 keeps the gift clip.
        S.PlaySoundMusicOf(SoundName.ExtraDotSoundFx);
        Assert.True(Plays(S.audioSourceFX2, m.ExtraDotSoundFx) && S.audioSourceFX4.clip == m.GiftOpenFX);
    }

    // Sound flag: when set, every play method stays silent.
    [Fact]
    public void SoundFlagSilencesEveryPlay()
    {
        // Stored before loading, so the manager finds the flag already set.
        PlayerPrefsX.SetBool(GameKey.kPrefSoundOn, true);
        LoadGame(true);
        S.PlaySoundMusicOf(SoundName.BombFX);
        S.PlayCharcetrSelectSound(S.musicsAndSounds.CountDownFX);
        S.PlaySoundButtonReverseSound();
        S.PlayFakeBombSound();
        Assert.DoesNotContain(S.GetComponents<AudioSource>(), a => a.isPlaying);
    }

    // Blend: the bonus loop fades 0 to 0.8 in 0.4 s while paused; without blend it starts at full volume.
    [Theory, InlineData(false), InlineData(true)]
    public void MusicBlend(bool noBlend)
    {
        LoadGame(true);
        // With the time scale at 0, reaching 0.8 shows the fade does not depend on scaled time.
        Time.timeScale = 0;
        PathSwapner.Instance.isBonusLevel = !noBlend;
        if (noBlend) S.PlaySoundMusicOf(SoundName.MenuLoop, true, false); else S.StartBGMusicLoop();
        var music = S.audioSourceBackgroundMusic2;
        Assert.True(Plays(music, noBlend ? S.musicsAndSounds.MenuLoop : S.musicsAndSounds.BonusBackroundLoop) && music.loop == !noBlend && !S.audioSourceBackgroundMusic1.isPlaying);
        Assert.Equal(noBlend ? 0.8f : 0f, music.volume, 3);
        Host.Run(0.2f);
        // With blend the volume is between 0.1 and 0.7 at 0.2 s and reaches 0.8 by 0.45 s; without
        // blend it holds 0.8 throughout.
        Assert.InRange(music.volume, noBlend ? 0.8f : 0.1f, noBlend ? 0.8f : 0.7f);
        Host.Run(0.25f);
        Assert.Equal(0.8f, music.volume, 3);
    }
}
