/*
 * Plays every game sound through one persistent singleton. PlaySoundMusicOf maps a SoundName to a
 * clip from musicsAndSounds; for array-backed clips it picks the variant for the saved selected
 * player number. Effects go to a small pool of FX sources and music to one of two background
 * sources. Effects take the first idle source of FX1 to FX3, fall back to overwriting FX4, and the
 * jump sound has its own source. For music, both background sources are stopped and the new clip
 * starts on one of them, fading in unless noBlend is set. Playback goes ahead only when the stored
 * kPrefSoundOn flag reads false.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later copies destroy their own GameObject, so callers
	/// reach the manager through this field.
	/// </summary>
	public static SoundManager Instance = null;

	public AudioSource audioSourceFX1;
	public AudioSource audioSourceFX2;
	public AudioSource audioSourceFX3;
	public AudioSource audioSourceFX4;
	public AudioSource audioSourceBackgroundMusic1;
	public AudioSource audioSourceBackgroundMusic2;
	public AudioSource audioSourceJump;

	public MusicsAndSound musicsAndSounds;

	/// <summary>
	/// Applied to a pooled FX source each time PlaySoundMusicOf uses it; PlayCharcetrSelectSound
	/// leaves the source volume as last set.
	/// </summary>
	public float maximunFXSoundVolume=0.6f;
	public float maximunMusicSoundVolume=0.8f;

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			audioSourceFX1.volume = maximunFXSoundVolume;
			audioSourceFX2.volume = maximunFXSoundVolume;
			audioSourceFX3.volume = maximunFXSoundVolume;
			audioSourceFX4.volume = maximunFXSoundVolume;
		} else {
			Destroy (this.gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	#region SoundName
    public void PlaySoundMusicOf (SoundName soundName)
    {
        // Music clips played this way fade in and do not loop; effect clips ignore both flags.
        PlaySoundMusicOf( soundName,false ,false );
    }

	#endregion
    /// <summary>
    /// This value indexes the per-character clip arrays, so it must be below each array's length or
    /// the lookup throws.
    /// </summary>
    int GetCurrentPlayerIndex()
    {
        return ObscuredPrefs.GetInt (GameKey.kprefSelectedPlayerNo);
    }

    public void PlaySoundMusicOf (SoundName soundName, bool noBlend, bool isLoop)
	{
        // If sound is off then quit
        if (PlayerPrefsX.GetBool (GameKey.kPrefSoundOn)) {
            return;
        }
        int currentPlayerNo = GetCurrentPlayerIndex ();
		AudioClip currentClip=null;
		bool isSoundEffect = false;
		// Every SoundName member has a case. Array-backed clips (LevelFinish, FallingFX, BombFX,
		// the ball, diamond and heart collects, jump, player start, hit by death) are picked by
		// currentPlayerNo, and the rest are single clips. Cases that leave isSoundEffect false,
		// including GiftWaiting and PlayButtonMusic, go to the music sources.
		switch (soundName) {
		case SoundName.BackgroundStart:
			currentClip = musicsAndSounds.BackgroundStart;
			break;
		case SoundName.BackroundLoop:
			currentClip = musicsAndSounds.BackroundLoop;
			break;
		case SoundName.MenuLoop:
			currentClip = musicsAndSounds.MenuLoop;
			break;
		case SoundName.LevelFinish:
			isSoundEffect = true;
			currentClip = musicsAndSounds.LevelFinish[currentPlayerNo];
			break;
		case SoundName.FallingFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.FallingFX[currentPlayerNo];
			break;
		case SoundName.BonusBackgroundStart:
			currentClip = musicsAndSounds.BonusBackgroundStart;
			break;
		case SoundName.BonusBackroundLoop:
			currentClip = musicsAndSounds.BonusBackroundLoop;
			break;
		case SoundName.BonusMenuLoop:
			currentClip = musicsAndSounds.BonusMenuLoop;
			break;
		case SoundName.BombFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.BombFX[currentPlayerNo];
			break;
		case SoundName.BallCottectFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.BallCottectFX[currentPlayerNo];
			break;
		case SoundName.DianondColllectFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.DianondColllectFX[currentPlayerNo];
			break;
		case SoundName.GiftWaiting:
			currentClip = musicsAndSounds.GiftWaiting;
			break;
		case SoundName.GiftCollectFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.GiftCollectFX;
			break;
		case SoundName.GiftOpenFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.GiftOpenFX;
			break;
		case SoundName.GiftClosedFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.GiftClosedFX;
			break;
		case SoundName.GiftTiemsUpFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.GiftTiemsUpFX;
			break;
		case SoundName.HeartCollectFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.HeartCollectFX[currentPlayerNo];
			break;
		case SoundName.CountDownFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.CountDownFX;
			break;
		case SoundName.TouchButtonFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.TouchButtonFX;
			break;
		case SoundName.PlayButtonMusic:
			isSoundEffect = false;
			currentClip = musicsAndSounds.PlayButtonMusic;
			break;
		case SoundName.JumpOnlySoundFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.JumpOnlySoundFX[currentPlayerNo];
			break;
		case SoundName.CharacterLockedFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.CharacterLockedFX;
			break;
		case SoundName.ExtraDotSoundFx:
			isSoundEffect = true;
			currentClip = musicsAndSounds.ExtraDotSoundFx;
			break;
		case SoundName.PlayerStartSoundFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.PlayerStartSoundFX[currentPlayerNo];
			break;
		case SoundName.DeathSpawnSoundFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.DeathSpawnSoundFX;
			break;
		case SoundName.HitByDeathFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.HitByDeathFX[currentPlayerNo];
			break;
		case SoundName.DiamondCollectOnRewardVideoFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.DiamondCollectOnRewardVideoFX;
			break;
		case SoundName.FreePrizeFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.FreePrizeFX;
			break;
		case SoundName.ButtonErrorSoundFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.ButtonErrorSoundFX;
			break;
		case SoundName.ScreenshotTakeFX:
			isSoundEffect = true;
			currentClip = musicsAndSounds.ScreenshotTakeFX;
			break;
		}

        // If is sound effect then find an empty source and play
		if (isSoundEffect) {
			// Jump bypasses the pool, so it always restarts at once on audioSourceJump, even if
			// the previous jump clip is still sounding.
			if (soundName == SoundName.JumpOnlySoundFX) {
				//This is priority FX
				audioSourceJump.clip = currentClip;
				audioSourceJump.Play ();
			}
			else
			if (!audioSourceFX1.isPlaying) {
				audioSourceFX1.volume = maximunFXSoundVolume;
				audioSourceFX1.clip = currentClip;
				audioSourceFX1.Play ();
              
            } else if (!audioSourceFX2.isPlaying) {
                audioSourceFX2.volume = maximunFXSoundVolume;       
				audioSourceFX2.clip = currentClip;
				audioSourceFX2.Play ();
            } else if (!audioSourceFX3.isPlaying) {
                audioSourceFX3.volume = maximunFXSoundVolume;
				audioSourceFX3.clip = currentClip;
				audioSourceFX3.Play ();
            } else {
				// FX1 to FX3 are all busy, so FX4 is reused and cut off; a fifth effect while four
				// are still sounding replaces the clip on FX4.
				audioSourceFX4.volume = maximunFXSoundVolume;
				audioSourceFX4.clip = currentClip;
				audioSourceFX4.Play ();
			}
		} else {
			// Non-effect clips take the music path with the caller's blend and loop flags.
			PlayMusicOnUnUsedBackgroudnMusicSource (currentClip, noBlend, isLoop);
		}
	}


    /// <summary>
    /// Plays the music on un used backgroudnmusic source.
    /// </summary>
    void PlayMusicOnUnUsedBackgroudnMusicSource (AudioClip currentClip, bool noBlend, bool isLoop)
    {
        // Both branches stop both background sources, so afterwards only the source started here
        // plays; which one is picked depends only on whether source 1 was playing before the stop.
        AudioSource nextAudioSource = null;
        // Stop music from currently active MusicSource
        if (!audioSourceBackgroundMusic1.isPlaying) {
            nextAudioSource = audioSourceBackgroundMusic1;
            MuteBackgroundMusic ();
        } else {
            nextAudioSource = audioSourceBackgroundMusic2;
            MuteBackgroundMusic ();
        }
        if (noBlend) {
            // Without blending, the clip starts straight at full music volume with the loop flag
            // applied.
            nextAudioSource.clip = currentClip;
            nextAudioSource.volume = maximunMusicSoundVolume;
            nextAudioSource.loop = isLoop;
            nextAudioSource.Play ();
        } else {
            // Start playing music on unused music source
            // maximun volume of ths music is 0.8f
            nextAudioSource.volume = 0f;
            nextAudioSource.clip = currentClip;
            nextAudioSource.Play ();
            nextAudioSource.loop = isLoop;
            // Fades from 0 to maximunMusicSoundVolume over 0.4 seconds; SetUpdate(true) runs the
            // tween on unscaled time, so it still completes while Time.timeScale is 0.
            nextAudioSource.DOFade (maximunMusicSoundVolume, 0.4f).SetUpdate (true);
        }
    }

	/// <summary>
	/// Stops only the four pooled FX sources; the jump source and both music sources keep playing.
	/// </summary>
	public void MuteAllFXSound ()
	{
		audioSourceFX1.Stop ();
		audioSourceFX2.Stop ();
		audioSourceFX3.Stop ();
		audioSourceFX4.Stop ();
	}

	/// <summary>
	/// Uses the same pool order as effects in PlaySoundMusicOf, but does not reset volume, so the
	/// clip plays at whatever volume the chosen source last had.
	/// </summary>
	public void PlayCharcetrSelectSound (AudioClip clipSound)
	{
		// If sound is off then quit
        if (PlayerPrefsX.GetBool (GameKey.kPrefSoundOn)) {
            return;
        }
		if (!audioSourceFX1.isPlaying) {
			audioSourceFX1.clip = clipSound;
			audioSourceFX1.Play ();
		}
		else if (!audioSourceFX2.isPlaying) {
			audioSourceFX2.clip = clipSound;
			audioSourceFX2.Play ();
		} else if (!audioSourceFX3.isPlaying) {
			audioSourceFX3.clip = clipSound;
			audioSourceFX3.Play ();

		} else {
			audioSourceFX4.clip = clipSound;
			audioSourceFX4.Play ();
		}
	}

    /// <summary>
    /// Stop resets playback position, unlike MutePauseBackgroundMusic, whose Pause keeps it for
    /// UnMutePauseBackgroundMusic.
    /// </summary>
    public void MuteBackgroundMusic ()
    {
        audioSourceBackgroundMusic1.Stop ();
        audioSourceBackgroundMusic2.Stop ();
    }

	/// <summary>
	/// Chooses the bonus or normal loop from PathSwapner's current level; the clip loops and fades
	/// in.
	/// </summary>
	public void StartBGMusicLoop ()
	{
		if (PathSwapner.Instance.IsBonusLevel ()) {
			PlaySoundMusicOf (SoundName.BonusBackroundLoop, false, true);
		} else {
			PlaySoundMusicOf (SoundName.BackroundLoop, false, true);
		}
	}

	/// <summary>
	/// Also passes isLoop true, so the start clip repeats until another music call stops it.
	/// </summary>
	public void StartBGMusicStart ()
	{
		if (PathSwapner.Instance.IsBonusLevel ()) {
			PlaySoundMusicOf (SoundName.BonusBackgroundStart, false, true);
		} else {
			PlaySoundMusicOf (SoundName.BackgroundStart, false, true);
		}
	}

	public void PlayMenuMusic ()
	{
		if (PathSwapner.Instance.IsBonusLevel ()) {
			PlaySoundMusicOf (SoundName.BonusMenuLoop, false, true);
		} else {
						PlaySoundMusicOf (SoundName.MenuLoop, false, true);
		}
	}

	/// <summary>
	/// Always plays on FX1 directly, replacing any effect on it, with the same kPrefSoundOn check
	/// as the other players.
	/// </summary>
	public void PlaySoundButtonReverseSound ()
	{
		if (!PlayerPrefsX.GetBool (GameKey.kPrefSoundOn)) {
			audioSourceFX1.volume = maximunFXSoundVolume;
			audioSourceFX1.clip = musicsAndSounds.TouchButtonFX;
			audioSourceFX1.Play ();
		}
	}

	/// <summary>
	/// Always plays the first BombFX clip on FX2, whatever character is selected, cutting off
	/// whatever FX2 held.
	/// </summary>
	public void PlayFakeBombSound(){
		if (!PlayerPrefsX.GetBool (GameKey.kPrefSoundOn)) {
			audioSourceFX2.volume = maximunFXSoundVolume;
			audioSourceFX2.clip = musicsAndSounds.BombFX[0];
			audioSourceFX2.Play ();
		}
	}

	public void MutePauseBackgroundMusic ()
	{
		audioSourceBackgroundMusic1.Pause ();
		audioSourceBackgroundMusic2.Pause ();
	}

	/// <summary>
	/// UnPause resumes only paused sources; a source that was stopped rather than paused stays
	/// silent.
	/// </summary>
	public void UnMutePauseBackgroundMusic ()
	{
		audioSourceBackgroundMusic1.UnPause ();
		audioSourceBackgroundMusic2.UnPause ();
	}

}
