/*
 * Fades a full-screen child image named Hud to cover and uncover scene changes. A fade in drives
 * its alpha from 1 down to 0 and then hides it. A fade out drives it from 0 past 1 and then either
 * loads the scene index given to SetFadeOut or fires OnFadeOutCompleted. Update does all the
 * animation from the bFadeIn and bFadeOut flags, so the public methods only set the starting alpha
 * and flags on the single instance held in instnace.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransmit : MonoBehaviour {

	public bool isEnabled;
	public bool onStart;

	public static SceneTransmit instnace = null;
	public static event SceneTransmitDelegate OnFadeOutCompleted;

	public delegate void SceneTransmitDelegate ();

	Image imgHud;

	bool bFadeIn;	
	bool bFadeOut;
	int iScreenTofade;

	public float transmitSpeedFadeIn = 5.0f;
	public float transmitSpeedFadeOut = 5.0f;

	public float transmitSpeedFadeInNoReload = 5.0f;
	public float transmitSpeedFadeOutNoReload = 5.0f;
	float currentTransmitSpeedFadeIn;
	float currentTransmitSpeedFadeOut;

	private float fAlpha = 1f;
	private bool isTransistToNextScene = true;

	String animID = String.Empty;

	void Awake ()
	{
		if (instnace == null) {
			instnace = this;
			imgHud = transform.Find ("Hud").GetComponent<Image>();

			currentTransmitSpeedFadeIn = transmitSpeedFadeIn;
			currentTransmitSpeedFadeOut = transmitSpeedFadeOut;
		}
		else {
			// Later copies remove only this component and leave their GameObject in place.
			Destroy (this);
		}

	}
	
	// Use this for initialization
	void Start () {
		if (!isEnabled) {
			return;		
		}
		if (onStart) {
			SetFadeIn();
		} else {
			if (!GameKey.isFirstTimeShowMenuScreen) {
				imgHud.gameObject.SetActive(true);
			}
			else {
				SetFadeIn ();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isEnabled) {
			return;		
		}
		if (bFadeIn) {
			// Lerp from a to a - x with t = deltaTime*speed lowers alpha by x*t each frame. With
			// speed 5 and 0.02 s frames that is 0.1*0.1 = 0.01 per frame, so a full fade takes
			// about 100 frames.
			fAlpha = Mathf.Lerp (fAlpha, fAlpha - Time.smoothDeltaTime * currentTransmitSpeedFadeIn, Time.deltaTime * currentTransmitSpeedFadeIn);
		}
		else if (bFadeOut) {
			fAlpha = Mathf.Lerp (fAlpha, fAlpha + Time.smoothDeltaTime * currentTransmitSpeedFadeOut, Time.deltaTime * currentTransmitSpeedFadeOut);
		}
		else {
			return;
		}

		if (fAlpha <= 0) {
			fAlpha = 0;
			bFadeIn = false;
			imgHud.gameObject.SetActive(false);
		}
		else if (fAlpha > 1) {
			fAlpha = 1;
			bFadeOut = false;
			if (isTransistToNextScene) {
				FaceOutNextScreen ();
			}else {
				if (OnFadeOutCompleted != null) OnFadeOutCompleted ();
			}
				

		}

		Color newColor = imgHud.color;
		newColor.a = fAlpha;
		imgHud.color = newColor;
	}

	public void SetFadeIn ()
	{
		fAlpha = 1f;
		imgHud.gameObject.SetActive (true);
		bFadeIn = true;
	}

	public void SetFadeOut (int nextScreen)
	{
		isTransistToNextScene = true;
		iScreenTofade = nextScreen;

		bFadeIn = false;
		fAlpha = 0f;
		imgHud.gameObject.SetActive(true);
		bFadeOut = true;
	}

	void FaceOutNextScreen ()
	{

		SceneManager.LoadScene(iScreenTofade);
	}

	public void OnlyFadeOutWithoutTransist(SceneTransmitDelegate callBack)
	{
		// Assigning here replaces every handler already on the static event with this one
		// callback.
		OnFadeOutCompleted = callBack;
		bFadeIn = false;
		fAlpha = 0f;
		isTransistToNextScene = false;
		imgHud.gameObject.SetActive(true);
		bFadeOut = true;
	}

	public void OnlyFadeOutWithoutTransistWin(SceneTransmitDelegate callBack)
	{
		OnFadeOutCompleted = callBack;
		bFadeIn = false;
		// Starting at 1 instead of 0 means the next Update pushes alpha past 1. The callback
		// therefore fires after a single frame, with the image fully opaque.
		fAlpha = 1f;
		isTransistToNextScene = false;
		Color newColor = imgHud.color;
		newColor.a = fAlpha;
		imgHud.color = newColor;
		imgHud.gameObject.SetActive(true);
		bFadeOut = true;
	}

	public void SetInstaFadeOut ()
	{
		fAlpha = 0f;
		imgHud.gameObject.SetActive (false);
	}
}
