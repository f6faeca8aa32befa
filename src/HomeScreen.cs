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

	/// <summary>
	/// Loading starts immediately, and Update shows the 0 to 1 progress on the slider.
	/// </summary>
	private IEnumerator Start()
	{
		async = SceneManager.LoadSceneAsync("Game");
		yield return async;
	}

	private void Update()
	{
		sliderProgress.value = async.progress;
	}
}
