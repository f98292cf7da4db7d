/*
 * Mutes or unmutes six optional audio sources from one flag loaded from PlayerPrefs at Awake. A
 * user toggle flips and saves the flag. Pause calls mute during the pause and restore the
 * pre-pause state afterward.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;
	
	public AudioSource NatureSFX;
	public AudioSource MenuMusic;

	public AudioSource CityZone1;
	public AudioSource CityZone2;
	public AudioSource CityZone3;

	public AudioSource PopUpSFX1;
	
	public bool AudioMuted { get; set; }
	/// <summary>
	/// Holds the mute state from before a pause; it is updated by every call except one that starts
	/// a pause.
	/// </summary>
	private bool PrePauseAudioState;
	
	void Awake()
	{
		Instance = this;
		LoadAudioState();
		UpdateAudioState();
	}
	
	/// <summary>
	/// Updates the audio state.
	/// </summary>
	private void UpdateAudioState()
	{
		// Each source is checked first, so unassigned ones are skipped.
		if(NatureSFX)
		{
			if(AudioMuted == true)
			{
				NatureSFX.mute = true;
			}
			else
			{
				NatureSFX.mute = false;
			}
		}

		if(MenuMusic)
		{
			if(AudioMuted == true)
			{
				MenuMusic.mute = true;
			}
			else
			{
				MenuMusic.mute = false;
			}
		}

		if(CityZone1)
		{
			if(AudioMuted == true)
			{
				CityZone1.mute = true;
			}
			else
			{
				CityZone1.mute = false;
			}
		}

		if(CityZone2)
		{
			if(AudioMuted == true)
			{
				CityZone2.mute = true;
			}
			else
			{
				CityZone2.mute = false;
			}
		}

		if(CityZone3)
		{
			if(AudioMuted == true)
			{
				CityZone3.mute = true;
			}
			else
			{
				CityZone3.mute = false;
			}
		}

		if (PopUpSFX1) 
		{
			if(AudioMuted == true)
			{
				PopUpSFX1.mute = true;
			}
			else
			{
				PopUpSFX1.mute = false;
			}
		}
	}
	
	/// <summary>
	/// Loads the audio state.
	/// </summary>
	private void LoadAudioState()
	{
		// A missing key reads as 0, meaning unmuted.
		AudioMuted = PlayerPrefs.GetInt("AudioMuted", 0) == 0 ? false : true;
		PrePauseAudioState = AudioMuted;
	}
	
	private void SaveAudioState()
	{
		SaveHackCheck.Instance.SaveInt("AudioMuted", AudioMuted ? 1 : 0);
	}
	
	/// <summary>
	/// Toggles the Music and all Sound Effects
	/// </summary>
	public void ToggleMuteAudio(bool IsPause = false, bool IsPauseStarting = false)
	{
		// If it's not pause/unpause specific
		if(!IsPause)
		{
			AudioMuted = !AudioMuted;
		}
		else
		{
			 // Pause start forces mute and keeps the cache; pause end restores it. Unmuted, then
			 // paused, gives true, then false again on resume.
			 AudioMuted = IsPauseStarting ? true : PrePauseAudioState;
		}
		
		// Audio State Cache for pause/unpause
		if(!IsPauseStarting)
		{
			PrePauseAudioState = AudioMuted;
		}
		
		if(!IsPause)
		{
			// Only user toggles log, show a notice and save; pause changes are never saved.
			GoogleAnalytics.Instance.LogEvent("Audio Mute Toggled", AudioMuted == true ? "Audio Muted" : "Audio Unmuted", string.Empty, 0);
			HelpScreenManager.Instance.SetAfterAdvert(true, AudioMuted == true ? "Audio Muted!" : "Audio Unmuted!", AudioMuted == true ? "Audio has been muted!" : "Audio has been unmuted!", false);
			SaveAudioState();
		}

		UpdateAudioState();
	}
}
