/*
 * Static string keys plus process-wide counters and flags shared across scenes. As statics they
 * keep their values between scene loads and return to these initial values when the app restarts.
 */
using UnityEngine;

public class GameKey : MonoBehaviour
{
    /// <summary>
    /// The stored string, not the field name, identifies each value, so renaming a field is
    /// harmless but editing a string reads a different key.
    /// </summary>
    public static string kprefScore = "Score";
    public static string kprefSwipeControlInverted = "SwipeControl_Normal";
    public static string kprefBestScore = "BestScore";

    public static string kprefDiamond = "Diamond";
    public static string kprefSelectedPlayerNo = "SelectedPlayerNo";
    public static string kprefFirstTime = "FirstTime";
    public static string kprefUnlockStatus = "UnlockStatus";

    /// <summary>
    /// GameOverCouner and the other int and bool fields are runtime state only; they are not keys.
    /// </summary>
    public static int GameOverCouner = 0;
    public static string kprefGameOverCount = "GameOverCount";

    public static string kprefIsRemoveAdPurchased = "RemoveAdPurchased";

    public static string KprefIAPCurrency = "KprefIAPCurrency";
    public static string KprefIAPCurrencyReversed="KprefIAPCurrencyReversed";
    public static int AdPlayCounter = 0;

    public static bool isFreshStartWithFirstTime = true;

    public static string kPrefSoundOn = "SoundOn";
    public static string KprefIsAllowExtraLife = "KprefIsAllowExtraLife";
    public static string kprefFirstTimeHelp = "FirstTimeHelp";

    public static string kPrefIsGameplaySwipeHelp = "kPrefIsGameplaySwipeHelp";

    public static int PlayerLifes = 0;
    public static bool isFirstTimeShowMenuScreen=true;

    public static string KprefMaximumReachedLevel = "KprefMaximumReachedLevel";

    public static string kPrefMusicOff = "MusicOff";
    public static string kPrefIsGodMod = "IsGodMod";

    public static int RateUSWinCounter = 0;
    public static bool RateUSAskedAtLevel3=false;
    
    /// <summary>
    /// The stored key string omits the Done suffix used in the field name.
    /// </summary>
    public static string kprefEnemyFirstTimeHelpDone = "kprefEnemyFirstTimeHelp";
    
    
    public static string kprefBombFirstTimeHelpDone = "kprefBombFirstTimeHelp";

    /// <summary>
    /// FollowPlayer reads this to switch its target and state checks over to the help controller.
    /// </summary>
    public static bool isHelpPlayable = false;
    public static bool isPreviousLevelIsEninyHelpPlayed = false;
    public static int playCountForShop = 0;
    //extra diamond
    public static string kPrefEnableShareCharacter = "EnableShareCharacter";
    public static string kPrefEnableInviteCharacter = "EnableInviteCharacter";
    public static int highest_reachableLevel = 0;

    public static bool isGameOverMenuOrHomeMenu = false;

    public static int FreeCHSharePlayCounter=0;
    public static int FreeCHInvitePlayCounter = 0;
}
