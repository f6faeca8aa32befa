/*
 * On startup, sets up first-run data, then loads the Game scene in the background and shows its
 * progress on a slider.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeScreen : MonoBehaviour
{
	private AsyncOperation async;

	public Slider sliderProgress;

	public Animator playerAnimC;

	private bool isAgeGateCompleted;

	private IEnumerator Start()
	{
		// First launch: only the first character is unlocked; the tutorial plays until it is won.
		if (!PlayerPrefsX.GetBool(GameKey.kprefFirstTime, false))
		{
			PlayerPrefsX.SetBool(GameKey.kprefFirstTime, true);
			// The array has one entry per CharacterName value, and only index 0 is set to true.
			bool[] unlockStatus = new bool[System.Enum.GetValues(typeof(CharacterName)).Length];
			unlockStatus[0] = true;
			PlayerPrefsX.SetBoolArray(GameKey.kprefUnlockStatus, unlockStatus);
		}
		GameKey.isHelpPlayable = !PlayerPrefsX.GetBool(GameKey.kprefFirstTimeHelp, false);
		async = SceneManager.LoadSceneAsync("Game");
		yield return async;
	}

	private void Update()
	{
		// The async field is set in Start before its first yield, and Start runs before the first
		// Update.
		sliderProgress.value = async.progress;
	}
}
