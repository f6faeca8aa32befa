using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player of the level run, the twin of HelpController. A launch's first Game scene waits on its
/// menu until play; then, after the 3 s intro, it hops cube to cube along the cube it stands on,
/// lands on the cube found below it or falls off, and ends in the win screen or game over. It also
/// keeps the level, diamond, life and ball counts.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance = null;

    public delegate void PlayerControllerDelegate();
    public static event PlayerControllerDelegate OnGameRestartAfterWin;

    // scene references
    public Transform startCube;
    public Transform currentPathCube;
    public GameObject camera_Parent;
    public FollowPlayer cameraControllScript;
    // One renderer per character, children of the player; the selected one is shown.
    public Transform[] allRenderers;
    public WInScreenSript winScreen;
    public Text levelText;
    public GameObject enemyPref;

    public float[] winAnimationPositionCorrectionValueArray;

    // level rules
    public int minEnemyLevel = 5;
    public int minBombLevel = 3;
    public int nextLeveWithGift = 3;
    public int maxLifes = 3;
    public BonusLevelType bonusLevelType = BonusLevelType.BonusLevelDiamond;

    // hop
    public float jumpPower = 1f;
    public float jumpDuration = 0.5f;

    // state read and written by other scripts
    [HideInInspector] public bool isGiftSpwaned = false;
    [HideInInspector] public bool isRotating = false;
    [HideInInspector] public bool pauseOnGiftCollect = false;
    [HideInInspector] public GameObject enemyDetected;
    [HideInInspector] public bool isGameoverByEnemy = false;
    [HideInInspector] public bool isLoadwithDirectLevel = false;
    public bool enableMenuSmokePartical = false;
    [HideInInspector] public ScrollButtonScript currentCharterSelectedScrollScrpit;

    Transform rendered;
    Animator animatorC;
    float animatorSpeed = 1.2f;
    // Height of the player above the centre of the cube it stands on, in the cube's local space.
    float playerHeight = 0.871f;

    bool isGameStarted = false;
    bool isGamePaused = false;
    bool isPlayerWin = false;
    bool isJumping = false;
    bool isFalling = false;

    // The level of this run; each square spawned for the run counts one level.
    int reachedLevel = 1;

    int rubbyBallCount = 0;
    List<GameObject> listRubbyBalls = new List<GameObject>();
    int bonusLevelLife = 0;
    List<GameObject> listBonusCollectables = new List<GameObject>();

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    void Start()
    {
        // The tutorial has its own player, HelpController.
        if (GameKey.isHelpPlayable)
            return;

        // A launch's first Game scene waits on its menu, where play begins.
        if (GameKey.isFirstTimeShowMenuScreen)
        {
            ShowMenu();
            return;
        }

        CommonReset();
    }

    void Update()
    {
        if (CanHop())
            Jump();
    }

    #region level start
    void CommonReset()
    {
        if (ThemeManager.instance != null)
        {
            ThemeManager.instance.SetThemeAtIndex(0);
        }

        UpdateOnlyLevleReachedUI(reachedLevel);

        ShowSelectedCharacter();

        PlacePlayerOnStartCube();

        TouchController.Instance.enableTouch = true;
        TouchController.Instance.enableTouchAtFalling = true;
        ButtonController.Instance.pauseButton.SetActive(true);

        Invoke("Movement", 3f);

        ResetCameraOnStart();
        StartCameraAnimation();

        SoundManager.Instance.StartBGMusicLoop();
    }

    void ShowMenu()
    {
        enableMenuSmokePartical = true;
        ShowSelectedCharacter();
        cameraControllScript.ZoomOutOnHomeStart();
        ButtonController.Instance.ShowHomeMenu();
    }

    /// <summary>
    /// The menu's play: the camera zooms in, then the squares are set up as their Start would have
    /// and the intro starts.
    /// </summary>
    public void PlayFromMenu()
    {
        enableMenuSmokePartical = false;
        cameraControllScript.ZoomInOnStartClick(0.5f);
        Invoke("StartFromMenu", 0.6f);
    }

    void StartFromMenu()
    {
        foreach (PathSelfController square in FindObjectsOfType<PathSelfController>())
        {
            square.LoadPathData(true);
        }

        CommonReset();
    }

    /// <summary>
    /// The selected character's renderer is shown on the player, in place of the one shown before.
    /// </summary>
    public void ShowSelectedCharacter()
    {
        if (rendered != null)
            rendered.gameObject.SetActive(false);

        rendered = allRenderers[GetCurrentPlayerIndex()];
        rendered.gameObject.SetActive(true);
        animatorC = rendered.gameObject.GetComponentInChildren<Animator>();
    }

    void PlacePlayerOnStartCube()
    {
        DOTween.Kill("jump");
        currentPathCube = startCube;
        transform.parent = startCube;
        transform.localPosition = new Vector3(0, playerHeight, 0);
        transform.localRotation = Quaternion.identity;
    }

    void StartCameraAnimation()
    {
        SoundManager.Instance.PlaySoundMusicOf(SoundName.PlayerStartSoundFX);

        if (GetCurrentPlayerIndex() == (int)CharacterName.goddy)
            rendered.Find("FloatPartical").gameObject.SetActive(true);

        PlayPlayerStartAnimation();

        cameraControllScript.ZoomOutOnStart();

        camera_Parent.transform.DORotate(new Vector3(0, 0, 0), 3, RotateMode.Fast);
    }

    void ResetCameraOnStart()
    {
        cameraControllScript.ResetCamreaForStart();
        CameraRotateOnAngle(0, 0, false);
    }

    /// <summary>
    /// End of the intro: the camera follows again and the game counts as started; Update does the
    /// hops from here.
    /// </summary>
    void Movement()
    {
        if (GetCurrentPlayerIndex() == (int)CharacterName.goddy)
            rendered.Find("FloatPartical").gameObject.SetActive(false);

        cameraControllScript.transform.parent = null;
        camera_Parent.transform.rotation = new Quaternion(0, 0, 0, 0);

        isGameStarted = true;

        PathSwapner.Instance.AddMiddleCubeInArray();
    }
    #endregion

    #region hops
    bool CanHop()
    {
        return isGameStarted && !isJumping && !isFalling && !isPlayerWin && !GameOver.Instance.IsGameOver()
            && !isRotating && !isGamePaused && !pauseOnGiftCollect;
    }

    /// <summary>
    /// One cube length along the cube the player stands on (its local x), as the tutorial's hop.
    /// </summary>
    void Jump()
    {
        isJumping = true;

        PlayPlayerRewaindJumpAnimation();

        Vector3 jumpPos = new Vector3(1f, playerHeight, 0);
        transform.DOLocalJump(jumpPos, jumpPower, 1, jumpDuration).SetId("jump").SetEase(Ease.Linear)
            .OnComplete(Land);
    }

    /// <summary>
    /// The path cube below (layer 8) becomes the current cube and the player turns with it; with no
    /// cube below the player falls.
    /// </summary>
    void Land()
    {
        isJumping = false;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 10f, 256))
        {
            currentPathCube = hit.collider.transform;
            transform.parent = currentPathCube;
            transform.localRotation = Quaternion.identity;

            TouchController.Instance.enableTouchAtFalling = true;

            // Static cubes already walked are where a gift may be put, once the player is away.
            RotationAngleForMovingCubes walked = currentPathCube.GetComponent<RotationAngleForMovingCubes>();
            if (walked.kState == KineticState.Static && !PathSwapner.Instance.listPossibleCubesForGift.Contains(walked))
            {
                PathSwapner.Instance.listPossibleCubesForGift.Add(walked);
            }

            ParicalInstantiate();

            // The bonus run's cubes drop away once walked; touch stays off until the last one.
            if (ExtraBonusLevel.Instance != null && ExtraBonusLevel.Instance.IsExtraBonusCube(currentPathCube))
            {
                TouchController.Instance.enableTouch = false;
                ExtraBonusLevel.Instance.FallDownBonusExtraCubes(currentPathCube);
            }
        }
        else if (!isPlayerWin && !GameOver.Instance.IsGameOver())
        {
            Fall();
        }
    }

    void Fall()
    {
        isFalling = true;
        TouchController.Instance.enableTouchAtFalling = false;

        transform.parent = null;
        transform.DOLocalMoveY(transform.localPosition.y - 20f, 1f).SetEase(Ease.InExpo);

        cameraControllScript.SetPlayerAtMiddleOnWinFall(true);
    }

    public void ParicalInstantiate()
    {
        if (SmokeParicalScript.instance != null)
        {
            SmokeParicalScript.instance.SmokeParicalInstantiate(this.transform.position - new Vector3(0, 0.6f, 0));
        }
    }

    public void ChangeStartCube(Transform newStartCube)
    {
        startCube = newStartCube;

        if (!isGameStarted)
        {
            PlacePlayerOnStartCube();
        }
    }

    public void SetResumeTheGame(bool isResume)
    {
        isGamePaused = !isResume;
    }

    public void PausePlayerMove()
    {
        DOTween.Pause("jump");
        animatorC.speed = 0f;
    }

    public void ResumePlayerMove()
    {
        DOTween.Play("jump");
        animatorC.speed = animatorSpeed;
    }
    #endregion

    #region win, fall, enemy
    public void StartRotateCameraAnimationOnWin()
    {
        isPlayerWin = true;
        DOTween.Kill("jump", true);

        if (IsLevelWithEnemyTutorial())
        {
            PlayerPrefsX.SetBool(GameKey.kprefEnemyFirstTimeHelpDone, true);
        }

        SoundManager.Instance.MuteBackgroundMusic();
        SoundManager.Instance.PlaySoundMusicOf(SoundName.LevelFinish);

        EnemiesStandBy();

        Invoke("ShowWinScreen", 2.2f);

        cameraControllScript.ZoomInOnWin(0.8f);

        CameraRotateOnAngle(45, 0.8f, false);

        PlayPlayerWinAnimation();
    }

    void ShowWinScreen()
    {
        winScreen.PlayWinAnimation(true);
    }

    public void StartRotateCameraAnimationOnFall()
    {
        GameOver.Instance.SetGameOver();

        SoundManager.Instance.MuteBackgroundMusic();
        SoundManager.Instance.PlaySoundMusicOf(SoundName.FallingFX);

        EnemiesStandBy();

        cameraControllScript.ZoomInOnFall(0.8f);

        CameraRotateOnAngle(45, 0.8f, true);
    }

    /// <summary>
    /// The enemy that was met (enemyDetected) stops the player where it is and plays its kill.
    /// </summary>
    public void GameOverByEnemy()
    {
        StopOnGameOver(SoundName.HitByDeathFX, "StandBy");

        enemyDetected.GetComponent<EnemyController>().PlayPlayerKillAnimation();
    }

    /// <summary>
    /// A bomb taken: the player stops where it is and explodes.
    /// </summary>
    public void GameOverByBomb()
    {
        StopOnGameOver(SoundName.BombFX, "Explode");
    }

    void StopOnGameOver(SoundName sound, string trigger)
    {
        DOTween.Kill("jump");
        isJumping = false;

        GameOver.Instance.SetGameOver();

        SoundManager.Instance.PlaySoundMusicOf(sound);

        EnemiesStandBy();

        animatorC.SetTrigger(trigger);
        this.transform.DOLocalMoveY(playerHeight, 0.05f, false);
    }

    /// <summary>
    /// The run is over: the enemies on the map stop hopping and stand by.
    /// </summary>
    void EnemiesStandBy()
    {
        foreach (EnemyController enemy in PathSwapner.Instance.lEnemyController)
        {
            enemy.PlayPlayerStandByAnimation();
        }
    }

    public void PlayPlayerDeathByEmenyAnimation()
    {
        animatorC.SetTrigger("Death");
    }

    /// <summary>
    /// The next level: one level up, the player back on the start cube, the intro again, and the
    /// path and cubes renewed through OnGameRestartAfterWin.
    /// </summary>
    public void RestartFromWin()
    {
        CancelInvoke("ShowWinScreen");

        reachedLevel++;
        StoreReachedLevel(reachedLevel);

        isPlayerWin = false;
        isGameStarted = false;
        isFalling = false;
        isJumping = false;
        isLoadwithDirectLevel = false;
        bonusLevelLife = 0;

        if (OnGameRestartAfterWin != null)
        {
            OnGameRestartAfterWin();
        }

        // The new square sets itself up in its Start, next frame; the enemy goes on it after that.
        if (reachedLevel >= minEnemyLevel)
        {
            Invoke("InstantiateEnemy", 0.1f);
        }

        CommonReset();
    }

    public void CheckEnemyInstantiateForDirectLoadedLevel()
    {
        if (GetReachedLevele() >= minEnemyLevel)
        {
            InstantiateEnemy();
        }
    }

    /// <summary>
    /// An enemy on a random cube of the newest square, never on the start cube.
    /// </summary>
    void InstantiateEnemy()
    {
        List<RotationAngleForMovingCubes> cubes =
            new List<RotationAngleForMovingCubes>(PathSwapner.Instance.previosPath.GetComponent<PathSelfController>().pathsizeListAll);
        cubes.RemoveAll(cube => cube.transform == startCube);

        Transform enemyCube = cubes[Random.Range(0, cubes.Count)].transform;
        EnemyController enemy = Instantiate(enemyPref, enemyCube).GetComponent<EnemyController>();

        enemy.isFirstEnemy = PathSwapner.Instance.lEnemyController.Count == 0;
        PathSwapner.Instance.lEnemyController.Add(enemy);
    }
    #endregion

    #region state
    public bool IsGameStarted()
    {
        return isGameStarted;
    }

    public bool IsGamePaused()
    {
        return isGamePaused;
    }

    public bool IsPlayerWin()
    {
        return isPlayerWin;
    }

    public bool IsLevelWithEnemyTutorial()
    {
        return GetReachedLevele() == minEnemyLevel && !PlayerPrefsX.GetBool(GameKey.kprefEnemyFirstTimeHelpDone, false);
    }

    public int GetCurrentPlayerIndex()
    {
        return ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo, 0);
    }

    public BonusLevelType GetBonusCurrentLevelType()
    {
        return bonusLevelType;
    }
    #endregion

    #region levels
    public int GetReachedLevele()
    {
        return reachedLevel;
    }

    /// <summary>
    /// One more square of the run is spawned, so the run counts one level more.
    /// </summary>
    public void UpdateOnlyLevelReachedData()
    {
        reachedLevel++;
        StoreReachedLevel(reachedLevel);
    }

    public void UpdateOnlyLevleReachedUI(int level)
    {
        levelText.text = level + "";
    }

    public void UpdateChangeForDirectLevelLoad(int level)
    {
        isLoadwithDirectLevel = true;
        StoreReachedLevel(level);
    }

    void StoreReachedLevel(int level)
    {
        if (level > PlayerPrefs.GetInt(GameKey.KprefMaximumReachedLevel, 1))
        {
            PlayerPrefs.SetInt(GameKey.KprefMaximumReachedLevel, level);
        }
    }
    #endregion

    #region counters
    public void DiamondAdd(int count)
    {
        ObscuredPrefs.SetInt(GameKey.kprefDiamond, ObscuredPrefs.GetInt(GameKey.kprefDiamond, 0) + count);
    }

    public void AddLife(int count)
    {
        GameKey.PlayerLifes += count;
    }

    public bool IsReachedMaxLifeLimit()
    {
        return GameKey.PlayerLifes >= maxLifes;
    }

    // Hearts placed on the map count with the lives, so no more are placed than can be taken.
    public void AddBonusLevelLife(int count)
    {
        bonusLevelLife += count;
    }

    public bool IsReachedMaxBonusLifeLimit()
    {
        return GameKey.PlayerLifes + bonusLevelLife >= maxLifes;
    }

    public void AddBonusCollectable(GameObject collectable)
    {
        listBonusCollectables.Add(collectable);
    }

    public void AddRubbyBall(GameObject ball)
    {
        listRubbyBalls.Add(ball);
        rubbyBallCount++;
    }

    public void SubstractRubbyBallOnlyValue(GameObject ball)
    {
        listRubbyBalls.Remove(ball);
    }

    public void SubstractRubbyBall()
    {
        rubbyBallCount--;
    }

    /// <summary>
    /// A ball taken by the player; the last one wins the level, as the tutorial's last cube does. The
    /// list decides, since a cube without a ball can still take one off the count when it is cleared.
    /// </summary>
    public void RubbyBallCollected(GameObject ball)
    {
        SubstractRubbyBallOnlyValue(ball);
        SubstractRubbyBall();

        if (listRubbyBalls.Count == 0)
        {
            cameraControllScript.SetPlayerAtMiddleOnWinFall(false);
        }
    }
    #endregion

    #region camera anim
    void CameraRotateOnAngle(float _rot, float rotationTime, bool isonFall)
    {
        camera_Parent.transform.position = rendered.transform.position;

        cameraControllScript.transform.parent = camera_Parent.transform;

        float direction = PlayerDirectionSide();

        if (direction == -180)
            direction = 180;

        float cameraAngle = CameraRotationValue(direction);

        _rot = cameraAngle < -180 ? -_rot : _rot;

        float angle = cameraAngle + _rot;

        Vector3 rotation = new Vector3(0, angle, 0);
        camera_Parent.transform.DORotate(rotation, rotationTime, RotateMode.Fast).SetEase(Ease.Linear);
    }

    float CameraRotationValue(float direction)
    {
        float val = Mathf.Sign(direction);

        val = val == -1f ? 1 : -1;

        return -135.5f + Mathf.Abs(direction) * val;
    }

    float PlayerDirectionSide()
    {
        Vector3 playerForward = transform.right;
        float sign = (Vector3.right.z > playerForward.z) ? -1.0f : 1.0f;

        float angle = Vector3.Angle(playerForward, Vector3.right) * sign;
        angle = Mathf.Round(angle);

        return angle;
    }
    #endregion

    #region animations
    void PlayPlayerWinAnimation()
    {
        animatorC.SetTrigger("Win");
    }

    void PlayPlayerRewaindJumpAnimation()
    {
        animatorC.CrossFade("Jump", 0.1f, -1, 0f);
    }

    void PlayPlayerStartAnimation()
    {
        animatorC.SetTrigger("Start");
    }
    #endregion
}
