/*
 * Drives the win popup. Awake caches the IPTweener components under rtWinPopUp. The show, hide and
 * instant-stop methods play the Show, Hide or Stop tween group on each cached tweener, while
 * ButtonController shows or hides the matching menu cube.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using TMPro;

public class WInScreenSript : MonoBehaviour
{
	public RectTransform rtWinPopUp;
	IPTweener[] tweeners;
	public bool isGoneShowingInterstitial;

	void Awake ()
	{
		tweeners = rtWinPopUp.GetComponentsInChildren<IPTweener> ();
	}

	public void PlayHideWinScreeAnimation (bool isConsiderCallback)
	{
		foreach (IPTweener tweener in tweeners) {
			tweener.PlayTween (TweenGroup.Hide);
		}

		// The restart runs only from the cube-hide callback after 0.5 seconds, and only when
		// isConsiderCallback is true.
		ButtonController.Instance.HideWinCube (0.5f, () => {
			if (isConsiderCallback) {
				PlayerController.Instance.RestartFromWin ();
			}
		});

	}

	public void WinScreenInstaHideAnimation ()
	{
		foreach (IPTweener tweener in tweeners) {
			tweener.PlayTween (TweenGroup.Stop);
		}
	}

	public void PlayWinAnimation (bool isShowInterstitial)
	{
		isGoneShowingInterstitial = isShowInterstitial;
		rtWinPopUp.gameObject.SetActive (true);

		int currentScore = 0;
		if (!GameKey.isHelpPlayable) {
			 currentScore = ObscuredPrefs.GetInt (GameKey.kprefScore);
		}

		ButtonController.Instance.currentOpenMeneForBack = "win";

		foreach (IPTweener tweener in tweeners) {
			tweener.PlayTween (TweenGroup.Show);
		}
		if (GameKey.isHelpPlayable) {
			
			ButtonController.Instance.ShowMenuCube ("HelpWin");
		} else {
			ButtonController.Instance.ShowMenuCube ("Win");

		}
		PlaywinMusicSound ();

		if (isShowInterstitial) {
			
			GameKey.AdPlayCounter++;
			
			// Invoked by method name after 1.2 seconds, so renaming Advertisement breaks the call;
			// isGoneShowingInterstitial stays true until then.
			this.Invoke ("Advertisement", 1.2f);
		

		}

	}

	void Advertisement ()
	{
		isGoneShowingInterstitial = false;
		GameOver.Instance.AdvertisementWinLocation ();
	}


	void PlaywinMusicSound ()
	{
		SoundManager.Instance.PlayMenuMusic ();
	}

}
