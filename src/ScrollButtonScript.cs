/*
 * Drives one slot in the character-select menu: its price label, its darkened or normal model, its
 * raised cube and its menu animation. Start chooses locked or unlocked visuals from the saved
 * unlock array. SetAsSelectCharacter then moves the shared selection, held in
 * PlayerController.Instance.currentCharterSelectedScrollScrpit, from the previous slot to this
 * one. Colours come from PathController.Instance, and cube moves and recolours run as DOTween
 * tweens through the MegicMaterial under rendererCube.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

[ System.Serializable ]
public class MaterialColours {
	public Color MainColour;
	public Color MainBottomColour;
	public Texture texture;
}


public class ScrollButtonScript : MonoBehaviour {

	public delegate void ScrollButtonScriptDelegate();

	/// <summary>
	/// The event is static, so a single callback is shared by every slot, and SetAsNormalBlock
	/// overwrites it.
	/// </summary>
	public static event ScrollButtonScriptDelegate OnNormalBlockAnimationCompleted;


	// unlocking interaction vars
	public CharacterName characterID;
	public int price;
	public GameObject gPrice;


	public GameObject characterMesh;


	int characterIndex;
	Animator animatorMenuC;


	// player object vars
	public Transform rendererCube;

	public GameObject characterMeshDarker;

	public TextMeshPro textMeshName;
	public AudioClip funnySoundClip;

	// Use this for initialization
	void Awake()
	{
		animatorMenuC = characterMesh.GetComponentInChildren<Animator>();
	}

	void Start ()
	{
		bool[]  unlockStatus = PlayerPrefsX.GetBoolArray(GameKey.kprefUnlockStatus);
		// The price text is left untouched for the bot and mummy characters.
		if (gPrice != null && characterID != CharacterName.bot && characterID != CharacterName.mummy) {
			gPrice.GetComponent<TextMeshPro> ().text = price.ToString ();
		}
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> (true);

		int currentPlayerPrefSelected = ObscuredPrefs.GetInt(GameKey.kprefSelectedPlayerNo);
		// For the currently selected character's slot, Start returns before any lock or unlock
		// visuals are applied.
		if (currentPlayerPrefSelected == (int)characterID)
			return;

		// characterID indexes the saved bool array, so that array needs an entry for every
		// CharacterName value in use.
		bool isUnlocked = unlockStatus [(int)characterID];
		if (isUnlocked) {
			SetUnlockedCharacter ();

		} else {
			SetAsLockedCharacter();
		}
	}

	public void NoEnoughPointEffectForPrice()
	{
		// Using gPrice as the tween id stops repeated taps from stacking pulses. The scale goes to
		// 0.185 and back in two 0.1 s yoyo loops.
		if (DOTween.IsTweening (gPrice))
			return;
		gPrice.transform.DOScale (0.185f, 0.1f).SetLoops (2, LoopType.Yoyo).SetEase (Ease.Linear).SetId (gPrice);
		SoundManager.Instance.PlaySoundMusicOf (SoundName.CharacterLockedFX);
	}

	public void SetUnlockedCharacter ()
	{
		if (characterMeshDarker != null) { 

			characterMesh.SetActive (true);

			characterMeshDarker.SetActive (false);
		}

		gPrice.gameObject.SetActive(false);

		textMeshName.gameObject.SetActive(true);

		textMeshName.color = PathController.Instance.movableCubeColorPlayerName;

		if (animatorMenuC != null) {
			SoundManager.Instance.MuteAllFXSound ();
			// FX sounds are muted first. Then the animator is sent to StandBy and frozen 0.2 s
			// later, or frozen at once if StandBy is already the current state.
			if (!AnimatorIsPlaying ("StandBy")) {
				animatorMenuC.SetTrigger ("StandBy");
				Invoke ("StopAnimator", 0.2f);
			} else {
				StopAnimator ();
			}
		}
	}




	bool AnimatorIsPlaying(string stateName){
		return AnimatorIsPlaying() && animatorMenuC.GetCurrentAnimatorStateInfo(0).IsName(stateName);
	}
	bool AnimatorIsPlaying(){
		// Compares the state's length in seconds with its normalizedTime, which is the playback
		// position counted in loops.
		return animatorMenuC.GetCurrentAnimatorStateInfo(0).length > animatorMenuC.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}


	void StopAnimator(){

		animatorMenuC.enabled = false;
	}


	public void SetAsLockedCharacter ()
	{
		gPrice.gameObject.SetActive(true);
		textMeshName.gameObject.SetActive(false);

		if(animatorMenuC!=null)
		animatorMenuC.enabled = false;
		characterMesh.SetActive(false);

		if (characterMeshDarker != null)
			characterMeshDarker.SetActive(true);
	}


	public void SetAsSelectCharacter (bool isFirstTimeUnlock, bool playSound, bool isIgnoreSecontTap = false, bool isAnimaion = true)
	{
		ScrollButtonScript prev = PlayerController.Instance.currentCharterSelectedScrollScrpit;

		// Tapping the slot that is already selected does nothing unless isIgnoreSecontTap is set.
		// Otherwise the previously selected slot is lowered and recoloured first.
		if (prev != null && isIgnoreSecontTap == false) {
			// in case of current is already active the diciding to deactivate it
			if (prev == this)
				return; // in case of current block is not toggeling , in this case not have to do set in active the current block
			else
				prev.SetAsDeSelectedCharacter (isAnimaion); // in case of which block is previouslly selected its diciding to deactivate it
		}
		// Raises the cube to local y 0.5 over 0.2 s; SetAsDeSelectedCharacter lowers it back to 0.
		rendererCube.DOLocalMoveY (0.5f, 0.2f);

		rendererCube.GetComponentInChildren<MegicMaterial>().ChangeDOColour (PathController.Instance.movableCubeColor,0.2f, isAnimaion);

		// A first unlock swaps the darkened model for the normal one and re-enables the animator
		// that SetAsLockedCharacter turned off.
		if (isFirstTimeUnlock) {
			// enabling Character / Player model
			characterMesh.SetActive(true);
			if (animatorMenuC != null)
				animatorMenuC.enabled = true;

			if (characterMeshDarker != null)
				characterMeshDarker.SetActive (false);

		}

		if (playSound) {
			CheckToPlayCharacterSound ();
		} else {
			StartPlayerMovingAnimation();
		}

		// store current item selected reference
		PlayerController.Instance.currentCharterSelectedScrollScrpit = this;

		gPrice.gameObject.SetActive(false);

		textMeshName.gameObject.SetActive(true);

		textMeshName.color = PathController.Instance.staticCubeColorPlayerName;

	}

	public void SetAsDeSelectedCharacter (bool isAnimation)
	{
		// Reuses the unlocked visuals, which also freeze the animator, before lowering the cube
		// and restoring the static colour.
		SetUnlockedCharacter ();

		rendererCube.DOLocalMoveY (0f, 0.2f);
		rendererCube.GetComponentInChildren<MegicMaterial> ().ChangeDOColour (PathController.Instance.staticCubeColor, 0.2f, isAnimation);
	}


	public void CheckToPlayCharacterSound(){

		if (animatorMenuC != null) {
			
			animatorMenuC.enabled = true;
			
			animatorMenuC.speed = 1f;
			animatorMenuC.SetTrigger ("Bark");
		}

		SoundManager.Instance.PlayCharcetrSelectSound (funnySoundClip);
	}


	public void SetAsNormalBlock(ScrollButtonScriptDelegate callback)
	{

		// The callback is stored on the static event and invoked only when the colour tween
		// reports completion.
		OnNormalBlockAnimationCompleted = callback;
        rendererCube.DOLocalMoveY (0f, 0.2f);
		rendererCube.GetComponentInChildren<MegicMaterial>().ChangeDOColour(PathController.Instance.staticCubeColor, 0.2f, isAnimaion: true, toDo: delegate {
			if (OnNormalBlockAnimationCompleted != null)
				OnNormalBlockAnimationCompleted();
		});

	}




	/// <summary>
	/// Toggles only the name label; gPrice is left unchanged.
	/// </summary>
	public void HideCHPrice (){
		
		textMeshName.gameObject.SetActive(false);
	}

	public void ShowCHPrice (){

		textMeshName.gameObject.SetActive(true);
	}



	public void StartPlayerMovingAnimation () {
		if (animatorMenuC != null) {
			animatorMenuC.enabled = true;
			animatorMenuC.speed = 1f;
			animatorMenuC.SetTrigger ("MenuStand");
		}
	}

}
