/*
 * Serializable set of AudioClip references, filled in the Inspector, that groups music and sound
 * effects for menus, normal levels, the bonus mode, gifts and UI buttons; it holds only data and
 * has no behaviour.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MusicsAndSound
{
    public AudioClip BackgroundStart;

	public AudioClip BackroundLoop;
	public AudioClip MenuLoop;

    /// <summary>
    /// Array fields hold one clip per character; SoundManager picks by the selected player index.
    /// </summary>
    public AudioClip[] LevelFinish;
    public AudioClip[] FallingFX;

    /// <summary>
    /// These are the bonus-mode versions of the start, loop and menu music above. Like those, they
    /// are single clips rather than per-character arrays.
    /// </summary>
    public AudioClip BonusBackgroundStart;
	public AudioClip BonusBackroundLoop;

	public AudioClip BonusMenuLoop;

    public AudioClip[] BombFX;
    public AudioClip[] BallCottectFX;
    public AudioClip[] DianondColllectFX;


    public AudioClip GiftWaiting;
    public AudioClip GiftCollectFX;
    public AudioClip GiftOpenFX;
    public AudioClip GiftClosedFX;
    public AudioClip GiftTiemsUpFX;

    public AudioClip[] HeartCollectFX;

    public AudioClip CountDownFX;

    public AudioClip TouchButtonFX;
	public AudioClip PlayButtonMusic;
	public AudioClip[] JumpOnlySoundFX;

    public AudioClip CharacterLockedFX;
    public AudioClip ExtraDotSoundFx;
    public AudioClip[] PlayerStartSoundFX;

    public AudioClip DeathSpawnSoundFX;
    public AudioClip[] HitByDeathFX;

    public AudioClip DiamondCollectOnRewardVideoFX;

    public AudioClip FreePrizeFX;
    public AudioClip ButtonErrorSoundFX;
    public AudioClip ScreenshotTakeFX;
}
