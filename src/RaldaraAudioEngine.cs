/*
 * Plays music and sound effects through four inspector-assigned AudioSources: one for music and
 * three for effect groups. Every Play method assigns a clip to its source and restarts it, so a
 * new sound cuts off whatever that source was playing. The level, game-over, gift, timber-mode and
 * continue tracks replace one another on the music source. Move, jump and death sounds share one
 * source, as do the coin, letter, slow-down and speed-up pickups. Muting is toggled per source,
 * with music and effects controlled separately.
 */
using UnityEngine;
using DG.Tweening;

public class RaldaraAudioEngine : MonoBehaviour {
	
	[Header ("Music Audio Sources:")]
	public AudioSource musicAudioSource;
	
	[Header ("SFX Audio Sources:")]
	public AudioSource timberAudioSource;
	public AudioSource moveAudioSource;
	public AudioSource collectablesAudioSource;
	
	[Header ("Music Audio Clips:")]
	public AudioClip mainMenuMusic;
	public AudioClip gameLevelMusic;
	public AudioClip gameOverMusic;
	public AudioClip timberModeMusic;
	public AudioClip continueMusic;
	public AudioClip freeGiftMusic;
	
	[Header ("SFX Audio Clips:")]
	public AudioClip timberVoiceSFX;
	public AudioClip[] moveAudioClips;
	public AudioClip jumpAudioClip;
	public AudioClip deathAudioClip;
	public AudioClip coinPickAudioClip;
	public AudioClip letterAudioClip;
	public AudioClip speedUpAudioClip;
	public AudioClip slowdownAudioClip;
	
	/// <summary>
	/// Index of the next step clip in moveAudioClips; it is advanced after each PlayMoveAudioClip
	/// call.
	/// </summary>
	private int currentMoveAudioClip;

	public void PlayGameLevelMusic() 
	{
		musicAudioSource.clip = gameLevelMusic;
		musicAudioSource.Play();
	}

	public void PlayGameOverMusic() 
	{
		musicAudioSource.clip = gameOverMusic;
		musicAudioSource.Play();
	}

	public void PlayGiftMusic() 
	{
		musicAudioSource.clip = freeGiftMusic;
		musicAudioSource.Play();
	}

	public void PlayTimberModeMusic() 
	{
		musicAudioSource.clip = timberModeMusic;
		musicAudioSource.Play();
	}

	public void PlayContinueMusic() 
	{
		musicAudioSource.clip = continueMusic;
		musicAudioSource.Play();
	}

	public void PlayTimberSFX() 
	{
		timberAudioSource.clip = timberVoiceSFX;
		timberAudioSource.Play();
	}

	public void PlayMoveAudioClip() 
	{
		// The wrap is checked before indexing, so with three clips successive calls play 0, 1, 2,
		// 0, 1 and so on. At least one clip is needed, because an empty array still indexes slot
		// 0.
		if(currentMoveAudioClip >= moveAudioClips.Length) 
		{
			currentMoveAudioClip = 0;
		}
		moveAudioSource.clip = moveAudioClips[currentMoveAudioClip];
		moveAudioSource.Play();
		currentMoveAudioClip++;
	}
	public void PlayJumpAudioClip() 
	{
		moveAudioSource.clip = jumpAudioClip;
		moveAudioSource.Play();
	}
	public void PlayDeathAudioClip() 
	{
		moveAudioSource.clip = deathAudioClip;
		moveAudioSource.Play();
	}

	public void PlayCoinPickupAudioClip() 
	{
		collectablesAudioSource.clip = coinPickAudioClip;
		collectablesAudioSource.Play();
	}

	public void PlayLetterPickupAudioClip() 
	{
		collectablesAudioSource.clip = letterAudioClip;
		collectablesAudioSource.Play();
	}

	public void PlaySlowdownAudioClip() 
	{
		collectablesAudioSource.clip = slowdownAudioClip;
		collectablesAudioSource.Play();
	}

	public void PlaySpeedUpAudioClip() 
	{
		collectablesAudioSource.clip = speedUpAudioClip;
		collectablesAudioSource.Play();
	}

	public void TurnOnOffMusic(bool turnOn)
	{
		// Mute leaves the source playing silently, so unmuting continues the current track mid-way
		// rather than restarting it.
		musicAudioSource.mute = !turnOn;
	}

	public void TurnOnOffSFX(bool turnOn)
	{
		// The timber voice, movement and pickup sources are muted together; the music source is
		// left as it is.
		timberAudioSource.mute = !turnOn;
		moveAudioSource.mute = !turnOn;
		collectablesAudioSource.mute = !turnOn;
	}
}
