/// <summary>
/// Declares the game's shared enums outside any namespace: animation and tween groups, path square
/// sides, kinetic states, bonus levels, sounds, collectables, UI buttons and characters. Inside
/// PublishingSDK it declares language, advertising, more-games, error and purchase codes, plus the
/// IPublishingListener callback interface. SoundManager switches over SoundName to pick a clip, and
/// WInScreenSript plays tweens by TweenGroup. Several enums pin explicit integer values, and those
/// values matter wherever they are stored or compared as numbers.
/// </summary>
public enum AnimationType
{
    None,
    Move,
    LocalMove,
    Rotate,
    LocalRotate,
    Scale,
    Color,
    Fade,
    Text,
    Fill
}

public enum TweenGroup
{
    Default,
    Start,
    Stop,
    Show,
    Hide
}
public enum PathSqareType
{
    Edged,
    Intersected
}

public enum PathSqaureSides
{
	EdgedTop,EdgedBottom,EdgedRight,EdgedLeft,
	IntersectedTopRight,IntersectedBottomRight,IntersectedTopLeft,IntersectedBottomLeft,
    /// <summary>
    /// None is pinned at 10, apart from the eight sides numbered 0 to 7, so values 8 and 9 belong
    /// to no member.
    /// </summary>
    None =10
}

[System.Serializable]
public enum KineticState{
	AlwaysMoveble=0,Movable,Static,UnAsigned
}


public enum BonusLevelType
{
	BonusLevelDiamond = 0,
	BonusLevelGift,
	BonusLevelMix
}

public enum SoundName
{
	BackgroundStart,
	BackroundLoop,
	MenuLoop,
	LevelFinish,
	FallingFX,
	BonusBackgroundStart,
	BonusBackroundLoop,
	BonusMenuLoop,
	BombFX,
	BallCottectFX,
	DianondColllectFX,
	GiftWaiting,
	GiftCollectFX,
	GiftOpenFX,
	GiftClosedFX,
	GiftTiemsUpFX,
	HeartCollectFX,
	CountDownFX,
	TouchButtonFX,
	PlayButtonMusic,
	JumpOnlySoundFX,
	CharacterLockedFX,
	ExtraDotSoundFx,
	PlayerStartSoundFX,
	DeathSpawnSoundFX,
	HitByDeathFX,
	DiamondCollectOnRewardVideoFX,
	FreePrizeFX,
	ButtonErrorSoundFX,
	ScreenshotTakeFX

}

public enum CollectableType
{
	/// <summary>
	/// None sits at 10, apart from the five collectable kinds numbered 0 to 4.
	/// </summary>
	RubbyBall=0,Diamond,Heart,SkullBomb,Gift,None=10
}

/// <summary>
/// Unity stores serialized enum fields by their integer value, so inserting a member before
/// existing ones shifts what saved fields point to.
/// </summary>
[System.Serializable]
public enum UIButtonName
{
	none,playnow,playagain,info,hideinfo,menu,skip,leaderBoard, howtoplay, removead, restore, freelifepaydiamond, freelifevideo, resume, quitmenu,pause,quitmenuNo,
	legalnote,
	legalnoteHide,
	giftopen,
	giftclose, playnext, moregame
}

[System.Serializable]
public enum CharacterName
{
	sheep,bot,parth,kungkid,mary,mummy,dyno,goddy,cartj,santa
}

namespace PublishingSDK {

	public enum GameLanguage {
		ENGLISH, FRENCH, GERMAN, ITALIAN, SPANISH, PORTUGUESE, JAPANESE, KOREAN, RUSSIAN, TURKISH, ARABIC, CHINESE_TRADITIONAL, CHINESE_SIMPLIFIED, THAI, INDONESIAN
	}

	public enum AdAvailableStatus : int {
		NOT_AVAILABLE = 0, CAPPING_REACHED = 1, AVAILABLE = 2
	}

	public enum AdType : int {
		BANNER=0, INTERSTITIAL, INCENTIVIZED
	}

	public enum AdAlign : int {
		TOP_LEFT=0, TOP_CENTER, TOP_RIGHT, MIDDLE_LEFT, CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT
	}

	public enum AdNotDisplayReason : int {
		INVALID_SERVER_RESPONSE = 0, NETWORK_ERROR = 1, NO_AD_AVAILABLE = 2, ALREADY_SHOWING = 3, CANCELLED = 4
	}

	public enum MoreFreeGamesStatus : int {
		NOT_AVAILABLE, AVAILABLE, AVAILABLE_WITH_NEW_GAMES
	}

	public enum SDKErrorCode : int {
		ERROR_LOADING_NATIVE_LIBRARY = 0, SDK_NOT_READY = 1, INVALID_PARAMETERS = 2, SDK_IS_CLOSED = 3
	}

	public enum PurchaseAction : int {
		/// <summary>
		/// Each action has a fixed explicit code rather than a sequential value, so reordering
		/// members does not change their numbers, but editing a value does.
		/// </summary>
		NEW_PURCHASE = 124735, REDEEM = 243271, RENEW_SUBSCRIPTION = 247246, RESTORE = 124736, SUBSCRIBE = 240959
	}

	/// <summary>
	/// Contract for the publishing SDK's notifications: readiness, ad display and close, rewards,
	/// banner size changes, ad availability, more-games status and errors.
	/// </summary>
	public interface IPublishingListener {
		void SDKReady ();
		void AdWillDisplay(string location, AdType adType);
		void AdWillNotDisplay (string location, AdNotDisplayReason reason, AdType adType);
		void AdWasClosed (string location, AdType adType);
		void AdReward (string location);
		void BannerWillExpand ();
		void BannerWasMinimized ();
		void ReceivedAdAvailableStatus (string location, AdAvailableStatus status);
    	void MoreFreeGamesStatusChanged(MoreFreeGamesStatus status);
		void OnError (SDKErrorCode errorCode, string errorMessage);
	}
}
