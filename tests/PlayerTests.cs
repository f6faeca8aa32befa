/*
 * Exercises the player and the enemy during play: the level start, hops along path cubes, pickups,
 * pause and resume, falls, the win and the move to the next level, and the enemy's walking,
 * killing, standing by and map marker. Most tests fix the route by turning the first cube with
 * SetStartingAngle(0) or hiding a cube to force a fall. They then wait with RunUntil on state such
 * as IsGameStarted, the current path cube or game over. A hop counts as running while any DOTween
 * tween with id "jump" is active. Enemy tests use LoadEnemyLevel, which loads index minEnemyLevel
 * - 1, shown as level minEnemyLevel, and takes the first enemy spawned.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    static PlayerController P => PlayerController.Instance;
    /// <summary>
    /// All cubes of the square holding the start cube, in the square's list order.
    /// </summary>
    static List<RotationAngleForMovingCubes> Cubes => P.startCube.GetComponent<RotationAngleForMovingCubes>().pathSelfController.pathsizeListAll;
    static bool Hopping => DOTween.IsTweening("jump");
    /// <summary>
    /// True when the camera parent's yaw is more than 45 degrees from 0 either way, e.g. 300 gives
    /// min(300, 60) = 60.
    /// </summary>
    static bool Turned { get { float y = P.camera_Parent.transform.eulerAngles.y; return Mathf.Min(y, 360 - y) > 45; } }
    /// <summary>
    /// Whether the first child of the cube's pickup is active; the enemy tests use it to see a
    /// pickup hidden on the cube the enemy occupies.
    /// </summary>
    static bool Shown(RotationAngleForMovingCubes c) => c.collectabelObject.transform.GetChild(0).gameObject.activeSelf;
    static void ToStart() => Assert.True(Host.RunUntil(P.IsGameStarted, 4));

    /// <summary>
    /// Every other cube whose centre lies within 6 units.
    /// </summary>
    static List<RotationAngleForMovingCubes> Near(RotationAngleForMovingCubes cube) =>
        Object.FindObjectsOfType<RotationAngleForMovingCubes>().Where(c => c != cube && Vector3.Distance(c.transform.position, cube.transform.position) < 6).ToList();

    /// <summary>
    /// Yaws the cube so its local x axis points at the target; a positive Unity yaw turns +x toward
    /// -z, hence atan2(-dz, dx), e.g. a target straight ahead on +z gives -90.
    /// </summary>
    static void Face(Transform cube, Vector3 to) => cube.rotation = Quaternion.Euler(0, Mathf.Atan2(cube.position.z - to.z, to.x - cube.position.x) * Mathf.Rad2Deg, 0);

    static EnemyController LoadEnemyLevel()
    {
        LoadGame(true);
        PathSwapner.Instance.LoadDirectLevel(P.minEnemyLevel - 1);
        // Waits up to a second for the first enemy to spawn.
        Assert.True(Host.RunUntil(() => PathSwapner.Instance.lEnemyController.Count > 0, 1));
        return PathSwapner.Instance.lEnemyController[0];
    }

    [Fact] // On the start cube, intro zoom, hops with the camera following, fall into game over
    public void LevelStartsHopsAndFallsIntoGameOver()
    {
        LoadGame(true);
        var cam = Camera.main;
        Assert.True(P.allRenderers[P.GetCurrentPlayerIndex()].gameObject.activeSelf && P.transform.parent == P.startCube);
        // The intro zoom starts below size 3 and ends at the 18.8 play size once the game starts.
        Assert.True(cam.orthographicSize < 3 && !P.IsGameStarted());
        Assert.True(Host.RunUntil(P.IsGameStarted, 3.1f));
        Assert.Equal(18.8f, cam.orthographicSize, 2);
        Cubes[0].SetStartingAngle(0);
        float camX = cam.transform.position.x;
        Assert.True(Host.RunUntil(() => P.currentPathCube == Cubes[1].transform, 1));
        // The camera follows the player, moving more than 2 units in x over the first hop.
        Assert.True(cam.transform.position.x > camX + 2);
        // Hiding the cube after the next one makes the following hop land on nothing.
        Cubes[2].gameObject.SetActive(false);
        Assert.True(Host.RunUntil(GameOver.Instance.IsGameOver, 1.5f));
        Assert.False(TouchController.Instance.enableTouchAtFalling);
        Host.Run(1f);
        // After the fall the camera is reparented, zoomed to 4 and turned, and the player has
        // dropped below -10.
        Assert.True(Mathf.Abs(cam.orthographicSize - 4) < 0.01f && cam.transform.parent == P.camera_Parent.transform && Turned && P.transform.position.y < -10);
    }

    [Fact] // Real hops take every ball; the last one wins: camera, popup and ad; next, tapped twice, starts level 2 with both squares
    public void LastBallWinsAndNextStartsLevelTwo()
    {
        LoadGame(true);
        var balls = Object.FindObjectsOfType<DiamondCollision>().Where(d => d.name.StartsWith("RubbyBall")).ToList();
        Assert.Equal(14, balls.Count);
        Assert.True(Program.PlayLevel());
        // Collected balls are destroyed, which Unity reports as null.
        Assert.All(balls, b => Assert.True(b == null));
        Assert.True(P.IsPlayerWin() && !Hopping && Camera.main.transform.parent == P.camera_Parent.transform && ButtonController.Instance.currentOpenMeneForBack == "win");
        Assert.Equal(P.winAnimationPositionCorrectionValueArray[0], Camera.main.orthographicSize, 2);
        var ads = IPAdManager.Instance.Requests;
        int asked = ads.Count;
        // The interstitial is requested between 1.1 and 1.3 s after the win.
        Host.Run(1.1f);
        Assert.Equal(asked, ads.Count);
        Host.Run(0.2f);
        Assert.Equal("ShowInterstitial win", ads.Last());
        Program.TapButton(UIButtonName.playnext);
        Host.Run(0.3f);
        // Right after the second tap the win popup is still there and the reached level is still
        // 1; 0.3 s later it is 2, not 3, so the double tap advances once.
        Program.TapButton(UIButtonName.playnext);
        Assert.True(GameObject.Find("Win") != null && P.GetReachedLevele() == 1);
        Host.Run(0.3f);
        Assert.True(GameObject.Find("Win") == null && P.GetReachedLevele() == 2 && P.levelText.text == "2");
        Assert.True(!P.IsPlayerWin() && P.transform.parent == P.startCube && PathSwapner.Instance.lSqaurePathArray.Count == 2);
        Assert.True(Host.RunUntil(() => Hopping, 3.1f));
    }

    [Theory] // contact takes a pickup by its kind, with its sound: ball, diamond (counted, colour cube down), heart (a life), bomb (game over); none after game over
    [InlineData(CollectableType.RubbyBall, "BallCottectFX", false)]
    [InlineData(CollectableType.Diamond, "DianondColllectFX", false)]
    [InlineData(CollectableType.Heart, "HeartCollectFX", false)]
    [InlineData(CollectableType.SkullBomb, "BombFX", false)]
    [InlineData(CollectableType.Diamond, "DianondColllectFX", true)]
    public void ContactTakesPickupByKind(CollectableType kind, string sound, bool gameOver)
    {
        LoadGame(true);
        // Fixes the start cube's angle so the first hop lands on cube 1, where the pickup was
        // spawned.
        Cubes[0].SetStartingAngle(0);
        Cubes[1].SpwanCollectable(kind, false, false);
        var pickup = Cubes[1].collectabelObject;
        ToStart();
        Host.Step();
        // A game over right after the start must keep the pickup from being taken within 0.6 s.
        if (gameOver) GameOver.Instance.SetGameOver();
        Assert.Equal(!gameOver, Host.RunUntil(() => !pickup, 0.6f));
        if (gameOver) return;
        // Clip names carry the selected character's suffix, here _sheep.
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == sound + "_sheep");
        Host.Run(0.6f);
        Assert.False(Cubes[1].CollectableColourCube.activeSelf);
        // Only a diamond is counted and only a heart adds a life; both values are 0 otherwise.
        Assert.Equal((kind == CollectableType.Diamond ? 1 : 0, kind == CollectableType.Heart ? 1 : 0), (ObscuredPrefs.GetInt(GameKey.kprefDiamond), GameKey.PlayerLifes));
        Assert.Equal(kind == CollectableType.SkullBomb, GameOver.Instance.IsGameOver() && !Hopping);
    }

    [Fact] // Pause holds the player mid-hop, its animator and the music, and resume goes on from there; hops wait while a tracked cube turns, and stop at game over
    public void PauseHoldsTheHopUntilResumeAndHopsWaitForTurnAndGameOver()
    {
        LoadGame(true);
        Cubes[0].SetStartingAngle(0);
        ToStart();
        float start = Time.time;
        // Waits for the current hop to end, at least 0.2 s after the recorded start.
        void Landed() => Assert.True(Host.RunUntil(() => !Hopping && Time.time > start + 0.2f, 4));
        Host.Run(0.2f);
        Program.TapButton(UIButtonName.pause);
        Vector3 at = P.transform.position;
        var music = SoundManager.Instance.audioSourceBackgroundMusic1;
        Host.Run(1f);
        // Over a second of pause the position is frozen, the character animator's speed is 0 and
        // the music is stopped; one step after resume all three run again mid-hop.
        Assert.True(at == P.transform.position && P.allRenderers[0].GetComponentInChildren<Animator>().speed == 0 && !music.isPlaying);
        Program.TapButton(UIButtonName.resume);
        Host.Step();
        Assert.True(at != P.transform.position && music.isPlaying && Hopping);
        Landed();
        // Turning a tracked cube delays the next hop: there is none within 0.05 s and one within
        // 0.2 s.
        Cubes[8].pleaseTrackRotation = true;
        Cubes[8].GetNextAngle4Way(90, true);
        Assert.False(Host.RunUntil(() => Hopping, 0.05f));
        Assert.True(Host.RunUntil(() => Hopping, 0.2f));
        Landed();
        GameOver.Instance.SetGameOver();
        Assert.False(Host.RunUntil(() => Hopping, 0.5f));
    }

    [Fact] // SecondaryGameover: touch goes off when the cube left has nothing after it, not on a plain hop
    public void TouchTurnsOffOnlyWhenHoppingIntoNothing()
    {
        LoadGame(true);
        Cubes[0].SetStartingAngle(0);
        var touch = TouchController.Instance;
        bool off = false;
        // Records whether touch was ever disabled during the plain first hop; it must stay false.
        Assert.True(Host.RunUntil(() => { off |= !touch.enableTouchAtFalling; return P.currentPathCube == Cubes[1].transform; }, 4));
        Assert.False(off);
        Cubes[2].gameObject.SetActive(false);
        // With cube 2 hidden, touch goes off while the hop into nothing is still running and
        // before any game over.
        Assert.True(Host.RunUntil(() => !touch.enableTouchAtFalling, 1));
        Assert.True(Hopping && !GameOver.Instance.IsGameOver());
    }

    [Fact] // Placed by a direct load, shown with the bell, walks and hops, meets the player and kills it; the kill's event gives the death and the blood
    public void EnemyFromDirectLoadWalksAndKillsThePlayer()
    {
        var e = LoadEnemyLevel();
        var cube = e.transform.parent.GetComponent<RotationAngleForMovingCubes>();
        Assert.True(cube.CompareTag("PathCube") && e.isFirstEnemy);
        bool Bell() => Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == "DeathSpawnSoundFX");
        Host.Run(0.4f);
        // At 0.4 s the pickup on the enemy's cube is still shown and the spawn bell silent; by 0.6
        // s the pickup is hidden and the bell plays.
        Assert.True(Shown(cube) && !Bell());
        Host.Run(0.2f);
        Assert.True(!Shown(cube) && Bell());
        var next = Near(cube)[0].transform;
        // A neighbour is turned toward the enemy's cube and made the start cube, so the player's
        // route leads into the enemy.
        Face(next, cube.transform.position);
        P.ChangeStartCube(next);
        ToStart();
        Host.Step();
        var model = e.player[0].transform;
        float x = e.transform.localPosition.x, y = model.localPosition.y;
        Host.Run(0.1f);
        // In 0.1 s the enemy moves minSpeed×0.1 along local x, e.g. 0.3 for a minSpeed of 3, while
        // its model rises more than 0.2 in a hop.
        Assert.Equal(e.minSpeed * 0.1f, Mathf.Abs(e.transform.localPosition.x - x), 2);
        Assert.True(model.localPosition.y > y + 0.2f);
        Assert.True(Host.RunUntil(() => P.currentPathCube == cube.transform, 1));
        P.isRotating = true;
        Assert.True(Host.RunUntil(() => P.isGameoverByEnemy, 3));
        Assert.True(GameOver.Instance.IsGameOver() && e.pauseEnemyMove && P.enemyDetected == e.gameObject);
        Assert.Contains("Kill", e.animatorC.Triggers);
        Vector3 at = e.transform.position;
        Host.Run(0.5f);
        // Once the kill starts the enemy stays put and faces the player along its right axis; the
        // blood appears between 0.5 and 0.9 s later, together with the player's Death trigger.
        Assert.Equal(at, e.transform.position);
        Assert.True(Vector3.Dot(e.transform.right, P.transform.position - at) > 0 && !e.gBloodPartical.activeSelf);
        Host.Run(0.4f);
        Assert.True(e.gBloodPartical.activeSelf);
        Assert.Contains("Death", P.allRenderers[0].GetComponentInChildren<Animator>().Triggers);
    }

    [Fact] // A fall ends the run, and the enemies on the map stop hopping and stand by
    public void EnemiesStandByWhenTheRunEndsByAFall()
    {
        var e = LoadEnemyLevel();
        Cubes[0].SetStartingAngle(0);
        Cubes[1].gameObject.SetActive(false);
        ToStart();
        Host.Run(0.3f);
        // While the player still hops the enemy plays Float; after the fall's game over it
        // switches to StandBy.
        Assert.True(e.animatorC.GetCurrentAnimatorStateInfo(0).IsName("Float"));
        Assert.True(Host.RunUntil(GameOver.Instance.IsGameOver, 1.5f));
        Assert.True(e.animatorC.GetCurrentAnimatorStateInfo(0).IsName("StandBy"));
    }

    [Fact] // the enemy turns back at a gap and walks on into an aligned cube, hiding its pickup there
    public void EnemyTurnsBackAtGapAndCrossesIntoAlignedCube()
    {
        var e = LoadEnemyLevel();
        var cube = e.transform.parent.GetComponent<RotationAngleForMovingCubes>();
        var near = Near(cube);
        // Every neighbour is turned 90 degrees from the enemy's cube, so it turns back at the gap:
        // exactly two headings are seen over 2 s and it stays on its cube.
        foreach (var c in near) c.transform.rotation = cube.transform.rotation * Quaternion.Euler(0, 90, 0);
        ToStart();
        var turns = new HashSet<float>();
        Host.RunUntil(() => { turns.Add(Mathf.Round(e.transform.localEulerAngles.y)); return false; }, 2);
        Assert.True(turns.Count == 2 && e.currentPathCube == cube.transform);
        var next = near.First(c => c.collectabelObject);
        // Aligning a neighbour that holds a pickup lets the enemy cross into it; that pickup is
        // hidden and the one on the cube it left is shown again.
        Face(next.transform, cube.transform.position);
        Assert.True(Host.RunUntil(() => e.currentPathCube == next.transform, 2));
        Assert.True(!Shown(next) && Shown(cube));
    }

    [Fact] // the map marker shows where a layer-13 collider lies between enemy and player
    public void EnemyMapMarkerShowsAtLayer13Hit()
    {
        var e = LoadEnemyLevel();
        ToStart();
        // A 1×20×20 box on layer 13 placed halfway between enemy and player; the marker must lie
        // 0.5 from the box centre in x, on its face, and disabling the box hides the marker after
        // one step.
        var box = new GameObject("Edge") { layer = 13 }.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 20, 20);
        var wall = box.transform;
        wall.position = (e.transform.position + P.transform.position) / 2;
        Host.Run(0.05f);
        var marker = GameObject.Find("EnemyMap(Clone)");
        Assert.Equal(0.5f, Mathf.Abs(marker.transform.position.x - wall.position.x), 2);
        box.enabled = false;
        Host.Step();
        Assert.False(marker.activeSelf);
    }

    [Fact] // before the start, paused or after game over the enemy stands still
    public void EnemyStandsStillBeforeStartWhilePausedAndAfterGameOver()
    {
        var e = LoadEnemyLevel();
        // Reports whether the enemy's position changed over 0.2 s.
        bool Moves() { Vector3 at = e.transform.position; Host.Run(0.2f); return at != e.transform.position; }
        Host.Run(1f);
        Assert.False(Moves());
        ToStart();
        Assert.True(Moves());
        Program.TapButton(UIButtonName.pause);
        Assert.False(Moves());
        Program.TapButton(UIButtonName.resume);
        Assert.True(Moves());
        GameOver.Instance.SetGameOver();
        Assert.False(Moves());
    }

    [Fact] // in the enemy tutorial level the enemy only turns to face the player
    public void EnemyTutorialLevelEnemyOnlyFacesThePlayer()
    {
        LoadGame(true);
        // Loads index minEnemyLevel - 2; the win that follows moves on to the enemy tutorial
        // level.
        PathSwapner.Instance.LoadDirectLevel(P.minEnemyLevel - 2);
        ToStart();
        P.RestartFromWin();
        Assert.True(P.IsLevelWithEnemyTutorial());
        Assert.True(Host.RunUntil(() => PathSwapner.Instance.lEnemyController.Count > 0, 1));
        var e = PathSwapner.Instance.lEnemyController[0];
        ToStart();
        Vector3 at = e.transform.position;
        // Over a second the enemy keeps its position and ends facing the player along its right
        // axis.
        Host.Run(1f);
        Assert.Equal(at, e.transform.position);
        Assert.True(Vector3.Dot(e.transform.right, P.transform.position - at) > 0);
    }
}
