/*
 * Keeps random background music playing and plays preloaded sound effects through the SoundSystem
 * singleton. Start initializes SoundSystem and subscribes to the music player's finished event.
 * That handler schedules the next track, so tracks keep chaining one after another.
 */
using UnityEngine;

public class BelvilorSoundSystem : MonoBehaviour
{
	public const string MUSIC_NAME_TEMPLATE = "{0}";
	public const int MusicCount = 4;

	public static BelvilorSoundSystem Instance;

	public BelvilorSoundSystem() { }

	public static int lastMusicIdx = -1;

	void Awake()
	{
		Instance = this;
	}
		
	void Start()
	{
		SoundSystem.Instance.Initialize();        
		SoundSystem.Instance.MusicPlayer.SoundPlayerFinished += player_SoundPlayerFinished;
		
		SetAudioEnabled(Platform.IsFlagEnabled(PlayerPrefsFlags.AudioEnabled));

		Invoke("PlayNextMusic", 0.1f);
	}

	public void PlayNextMusic()
	{
		int idx = Random.Range(0, MusicCount);
		// Avoids replaying the previous track: with 4 tracks, a last index of 3 and a roll of 3
		// gives (3+1)%4 = 0, which plays the clip named "1".
		if (idx == lastMusicIdx) {
			idx = (idx + 1) % MusicCount;
		}

		lastMusicIdx = idx;
		var clipName = string.Format(MUSIC_NAME_TEMPLATE, idx + 1);

        SoundSystem.Instance.PlayMusicClip(clipName, false);
	}

    void player_SoundPlayerFinished(SoundPlayer source)
	{
		if (Debugger.Sound) Debug.Log("SND FINISHED");
		Invoke("PlayNextMusic", 0.1f);
	}

	public void PlaySfx(SFX sfx, bool loop = false)
	{
		if (sfx == SFX.None) return;
		// The SFX enum value is used directly as the index into preloadedClips, so SFX.None is
		// filtered out first.
		SoundSystem.Instance.PlayAudioClip(SoundSystem.SoundPlayFlags.Sfx | (loop ? SoundSystem.SoundPlayFlags.Repeat : 0), SoundSystem.Instance.preloadedClips[(int)sfx]);
	}

	public void StopSfx(SFX sfx)
	{
		if (Debugger.Sound) Debug.Log("STOP " + sfx + " :: " + ((int)sfx)+ " :: " + SoundSystem.Instance);
		if (sfx == SFX.None) return;
		SoundSystem.Instance.Stop(SoundSystem.Instance.preloadedClips[(int)sfx], true);
	}
	
	public void SetAudioEnabled(bool state)
	{
		// Disabling audio mutes everything through a master volume of 0 instead of stopping the
		// players.
		SoundSystem.Instance.MasterVolume = (state ? 0.9f : 0);
	}

    public bool IsPlaying(SFX sfx)
	{
		if (sfx == SFX.None) return false;
		return SoundSystem.Instance.IsPlaying(SoundSystem.Instance.preloadedClips[(int)sfx]);
	}
}
