/*
 * Plays the gameplay sounds: background music loops on the controller's own source and the click
 * plays once on it, while the special-attack sounds play once on a source the caller passes. Awake
 * publishes the static instance.
 */
using UnityEngine;

public class HBGameplaySoundController : MonoBehaviour {
	public static HBGameplaySoundController instance;
	
	public AudioSource audiosource;
	
	public AudioClip backgroundGameplay;
	public AudioClip buttonClick;
	public AudioClip battleEndVictory;
	public AudioClip specialAttackOnButtonClick;
	public AudioClip specialAvailable;
	public AudioClip specialAttackMeshComplete;
	public AudioClip specialAttackOnButtonPrompt;

	void Awake()
	{
		instance = this;
		// Only the own source follows the saved SoundMute setting; sources passed to the
		// special-attack methods are not muted here.
		audiosource.mute = PlayerPrefs.GetInt("SoundMute") == 1;
	}

	public void PlayBackgroundGameplaySound()
	{
		audiosource.clip = backgroundGameplay;
		audiosource.loop = true;
		audiosource.Play();
	}

	public void PlayButtonClickSound()
	{
		audiosource.PlayOneShot(buttonClick);
	}

	public void PlaySpecialAttackOnButtonClick(AudioSource _audiosource)
	{
		_audiosource.PlayOneShot(specialAttackOnButtonClick);
	}

	public void PlaySpecialAvailableSound(AudioSource _audiosource)
	{
		_audiosource.PlayOneShot(specialAvailable);
	}

	public void PlaySpecialAttackMeshComplete(AudioSource _audiosource)
	{
		_audiosource.PlayOneShot(specialAttackMeshComplete);
	}

	public void PlaySpecialAttackOnButtonPrompt(AudioSource _audiosource)
	{
		_audiosource.PlayOneShot(specialAttackOnButtonPrompt);
	}
}
