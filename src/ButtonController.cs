using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Menu side of the game scene: the game's buttons by their UIButtonName, the menu and its
/// character tiles, the open menu for back, double-click guard, the gift UI and the menu cubes shown
/// with the win screen.
/// </summary>
public class ButtonController : MonoBehaviour
{
    public static ButtonController Instance = null;

    [HideInInspector] public string currentOpenMeneForBack = "";

    public GameObject giftUI;
    // The pause button shows with the level run, the resume button with the pause menu.
    public GameObject pauseButton;
    public GameObject pauseMenu;
    // The menu of a launch's first Game scene: the character tiles and the play button.
    public GameObject homeMenu;
    public GameObject[] menuCubes;

    Vector3[] menuCubeScales;
    GameObject shownMenuCube;

    UIButtonName lastButton = UIButtonName.none;
    float lastClickTime = float.MinValue;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);

        menuCubeScales = new Vector3[menuCubes.Length];
        for (int i = 0; i < menuCubes.Length; i++)
        {
            menuCubeScales[i] = menuCubes[i].transform.localScale;
        }
    }

    /// <summary>
    /// A tap on one of the game's buttons, by the UIButtonName it carries. A second tap on the same
    /// button within half a second is ignored.
    /// </summary>
    public void OnButtonClick(UIButtonName buttonName)
    {
        if (IsDoubleClick(buttonName, 0.5f))
            return;

        switch (buttonName)
        {
            case UIButtonName.skip:
                // Skipped counts as won, or the loading screen would start the tutorial again.
                PlayerPrefsX.SetBool(GameKey.kprefFirstTimeHelp, true);
                goto case UIButtonName.playnext;
            case UIButtonName.playnext:
                if (GameKey.isHelpPlayable)
                {
                    HelpBoolean.instance.IsHelpPlayOver();
                    SceneTransmit.instnace.SetFadeOut(2);
                }
                else
                {
                    PlayerController.Instance.winScreen.PlayHideWinScreeAnimation(true);
                }
                break;
            case UIButtonName.pause:
                pauseMenu.SetActive(true);
                PlayerController.Instance.PausePlayerMove();
                PlayerController.Instance.SetResumeTheGame(false);
                SoundManager.Instance.MutePauseBackgroundMusic();
                break;
            case UIButtonName.resume:
                pauseMenu.SetActive(false);
                PlayerController.Instance.SetResumeTheGame(true);
                PlayerController.Instance.ResumePlayerMove();
                SoundManager.Instance.UnMutePauseBackgroundMusic();
                break;
            case UIButtonName.playnow:
                GameKey.isFirstTimeShowMenuScreen = false;
                PlayerController.Instance.currentCharterSelectedScrollScrpit.SetAsNormalBlock(() => homeMenu.SetActive(false));
                PlayerController.Instance.PlayFromMenu();
                break;
            case UIButtonName.playagain:
                SceneTransmit.instnace.SetFadeOut(2);
                break;
            case UIButtonName.giftopen:
                IPAdManager.Instance.ShowRewardVideo(IPAdManager.location_open_gift);
                PathSwapner.Instance.GiftReference().GetComponent<GiftBoxController>().Play();
                break;
            case UIButtonName.giftclose:
                HideGiftUI();
                PathSwapner.Instance.GiftReference().GetComponent<GiftBoxController>().DestroyWithMove();
                break;
        }
    }

    /// <summary>
    /// The menu shows its character tiles, the selected one raised.
    /// </summary>
    public void ShowHomeMenu()
    {
        homeMenu.SetActive(true);
        foreach (ScrollButtonScript tile in homeMenu.GetComponentsInChildren<ScrollButtonScript>())
        {
            if ((int)tile.characterID == PlayerController.Instance.GetCurrentPlayerIndex())
                tile.SetAsSelectCharacter(false, false);
        }
    }

    /// <summary>
    /// A tap on a character tile of the menu: an unlocked character is selected; a locked one is
    /// bought with diamonds when there are enough, except bot and mummy, had by sharing and by
    /// inviting.
    /// </summary>
    public void OnCharacterTileClick(ScrollButtonScript tile)
    {
        int diamonds = ObscuredPrefs.GetInt(GameKey.kprefDiamond, 0);

        if (PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus)[(int)tile.characterID])
        {
            SelectCharacter(tile, false);
        }
        else if (tile.characterID == CharacterName.bot)
        {
            FBManager.Instance.FBShareLink(() => UnlockCharacter(tile, GameKey.kPrefEnableShareCharacter));
        }
        else if (tile.characterID == CharacterName.mummy)
        {
            FBManager.Instance.FBInviteFriends(() => UnlockCharacter(tile, GameKey.kPrefEnableInviteCharacter));
        }
        else if (diamonds >= tile.price)
        {
            ObscuredPrefs.SetInt(GameKey.kprefDiamond, diamonds - tile.price);
            UnlockCharacter(tile, null);
        }
        else
        {
            tile.NoEnoughPointEffectForPrice();
        }
    }

    void UnlockCharacter(ScrollButtonScript tile, string flagKey)
    {
        bool[] unlockStatus = PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus);
        unlockStatus[(int)tile.characterID] = true;
        PlayerPrefsX.SetBoolArray(GameKey.kprefUnlockStatus, unlockStatus);

        if (flagKey != null)
            PlayerPrefsX.SetBool(flagKey, true);

        SelectCharacter(tile, true);
    }

    void SelectCharacter(ScrollButtonScript tile, bool isFirstTimeUnlock)
    {
        ObscuredPrefs.SetInt(GameKey.kprefSelectedPlayerNo, (int)tile.characterID);
        tile.SetAsSelectCharacter(isFirstTimeUnlock, true);
        PlayerController.Instance.ShowSelectedCharacter();
    }

    /// <summary>
    /// True when the same button is pressed again within the given seconds of its last press.
    /// </summary>
    public bool IsDoubleClick(UIButtonName buttonName, float seconds)
    {
        float now = Time.unscaledTime;
        bool isDoubleClick = buttonName == lastButton && now - lastClickTime < seconds;
        lastButton = buttonName;
        lastClickTime = now;
        return isDoubleClick;
    }

    public void HideGiftUI()
    {
        giftUI.SetActive(false);
    }

    public void ShowMenuCube(string cubeName)
    {
        for (int i = 0; i < menuCubes.Length; i++)
        {
            if (menuCubes[i].name == cubeName)
            {
                menuCubes[i].transform.localScale = menuCubeScales[i];
                menuCubes[i].SetActive(true);
                shownMenuCube = menuCubes[i];
            }
        }
    }

    /// <summary>
    /// Shrinks the shown menu cube to nothing over the given seconds, turns it off, then runs the
    /// callback.
    /// </summary>
    public void HideWinCube(float seconds, System.Action callback)
    {
        GameObject cube = shownMenuCube;
        shownMenuCube = null;
        cube.transform.DOScale(0f, seconds).OnComplete(() =>
        {
            cube.SetActive(false);
            if (callback != null)
                callback();
        });
    }
}
