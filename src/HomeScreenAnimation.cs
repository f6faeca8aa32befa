/*
 * Tweens the title and the play button into view on start and back out again when play is pressed.
 * After that, it starts the scene fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreenAnimation : MonoBehaviour
{
	public Text titleText;

	public Image playBtn;

	public GameObject helpOnStart;

	private void Start()
	{
		titleText.DOFade(1f, 1.5f).SetEase(Ease.Linear);
		titleText.GetComponent<RectTransform>().DOAnchorPosY(-110f, 1.5f).SetEase(Ease.OutBack);
		playBtn.GetComponent<RectTransform>().DOAnchorPosY(360f, 1.5f).SetEase(Ease.OutBack);
		playBtn.DOFade(1f, 1.5f).SetEase(Ease.Linear);
	}

	public void PlayTheGame()
	{
		titleText.DOFade(0f, 1f).SetEase(Ease.Linear);
		titleText.GetComponent<RectTransform>().DOAnchorPosY(300f, 1f).SetEase(Ease.OutBack);
		playBtn.GetComponent<RectTransform>().DOAnchorPosY(-200f, 1f).SetEase(Ease.OutBack);
		// The fade-out begins only after the button's one-second fade has finished.
		playBtn.DOFade(0f, 1f).SetEase(Ease.Linear).OnComplete(OnCompletePlayTheGame);
	}

	public void OnCompletePlayTheGame()
	{
		SceneTransmit.instnace.SetFadeOut(2);
	}

	/// <summary>
	/// Starts the same fade at once and skips the exit tweens.
	/// </summary>
	public void PlayOnHelp()
	{
		SceneTransmit.instnace.SetFadeOut(2);
	}
}
