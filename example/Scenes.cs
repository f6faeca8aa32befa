/*
 * Builds each host scene in code: Register hands three builder methods to Host under fixed
 * indices, and each builder creates its GameObjects with the small helpers (Obj, Add, Mat,
 * Renderer, Box, Prefab) and fills inspector fields inside Add's init callback, which runs right
 * after the component is added. BuildGame is the largest: it creates the shared static materials
 * first, then the UI, path, player, tutorial and camera, in an order where later parts read values
 * set by earlier ones. Static fields (WithBonusRun, StaticMaterial, MovableMaterial, Tiles) carry
 * a setting into a build and built objects out to tests.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scene files, written as code: each scene builds its objects, components, inspector
/// fields, prefabs and placeholder assets as the editor would have saved them. Art and sound are
/// blank placeholders. The tests build their scenes with the same code.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene indices, each paired with its name and builder in Register.
    /// </summary>
    public const int Home = 0, Game = 1, Loading = 2;
    /// <summary>
    /// Layer numbers: PathLayer goes on every path cube in Cube, PlayerLayer on both the level
    /// player and the tutorial player.
    /// </summary>
    public const int PathLayer = 8, PlayerLayer = 10, ScreenEdgeLayer = 13;
    /// <summary>
    /// Spacing between neighbouring cubes of a path square and of the bonus run; with four cubes
    /// per side a square spans -10 to 10. The tutorial spaces its cubes by CubeScale.x instead,
    /// 4.8.
    /// </summary>
    public const float CubeLength = 5f;
    /// <summary>
    /// Local scale of every path and tutorial cube; a unit box collider on such a cube therefore
    /// covers 4.8 by 1.7 by 1.5.
    /// </summary>
    static readonly Vector3 CubeScale = new Vector3(4.8f, 1.7f, 1.5f);
    /// <summary>
    /// Offset of the main camera from the player at build time; a player at (-10, 1.48, -10) puts
    /// the camera at (-30, 31.48, -30).
    /// </summary>
    static readonly Vector3 CameraOffset = new Vector3(-20, 30, -20);

    /// <summary>Set before a load to place a bonus cube run in the Game scene.</summary>
    public static bool WithBonusRun;

    /// <summary>
    /// Only hands over the builders as delegates; none runs here, so static fields they read, such
    /// as WithBonusRun, are taken when a scene is built.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(Home, "Home", BuildHome);
        Host.RegisterScene(Game, "Game", BuildGame);
        Host.RegisterScene(Loading, "Loading", BuildLoading);
    }

    // ---- small builders
    public static GameObject Obj(string name, Transform parent = null, Vector3? localPos = null, bool rect = false)
    {
        // With rect true the object starts with a RectTransform, which children of a Canvas need
        // for UI layout.
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // worldPositionStays is false, so the new object keeps its local values under the parent
        // instead of being adjusted to hold a world pose.
        if (parent != null) go.transform.SetParent(parent, false);
        // Set after parenting, so the position is relative to the parent; with no parent it is the
        // world position.
        if (localPos.HasValue) go.transform.localPosition = localPos.Value;
        return go;
    }

    /// <summary>
    /// init runs immediately after AddComponent, so each builder sets a component's fields before
    /// it goes on to add anything else.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static Material Mat(string name, Color color)
    {
        var m = new Material(Shader.Find("Standard")) { name = name };
        m.color = color;
        return m;
    }

    static MeshRenderer Renderer(GameObject go, Material m)
    {
        var r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = m;
        return r;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// fill becomes the Image's fillAmount; the tutorial passes 0 so its images start empty.
    /// </summary>
    static Image UiImage(string name, Transform parent, float fill = 1f)
    {
        var img = Add<Image>(Obj(name, parent, null, true));
        img.fillAmount = fill;
        return img;
    }

    /// <summary>
    /// Silent mono clip at 44100 Hz whose length is seconds times 44100 samples, truncated; 1.5
    /// seconds gives 66150 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static AudioClip[] Clips(string name, float seconds)
    {
        var list = new AudioClip[10];
        // One clip per index 0 to 9, each named with the base name, an underscore and the
        // CharacterName of its index.
        for (int i = 0; i < list.Length; i++) list[i] = Clip(name + "_" + (CharacterName)i, seconds);
        return list;
    }

    /// <summary>
    /// Ten copies of value, one per index, matching the ten-entry arrays built elsewhere here.
    /// </summary>
    static float[] Fill(float value) { var a = new float[10]; for (int i = 0; i < a.Length; i++) a[i] = value; return a; }

    /// <summary>A character model: a renderer with an animator in a child.</summary>
    static GameObject Character(string name, Transform parent)
    {
        // Model is the root's first child; Enemy relies on that when it reads GetChild(0).
        var root = Obj(name, parent);
        var model = Obj("Model", root.transform);
        Add<SkinnedMeshRenderer>(model);
        Add<Animator>(model);
        return root;
    }

    // ---- Home
    static void BuildHome()
    {
        var canvas = Obj("Canvas", null, null, true);
        // Title and play button begin fully transparent (alpha 0); HomeScreenAnimation receives
        // both, along with an empty HelpOnStart object.
        var title = Add<Text>(Obj("Title", canvas.transform, new Vector3(0, 300, 0), true), t => { t.text = "Title"; t.color = new Color(1, 1, 1, 0); });
        var play = Add<Image>(Obj("PlayButton", canvas.transform, new Vector3(0, -200, 0), true), i => i.color = new Color(1, 1, 1, 0));
        Add<Button>(play.gameObject);
        Add<HomeScreenAnimation>(Obj("HomeScreen"), h => { h.titleText = title; h.playBtn = play; h.helpOnStart = Obj("HelpOnStart"); });
        // Home's transition object is built with onStart false; the Game scene builds its own with
        // true.
        Transmit(false);
    }

    static void Transmit(bool onStart)
    {
        var go = Obj("SceneTransmit", null, null, true);
        // The Hud image is black with alpha 0.
        UiImage("Hud", go.transform).color = new Color(0, 0, 0, 0);
        Add<SceneTransmit>(go, s => { s.isEnabled = true; s.onStart = onStart; });
    }

    // ---- Loading
    static void BuildLoading()
    {
        var slider = Add<Slider>(Obj("Slider", Obj("Canvas", null, null, true).transform, null, true));
        var player = Character("Player", null);
        // Passing true lets the search include inactive children, so the Animator on the Model
        // child is found either way.
        Add<HomeScreen>(Obj("HomeScreen"), h => { h.sliderProgress = slider; h.playerAnimC = player.GetComponentInChildren<Animator>(true); });
    }

    // ---- Game
    /// <summary>Shared assets of the Game scene, kept for tests to look at.</summary>
    public static Material StaticMaterial, MovableMaterial;

    static void BuildGame()
    {
        // These statics must be set before Square, the menu cubes and the tutorial are built,
        // since Cube and those builders read them instead of taking materials as arguments; their
        // colours equal staticCubeColor and movableCubeColor below.
        StaticMaterial = Mat("Static", new Color(0.9f, 0.9f, 0.9f));
        MovableMaterial = Mat("Movable", new Color(0.3f, 0.6f, 1f));

        // The main camera turns under its parent for the start, win and fall shots.
        var cameraParent = Obj("CameraParent");
        // A separate orthographic camera placed at y 500, handed to PathController as its
        // uiCamera.
        var uiCam = Add<Camera>(Obj("UICamera", null, new Vector3(0, 500, 0)), c => { c.orthographic = true; c.orthographicSize = 10; });

        var canvas = Obj("Canvas", null, null, true);
        // HUD anchor objects whose transforms PathController gets as diamondIconRef and
        // heartIconRef.
        var diamondIcon = Obj("DiamondIcon", canvas.transform, new Vector3(380, 860, 10), true);
        var heartIcon = Obj("HeartIcon", canvas.transform, new Vector3(40, 860, 10), true);

        Transmit(true);
        BuildSound();

        // Shared path assets and prefabs.
        var pathController = Add<PathController>(Obj("PathController"), p =>
        {
            p.uiCamera = uiCam;
            p.diamondIconRef = diamondIcon.transform;
            p.heartIconRef = heartIcon.transform;
            p.logoTexture = new LogoTexture[10];
            // Ten logo entries, each holding three blank 4 by 4 textures named logo followed by
            // the entry index and then _0, _1 or _2.
            for (int i = 0; i < 10; i++) p.logoTexture[i] = new LogoTexture { texure = new Texture[] { Blank("logo" + i + "_0"), Blank("logo" + i + "_1"), Blank("logo" + i + "_2") } };
            p.EnemyMapPref = Prefab("EnemyMap", go => Renderer(go, Mat("EnemyMap", Color.red)));
            // The four pickups share one builder and script and differ only in name, tag and
            // colour; the rubby ball keeps the default Untagged tag.
            p.rubbyBallPref = Pickup<DiamondCollision>("RubbyBall", "Untagged", Color.white);
            p.diamondPref = Pickup<DiamondCollision>("Diamond", "diamond", Color.cyan);
            p.heartPref = Pickup<DiamondCollision>("Heart", "heart", Color.red);
            p.skullBombPref = Pickup<DiamondCollision>("SkullBomb", "skullbomb", Color.black);
            // false builds the level gift, tagged gift and carrying DiamondCollision; the tutorial
            // builds its own with true.
            p.giftPref = Gift(false);
            p.movableMaterial = MovableMaterial;
            p.staticMaterial = StaticMaterial;
            p.diamondCubeColour = Color.cyan;
            p.heartCubeColour = Color.red;
            p.bombCubeColour = Color.black;
            p.giftCubeColour = Color.magenta;
            p.movableCubeColor = new Color(0.3f, 0.6f, 1f);
            p.staticCubeColor = new Color(0.9f, 0.9f, 0.9f);
            p.movableCubeColorPlayerName = Color.yellow;
            p.staticCubeColorPlayerName = Color.gray;
        });

        Add<ThemeManager>(Obj("ThemeManager"), t =>
        {
            // A single theme whose static and movable colours equal the two shared materials'
            // colours.
            t.themes = new[] { new ThemeSelect { _BKG_Top = Color.blue, _BKG_Bottom = Color.cyan, _Static_Main = new Color(0.9f, 0.9f, 0.9f), _Movable_Main = new Color(0.3f, 0.6f, 1f), _HelpArrow = Color.yellow } };
            t.bkgTopMaterial = Mat("BkgTop", Color.blue);
            t.bkgBottomMaterial = Mat("BkgBottom", Color.cyan);
            t.helpArrowMaterial = Mat("HelpArrow", Color.yellow);
        });
        Add<SmokeParicalScript>(Obj("Smoke"), s => { s.smokePrefab = Smoke("Smoke"); s.smokePrefabForUI = Smoke("SmokeUI"); });
        Add<TouchController>(Obj("TouchController"));
        Add<MySwipe>(Obj("MySwipe"));
        // The game-over menu holds one playagain button and starts hidden, as Menu leaves every
        // panel.
        Add<GameOver>(Obj("GameOver"), g => g.gameOverMenu = Menu("GameOverMenu", canvas.transform, UIButtonName.playagain));

        // Win popup: its children show, hide and stop with their tweeners; the menu cubes beside it.
        var popup = (RectTransform)Obj("WinPopUp", canvas.transform, null, true).transform;
        var panel = Obj("Panel", popup, null, true);
        // Zero scale matches the Show tween's starting value, so the panel is invisible until
        // shown.
        panel.transform.localScale = Vector3.zero;
        // Three IPTweener components go on the same panel, one per group: Show scales 0 to 1, Hide
        // and Stop scale 1 to 0, each over 0.3 seconds with OutBack easing.
        foreach (var group in new[] { TweenGroup.Show, TweenGroup.Hide, TweenGroup.Stop })
            Add<IPTweener>(panel, t =>
            {
                t.animationType = AnimationType.Scale; t.tweenGroup = group; t.duration = 0.3f; t.ease = DG.Tweening.Ease.OutBack;
                t.from = group == TweenGroup.Show ? Vector3.zero : Vector3.one;
                t.to = group == TweenGroup.Show ? Vector3.one : Vector3.zero;
            });
        var win = Add<WInScreenSript>(Obj("WinScreen"), w => w.rtWinPopUp = popup);
        var menuCubes = new[] { Obj("Win"), Obj("HelpWin") };
        // Each menu cube gets the shared static material and a playnext button child, then is
        // hidden; ButtonController receives both cubes below.
        foreach (var m in menuCubes) { Renderer(m, StaticMaterial); UiButton(UIButtonName.playnext, m.transform); m.SetActive(false); }
        // The pause button sits directly on the canvas rather than in a Menu, so it is hidden here
        // by hand.
        var pause = UiButton(UIButtonName.pause, canvas.transform);
        pause.SetActive(false);
        Add<MoreGameButtonScript>(UiButton(UIButtonName.moregame, canvas.transform), m =>
        {
            // Three blank sprite frames each for the plain look and the notification look.
            m.texturesWithoutNotofication = Frames("MoreGames");
            m.texturesWithNotofication = Frames("MoreGamesNew");
        });
        Add<TakeScreenShot>(Obj("ScreenShot"));
        Add<ButtonController>(Obj("ButtonController"), b =>
        {
            b.menuCubes = menuCubes;
            // The gift UI holds open and close buttons and the pause menu a resume button; all
            // these panels begin hidden.
            b.giftUI = Menu("GiftUI", canvas.transform, UIButtonName.giftopen, UIButtonName.giftclose);
            b.pauseButton = pause;
            b.pauseMenu = Menu("PauseMenu", canvas.transform, UIButtonName.resume);
            b.homeMenu = BuildHomeMenu(canvas.transform);
        });

        // The level: the first path square, the square prefab and the spawner.
        var pathParent = Obj("Path");
        // The first square stands at the world origin, so its cubes' local positions are also
        // their world positions.
        var firstSquare = Square(pathParent.transform);
        firstSquare.transform.position = Vector3.zero;
        // Passing go as root makes Square put its PathSelfController and cubes on the prefab
        // object itself; the parent argument then goes unused.
        var squarePrefab = Prefab("PathSquare", go => Square(go.transform, go));
        // The spawner gets where new squares go, the prefab to copy and the square already in
        // place.
        Add<PathSwapner>(Obj("PathSwapner"), s => { s.PathParent = pathParent.transform; s.gPathSqaure = squarePrefab; s.previosPath = firstSquare; });

        // The player of the level run.
        var player = Obj("Player", null, null);
        player.tag = "Player";
        player.layer = PlayerLayer;
        Box(player, new Vector3(0.6f, 0.6f, 0.6f), true);
        // All ten character models are built hidden under the player; the controller gets them as
        // allRenderers.
        var renderers = Characters(player.transform);
        Add<RandomShake>(player);
        var feet = Obj("Feet", player.transform, new Vector3(0, -0.5f, 0));
        // Centred 0.5 below the player and 4 tall, this trigger reaches from 1.5 above to 2.5
        // below the player's centre.
        Box(feet, new Vector3(0.6f, 4f, 0.6f), true);
        Add<SecondaryGameover>(feet);
        var playerController = Add<PlayerController>(player, p =>
        {
            // The square's first listed cube is Cube0, the AlwaysMoveble corner at (-10, 0, -10).
            p.startCube = firstSquare.GetComponent<PathSelfController>().pathsizeListAll[0].transform;
            p.camera_Parent = cameraParent;
            p.allRenderers = renderers;
            p.winScreen = win;
            p.levelText = Add<Text>(Obj("LevelText", canvas.transform, null, true));
            p.enemyPref = Enemy();
            // Bombs come after the first enemy.
            p.minBombLevel = 6;
            p.winAnimationPositionCorrectionValueArray = Fill(3f);
        });
        Vector3 start = playerController.startCube.position;
        // Runs after the controller is added because it reads startCube from it; the height is
        // 0.871 times 1.7, about 1.48, above the cube's centre.
        player.transform.position = start + new Vector3(0, 0.871f * CubeScale.y, 0);
        // The tutorial starts from the same cube, shares the win screen and camera parent, and
        // returns its HelpController so the camera can be handed to it.
        var help = BuildTutorial(canvas.transform, start, win, cameraParent);

        // The camera wakes after the players, with its offset from the one it follows.
        var cam = Obj("Main Camera", null, player.transform.position + CameraOffset);
        cam.tag = "MainCamera";
        // Pitched 35 degrees and turned 45 degrees about y.
        cam.transform.rotation = Quaternion.Euler(35, 45, 0);
        Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 18.8f; });
        // A chained assignment gives the one FollowPlayer to both controllers; its starting target
        // is the level player.
        playerController.cameraControllScript = help.cameraControllScript =
            Add<FollowPlayer>(cam, f => { f.target = player.transform; f.smoothing = 6; });

        // Read at build time, so setting it after a Game scene is built does not change that
        // scene.
        if (WithBonusRun) BuildBonusRun(playerController.startCube);
    }

    static Texture2D Blank(string name) => new Texture2D(4, 4) { name = name };

    /// <summary>A button's animation frames: blank sprites.</summary>
    static List<Sprite> Frames(string name)
    {
        var frames = new List<Sprite>();
        // Three frames per name, numbered 0 to 2, each a sprite over the whole 4 by 4 texture with
        // its pivot at the bottom-left corner.
        for (int i = 0; i < 3; i++) frames.Add(Sprite.Create(Blank(name + i), new Rect(0, 0, 4, 4), Vector2.zero));
        return frames;
    }

    static GameObject Prefab(string name, Action<GameObject> build)
    {
        var go = Obj(name);
        // build fills the object before Host.MakePrefab is called on it, so every part is in place
        // by then; the object passed in is the one returned.
        build(go);
        Host.MakePrefab(go);
        return go;
    }

    /// <summary>A pickup: a small shape with its kind's tag, a collider and its script.</summary>
    static GameObject Pickup<T>(string name, string tag, Color colour) where T : Component => Prefab(name, go =>
    {
        // The tag goes on the root, where the collider and script also go; only the mesh is a
        // child.
        go.tag = tag;
        Renderer(Obj("Mesh", go.transform), Mat(name, colour));
        Box(go, new Vector3(0.8f, 0.8f, 0.8f));
        Add<T>(go);
    });

    /// <summary>A panel of buttons, hidden until the game shows it.</summary>
    static GameObject Menu(string name, Transform parent, params UIButtonName[] buttons)
    {
        var menu = Obj(name, parent, null, true);
        foreach (var b in buttons) UiButton(b, menu.transform);
        // Buttons are added first and the panel is then hidden, so every button starts hidden with
        // it.
        menu.SetActive(false);
        return menu;
    }

    /// <summary>A button, named by the UIButtonName it carries.</summary>
    static GameObject UiButton(UIButtonName name, Transform parent)
    {
        // The object's name is the enum value's text, such as playnext.
        var go = Obj(name.ToString(), parent, null, true);
        Add<Image>(go);
        Add<Button>(go);
        return go;
    }

    static GameObject Smoke(string name) => Prefab(name, go =>
    {
        // Writes ten entries into the component's own array, from white at index 0 toward black,
        // index 9 being 90% of the way at (0.1, 0.1, 0.1).
        Add<SelfDestroy>(go, s => { for (int i = 0; i < 10; i++) s.particalMaterials[i] = Color.Lerp(Color.white, Color.black, i / 10f); });
        Add<ParticleSystemRenderer>(Obj("Particles", go.transform)).sharedMaterial = Mat(name, Color.white);
    });

    /// <summary>The gift box: cap, five walls, shadow, and the two rewards that fly to the HUD.</summary>
    static GameObject Gift(bool forTutorial) => Prefab(forTutorial ? "GiftHelp" : "Gift", go =>
    {
        go.tag = forTutorial ? "gift_help" : "gift";
        Box(go, Vector3.one);
        // Local helper: each part is a child of the gift with its own magenta material.
        Transform Part(string n) { var t = Obj(n, go.transform).transform; Renderer(t.gameObject, Mat(n, Color.magenta)); return t; }
        var box = Add<GiftBoxController>(go, g =>
        {
            g.boxCap = Part("Cap"); g.boxWall_1 = Part("Wall1"); g.boxWall_2 = Part("Wall2"); g.boxWall_3 = Part("Wall3");
            g.boxWall_4 = Part("Wall4"); g.boxWall_5 = Part("Wall5");
            g.mShadow = Renderer(Obj("Shadow", go.transform), Mat("Shadow", Color.black));
            g.easeType = DG.Tweening.Ease.OutBack;
            g.gift_position = go;
        });
        foreach (var type in new[] { CollectableType.Diamond, CollectableType.Heart })
        {
            // Both rewards sit one unit above the gift at zero scale and start inactive; each
            // BlastLogics is given the controller and its kind, and the controller gets them back
            // as tDiamond and tHeart.
            var reward = Obj(type.ToString(), go.transform, Vector3.up);
            reward.transform.localScale = Vector3.zero;
            Renderer(reward, Mat(type.ToString(), type == CollectableType.Diamond ? Color.cyan : Color.red));
            Add<BlastLogics>(reward, b => { b.gParentCtlr = box; b.collectableType = type; });
            reward.SetActive(false);
            if (type == CollectableType.Diamond) box.tDiamond = reward.transform; else box.tHeart = reward.transform;
        }
        // Only the level gift gets DiamondCollision; the tutorial gift has none.
        if (!forTutorial) Add<DiamondCollision>(go);
    });

    /// <summary>One path cube: collider on layer 8, its rising renderer, colour cube and logo faces.</summary>
    static RotationAngleForMovingCubes Cube(string name, Transform parent, Vector3 localPos, float angle, PathSqaureSides side, KineticState state, PathSelfController square)
    {
        var go = Obj(name, parent, localPos);
        go.tag = "PathCube";
        go.layer = PathLayer;
        go.transform.localRotation = Quaternion.Euler(0, angle, 0);
        go.transform.localScale = CubeScale;
        Box(go, Vector3.one);
        // The visible mesh starts 10 units below the cube, and its tween moves it from (0, -10, 0)
        // to the cube's origin over 0.5 seconds.
        var render = Obj("Renderer", go.transform, new Vector3(0, -10, 0));
        // UnAsigned cubes share the static look; only AlwaysMoveble cubes get the movable
        // material.
        var mesh = Renderer(render, state == KineticState.Static || state == KineticState.UnAsigned ? StaticMaterial : MovableMaterial);
        Add<IPTweener>(render, t => { t.animationType = AnimationType.LocalMove; t.from = new Vector3(0, -10, 0); t.to = Vector3.zero; t.duration = 0.5f; t.ease = DG.Tweening.Ease.OutBack; });
        // A hidden white cube one unit below, handed to the cube as CollectableColourCube.
        var colour = Obj("ColourCube", go.transform, new Vector3(0, -1, 0));
        Renderer(colour, Mat("ColourCube", Color.white));
        Add<MegicMaterial>(colour);
        colour.SetActive(false);
        var logo = Obj("Logo", go.transform);
        var logoController = Add<LogoController>(logo, l =>
        {
            // Logo faces sit at z -0.51 (front) and +0.51 (back), just past the unit collider's
            // half-depth of 0.5; both start hidden.
            l.logoF_Mat = Renderer(Obj("LogoF", logo.transform, new Vector3(0, 0, -0.51f)), Mat("LogoF", Color.white));
            l.logoB_Mat = Renderer(Obj("LogoB", logo.transform, new Vector3(0, 0, 0.51f)), Mat("LogoB", Color.white));
            l.logoF_Mat.gameObject.SetActive(false);
            l.logoB_Mat.gameObject.SetActive(false);
        });
        return Add<RotationAngleForMovingCubes>(go, r =>
        {
            // square is null for bonus cubes, which belong to no path square.
            r.cubeDirection = side; r.kState = state; r.pathSelfController = square;
            r.cubeRenderer = mesh; r.CollectableColourCube = colour; r.logoController = logoController;
        });
    }

    /// <summary>
    /// A path square of side 20, going round anticlockwise: movable corners (the intersect pieces,
    /// where a square beside it is entered; the first square's start cube is one), unassigned side
    /// middles (the edge sides, where other squares cross) and static cubes between, each named by
    /// the corner it stands next to (the intersect sides).
    /// </summary>
    static GameObject Square(Transform parent, GameObject root = null)
    {
        root = root ?? Obj("PathSquare", parent);
        var square = Add<PathSelfController>(root, s => { s.pathSQaureType = PathSqareType.Intersected; });
        // Three lists: all 16 cubes in build order, the 8 intersect-side static cubes, and the 4
        // unassigned middles.
        square.pathsizeListAll = new List<RotationAngleForMovingCubes>();
        square.pathsizeList = new List<RotationAngleForMovingCubes>();
        square.PathsizeListintersect = new List<RotationAngleForMovingCubes>();
        var corners = new[] { PathSqaureSides.IntersectedBottomLeft, PathSqaureSides.IntersectedBottomRight, PathSqaureSides.IntersectedTopRight, PathSqaureSides.IntersectedTopLeft };
        var edges = new[] { PathSqaureSides.EdgedBottom, PathSqaureSides.EdgedRight, PathSqaureSides.EdgedTop, PathSqaureSides.EdgedLeft };
        // Side s starts at starts[s] and walks along steps[s] in steps of CubeLength, so the four
        // corners are at (-10, -10), (10, -10), (10, 10) and (-10, 10) in x and z.
        var starts = new[] { new Vector3(-10, 0, -10), new Vector3(10, 0, -10), new Vector3(10, 0, 10), new Vector3(-10, 0, 10) };
        var steps = new[] { Vector3.right, Vector3.forward, Vector3.left, Vector3.back };
        // All cubes of a side share one y rotation: 0, 270, 180 and 90 degrees for sides 0 to 3.
        var angles = new[] { 0f, 270f, 180f, 90f };
        for (int side = 0; side < 4; side++)
        {
            for (int k = 0; k < 4; k++)
            {
                // Within a side, k 0 is the movable corner, k 2 the unassigned middle, and k 1 and
                // k 3 the static cubes.
                var state = k == 0 ? KineticState.AlwaysMoveble : k == 2 ? KineticState.UnAsigned : KineticState.Static;
                // k 1 takes the side's own corner, k 3 the next corner round (side 3 wraps to
                // corner 0), and k 0 and k 2 the side's edge; side 2, k 3 gives Cube11 at (-5, 0,
                // 10) with IntersectedTopLeft and angle 180.
                var dir = k == 1 ? corners[side] : k == 3 ? corners[(side + 1) % 4] : edges[side];
                var cube = Cube("Cube" + (side * 4 + k), root.transform, starts[side] + steps[side] * (CubeLength * k), angles[side], dir, state, square);
                square.pathsizeListAll.Add(cube);
                if (k == 1 || k == 3) square.PathsizeListintersect.Add(cube);
                if (k == 2) square.pathsizeList.Add(cube);
            }
        }
        return root;
    }

    /// <summary>The ten character models, hidden; index 7 floats with a particle child.</summary>
    static Transform[] Characters(Transform parent)
    {
        var list = new Transform[10];
        for (int i = 0; i < 10; i++)
        {
            var c = Character("Character_" + (CharacterName)i, parent);
            // Only index 7 gets the hidden FloatPartical child.
            if (i == 7) Obj("FloatPartical", c.transform).SetActive(false);
            c.SetActive(false);
            list[i] = c.transform;
        }
        return list;
    }

    /// <summary>The enemy: two cube probes, the cube-end and player detectors, its model and effects.</summary>
    static GameObject Enemy() => Prefab("Enemy", go =>
    {
        var enemy = Add<EnemyController>(go);
        // Local helper for the two thin trigger probes, placed at x 0.2 and -0.2, 0.6 below the
        // enemy's centre.
        TriggerEnterScript Probe(string n, float x)
        {
            var p = Obj(n, go.transform, new Vector3(x, -0.6f, 0));
            Box(p, new Vector3(0.1f, 1.5f, 0.1f), true);
            return Add<TriggerEnterScript>(p);
        }
        enemy.rayCastPos_1 = Probe("Probe1", 0.2f);
        enemy.rayCastPos_2 = Probe("Probe2", -0.2f);
        var end = Obj("CubeEnd", go.transform, new Vector3(0, -0.6f, 0));
        Box(end, new Vector3(0.5f, 1.5f, 0.1f), true);
        // The cube-end trigger and the player detector both point back at the one EnemyController.
        Add<EnemyGameover>(end, e => e.enemyController = enemy);
        var detect = Obj("PlayerDetection", go.transform);
        Box(detect, new Vector3(0.8f, 0.8f, 0.8f), true);
        Add<EnemyPlayerDetection>(detect, d => d.enemyController = enemy);
        for (int i = 0; i < 10; i++)
        {
            // The model waits inside the cube and rises out of it when shown.
            var model = Character("Enemy_" + i, go.transform);
            // Each model starts two units below the enemy's origin.
            model.transform.localPosition = new Vector3(0, -2, 0);
            // GetChild(0) is the Model child made by Character, the one carrying the Animator.
            Add<AnimatorScript>(model.transform.GetChild(0).gameObject, a => a.intParticPos = go.transform);
            // The kill's clip: its hit lands near the end, where the player dies.
            model.GetComponentInChildren<Animator>().AddEvent("Kill", 0.8f, "DeathHitAnimationComplete");
            // Only the first of the ten models starts active; each is stored at its index in the
            // controller's player array.
            model.SetActive(i == 0);
            enemy.player[i] = model;
        }
        // Taken from model 0, with the search including inactive children.
        enemy.testVisibleRenderer = enemy.player[0].GetComponentInChildren<SkinnedMeshRenderer>(true);
        // Blood, spawn smoke and trail are all built hidden.
        enemy.gBloodPartical = Obj("Blood", go.transform);
        enemy.gBloodPartical.SetActive(false);
        enemy.gParticalInt = Obj("SpawnSmoke", go.transform);
        enemy.gParticalInt.SetActive(false);
        enemy.gTrail = Add<TrailRenderer>(Obj("Trail", go.transform));
        enemy.gTrail.gameObject.SetActive(false);
    });

    static void BuildSound()
    {
        var go = Obj("SoundManager");
        // Local helper that adds one more AudioSource on each call; all seven sources live on the
        // same object.
        AudioSource Source() => go.AddComponent<AudioSource>();
        Add<SoundManager>(go, s =>
        {
            s.audioSourceFX1 = Source(); s.audioSourceFX2 = Source(); s.audioSourceFX3 = Source(); s.audioSourceFX4 = Source();
            s.audioSourceBackgroundMusic1 = Source(); s.audioSourceBackgroundMusic2 = Source(); s.audioSourceJump = Source();
            // Clips fills ten-entry arrays, one clip per character index; the rest are single
            // clips, with lengths in seconds.
            s.musicsAndSounds = new MusicsAndSound
            {
                BackgroundStart = Clip("BackgroundStart", 4), BackroundLoop = Clip("BackroundLoop", 30), MenuLoop = Clip("MenuLoop", 30),
                LevelFinish = Clips("LevelFinish", 1.5f), FallingFX = Clips("FallingFX", 1),
                BonusBackgroundStart = Clip("BonusBackgroundStart", 4), BonusBackroundLoop = Clip("BonusBackroundLoop", 30), BonusMenuLoop = Clip("BonusMenuLoop", 30),
                BombFX = Clips("BombFX", 1), BallCottectFX = Clips("BallCottectFX", 0.3f), DianondColllectFX = Clips("DianondColllectFX", 0.5f),
                GiftWaiting = Clip("GiftWaiting", 5), GiftCollectFX = Clip("GiftCollectFX", 0.5f), GiftOpenFX = Clip("GiftOpenFX", 0.5f),
                GiftClosedFX = Clip("GiftClosedFX", 0.5f), GiftTiemsUpFX = Clip("GiftTiemsUpFX", 0.5f), HeartCollectFX = Clips("HeartCollectFX", 0.5f),
                CountDownFX = Clip("CountDownFX", 1), TouchButtonFX = Clip("TouchButtonFX", 0.2f), PlayButtonMusic = Clip("PlayButtonMusic", 2),
                JumpOnlySoundFX = Clips("JumpOnlySoundFX", 0.2f), CharacterLockedFX = Clip("CharacterLockedFX", 0.3f), ExtraDotSoundFx = Clip("ExtraDotSoundFx", 0.2f),
                PlayerStartSoundFX = Clips("PlayerStartSoundFX", 1), DeathSpawnSoundFX = Clip("DeathSpawnSoundFX", 1), HitByDeathFX = Clips("HitByDeathFX", 1),
                DiamondCollectOnRewardVideoFX = Clip("DiamondCollectOnRewardVideoFX", 0.5f), FreePrizeFX = Clip("FreePrizeFX", 0.5f),
                ButtonErrorSoundFX = Clip("ButtonErrorSoundFX", 0.3f), ScreenshotTakeFX = Clip("ScreenshotTakeFX", 0.3f)
            };
        });
    }

    /// <summary>
    /// The guided tutorial: thirteen cubes from the player's start, straight on to the corner cube 4,
    /// which a down-left swipe turns toward cubes 5 and 6, then the corner cube 7, which a down-right
    /// swipe turns back toward cubes 8 to 12; dots on every cube and the diamond on cube 10.
    /// </summary>
    static HelpController BuildTutorial(Transform canvas, Vector3 start, WInScreenSript win, GameObject cameraParent)
    {
        var helpGo = Obj("HelpBoolean");
        var level = Obj("HelpLevel1");
        // Each cube is placed at pos, then pos steps 4.8 (CubeScale.x): right after cubes 0 to 3
        // and from 7 on, back after 4 to 6. Cube 4 lands at start plus (19.2, 0, 0), cube 7 at
        // start plus (19.2, 0, -14.4), cube 12 at start plus (43.2, 0, -14.4).
        var cubes = new GameObject[13];
        Vector3 pos = start;
        for (int i = 0; i < cubes.Length; i++)
        {
            var cube = Obj("HelpCube" + i, level.transform, pos);
            cube.transform.localScale = CubeScale;
            // Only cubes 5 and 6, on the backward leg, turn 90 degrees.
            float angle = i == 5 || i == 6 ? 90 : 0;
            cube.transform.rotation = Quaternion.Euler(0, angle, 0);
            Renderer(cube, StaticMaterial);
            Add<Help_RotationAngleForMovingCubes>(cube, h => h.isCornerCube = i == 4 || i == 7);
            cubes[i] = cube;
            pos += (i >= 4 && i < 7 ? Vector3.back : Vector3.right) * CubeScale.x;
        }
        // Same height above the start cube as the level player.
        var player = Obj("HelpPlayer", level.transform, start + new Vector3(0, 0.871f * CubeScale.y, 0));
        player.layer = PlayerLayer;
        Box(player, new Vector3(0.6f, 0.6f, 0.6f), true);
        var renderers = Characters(player.transform);
        Add<Help_CameraRef>(Obj("CameraRef", player.transform));
        Add<RandomShake>(player);
        var help = Add<HelpController>(player, h =>
        {
            h.cubes = cubes; h.helpWin = win; h.camera_Parent = cameraParent; h.allRenderers = renderers;
        });
        // The whole tutorial level, its player and skip button included, starts hidden;
        // HelpBoolean gets it as h1.
        level.SetActive(false);

        Transform HelpImage(string name, bool withLine)
        {
            // Every help image starts at fillAmount 0; with withLine the Line child is the image's
            // first child, which right_Img_Line and left_Img_Line read back.
            var img = UiImage(name, canvas, 0).transform;
            if (withLine) UiImage("Line", img, 0);
            return img;
        }
        Add<HelpBoolean>(helpGo, b =>
        {
            b.h1 = level; b.hP1 = player;
            // imageHelpLevel holds right then left, and the right and left fields are read back
            // from those two entries.
            b.imageHelpLevel = new[] { HelpImage("HelpRight", true), HelpImage("HelpLeft", true) };
            b.right_Img = b.imageHelpLevel[0]; b.right_Img_Line = b.right_Img.GetChild(0);
            b.left_Img = b.imageHelpLevel[1]; b.left_Img_Line = b.left_Img.GetChild(0);
            b.rightHand_Img = HelpImage("RightHand", false); b.leftHand_Img = HelpImage("LeftHand", false);
            b.rightHand_Img.gameObject.SetActive(false); b.leftHand_Img.gameObject.SetActive(false);
            b.rightHandMove_Img = HelpImage("RightHandMove", false); b.leftHandMove_Img = HelpImage("LeftHandMove", false);
            b.rubby_Img = HelpImage("RubbyHelp", false); b.rubby_Img_Line = HelpImage("RubbyHelpLine", false);
            b.diamond_Img = HelpImage("DiamondHelp", false); b.diamond_Img_line = HelpImage("DiamondHelpLine", false);
            b.textHeart = Add<TextMeshProUGUI>(Obj("HeartText", canvas, null, true));
            b.textDiamond = Add<TextMeshProUGUI>(Obj("DiamondText", canvas, null, true));
            b.tHeartImage = (RectTransform)Obj("HeartImage", canvas, null, true).transform;
            b.tDiamondImage = (RectTransform)Obj("DiamondImage", canvas, null, true).transform;
            // Tutorial pickups use Help_CollectableItems and their own tags; the rubby ball stays
            // Untagged.
            b.rubbyBallPref = Pickup<Help_CollectableItems>("HelpRubbyBall", "Untagged", Color.white);
            b.diamondPref = Pickup<Help_CollectableItems>("HelpDiamond", "diamond_help", Color.cyan);
            b.skullBombPref = Pickup<Help_CollectableItems>("HelpSkullBomb", "skullbomb_help", Color.black);
            b.giftPref = Gift(true);
            b.blastAnimationPsitionCorrectionValueArray = Fill(0.5f);
            b.winAnimationPositionCorrectionValueArray = Fill(3f);
            // Shown with the tutorial's level only.
            b.btnSkip = UiButton(UIButtonName.skip, level.transform);
        });
        return help;
    }

    /// <summary>The ten character tiles of the shop, in a row.</summary>
    public static ScrollButtonScript[] Tiles;

    /// <summary>The menu: the character tiles and the play button, hidden until the game shows it.</summary>
    static GameObject BuildHomeMenu(Transform canvas)
    {
        // A hidden menu with one playnow button; the tiles go in a child 50 units below it.
        var menu = Menu("HomeMenu", canvas, UIButtonName.playnow);
        var shop = Obj("CharacterTiles", menu.transform, new Vector3(0, -50, 0));
        // Replaced on every Game build, so the array holds the tiles of the latest build.
        Tiles = new ScrollButtonScript[10];
        for (int i = 0; i < 10; i++)
        {
            // Tiles sit in a row three units apart, tile i at x = 3i.
            var tile = Obj("Tile_" + (CharacterName)i, shop.transform, new Vector3(i * 3, 0, 0));
            var cube = Obj("RendererCube", tile.transform);
            var face = Obj("Face", cube.transform);
            Renderer(face, Mat("TileFace", new Color(0.9f, 0.9f, 0.9f)));
            Add<MegicMaterial>(face);
            int index = i;
            Tiles[i] = Add<ScrollButtonScript>(tile, t =>
            {
                t.characterID = (CharacterName)index;
                // Price rises by 10 per index: 0 for the first character, 90 for the tenth.
                t.price = 10 * index;
                t.gPrice = Obj("Price", tile.transform);
                // Bot and mummy keep this text: one is had by sharing, the other by inviting.
                Add<TextMeshPro>(t.gPrice, p => p.text = index == (int)CharacterName.bot ? "Share" : index == (int)CharacterName.mummy ? "Invite" : "");
                t.characterMesh = Character("Mesh", tile.transform);
                // An empty MeshDarker object beside the mesh, hidden from the start.
                t.characterMeshDarker = Obj("MeshDarker", tile.transform);
                t.characterMeshDarker.SetActive(false);
                t.rendererCube = cube.transform;
                t.textMeshName = Add<TextMeshPro>(Obj("Name", tile.transform), n => n.text = ((CharacterName)index).ToString());
                t.funnySoundClip = Clip("Funny_" + (CharacterName)index, 1);
            });
        }
        return menu;
    }

    /// <summary>A bonus cube run of four cubes leading onto the first square's start cube.</summary>
    static void BuildBonusRun(Transform startCube)
    {
        var run = Obj("ExtraBonusLevel");
        var cubes = new List<GameObject>();
        // Built from farthest to nearest: i from 4 down to 1 puts cubes 20, 15, 10 and 5 units
        // before the start cube along -x, so cubes[0] is the farthest and becomes bonusStartLevel.
        for (int i = 4; i >= 1; i--)
            cubes.Add(Cube("BonusCube" + i, run.transform, startCube.position - Vector3.right * CubeLength * i, 0, PathSqaureSides.EdgedBottom, KineticState.Static, null).gameObject);
        // The Renderer children move to each cube's origin at once, instead of staying 10 units
        // below where Cube puts them.
        foreach (var c in cubes) c.transform.Find("Renderer").localPosition = Vector3.zero;
        Add<ExtraBonusLevel>(run, b => { b.bonusStartLevel = cubes[0]; b.bonusLevleCubes = cubes; });
    }
}
