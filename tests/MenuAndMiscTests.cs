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
    static T New<T>(string name, GameObject on = null) where T : Component => (on ?? new GameObject(name, typeof(RectTransform))).AddComponent<T>();
    static float R(float v) => Mathf.Round(v * 1000) / 1000;
    static Material Mat() => new Material(Shader.Find("Standard"));
    static Color Face(ScrollButtonScript t) => t.rendererCube.GetComponentInChildren<MeshRenderer>().material.color;
    static IReadOnlyList<string> Triggers(ScrollButtonScript t) => t.characterMesh.GetComponentInChildren<Animator>(true).Triggers;
    static bool Playing(AudioClip c) => Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == c && s.isPlaying) == 1;

    // The Game scene with sheep (selected) and bot unlocked.
    static ScrollButtonScript[] LoadTiles()
    {
        PlayerPrefsX.SetBoolArray(GameKey.kprefUnlockStatus, new[] { true, true, false, false, false, false, false, false, false, false });
        GameKey.isHelpPlayable = false;
        SceneManager.LoadScene(Scenes.Game);
        Host.Run(0.3f);
        return Scenes.Tiles;
    }

    [Fact] // tiles start locked, unlocked or selected; a tap selects one (raised, tinted, sound), a second does nothing
    public void TilesShowStateAndSelectOnTap()
    {
        var t = LoadTiles();
        var pc = PathController.Instance;
        Assert.True(t[2].gPrice.activeSelf && t[2].characterMeshDarker.activeSelf && !t[2].characterMesh.activeSelf && !t[2].textMeshName.gameObject.activeSelf);
        Assert.Equal("300", t[2].gPrice.GetComponent<TMPro.TextMeshPro>().text);
        Assert.False(t[1].gPrice.activeSelf || t[1].characterMeshDarker.activeSelf || t[1].characterMesh.GetComponentInChildren<Animator>().enabled);
        Assert.Equal((pc.movableCubeColorPlayerName, "StandBy"), (t[1].textMeshName.color, Triggers(t[1]).Single()));
        Assert.Equal((Color.white, 0), (t[0].textMeshName.color, Triggers(t[0]).Count));
        t[0].SetAsSelectCharacter(false, false);
        Host.Run(0.3f);
        Assert.Equal("MenuStand", Triggers(t[0]).Single());
        t[1].SetAsSelectCharacter(false, true);
        Host.Run(0.3f);
        Assert.Equal((0.5f, pc.movableCubeColor, pc.staticCubeColorPlayerName), (t[1].rendererCube.localPosition.y, Face(t[1]), t[1].textMeshName.color));
        Assert.Equal((0f, pc.staticCubeColor), (t[0].rendererCube.localPosition.y, Face(t[0])));
        Assert.True(Playing(t[1].funnySoundClip));
        t[1].SetAsSelectCharacter(false, true);
        Host.Run(0.3f);
        Assert.Equal(new[] { "StandBy", "Bark" }, Triggers(t[1]));
    }

    [Fact] // the price pulses once with the locked sound, ignoring calls meanwhile; SetAsNormalBlock calls back when the tint ends
    public void PricePulseAndNormalBlock()
    {
        var t = LoadTiles();
        var price = t[2].gPrice.transform;
        t[2].NoEnoughPointEffectForPrice();
        Host.Run(0.1f);
        t[2].NoEnoughPointEffectForPrice();
        Assert.Equal(0.185f, price.localScale.x, 3);
        Assert.True(Playing(SoundManager.Instance.musicsAndSounds.CharacterLockedFX));
        Host.Run(0.15f);
        Assert.Equal(Vector3.one, price.localScale);
        int calls = 0;
        t[1].SetAsNormalBlock(() => calls++);
        Host.Run(0.1f);
        Assert.Equal(0, calls);
        Host.Run(0.15f);
        Assert.Equal((1, PathController.Instance.staticCubeColor), (calls, Face(t[1])));
    }

    [Fact] // FBManager makes itself once; login, share and invite; cancelled answers call nothing; the overlay pauses time
    public void FacebookManager()
    {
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

    static List<Sprite> Sprites() => Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToList();

    [Fact] // more-games button: frames about six a second while offered (notification frames when one), dimmed and deaf otherwise, double taps ignored
    public void MoreGamesButton()
    {
        Image image = null;
        MoreGameButtonScript button = null;
        Host.Build(() =>
        {
            image = New<Image>("MoreGames");
            New<Button>(null, image.gameObject);
            button = New<MoreGameButtonScript>(null, image.gameObject);
            (button.texturesWithoutNotofication, button.texturesWithNotofication) = (Sprites(), Sprites());
            New<ButtonController>("ButtonController").menuCubes = new GameObject[0];
        });
        var ads = IPAdManager.Instance;
        (ads.moreGameButtonAvailable, ads.hasMoreGameNotification) = (true, false);
        ads.Requests.Clear();
        var seen = new List<Sprite>();
        for (int f = 0; f < 60; f++) { Host.Step(); if (seen.LastOrDefault() != image.sprite) seen.Add(image.sprite); }
        Assert.InRange(seen.Count, 6, 7);
        Assert.Equal(seen.Select((s, k) => button.texturesWithoutNotofication[k % 3]), seen);
        ads.hasMoreGameNotification = true;
        Host.Run(0.2f);
        Assert.Equal((true, 1f), (button.texturesWithNotofication.Contains(image.sprite), image.color.a));
        button.SHowMoreGameButton();
        button.SHowMoreGameButton();
        Assert.Single(ads.Requests, "ShowMoreGames");
        Host.Run(0.6f);
        button.SHowMoreGameButton();
        ads.moreGameButtonAvailable = false;
        Host.Run(0.6f);
        button.SHowMoreGameButton();
        Assert.Equal((2, 0.6f), (ads.Requests.Count, image.color.a));
    }

    static (int, int, string) Png(string file)
    {
        var b = File.ReadAllBytes(file);
        int Be(int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        return (Be(16), Be(20), System.Text.Encoding.ASCII.GetString(b, 1, 3));
    }

    [Fact] // a capture writes a PNG of the rect's size, read within the screen; "e" writes the next free screenshotN.png, 3x the screen at width 414, else 2x
    public void Screenshots()
    {
        string dir = Directory.CreateTempSubdirectory().FullName, cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            Screen.height = 100;
            File.WriteAllBytes("screenshot1.png", new byte[0]);
            ScreenshotNow shot = null;
            Host.Build(() =>
            {
                shot = New<ScreenshotNow>("Shot");
                New<TakeScreenShot>(null, shot.gameObject);
                shot.rectT = (RectTransform)shot.transform;
                shot.rectT.sizeDelta = new Vector2(50, 30);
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
            Assert.Equal((50, 30, "PNG"), Png(Application.dataPath + "ScreenShot.png"));
            Assert.DoesNotContain("out of bounds", Host.Log.ToString());
            Assert.Equal((1242, 300, "PNG"), Png("screenshot2.png"));
            Assert.Equal((800, 200, "PNG"), Png("screenshot3.png"));
        }
        finally
        {
            (Screen.width, Screen.height) = (414, 896);
            Directory.SetCurrentDirectory(cwd);
            File.Delete(dir + "ScreenShot.png");
            Directory.Delete(dir, true);
        }
    }

    [Fact] // the sphere mesh: 402 vertices, unit normals, seam and pole UVs
    public void SphereMesh()
    {
        MeshFilter filter = null;
        Host.Build(() => New<ShpereGenerator>(null, (filter = New<MeshFilter>("Sphere")).gameObject));
        var mesh = filter.sharedMesh;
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
            cam.transform.rotation = Quaternion.Euler(35, 45, 0);
            cam.orthographicSize = 25.32f;
            var cells = New<AnimatedTextureUV>("Cells");
            New<MeshRenderer>(null, cells.gameObject).sharedMaterial = uv;
            (cells.rowCount, cells.totalCells) = (2, 8);
            board = New<LookAtCamera>("Board").transform;
            New<MeshRenderer>(null, board.gameObject);
            New<MeshLayer>(null, board.gameObject).layer = 5;
            scaled = New<ScaleChanger>("Scaled").transform;
            New<PauseScaleDistance>(null, scaled.gameObject);
            pinned = New<Help_CameraRef>("CameraRef").transform;
            pinned.position = new Vector3(3, 7, 4);
            hand = New<Animator>("Hand");
            New<spriteAnimator>(null, hand.gameObject);
            var s = New<SelfDestroy>("Smoke");
            for (int i = 0; i < 10; i++) s.particalMaterials[i] = new Color(i / 10f, 0, 0);
            New<ParticleSystemRenderer>(null, s.gameObject).sharedMaterial = smokeMat;
            smoke = s.gameObject;
        });
        Host.Run(0.55f);
        Assert.Equal((new Vector2(0.25f, 0.5f), new Vector2(0.25f, 0.5f)), (uv.GetTextureOffset("_MainTex"), uv.GetTextureScale("_MainTex")));
        Assert.Equal((45f, 1f, 5), (R(board.eulerAngles.y), R(board.up.y), board.GetComponent<MeshRenderer>().sortingOrder));
        Assert.Equal((2f, -2.088f), (R(scaled.localScale.x), R(scaled.localPosition.z)));
        Assert.Equal(new Vector3(3, 0.871f, 4), pinned.position);
        Assert.Equal(new[] { "LeftSwipe" }, hand.Triggers);
        Assert.Equal(new Color(0.3f, 0, 0), smokeMat.GetColor("_EmisColor"));
        cam.orthographicSize = 12.66f;
        Host.Run(0.3f);
        Assert.Equal(Vector2.zero, uv.GetTextureOffset("_MainTex"));
        Assert.Equal((1f, -4.176f), (R(scaled.localScale.x), R(scaled.localPosition.z)));
        Assert.True(smoke != null);
        Host.Run(1.2f);
        Assert.True(smoke == null);
    }
}
