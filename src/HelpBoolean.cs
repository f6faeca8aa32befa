/*
 * Acts as a single shared entry point for the help level: it keeps a static instance, turns on the
 * help objects when help play is on, and forwards animation calls to the HelpController it takes
 * from hP1. It also pumps the heart and diamond icons and swaps in help images for the right or
 * left swipe slot in order. The forwarding methods need SetLevel to have run, which happens in
 * Awake only when GameKey.isHelpPlayable is true.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class HelpBoolean : MonoBehaviour
{
    public static HelpBoolean instance = null;
    public GameObject h1, hP1;

    public HelpController helpController;
    public Transform right_Img, rightHand_Img, rightHandMove_Img, right_Img_Line, left_Img, leftHand_Img, leftHandMove_Img, left_Img_Line, rubby_Img, rubby_Img_Line, diamond_Img, diamond_Img_line;
    public GameObject particalInst, rubbyBallPref, diamondPref, giftPref, skullBombPref, gPauseBtn;
    public Text tLevelTextOnwin, counDownText, scoreToPlay;
    public TextMeshProUGUI textHeart, textDiamond;
    public Text rubbyRemaining;
    public bool isTouch_Enable, winHelp;

    public bool IsHelpStarted;

	private int nextHelpImage;

	public RectTransform tHeartImage, tDiamondImage;

	public Transform[] imageHelpLevel;

	public Transform right_Bkg, right_Hand, left_Bkg, left_Hand;

	public bool isHelpDebug;


	public float[] blastAnimationPsitionCorrectionValueArray;

    //Image To Display Inverted SwipeControl
    public Sprite texureRightSwipeControlInvertMessage;
    public Sprite texureLeftSwipeControlInvertMessage;

    public float[] winAnimationPositionCorrectionValueArray;

	public GameObject btnSkip;



	/// <summary>
	/// Each call uses the next entry of imageHelpLevel for the chosen side and takes its first
	/// child as that side's line, so it must be called no more times than the array has entries.
	/// </summary>
	public void CorrectHelpImages(bool _Right)
	{
		if (_Right)
		{
            right_Img = imageHelpLevel[nextHelpImage];
            right_Img_Line = right_Img.GetChild(0);
        }
		else
		{

			left_Img = imageHelpLevel[nextHelpImage];
			left_Img_Line = left_Img.GetChild(0);
		}

		nextHelpImage++;
	}

		


	void Awake()
    {
        // A second copy removes only this component, not its GameObject, and keeps the first
        // instance.
        if (instance == null)
            instance = this;
        else
            Destroy(this);

        // In the editor, isHelpDebug forces help mode on so the help level can run without the
        // saved flag.
        if (Application.isEditor && isHelpDebug)
        {
            GameKey.isHelpPlayable = true;
        }


        if (GameKey.isHelpPlayable)
            SetLevel();
	}
	void SetLevel()
    {
        h1.SetActive(true);

        // helpController stays unset unless SetLevel runs, so the forwarding methods below depend
        // on help mode being on at Awake.
        helpController = hP1.GetComponent<HelpController>();
	}

    public void HeartPump()
    {
        // A punch scale springs back to the original size, here swelling by 0.4 over one second.
        tHeartImage.DOPunchScale(new Vector3(0.4f, 0.4f,0.4f), 1);
    }
    public void DiamondPump()
    {
        tDiamondImage.DOPunchScale(new Vector3(0.3f, 0.3f,0.3f), 0.5f);
    }

	public void IsHelpPlayOver()
    {
        // Clears the help flags so that later starts skip the help level and the first-time menu
        // screen.
        GameKey.isHelpPlayable = false;
        GameKey.isFirstTimeShowMenuScreen = false;

        HelpController.isWin_HelpLevel_1 = false;
    }

  

    public void DeadAnimation()
    {
        helpController.DeadAnimation();
    }

	public void AfterGiftAnim()
	{
		helpController.AfterGiftAnim();
	}

    public void PlayPlayerExplodeAnimation()
    {
		// The player's mesh is moved to a vertical offset for the selected player before the
		// explosion plays, so the array needs an entry for every player index.
		helpController.rendered.transform.DOLocalMoveY(blastAnimationPsitionCorrectionValueArray[GetCurrentPlayerIndex()],0.05f);

		helpController.PlayPlayerExplodeAnimation();

		
	}

	public void PlayAtHelp_1()
	{
		helpController.PlayAtHelp_1();
	}


	public void RestartFromWin()
	{

		helpController.RestartFromWin();
	}


	public void ParicalInstantiate()
        {
            helpController.ParicalInstantiate();
        }

	public void StartRotateCameraAnimationOnWin()
	{
		helpController.StartRotateCameraAnimationOnWin();
	}


	int GetCurrentPlayerIndex()
	{
		// The selected player number is read from ObscuredPrefs and defaults to 0 when nothing has
		// been saved.
		return ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo, 0);
	}

    }
