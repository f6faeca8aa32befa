/*
 * Checks how the level's path squares are built and changed: cube materials, angles and pickups,
 * direct level loads, swipes that turn movable cubes, bombs and hearts by level, the hand-over
 * where squares overlap, side filling, the rebuild after a win, and the logos on middle cubes.
 * Squares are read from PathSwapner.Instance.PathParent. Cubes come from
 * RotationAngleForMovingCubes components, either per square or across the scene. Positions are
 * compared as rounded "x,z" strings, and rotations within half a degree.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static KineticState;
using static PathSqaureSides;

public class PathTests : GameTest
{
    static PathSwapner Swapner => PathSwapner.Instance;
    static PathSelfController[] Squares() => Swapner.PathParent.GetComponentsInChildren<PathSelfController>();
    static RotationAngleForMovingCubes[] Cubes() => Object.FindObjectsOfType<RotationAngleForMovingCubes>();
    /// <summary>
    /// Strips Unity's "(Clone)" suffix so a pickup is named by its prefab; null when the cube holds
    /// none.
    /// </summary>
    static string Pickup(RotationAngleForMovingCubes c) => c.collectabelObject ? c.collectabelObject.name.Replace("(Clone)", "") : null;
    /// <summary>
    /// Rounds to whole units, e.g. (19.6, 0, -0.3) gives "20,0".
    /// </summary>
    static string At(Vector3 p) => Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.z);
    static bool Near(Quaternion a, Quaternion b) => Quaternion.Angle(a, b) < 0.5f;
    static Material Mat(RotationAngleForMovingCubes c) => c.cubeRenderer.sharedMaterial;

    static void AssertPickups(PathSelfController square)
    {
        // A square holds exactly one diamond, shown with its colour cube; every other cube holds a
        // RubbyBall, except the player's start cube, which holds nothing.
        var diamond = Assert.Single(square.pathsizeListAll, c => Pickup(c) == "Diamond");
        Assert.True(diamond.CollectableColourCube.activeSelf);
        Assert.Equal(PathController.Instance.diamondCubeColour, diamond.CollectableColourCube.GetComponent<Renderer>().material.color);
        Assert.All(square.pathsizeListAll.Where(c => c != diamond), c => Assert.Equal(c.transform == PlayerController.Instance.startCube ? null : "RubbyBall", Pickup(c)));
    }

    // Squares set up with materials, angles and rising pickups; a direct load spawns squares and sets the level.
    [Fact]
    public void LevelPathsAreBuiltAndDirectLoadSetsTheLevel()
    {
        LoadGame(true);
        var cube = Squares()[0].pathsizeListAll[1];
        // The pickup's world scale, used to watch it grow from 0.
        float Dot() => cube.collectabelObject.transform.lossyScale.x;
        Assert.Equal(0f, Dot());
        // The pickup stays below 0.2 while its cube settles at height 0, then reaches full size
        // 0.25 s later.
        Assert.True(Host.RunUntil(() => cube.cubeRenderer.transform.localPosition.y == 0, 1) && Dot() < 0.2f);
        Host.Run(0.25f);
        Assert.Equal(1f, Dot(), 3);
        AssertPickups(Squares()[0]);

        // Index 2 shows level 3 and stores 3 as the highest level reached.
        Swapner.LoadDirectLevel(2);
        Host.Run(0.2f);
        Assert.Equal("3", PlayerController.Instance.levelText.text);
        Assert.Equal(3, PlayerPrefs.GetInt(GameKey.KprefMaximumReachedLevel, 1));
        var sq = Squares();
        // Level 3 has an edged square between two intersected ones; the first two are 20 apart
        // along one axis, and the third lies 10,10 off one of them.
        Assert.Equal(new[] { PathSqareType.Intersected, PathSqareType.Edged, PathSqareType.Intersected }, sq.Select(s => s.pathSQaureType));
        Assert.Contains(At(sq[1].transform.position - sq[0].transform.position).Replace("-", ""), new[] { "20,0", "0,20" });
        Assert.Contains(sq.Take(2), s => At(s.transform.position - sq[2].transform.position).Replace("-", "") == "10,10");
        AssertPickups(sq[1]);
        var cubes = sq.SelectMany(s => s.pathsizeListAll).ToList();
        // Movable cubes use the movable material and static ones the static material; any other
        // state has no material.
        Assert.All(cubes, c => Assert.Equal(c.kState == Movable ? Scenes.MovableMaterial : c.kState == Static ? Scenes.StaticMaterial : null, Mat(c)));
        var movable = cubes.Where(c => c.kState == Movable).ToList();
        // Every movable cube's angle is a multiple of 90 that matches its rotation, and not all of
        // them share one angle.
        Assert.All(movable, c => Assert.True(c.currentAngle % 90 == 0 && Near(c.transform.localRotation, Quaternion.Euler(0, c.currentAngle, 0))));
        Assert.True(movable.Select(c => c.currentAngle).Distinct().Count() > 1);
    }

    // A down-left swipe turns every movable cube +90 over 0.1 s; down-right the other way; touch off, none.
    [Theory]
    [InlineData(-120, true, 90)]
    [InlineData(120, true, -90)]
    [InlineData(-120, false, 0)]
    public void SwipeTurnsEveryMovableCube(int dx, bool touch, int turn)
    {
        LoadGame(true);
        Assert.True(Host.RunUntil(() => PlayerController.Instance.IsGameStarted(), 4));
        TouchController.Instance.enableTouch = touch;
        var cubes = Cubes();
        Assert.Contains(cubes, c => c.kState == Movable);
        var before = cubes.Select(c => (c.currentAngle, c.transform.localRotation)).ToArray();
        int Turn(int i) => cubes[i].kState == Movable ? turn : 0;
        bool Turned(int i) => Near(cubes[i].transform.localRotation, before[i].localRotation * Quaternion.Euler(0, Turn(i), 0));
        // A 120-pixel downward drag with dx -120 is down-left and with +120 down-right; after one
        // step some cube must still differ from its target whenever a turn is due, because the
        // turn takes 0.1 s.
        Host.PointerDown(Program.ScreenCentre); Host.Step();
        Host.PointerMove(Program.ScreenCentre + new Vector2(dx, -120)); Host.Step();
        Assert.Equal(turn != 0, !Enumerable.Range(0, cubes.Length).All(Turned));
        Host.Run(0.1f);
        Host.PointerUp(); Host.Step();
        // After 0.1 s every movable cube has turned by the full amount and its stored angle has
        // changed by the same; other cubes are unchanged.
        Assert.All(Enumerable.Range(0, cubes.Length), i => Assert.True(Turned(i) && cubes[i].currentAngle == before[i].currentAngle + Turn(i)));
    }

    // Bombs on intersected squares from minBombLevel on.
    [Theory]
    [InlineData(3, true)]
    [InlineData(4, false)]
    public void BombsComeFromMinBombLevel(int minBombLevel, bool bomb)
    {
        LoadGame(true);
        PlayerController.Instance.minBombLevel = minBombLevel;
        // Index 2 shows level 3, so minBombLevel 3 gives a bomb and 4 gives none.
        Swapner.LoadDirectLevel(2);
        Host.Run(0.2f);
        Assert.Equal(bomb, Cubes().Any(c => Pickup(c) == "SkullBomb"));
    }

    // A heart comes with the 7th level's square, not before, and not while lives are full.
    [Theory]
    [InlineData(0, 1)]
    [InlineData(3, 0)]
    public void HeartComesOnTheSeventhLevel(int lives, int hearts)
    {
        LoadGame(true);
        GameKey.PlayerLifes = lives;
        // minEnemyLevel is set far above these levels.
        PlayerController.Instance.minEnemyLevel = 100;
        Swapner.LoadDirectLevel(5);
        Host.Run(0.2f);
        // No heart may appear before the 7th level's square; it appears with it only when lives
        // are not full, and 3 lives count as full.
        Assert.DoesNotContain(Cubes(), c => Pickup(c) == "Heart");
        Swapner.LoadDirectLevel(1);
        Host.Run(0.2f);
        Assert.Equal(hearts, Cubes().Count(c => Pickup(c) == "Heart"));
    }

    // Overlap hand-over: overlapped cubes go, shared statics join the new square, crossed cubes turn movable.
    [Fact]
    public void OverlappingCubesHandTheirRolesToTheCubeBeneath()
    {
        LoadGame(true);
        // The first square's edge cubes are captured before the overlap.
        var edges = Squares()[0].pathsizeList.ToList();
        Swapner.LoadDirectLevel(1);
        Host.Run(0.1f);
        var sq = Squares();
        // After the second square overlaps, the first keeps 16 cubes and the new one has 11, each
        // with 3 edge cubes; two cubes of the first square are listed in the second's intersect
        // list.
        Assert.Equal(new[] { 16, 11 }, sq.Select(s => s.pathsizeListAll.Count));
        Assert.Equal(new[] { 3, 3 }, sq.Select(s => s.pathsizeList.Count));
        var shared = sq[1].PathsizeListintersect.Where(c => c.pathSelfController == sq[0] && c.associatedPathComtroller.Contains(sq[1]));
        Assert.Equal(2, shared.Count());
        // Exactly one former edge cube leaves the first square's edges and becomes static with the
        // static material.
        var middle = Assert.Single(edges.Except(sq[0].pathsizeList));
        Assert.True(middle.kState == Static && Mat(middle) == Scenes.StaticMaterial);

        Swapner.LoadDirectLevel(1);
        Host.Run(0.1f);
        var cross = Squares()[2];
        var places = Cubes().ToDictionary(c => At(c.transform.position));
        // Looks 10 units along each axis from the third square's centre and keeps the cubes owned
        // by other squares; at least two must be found, and all must now be movable.
        var crossed = new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back }.Select(v => At(cross.transform.position + v * 10))
            .Where(places.ContainsKey).Select(k => places[k]).Where(c => c.pathSelfController != cross).ToList();
        Assert.True(crossed.Count >= 2);
        Assert.All(crossed, c => Assert.True(c.kState == Movable && Mat(c) == Scenes.MovableMaterial));
    }

    // Side filling: a corner's side is filled once both its edge sides are gone, or no edge side is left.
    [Theory]
    [InlineData(IntersectedBottomLeft, EdgedBottom, EdgedLeft)]
    [InlineData(IntersectedBottomRight, EdgedBottom, EdgedRight)]
    [InlineData(IntersectedTopLeft, EdgedTop, EdgedLeft)]
    [InlineData(IntersectedTopRight, EdgedTop, EdgedRight)]
    public void SideIsFilledWhenBothEdgesAreGone(PathSqaureSides corner, PathSqaureSides a, PathSqaureSides b)
    {
        LoadGame(true);
        var square = Squares()[0];
        // Sorts the edge cubes so those on sides a and b are removed first; the corner counts as
        // filled only from the third pass on, after both are gone, and stays filled once no edge
        // cube is left.
        var edges = square.pathsizeList.OrderBy(c => c.cubeDirection == a ? 0 : c.cubeDirection == b ? 1 : 2).ToList();
        for (int i = 0; i < edges.Count; i++)
        {
            Assert.Equal(i >= 2, square.CheckIsThisSideFilled(corner));
            square.RemoveCubeFromArrayList(edges[i]);
        }
        Assert.True(square.CheckIsThisSideFilled(corner));
    }

    // After a win: one more square, and every cube but the start cube holds its pickup again, hearts as balls.
    [Fact]
    public void WinAddsASquareAndPlacesThePickupsAgain()
    {
        LoadGame(true);
        Host.Run(1f);
        var cubes = Squares()[0].pathsizeListAll;
        // One pickup is removed and another cube gets a heart before the win, so the rebuild must
        // restore a ball in both places.
        Object.Destroy(cubes[1].collectabelObject);
        cubes[2].SpwanCollectable(CollectableType.Heart, true, false);
        Host.Step();
        PlayerController.Instance.RestartFromWin();
        Host.Run(0.2f);
        Assert.Equal(2, Squares().Length);
        Assert.All(Squares(), AssertPickups);
    }

    // Logos: each middle cube and its two neighbours show the selected character's logo once the level runs.
    [Fact]
    public void LogosShowOnMiddleCubes()
    {
        LoadGame(true);
        Host.Run(3.5f);
        // The selected character's textures; entries 0 to 2 belong to the cube before the middle
        // one, the middle one and the one after.
        var textures = PathController.Instance.logoTexture[PlayerController.Instance.GetCurrentPlayerIndex()].texure;
        Assert.Equal(2, Swapner.listMiddleCubeForImage.Count);
        foreach (var middle in Swapner.listMiddleCubeForImage)
        {
            var list = middle.pathSelfController.pathsizeListAll;
            // k runs from -1 to 1, so texture k+1 is used, and both the front and the back logo
            // faces must be active with it.
            for (int k = -1; k <= 1; k++)
            {
                var logo = list[list.IndexOf(middle) + k].logoController;
                foreach (var face in new[] { logo.logoF_Mat, logo.logoB_Mat })
                    Assert.True(face.gameObject.activeSelf && face.material.mainTexture == textures[k + 1]);
            }
        }
    }
}
