/*
 * Runs the tutorial level, in which the player jumps automatically from cube to cube. Start puts a
 * collectable on every cube after the first, and CommonReset resets the HUD, picks the saved
 * player model, parents the player to cubes[0] and schedules Movement after three seconds. Each
 * Movement call jumps into the next cube with a tween tagged "jump" and calls itself again when it
 * lands, until the last cube triggers the win. At set cube indices the tween and animator are
 * paused and a help image is shown. The subscribed touch and swipe handlers hide that image again,
 * then either resume the jump or rotate the corner cubes, and they share flags with the
 * HelpBoolean singleton.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using UnityEngine.UI;
using DG.Tweening;

public class HelpController : MonoBehaviour
{
    /// <summary>
    /// Swipe direction gates: a forward swipe prompt unblocks only its own direction, and a reverse
    /// animation blocks both until the next prompt.
    /// </summary>
    private bool isRightBlock = false;
    private bool isLeftBlock = false;

    /// <summary>
    /// True while a help image fill tween is running; the touch and swipe handlers ignore input
    /// while it is set.
    /// </summary>
    private bool isImgeAnimRunning = false;
    public GameObject[] cubes;

    public int helpLevel = 1;

    /// <summary>
    /// Index of the cube the player is heading to; it is 0 while standing on cubes[0] and is
    /// incremented before each jump.
    /// </summary>
    int cube_Index = 0;

    /// <summary>
    /// Set while paused at a tap prompt, covering both the ruby one and the diamond one;
    /// PlayAtHelp_1 clears it.
    /// </summary>
    public  bool help_1_1 = false;
    public bool help_1_2 = false;

    /// <summary>
    /// Cube indices at which Movement pauses: cube 1 for a tap prompt, cube 5 for the right swipe
    /// prompt and cube 8 for the left one.
    /// </summary>
    int help_1_1_index = 1;
    int help_1_2_index = 5;
    int help_1_3_index = 8;

    public int[] rot_Index;


    public bool help_2_1 = false;
    public bool help_2_2 = false;

    /// <summary>
    /// Index 10 is also the cube that Start gives a diamond instead of a ruby ball, so the pause
    /// there shows the diamond prompt.
    /// </summary>
    int help_2_1_index = 10;
    int help_2_2_index = 12;
    int help_2_3_index = 14;
    
    /// <summary>
    /// Static, so it keeps its value beyond this instance once the win camera animation has
    /// started.
    /// </summary>
    public static bool isWin_HelpLevel_1 = false;
    public WInScreenSript helpWin;

	public FollowPlayer cameraControllScript;

	public GameObject camera_Parent;

	public Transform rendered;
	public Animator animatorC;
	/// <summary>
	/// Indexed by the saved player number, so it must have an entry for every selectable player;
	/// only the chosen one is activated.
	/// </summary>
	public Transform[] allRenderers;

	private bool isRubyPause;

	/// <summary>
	/// Speed restored on resume; every pause sets the animator speed to 0.
	/// </summary>
	float animatorSpeed = 1.2f;

    void OnEnable()
    {
        // Each handler added here is removed again in OnDisable, so a disabled controller receives
        // no gestures.
        MySwipe.GestureTouchBegin += GestureTouchBegin;
        MySwipe.MySwipeUpLeft += OnMySwipeUpLeft;
        MySwipe.MySwipeUpRight += OnMySwipeUpRight;
        MySwipe.MySwipeDownLeft += OnMySwipeDownLeft;
        MySwipe.MySwipeDownRight += OnMySwipeDownRight;   
    }

    void OnDisable()
    {
        MySwipe.GestureTouchBegin -= GestureTouchBegin;
        MySwipe.MySwipeUpLeft -= OnMySwipeUpLeft;
        MySwipe.MySwipeUpRight -= OnMySwipeUpRight;
        MySwipe.MySwipeDownLeft -= OnMySwipeDownLeft;
        MySwipe.MySwipeDownRight -= OnMySwipeDownRight;
    }

    // Use this for initialization
    void Start()
    {
        // Starts at 1 so the start cube gets no collectable; cube 10 gets a diamond and every
        // other cube, the last included, gets a ruby ball.
        for (int i = 1; i < cubes.Length; i++)
        {
            if(i == 10)
                cubes[i].GetComponent<Help_RotationAngleForMovingCubes>().SpwanCollectableDiamond();
            else
                cubes[i].GetComponent<Help_RotationAngleForMovingCubes>().SpwanCollectableRubbyBall();
        }

        CommonReset();
    }

    public int GetCurrentPlayerIndex()
    {
        // Defaults to 0 when no player has been saved; the result indexes allRenderers.
        return ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo, 0);
    }

    void CommonReset()
    {
		if (ThemeManager.instance != null) {
			ThemeManager.instance.SetThemeAtIndex (0);
		}

        // HUD starts at one heart and no diamonds; PlayPlayerExplodeAnimation and
        // HelpHeartAnimPlayPlayer later set the hearts to 2 and 3.
        HelpBoolean.instance.textHeart.text = 1 + "";
        HelpBoolean.instance.textDiamond.text = 0 + "";
        HelpMessageImageFadeZero();

		int currentPlayerIndex = GetCurrentPlayerIndex ();
		rendered = allRenderers [currentPlayerIndex];

		rendered.gameObject.SetActive (true);
		animatorC = rendered.gameObject.GetComponentInChildren<Animator> ();

        // Parenting to the start cube makes the first local jump target relative to that cube.
        this.transform.parent = cubes[0].transform;

        // The three-second delay matches the three-second camera pivot rotation in
        // StartCameraAnimation.
        Invoke("Movement", 3f);

        ResetCameraOnStart();
        StartCameraAnimation();

        StartBGMusicLoop();
    }

    private void StartBGMusicLoop()
    {
        SoundManager.Instance.StartBGMusicLoop();
    }

    void StartCameraAnimation()
    {
        SoundManager.Instance.PlaySoundMusicOf(SoundName.PlayerStartSoundFX);

		if (GetCurrentPlayerIndex() == (int)CharacterName.goddy) {
			rendered.Find("FloatPartical").gameObject.SetActive (true);
		}

        this.PlayPlayerStartAnimation();

        cameraControllScript.ZoomOutOnStart();

        camera_Parent.transform.DORotate(new Vector3(0, 0, 0), 3, RotateMode.Fast).OnComplete(() => {

        });
    }

    void ResetCamera()
    {
        cameraControllScript.ResetCamreaForStart();
    }

    void StartFadeIn()
    {
        SceneTransmit.instnace.SetFadeIn();
    }

    void ResetCameraOnStart()
    {
        cameraControllScript.ResetCamreaForStart();
        // A rotation time of 0 makes the pivot take its start angle at once.
        this.CameraRotateOnAngle(0, 0, false);
    }

    void Movement()
    {
		// Hides the float particle that StartCameraAnimation turned on for this character.
		if (GetCurrentPlayerIndex () == (int)CharacterName.goddy) {
			rendered.Find ("FloatPartical").gameObject.SetActive (false);
		}

        // Detaching the camera stops it from following the pivot, which CameraRotateOnAngle
        // attached it to.
        cameraControllScript.transform.parent = null;
        camera_Parent.transform.rotation = new Quaternion(0, 0, 0, 0);
        
        HelpBoolean.instance.IsHelpStarted = true;

        cube_Index++;

        if (cube_Index > cubes.Length)
        {
            cube_Index = cubes.Length;
        }

        // Local to the current parent cube: one unit along the cube's x axis and 0.871 up, the
        // same height DeadAnimation snaps back to.
        Vector3 jumpPos = new Vector3(1f, 0.871f, 0);

        this.PlayPlayerRewaindJumpAnimation();
        
        // All pause and resume calls target the id "jump"; because the next jump starts only from
        // this OnComplete, just one such tween exists at a time.
        this.transform.DOLocalJump (jumpPos, 1f, 1, 0.5f).SetId ("jump").SetEase (Ease.Linear)
            .OnComplete (() =>
            {
                // Reparenting on landing makes the next local jump relative to the new cube, which
                // a swipe may have rotated.
                this.transform.parent = cubes[cube_Index].transform;

                ParicalInstantiate();

                // For example, with 15 cubes the jumps target cubes 1 to 14, and landing on cube
                // 14 takes the win branch.
                if(cube_Index != cubes.Length - 1)
                    Movement();
                else
                {
                    HelpBoolean.instance.winHelp = true;
                    HelpBoolean.instance.IsHelpStarted = false;

                    this.cameraControllScript.SetPlayerAtMiddleOnWinFall(false);

                    SoundManager.Instance.PlaySoundMusicOf(SoundName.LevelFinish);

                    if (!PlayerPrefsX.GetBool(GameKey.kprefFirstTimeHelp, false))
                    {
                        PlayerPrefsX.SetBool(GameKey.kprefFirstTimeHelp, true);
                    }
                    
                    this.PlayPlayerWinAnimation();
                }
             
            });

        // These checks run right after the jump starts, so a tap prompt pauses 0.4 s into the 0.5
        // s jump.
        if (cube_Index == help_1_1_index)
        {
            help_1_1 = true;
            isImgeAnimRunning = true;
            Invoke("PuaseAtHelp_1_1", 0.4f);
        }

        // help_1_2 gates the swipe handlers; this pause is immediate, before the right swipe
        // prompt fills in.
        if(cube_Index == help_1_2_index)
        {
            help_1_2 = true;
            PuaseAtHelp_1_2();
            HelpBoolean.instance.CorrectHelpImages(true);
            RightSwipeAnimation();
        }

        if(cube_Index == help_1_3_index)
        {
            help_1_2 = true;
            Invoke("PuaseAtHelp_1_2",0);
            HelpBoolean.instance.CorrectHelpImages(false);
            LeftSwipeAnimation();
        }

        // The diamond prompt reuses help_1_1 so the same tap handler resumes it, and setting
        // isImgeAnimRunning now ignores taps during the 0.4 s delay.
        if (cube_Index == help_2_1_index)
        {
            help_1_1 = true;
            isImgeAnimRunning = true;
            Invoke("PuaseAtHelp_2_1", 0.4f);
        }
    }
    
    public void ParicalInstantiate()
    {
        if (SmokeParicalScript.instance != null)
        {
            // Spawns smoke 0.6 below the player, and only when the smoke singleton exists.
            SmokeParicalScript.instance.SmokeParicalInstantiate(this.transform.position - new Vector3(0, 0.6f, 0));
        }
    }

    void PuaseAtHelp_1_1()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
        RubbyBallAnimation();
    }

    void PuaseAtHelp_1_2()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
    }

    public void PlayAtHelp_1()
    {
        // isTouch_Enable is set only at the end of the ruby, diamond and reverse fills, so a
        // resume cannot happen mid-animation.
        if (HelpBoolean.instance.isTouch_Enable)
        {
            if (help_1_1 == true || help_1_2 == true)
            {
                DOTween.Play("jump");
				animatorC.speed = animatorSpeed;

                help_1_1 = false;
                help_1_2 = false;
                // Clearing both flags and touch stops a second tap from resuming again.
                HelpBoolean.instance.isTouch_Enable = false;

                HelpMessageImageFadeZero();
            }
        }
    }

    void PuaseAtHelp_2_1()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
        DiamondBallAnimation();
    }

    void PuaseAtHelp_2_1_2()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
    }

    void PuaseAtHelp_2_1_3()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
    }

    void PuaseAtHelp_2_2()
    {
        DOTween.Pause("jump");
		animatorC.speed = 0f;
    }

    #region ******* HIGHLLIGHT a Region **********
    void HelpMessageImageFadeZero()
    {
        // Zero-duration fills hide every prompt image at once, and the looping hand hints are
        // deactivated.
        HelpBoolean.instance.rightHand_Img.gameObject.SetActive(false);
        HelpBoolean.instance.leftHand_Img.gameObject.SetActive(false);
        HelpBoolean.instance.right_Img.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.left_Img.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.rubby_Img.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.diamond_Img.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.right_Img_Line.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.left_Img_Line.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.rubby_Img_Line.GetComponent<Image>().DOFillAmount(0, 0);
        HelpBoolean.instance.diamond_Img_line.GetComponent<Image>().DOFillAmount(0, 0);
    }
    #endregion
    
    void GestureTouchBegin(object[] list)
    {
        // Both the ruby and diamond images are reversed because which one is showing is not
        // tracked; the 0.4 s delay matches the two chained 0.2 s reverse fills.
        if(help_1_1 && !isImgeAnimRunning)
        {
            RubbyBallAnimationReverse();
            DiamondBallAnimationReverse();
            Invoke("PlayAtHelp_1", 0.4f);
        }
    }

    public void PlayerRotation(int sign)
    {
        // Turns by 90 degrees per unit of sign, relative to the current yaw, over 0.2 s.
        Vector3 turn = new Vector3(0, 90 * sign, 0);
        this.transform.DOLocalRotate(turn, 0.2f, RotateMode.Fast).SetRelative(true);
    }

    void Update()
    {
    }

    void OnMySwipeUpLeft()
    {
    }

    void OnMySwipeUpRight()
    {
    }

    /// <summary>
    /// A down-left swipe goes to the right-swipe handler and a down-right swipe to the left one.
    /// </summary>
    void OnMySwipeDownLeft()
    {
        NormalRightSwipeCode();
    }

    void OnMySwipeDownRight()
    {
        NormalLeftSwipeCode();
    }
    void NormalRightSwipeCode()
    {
        // Accepted only when the right direction is unblocked, no image is animating and a swipe
        // prompt is active; the corner cubes rotate after the 0.4 s reverse animation.
        if (!isRightBlock && !isImgeAnimRunning && help_1_2 == true)
        {
            Debug.Log("NormalRightSwipeCode");
            RightSwipeAnimationReverse();
            Invoke("OnMySwipeRight", 0.4f);
        }
    }

    void NormalLeftSwipeCode()
    {
        if (!isLeftBlock && !isImgeAnimRunning && help_1_2 == true)
        {
            Debug.Log("NormalLeftSwipeCode");
            LeftSwipeAnimationReverse();
            Invoke("OnMySwipeLeft", 0.4f);
        }
    }

    public void OnMySwipeRight()
    {
        // Forwards the swipe to every cube flagged as a corner; every cube needs a
        // Help_RotationAngleForMovingCubes, or GetComponent returns null and reading isCornerCube
        // throws.
        for (int i = 0; i < cubes.Length; i++)
        {
            Help_RotationAngleForMovingCubes script = cubes[i].GetComponent<Help_RotationAngleForMovingCubes>();

            if (script.isCornerCube)
                script.OnMySwipeRight();
        }
    }

    public void OnMySwipeLeft()
    {
        for (int i = 0; i < cubes.Length; i++)
        {
            Help_RotationAngleForMovingCubes script = cubes[i].GetComponent<Help_RotationAngleForMovingCubes>();

            if (script.isCornerCube)
                script.OnMySwipeLeft();
        }
    }

    #region ******* HIGHLLIGHT a Region **********
    /// <summary>
    /// Fills the icon and then its line, 0.2 s each, and only then allows a tap, so a tap is
    /// accepted about 0.4 s after the pause.
    /// </summary>
    void RubbyBallAnimation()
    {
        isImgeAnimRunning = true;
        HelpBoolean.instance.rubby_Img.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() => {
            HelpBoolean.instance.rubby_Img_Line.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() => {
                isImgeAnimRunning = false;
                HelpBoolean.instance.isTouch_Enable = true;
            });
        });
    }

    void DiamondBallAnimation()
    {
        isImgeAnimRunning = true;
        HelpBoolean.instance.diamond_Img.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() => {
            HelpBoolean.instance.diamond_Img_line.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() =>
            {
                isImgeAnimRunning = false;
                HelpBoolean.instance.isTouch_Enable = true;
            });
        });
    }

    /// <summary>
    /// Empties in the reverse order, line first and then icon.
    /// </summary>
    void RubbyBallAnimationReverse()
    {
        isImgeAnimRunning = true;
        HelpBoolean.instance.rubby_Img_Line.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
            HelpBoolean.instance.rubby_Img.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
                isImgeAnimRunning = false;
                HelpBoolean.instance.isTouch_Enable = true;
            });
        });
    }

    void DiamondBallAnimationReverse()
    {
        isImgeAnimRunning = true;
        HelpBoolean.instance.diamond_Img_line.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
            HelpBoolean.instance.diamond_Img.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
                isImgeAnimRunning = false;
                HelpBoolean.instance.isTouch_Enable = true;
            });
        });
    }

    /// <summary>
    /// Blocks the left swipe and allows the right. With inverted controls saved, the image gets the
    /// inverted message sprite. After a 0.2 s delay the image and its line fill, and then a hand
    /// hint starts that fills and moves to a fixed anchored position every 1.3 s, restarting
    /// without end.
    /// </summary>
    void RightSwipeAnimation()
    {
        isRightBlock = false;
        isLeftBlock = true;
        isImgeAnimRunning = true;

        if (PlayerPrefsX.GetBool(GameKey.kprefSwipeControlInverted, false))
            HelpBoolean.instance.right_Img.GetComponent<Image>().sprite = HelpBoolean.instance.texureRightSwipeControlInvertMessage;

        HelpBoolean.instance.right_Img.GetComponent<Image>().DOFillAmount(1, 0.2f).SetDelay(0.2f).OnComplete(() => {
            HelpBoolean.instance.right_Img_Line.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() => {
                isImgeAnimRunning = false;
                HelpBoolean.instance.rightHand_Img.gameObject.SetActive(true);
                HelpBoolean.instance.rightHand_Img.GetComponent<Image>().DOFillAmount(1, 1.3f).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
                HelpBoolean.instance.rightHandMove_Img.GetComponent<RectTransform>().DOAnchorPos3D(new Vector3(-207, -163, -205), 1.3f,false).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
            });

        });
    }

    void LeftSwipeAnimation()
    {
        isLeftBlock = false;
        isRightBlock = true;
        isImgeAnimRunning = true;

        if (PlayerPrefsX.GetBool(GameKey.kprefSwipeControlInverted, false))
            HelpBoolean.instance.left_Img.GetComponent<Image>().sprite = HelpBoolean.instance.texureLeftSwipeControlInvertMessage;

        HelpBoolean.instance.left_Img.GetComponent<Image>().DOFillAmount(1, 0.2f).SetDelay(0.2f).OnComplete(() => {
            HelpBoolean.instance.left_Img_Line.GetComponent<Image>().DOFillAmount(1, 0.2f).OnComplete(() => {
                isImgeAnimRunning = false;
                HelpBoolean.instance.leftHand_Img.gameObject.SetActive(true);
                HelpBoolean.instance.leftHand_Img.GetComponent<Image>().DOFillAmount(1, 1.3f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                HelpBoolean.instance.leftHandMove_Img.GetComponent<RectTransform>().DOAnchorPos3D(new Vector3(248, -169, -405), 1.3f, false).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            });
        });
    }

    /// <summary>
    /// Blocks both directions at once, so a second swipe during or after this animation is ignored
    /// until the next prompt.
    /// </summary>
    void RightSwipeAnimationReverse()
    {
        isRightBlock = true;
        isLeftBlock = true;
        isImgeAnimRunning = true;
        HelpBoolean.instance.right_Img_Line.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
            HelpBoolean.instance.rightHand_Img.gameObject.SetActive(false);
            HelpBoolean.instance.right_Img.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => { 
                isImgeAnimRunning = false;
            }); 
        });
        
    }

    void LeftSwipeAnimationReverse()
    {
        isLeftBlock = true;
        isRightBlock = true;
        isImgeAnimRunning = true;
        HelpBoolean.instance.left_Img_Line.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => {
            HelpBoolean.instance.leftHand_Img.gameObject.SetActive(false);
            HelpBoolean.instance.left_Img.GetComponent<Image>().DOFillAmount(0, 0.2f).OnComplete(() => { 
                isImgeAnimRunning = false;
            }); 
        });
    }
    #endregion

    public void RestartFromWin()
    {
        // Also reached 1.5 s after the explode animation, through Invoke.
        this.helpWin.PlayWinAnimation(false);
    }

    private void RestartCalculation()
    {
        CommonReset();
    }

    private void HelpLevel_1_Win()
    {
        HelpBoolean.instance.btnSkip.SetActive(false);
        this.helpWin.PlayWinAnimation(false);
    }
    
    public void StartRotateCameraAnimationOnWin()
    {
        // The win screen shows 2.2 s later, after the 0.8 s zoom and 45 degree rotation.
        isWin_HelpLevel_1 = true;

        SoundManager.Instance.MuteBackgroundMusic();

        Invoke("HelpLevel_1_Win", 2.2f);

        cameraControllScript.ZoomInOnWin(0.8f);

        this.CameraRotateOnAngle(45, 0.8f, false);
    }

    #region camera anim
    /// <summary>
    /// Moves the pivot onto the player model and parents the camera to it, so rotating the pivot
    /// orbits the camera around the player.
    /// </summary>
    void CameraRotateOnAngle(float _rot, float rotationTime, bool isonFall)
    {
		camera_Parent.transform.position = rendered.transform.position;

        cameraControllScript.transform.parent = camera_Parent.transform;

        float direction = PlayerDirectionSide();

        // -180 and 180 are the same heading; folding them to 180 gives both the same camera angle.
        if (direction == -180)
            direction = 180;

        float cameraAngle = CameraRotationValue(direction);

        // For example, direction 90 gives -225.5, which is below -180, so a win rotation of 45
        // becomes -45 and the target is -270.5, while direction 0 gives -135.5 + 45 = -90.5.
        _rot = cameraAngle < -180 ? -_rot : _rot;

        float angle = cameraAngle + _rot;

        Vector3 rotation = new Vector3(0, angle, 0);
        camera_Parent.transform.DORotate(rotation, rotationTime, RotateMode.Fast).SetEase(Ease.Linear);

    }

    float CameraRotationValue(float direction)
    {
        // Unity's Mathf.Sign returns 1 for 0, so direction 0 gives -135.5 and direction -90 gives
        // -135.5 + 90 = -45.5.
        float val = Mathf.Sign(direction);

        val = val == -1f ? 1 : -1;

        return -135.5f + Mathf.Abs(direction) * val;
    }

    float PlayerDirectionSide()
    {
        // Measures the player's right axis against world right; the angle is negative when that
        // axis points toward -z, so (0,0,-1) gives -90, and the result is rounded to whole degrees
        // within -180 to 180.
        Vector3 playerForward = transform.right;
        float sign = (Vector3.right.z > playerForward.z) ? -1.0f : 1.0f;

        float angle = Vector3.Angle(playerForward, Vector3.right) * sign;
        angle = Mathf.Round(angle);

        return angle;
    }
    #endregion
    
	public void PlayPlayerWinAnimation(){
        this.animatorC.SetTrigger("Win");
    }

    public void PlayPlayerRewaindJumpAnimation()
    {
        // The animator has no 'Jump' trigger, so the jump state is forced with a short crossfade
        // on the default layer, starting from normalised time 0.
        this.animatorC.CrossFade("Jump", 0.1f, -1, 0f);
    }

    public void PlayPlayerStartAnimation()
    {
        this.animatorC.SetTrigger("Start");
    }

    public void DeadAnimation()
    {
        // Pauses the jump and snaps local y to the landed height 0.871 within 0.05 s.
        DOTween.Pause("jump");
		animatorC.SetTrigger("StandBy");

        this.transform.DOLocalMoveY(0.871f, 0.05f, false);
    }

    public void AfterGiftAnim()
    {
		// Undoes the pause, whether it came from DeadAnimation or from a help prompt.
		animatorC.speed = animatorSpeed;
        DOTween.Play("jump");
    }

    public void PlayPlayerExplodeAnimation()
    {
        // Needs a RandomShake component on this object.
        this.GetComponent<RandomShake>().PlayShake();
        this.transform.DOLocalMoveY(0.871f, 0.05f, false);

        HelpBoolean.instance.textHeart.text = 2 + "";

        this.animatorC.SetTrigger("Explode");
        Invoke("RestartFromWin", 1.5f);
    }

    public void HelpHeartAnimPuasePlayer()
    {
        DOTween.Pause("jump");

		// Pauses the animator of the controller registered in HelpBoolean, which may differ from
		// this instance's.
		HelpBoolean.instance.helpController.animatorC.speed = 0f;
    }

    public void HelpHeartAnimPlayPlayer()
    {
        // Resumes 0.4 s later, through the same HelpBoolean controller.
        Invoke("HelpAnimPlayPlayer", 0.4f);
        HelpBoolean.instance.textHeart.text = 3 + "";
    }

    void HelpAnimPlayPlayer()
    {
        DOTween.Play("jump");
		HelpBoolean.instance.helpController.animatorC.speed = animatorSpeed;
    }
}
