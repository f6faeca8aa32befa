/*
 * Covers the Game scene's menu and several standalone behaviours: the menu waiting for play,
 * character tiles that buy, select or refuse, share and invite unlocks through the Facebook
 * wrapper, the more-games button, screenshots, the sphere mesh and a set of small per-frame
 * components. Saved state is read back through ObscuredPrefs and PlayerPrefsX, so the asserts
 * check what the game stored and not only what it shows. The helpers at the top build bare
 * components and read tile colours, animator triggers and playing clips. Tests that need objects
 * before the first frame create them inside Host.Build.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuAndMiscTests : GameTest
{
    /// <summary>
    /// Adds T to the given object, or to a new object carrying a RectTransform when none is given;
    /// the name is used only for that new object.
    /// </summary>
    static T New<T>(string name, GameObject on = null) where T : Component => (on ?? new GameObject(name, typeof(RectTransform))).AddComponent<T>();
    /// <summary>
    /// Rounds to three decimals so floating-point transform values compare exactly, e.g. 2.08799
    /// becomes 2.088.
    /// </summary>
    static float R(float v) => Mathf.Round(v * 1000) / 1000;
    static Material Mat() => new Material(Shader.Find("Standard"));
    /// <summary>
    /// Reads .material, the renderer's own instance, so the colour is the one set on this tile
    /// alone.
    /// </summary>
    static Color Face(ScrollButtonScript t) => t.rendererCube.GetComponentInChildren<MeshRenderer>().material.color;
    /// <summary>
    /// Searches inactive children too, since a locked tile keeps its character mesh hidden.
    /// </summary>
    static IReadOnlyList<string> Triggers(ScrollButtonScript t) => t.characterMesh.GetComponentInChildren<Animator>(true).Triggers;
    /// <summary>
    /// True only when exactly one AudioSource plays the clip, so a sound started twice fails as
    /// well as a silent one.
    /// </summary>
    static bool Playing(AudioClip c) => Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == c && s.isPlaying) == 1;

    /// <summary>
    /// Read straight from storage on every access, so each value reflects what the game has saved
    /// at that moment.
    /// </summary>
    static int Diamonds => ObscuredPrefs.GetInt(GameKey.kprefDiamond);
    static int Selected => ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo);
    static bool[] Unlocked => PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus);

    [Fact] // A later launch opens on the menu: zoomed out, tiles locked or selected (raised), no square set up; play puts the tiles away, zooms in, sets the squares up and starts the level
    public void LaterLaunchWaitsOnMenuUntilPlay()
    {
        LoadGame(true, false);
        var t = Scenes.Tiles;
        Host.Run(3f);
        // 18.8 is the zoomed-out menu size, checked to two decimals; within 0.3 s after play it
        // must drop below 10.
        Assert.Equal(18.8f, Camera.main.orthographicSize, 2);
        Assert.True(t[2].gPrice.activeSelf && t[2].characterMeshDarker.activeSelf && !t[2].characterMesh.activeSelf && !t[2].textMeshName.gameObject.activeSelf);
        // Tiles 1 and 5 show an action in place of a number, and tile 2 shows a price of 20.
        Assert.Equal(new[] { "Share", "20", "Invite" }, new[] { t[1], t[2], t[5] }.Select(x => x.gPrice.GetComponent<TMPro.TextMeshPro>().text));
        // Tile 0 is the selected one: raised to 0.5, painted in the movable cube colour, and its
        // animator has received only MenuStand.
        Assert.Equal((0.5f, PathController.Instance.movableCubeColor, "MenuStand"), (t[0].rendererCube.localPosition.y, Face(t[0]), Triggers(t[0]).Single()));
        Assert.True(!PlayerController.Instance.IsGameStarted() && Object.FindObjectsOfType<DiamondCollision>().Length == 0);
        Program.TapButton(UIButtonName.playnow);
        Host.Run(0.3f);
        Assert.True(!ButtonController.Instance.homeMenu.activeSelf && Camera.main.orthographicSize < 10);
        Host.Run(0.4f);
        // Fifteen diamond collisions exist once the squares are set up, 0.7 s after the tap, where
        // there were none on the menu.
        Assert.Equal(15, Object.FindObjectsOfType<DiamondCollision>().Length);
        Assert.True(Host.RunUntil(PlayerController.Instance.IsGameStarted, 3.1f));
    }

    [Fact] // a tile tap buys a locked character with enough diamonds (paid, stored, selected, shown on the player); selects an unlocked one, the previous back to normal; with too few pulses the price once and pays nothing
    public void TileTapBuysSelectsOrRefuses()
    {
        LoadGame(true, false);
        // 25 diamonds: tile 2 costs 20, leaving 5, which is too few for kungkid on tile 3.
        ObscuredPrefs.SetInt(GameKey.kprefDiamond, 25);
        var t = Scenes.Tiles;
        var pc = PathController.Instance;
        Host.Run(0.3f);
        Program.TapTile(CharacterName.parth);
        Host.Run(0.3f);
        Assert.Equal((5, 2, true), (Diamonds, Selected, Unlocked[2]));
        Assert.True(PlayerController.Instance.allRenderers[2].gameObject.activeSelf && !PlayerController.Instance.allRenderers[0].gameObject.activeSelf);
        Assert.True(t[2].characterMesh.activeSelf && !t[2].characterMeshDarker.activeSelf && t[2].rendererCube.localPosition.y == 0.5f && Playing(t[2].funnySoundClip));
        // The previously selected tile 0 drops to 0, takes the static colour, and its name text
        // gets movableCubeColorPlayerName.
        Assert.Equal((0f, pc.staticCubeColor, pc.movableCubeColorPlayerName), (t[0].rendererCube.localPosition.y, Face(t[0]), t[0].textMeshName.color));
        Program.TapTile(CharacterName.sheep);
        Host.Run(0.3f);
        // Tapping an already unlocked tile only selects it: tile 0 rises back to 0.5 and tile 2
        // drops to 0.
        Assert.Equal((0, 0.5f, 0f), (Selected, t[0].rendererCube.localPosition.y, t[2].rendererCube.localPosition.y));
        Program.TapTile(CharacterName.kungkid);
        Host.Run(0.1f);
        // The second tap comes 0.1 s after the first; the price is at scale 0.185 right after it
        // and back at one 0.15 s later, with no diamonds spent and nothing unlocked.
        Program.TapTile(CharacterName.kungkid);
        Assert.Equal(0.185f, t[3].gPrice.transform.localScale.x, 3);
        Assert.True(Playing(SoundManager.Instance.musicsAndSounds.CharacterLockedFX));
        Host.Run(0.15f);
        Assert.Equal((Vector3.one, 5, false), (t[3].gPrice.transform.localScale, Diamonds, Unlocked[3]));
    }

    [Fact] // a locked tile set up without a darker mesh still shows locked
    public void LockedTileWithoutDarkerMesh()
    {
        LoadGame(true, false);
        // A copy of the locked tile 3 without its darker mesh; one Host.Step runs its setup.
        var tile = Object.Instantiate(Scenes.Tiles[3], Scenes.Tiles[3].transform.parent);
        tile.characterMeshDarker = null;
        Host.Step();
        Assert.True(tile.gPrice.activeSelf && !tile.characterMesh.activeSelf && !tile.textMeshName.gameObject.activeSelf);
    }

    [Theory] // bot is had by sharing and mummy by inviting: the answer unlocks and selects it and stores its flag; a cancelled one unlocks nothing
    [InlineData(CharacterName.bot, false)]
    [InlineData(CharacterName.mummy, false)]
    [InlineData(CharacterName.bot, true)]
    public void ShareOrInviteUnlocks(CharacterName who, bool cancelled)
    {
        LoadGame(true, false);
        Host.Run(0.3f);
        // Decides whether the next Facebook answer is a cancel.
        FB.NextAnswerCancelled = cancelled;
        Program.TapTile(who);
        string flag = who == CharacterName.bot ? GameKey.kPrefEnableShareCharacter : GameKey.kPrefEnableInviteCharacter;
        // On success the character is unlocked, its share or invite flag is stored true and it
        // becomes selected; on cancel nothing changes and character 0 stays selected.
        Assert.Equal((!cancelled, !cancelled, cancelled ? 0 : (int)who), (Unlocked[(int)who], PlayerPrefsX.GetBool(flag, false), Selected));
    }

    [Fact] // FBManager makes itself once; login, share and invite; cancelled answers call nothing; the overlay pauses time
    public void FacebookManager()
    {
        // Log output is captured so each Facebook step can be checked by its text.
        var log = new StringWriter();
        Host.Log = log;
        var fb = FBManager.Instance;
        Assert.Same(fb, FBManager.Instance);
        Assert.Single(Object.FindObjectsOfType<FBManager>());
        Assert.True(FB.IsInitialized);
        fb.FBLogin();
        int calls = 0;
        for (int i = 0; i < 4; i++)
        {
            // Passes 0 and 1 succeed (a share, then an invite) and passes 2 and 3 are cancelled,
            // so exactly two callbacks run.
            FB.NextAnswerCancelled = i > 1;
            if (i % 2 == 0) fb.FBShareLink(() => calls++); else fb.FBInviteFriends(() => calls++);
        }
        Assert.Equal(2, calls);
        foreach (var line in new[] { "[facebook] app activated", AccessToken.CurrentAccessToken.UserId, "public_profile", "email", "user_friends",
            "[facebook] share " + IPController.Instance.StoreURL(), "ShareLink Error: Cancelled", "AppInvite Error: Cancelled" })
            Assert.Contains(line, log.ToString().Split('\n').Select(l => l.Split(" by")[0]));
        FB.ShowOverlay(false);
        Assert.Equal(0f, Time.timeScale);
        FB.ShowOverlay(true);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact] // the Game scene's more-games button: frames about six a second while offered (notification frames when one), dimmed and deaf otherwise, double taps ignored
    public void MoreGamesButton()
    {
        var ads = IPAdManager.Instance;
        (ads.moreGameButtonAvailable, ads.hasMoreGameNotification) = (true, false);
        LoadGame(true, false);
        var button = Object.FindObjectOfType<MoreGameButtonScript>();
        var image = button.GetComponent<Image>();
        // Requests made during loading are cleared so that only the taps are counted.
        ads.Requests.Clear();
        var seen = new List<Sprite>();
        // Records each sprite change over 60 steps; 6 or 7 distinct sprites is the asserted rate,
        // and each change must move to the next of the three plain frames, wrapping from the last
        // back to the first.
        for (int f = 0; f < 60; f++) { Host.Step(); if (seen.LastOrDefault() != image.sprite) seen.Add(image.sprite); }
        Assert.InRange(seen.Count, 6, 7);
        var frames = button.texturesWithoutNotofication;
        Assert.All(seen.Zip(seen.Skip(1)), p => Assert.Equal((frames.IndexOf(p.First) + 1) % 3, frames.IndexOf(p.Second)));
        ads.hasMoreGameNotification = true;
        Host.Run(0.2f);
        Assert.Equal((true, 1f), (button.texturesWithNotofication.Contains(image.sprite), image.color.a));
        // Two taps in a row give one ShowMoreGames request and a third 0.6 s later is accepted;
        // once the button is withdrawn a tap adds nothing and the image is dimmed to alpha 0.6.
        Program.TapButton(UIButtonName.moregame);
        Program.TapButton(UIButtonName.moregame);
        Assert.Single(ads.Requests, "ShowMoreGames");
        Host.Run(0.6f);
        Program.TapButton(UIButtonName.moregame);
        ads.moreGameButtonAvailable = false;
        Host.Run(0.6f);
        Program.TapButton(UIButtonName.moregame);
        Assert.Equal((2, 0.6f), (ads.Requests.Count, image.color.a));
    }

    /// <summary>
    /// Reads the PNG header: signature bytes 1 to 3 spell PNG, and IHDR holds width and height as
    /// big-endian 32-bit integers at offsets 16 and 20, e.g. bytes 00 00 04 DA give 1242.
    /// </summary>
    static (int, int, string) Png(string file)
    {
        var b = File.ReadAllBytes(file);
        int Be(int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        return (Be(16), Be(20), System.Text.Encoding.ASCII.GetString(b, 1, 3));
    }

    [Fact] // a capture writes a PNG of the rect's size, read within the screen; "e" in the Game scene writes the next free screenshotN.png, 3x the screen at width 414, else 2x
    public void Screenshots()
    {
        // Runs in a fresh temporary directory so the relative screenshot names resolve there; the
        // finally block restores the screen size and working directory, then deletes the
        // directory.
        string dir = Directory.CreateTempSubdirectory().FullName, cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            Screen.height = 100;
            // An empty screenshot1.png takes the first name, so the two key presses must write
            // screenshot2 and screenshot3.
            File.WriteAllBytes("screenshot1.png", new byte[0]);
            LoadGame(true, false);
            ScreenshotNow shot = null;
            Host.Build(() =>
            {
                shot = New<ScreenshotNow>("Shot");
                shot.rectT = (RectTransform)shot.transform;
                shot.rectT.sizeDelta = new Vector2(50, 30);
                // With a new RectTransform's centred pivot, the 50×30 rect spans y 69 to 99 on the
                // 100-high screen, and the log must show no out-of-bounds read.
                shot.rectT.position = new Vector3(200, 84, 0);
            });
            Host.Step();
            Host.Log = new StringWriter();
            shot.Capture();
            Host.PressKey("e");
            Host.Step();
            Screen.width = 400;
            Host.PressKey("e");
            Host.Step();
            Assert.Equal((50, 30, "PNG"), Png(Path.Combine(dir, "ScreenShot.png")));
            Assert.DoesNotContain("out of bounds", Host.Log.ToString());
            // At the default width of 414 the capture is 3× the 414×100 screen, giving 1242×300;
            // after the width becomes 400 it is 2×, giving 800×200.
            Assert.Equal((1242, 300, "PNG"), Png("screenshot2.png"));
            Assert.Equal((800, 200, "PNG"), Png("screenshot3.png"));
        }
        finally
        {
            (Screen.width, Screen.height) = (414, 896);
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
    }

    [Fact] // the sphere mesh: 402 vertices, unit normals, seam and pole UVs
    public void SphereMesh()
    {
        MeshFilter filter = null;
        Host.Build(() => New<ShpereGenerator>(null, (filter = New<MeshFilter>("Sphere")).gameObject));
        var mesh = filter.sharedMesh;
        // Every normal has length one; vertex 1 equals its own normal, so it lies at distance one
        // from the origin, and vertex 25 repeats it with UV (1, 1 - 1/17) at the seam, while the
        // first and last UVs are the poles.
        Assert.Equal(402, mesh.vertices.Length);
        Assert.All(mesh.normals, n => Assert.Equal(1f, n.magnitude, 4));
        Assert.Equal((mesh.vertices[1], mesh.vertices[1]), (mesh.normals[1], mesh.vertices[25]));
        Assert.Equal((Vector2.up, Vector2.zero, new Vector2(1, 1 - 1f / 17)), (mesh.uv[0], mesh.uv[401], mesh.uv[25]));
    }

    [Fact] // texture cells, upright billboard, sorting order, camera-size scale and depth, pinned height, swipe trigger, tinted smoke gone after 2 s
    public void SmallPerFrameBehaviours()
    {
        Camera cam = null;
        Material uv = Mat(), smokeMat = Mat();
        Transform board = null, scaled = null, pinned = null;
        GameObject smoke = null;
        Animator hand = null;
        ObscuredPrefs.SetInt(GameKey.kprefSelectedPlayerNo, 3);
        Host.Build(() =>
        {
            cam = New<Camera>("Main Camera");
            cam.tag = "MainCamera";
            // The billboard is expected to copy the camera's 45-degree yaw while staying upright.
            cam.transform.rotation = Quaternion.Euler(35, 45, 0);
            cam.orthographicSize = 25.32f;
            var cells = New<AnimatedTextureUV>("Cells");
            New<MeshRenderer>(null, cells.gameObject).sharedMaterial = uv;
            (cells.rowCount, cells.totalCells) = (2, 8);
            board = New<LookAtCamera>("Board").transform;
            New<MeshRenderer>(null, board.gameObject);
            // The layer value 5 is expected to reappear as the renderer's sorting order.
            New<MeshLayer>(null, board.gameObject).layer = 5;
            scaled = New<ScaleChanger>("Scaled").transform;
            New<PauseScaleDistance>(null, scaled.gameObject);
            pinned = New<Help_CameraRef>("CameraRef").transform;
            pinned.position = new Vector3(3, 7, 4);
            hand = New<Animator>("Hand");
            New<spriteAnimator>(null, hand.gameObject);
            var s = New<SelfDestroy>("Smoke");
            // Ten tint colours with red i/10; the smoke material is expected to receive the one
            // with red 0.3.
            for (int i = 0; i < 10; i++) s.particalMaterials[i] = new Color(i / 10f, 0, 0);
            New<ParticleSystemRenderer>(null, s.gameObject).sharedMaterial = smokeMat;
            smoke = s.gameObject;
        });
        Host.Run(0.55f);
        Assert.Equal((new Vector2(0.25f, 0.5f), new Vector2(0.25f, 0.5f)), (uv.GetTextureOffset("_MainTex"), uv.GetTextureScale("_MainTex")));
        Assert.Equal((45f, 1f, 5), (R(board.eulerAngles.y), R(board.up.y), board.GetComponent<MeshRenderer>().sortingOrder));
        // At size 25.32 the scaled object has scale 2 and depth -2.088; halving the size to 12.66
        // halves the scale to 1 and doubles the depth to -4.176.
        Assert.Equal((2f, -2.088f), (R(scaled.localScale.x), R(scaled.localPosition.z)));
        // Only the height changes; x and z stay at 3 and 4.
        Assert.Equal(new Vector3(3, 0.871f, 4), pinned.position);
        Assert.Equal(new[] { "LeftSwipe" }, hand.Triggers);
        Assert.Equal(new Color(0.3f, 0, 0), smokeMat.GetColor("_EmisColor"));
        cam.orthographicSize = 12.66f;
        Host.Run(0.3f);
        Assert.Equal(Vector2.zero, uv.GetTextureOffset("_MainTex"));
        Assert.Equal((1f, -4.176f), (R(scaled.localScale.x), R(scaled.localPosition.z)));
        Assert.True(smoke != null);
        // The smoke object still exists at 0.85 s and is destroyed by 2.05 s.
        Host.Run(1.2f);
        Assert.True(smoke == null);
    }
}
