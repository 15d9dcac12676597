/*
 * Pools SoundPlayer objects and routes the game's audio through them. Music plays on one dedicated
 * player, one-shot effects borrow players from a free list, and the inspector-assigned ambient and
 * dynamic players are never pooled. Instance finds or spawns the single object, and Awake sets
 * default volumes. Initialize must run once before any playback, because it builds the player
 * lists, preallocates players and preloads clips. GetPlayer moves a player into workingPlayers and
 * ReleasePlayer takes it out; volume, pause, resume and stop calls walk workingPlayers plus the
 * two arrays, while Update advances fades on real time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundSystem : MonoBehaviour
{
	/// <summary>
	/// Resources paths used by LoadAudioClip; the clip name replaces {0}, so clip "2" with the
	/// Music flag loads "Music/2".
	/// </summary>
	public static readonly string MUSIC_PATH = "Music/{0}";
	public static readonly string SFX_PATH = "SFX/{0}";

    /// <summary>
    /// Names chosen by PlayRandomMusicClip and loaded through MUSIC_PATH.
    /// </summary>
    private static string[] musicClips = { "1", "2", "3", "4", "5" };
    /// <summary>
    /// Indexed by the integer value of MiniGameType, so Noz (0) selects the first entry; entries
    /// past the enum's values cannot be reached through PlayMiniGameMusic.
    /// </summary>
    private static string[] miniGameClips = { "mine_music", "2", "3", "4" };

	/// <summary>
	/// Bit flags combined with | and tested with &amp;; Music or Sfx picks the folder LoadAudioClip
	/// reads from, and DontRelease stops ReleasePlayer from returning a player to the free pool.
	/// </summary>
	[System.Flags]
	[System.SerializableAttribute()]
	public enum SoundPlayFlags
	{
		Default					= 0,
		Random					= 1 << 0,
		Repeat					= 1 << 1,
		FadeOut					= 1 << 2,
		FadeIn 					= 1 << 3,
		Music					= 1 << 4,
		Sfx						= 1 << 5,
		Custom					= 1 << 6,
		DontRelease				= 1 << 7,
	}

    public enum DynamicSoundType
    {
        Tavern = 0,
        Market,
        LandTravel,
    }

    public enum MiniGameType
    {
        Noz,
    }

	private static SoundSystem instance;
	/// <summary>
	/// Resolves the singleton lazily: an existing SoundSystem in the scene wins; otherwise the
	/// prefab is loaded from Resources, instantiated and kept across scene loads. A missing prefab
	/// throws instead of returning null.
	/// </summary>
	public static SoundSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SoundSystem)) as SoundSystem;
				if (instance == null)
				{
					GameObject prefab = Resources.Load("Prefabs/SoundSystem") as GameObject;
					if (prefab == null)
					{
						throw new UnityException("SoundSystem prefab not found");
					}

					GameObject go = Instantiate(prefab) as GameObject;
					DontDestroyOnLoad(go);
					instance = go.GetComponent<SoundSystem>();
				}
			}
			return instance;
		}
	}

	public static readonly int PreallocatedPlayers			= 10;
	public static readonly string SoundPlayerResourcePath	= "Prefabs/SoundPlayer";

	public GameObject SoundPlayerPrefab;

	public SoundPlayer[] ambientSounds;
 	public SoundPlayer[] dynamicSounds;
	public string[] preloadedClips;

	/// <summary>
	/// Only clears the cached reference and does not destroy the object, so the next Instance
	/// access searches the scene again.
	/// </summary>
	public static void LeaveLocation()
	{ 
		instance = null;
	}

	/// <summary>
	/// Volumes are clamped to 0..1 (1.5 becomes 1), and every working player then recomputes its
	/// volume, so these setters need workingPlayers from OnInitialize.
	/// </summary>
	private void SetMasterVolume(float volume)
	{
		masterVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}

	public float MasterVolume
	{
		get { return masterVolume; }
		set { SetMasterVolume(value); }
	}

	private float masterVolume;

	private void SetMusicVolume(float volume)
	{
		musicVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}

	/// <summary>
	/// The initializer value is replaced with 0.7 in Awake.
	/// </summary>
	private float musicVolume = 0.9f;

	public float MusicVolume
	{
		get { return musicVolume; }

		set
		{
			if(Debugger.Sound)
				Debug.Log( "[SoundSystem] Set MusicVolume " + value );

			SetMusicVolume(value);
		}
	}

	private void SetSfxVolume(float volume)
	{
		sfxVolume = Mathf.Clamp01(volume);
		AdjustPlayerVolumes();
	}

	private float sfxVolume = 0.9f;

	public float SfxVolume
	{
		get { return sfxVolume; }

		set
		{
			if(Debugger.Sound)
				Debug.Log( "[SoundSystem] Set SfxVolume " + value );

			SetSfxVolume(value);
		}
	}

	public string musicClipName;
	private SoundPlayer musicPlayer;

	private bool _initialized = false;

	protected List<SoundPlayer> freePlayers;
	protected List<SoundPlayer> workingPlayers;
	private Dictionary<string, AudioClip> preloadedClipsDict;
	/// <summary>
	/// Index into musicClips of the last random pick, or -1 when there is none, so the first pick
	/// can be any clip.
	/// </summary>
	int currMusicIdx = -1;

	void Awake()
	{
		instance = this;
		// Fields are set directly rather than through the properties, because the setters call
		// AdjustPlayerVolumes, which walks workingPlayers, and that list is still null before
		// OnInitialize.
		musicVolume = 0.7f;
		sfxVolume = 1f;
		masterVolume = 0.9f;
	}

	public void Initialize()
	{
		// Guards OnInitialize so the lists and players are built once; OnInitialize itself has no
		// guard, and a second call replaces both lists.
		if (_initialized == true) return;

		_initialized = true;
		OnInitialize();
	}

   	public void OnInitialize()
	{
		freePlayers = new List<SoundPlayer>();
		workingPlayers = new List<SoundPlayer>();

		if (SoundPlayerPrefab == null)
		{
			// Falls back to the Resources prefab when none is assigned in the inspector.
			SoundPlayerPrefab = Resources.Load(SoundPlayerResourcePath, typeof(GameObject)) as GameObject;
			if (SoundPlayerPrefab == null)
			{
				throw new UnityException("SoundPlayerPrefab not found!");
			}
		}

		// Ten players are made up front; GetPlayer creates more when the pool runs dry, so this is
		// not a cap.
		for (int i = 0; i < PreallocatedPlayers; i++)
		{
			freePlayers.Add(CreateSoundPlayer());
		}

		// The dictionary must exist before LoadAudioClip runs, since that method looks it up
		// first. Preloaded names resolve under SFX_PATH, a clip that fails to load is logged and
		// skipped, and a repeated name makes Add throw.
		preloadedClipsDict = new Dictionary<string, AudioClip>();
		for (int i = 0; i < preloadedClips.Length; i++)
		{
			AudioClip clip = LoadAudioClip(SoundPlayFlags.Sfx, preloadedClips[i]);
			if (clip == null)
			{
                if(Debugger.Sound)
				    Debug.Log(string.Format("Preloading clip \"{0}\". File not found", preloadedClips[i]));
				continue;
			}

			preloadedClipsDict.Add(preloadedClips[i], clip);
		}

		// Ambient players start at once and dynamic players are only configured; both are
		// registered as working so volume, pause and stop calls reach them.
		for (int i = 0; i < ambientSounds.Length; i++)
		{
			ambientSounds[i].SetPlayerParams();
			ambientSounds[i].Play();
			workingPlayers.Add(ambientSounds[i]);
		}

		for (int i = 0; i < dynamicSounds.Length; i++)
		{
			dynamicSounds[i].SetPlayerParams();
			workingPlayers.Add(dynamicSounds[i]);
		}

		if (musicPlayer == null)
		{
			// The music player comes from the pool, so it is also a working player; customVolume 1
			// is the level the music fade later replaces.
			musicPlayer = GetPlayer();
			musicPlayer.customVolume = 1f;
		}

        currMusicIdx = -1;

	    // Master volume starts at 0, and music is half the value read from Platform (0.8 gives
	    // 0.4).
	    MasterVolume = 0f;
        MusicVolume = Platform.MusicVolume * 0.5f;
        SfxVolume = Platform.SfxVolume;
	}
     
    float timeNow = 0;
    float lastTime = 0;
    /// <summary>
    /// Real seconds between the last two stamps, and 0 right after a Fade method resets both.
    /// </summary>
    float MyDelta
    {
        get { return timeNow - lastTime; }
    }

     /// <summary>
     /// Music fade state: musicFadeTime is the progress passed to SmoothStep between musicStartFade
     /// and musicEndFade, and musicFade holds the last volume applied.
     /// </summary>
     bool isMusicFade = false;
     float musicFade = 0f;
     float musicFadeTime;
     float musicStartFade;
     float musicEndFade ;

    /// <summary>
    /// From rest the fade runs from 1 to 0 but starts at progress 0.2, so it takes 0.8 / 2.5 = 0.32
    /// s. Interrupting a running fade starts from the current volume and mirrors the progress, so
    /// progress 0.3 continues at 0.7 toward the new target.
    /// </summary>
    public void FadeMusicDown()
    {

        if (isMusicFade)
        {
            musicStartFade = musicFade;
            musicFadeTime = 1f - musicFadeTime;
        }

        else
        {
            musicStartFade = 1f;
            musicFadeTime = 0.2f;
              
        }
   
        // Setting both stamps to now makes the first Update delta count only from this call, not
        // from an older frame.
        timeNow = Time.realtimeSinceStartup;
        lastTime = timeNow;

        musicEndFade = 0;
        isMusicFade = true;

    }

     /// <summary>
     /// From rest, music rises from 0.2 to 1 over the full progress range, about 0.4 s at 2.5
     /// progress per second.
     /// </summary>
     public void FadeMusicUp()
     {
        if (isMusicFade)
        {
            musicStartFade = musicFade;
            musicFadeTime = 1f - musicFadeTime;
        }
         else
        {
            musicStartFade = 0.2f;
            musicFadeTime = 0f;
        }

        timeNow = Time.realtimeSinceStartup;
        lastTime = timeNow;
        
        musicEndFade = 1f;
        isMusicFade = true;

    }
    
   
     bool isSfxFade = false;
     float sfxFade = 0f;
     float sfxFadeTime;
     float sfxStartFade;
     float sfxEndFade;

    /// <summary>
    /// Dynamic sounds fall to 0.3 rather than silence, starting from 1 when no fade is running.
    /// </summary>
    public void FadeSfxDown()
    {

        if (isSfxFade)
        {
            sfxStartFade = sfxFade;
            sfxFadeTime = 1f - sfxFadeTime;
        }
        else
        {
            sfxStartFade = 1f;
            sfxFadeTime = 0f;
        }

        timeNow = Time.realtimeSinceStartup;
        lastTime = timeNow;

        sfxEndFade = 0.3f;
        isSfxFade = true;

    }

    /// <summary>
    /// From rest, dynamic sounds rise from 0.2 to 1.
    /// </summary>
    public void FadeSfxUp()
    {

        if (isSfxFade)
        {
          sfxStartFade = sfxFade;
          
            sfxFadeTime = 1f - sfxFadeTime;
        }

        else
        {
            sfxStartFade = 0.2f;
            sfxFadeTime = 0f;
        }

        timeNow = Time.realtimeSinceStartup;
        lastTime = timeNow;

        sfxEndFade = 1f;
        isSfxFade = true;
    }


        
     /// <summary>
     /// Snaps music and dynamic players to full custom volume without clearing a running fade, so
     /// the next Update can overwrite it.
     /// </summary>
     public void SfxAndMusicOne()
    {
        musicPlayer.customVolume = 1;
        musicPlayer.AdjustCustomVolume(1);
        

        for (int i = 0; i < dynamicSounds.Length; i++)
        {
            dynamicSounds[i].customVolume = 1;
            dynamicSounds[i].AdjustCustomVolume(1);
        }

    }

    /// <summary>
    /// Ends the music fade, seeks the current clip to its start and forgets the last random pick,
    /// without starting or stopping playback.
    /// </summary>
    public void Restart()
    {
        isMusicFade = false;
        musicPlayer.customVolume = 1;
        musicPlayer.audioSource.time = 0;
        currMusicIdx = -1;
    }

    void Update()
    {
        // Both fades share timeNow and lastTime, so they are advanced once a frame for both.
        lastTime = timeNow;
        timeNow = Time.realtimeSinceStartup;

        if (isMusicFade == true )
        {
            // Progress rises 2.5 per real second, so a 0.1 s frame adds 0.25. SmoothStep clamps
            // progress above 1, so the last step lands exactly on musicEndFade before the flag
            // clears.
            musicFadeTime += MyDelta * 2.5f;
    
            musicFade = Mathf.SmoothStep(musicStartFade, musicEndFade, musicFadeTime);
            musicPlayer.customVolume = musicFade;
            musicPlayer.AdjustCustomVolume(1f);

            if (musicFadeTime > 1f)
            {
                isMusicFade = false;
            }
        }


        if (isSfxFade == true)
        {
            sfxFadeTime += MyDelta * 2.5f;

            sfxFade = Mathf.SmoothStep(sfxStartFade, sfxEndFade, sfxFadeTime);

            // Only dynamicSounds follow the sfx fade; ambient and pooled effect players are not
            // touched.
            for (int i = 0; i < dynamicSounds.Length; i++)
            {
            dynamicSounds[i].customVolume = sfxFade;
            dynamicSounds[i].AdjustCustomVolume(1);
            }

            if (sfxFadeTime > 1)
            {
                isSfxFade = false;
            }
        }
    }

    public void PlayRandomMusicClip(bool fadeMusic = false)
    {
        // Avoids repeating the last track: a repeated index steps to the next one and wraps, so
        // with five clips a repeat of 4 becomes 0.
        int idx = UnityEngine.Random.Range(0, musicClips.Length);
        if (idx == currMusicIdx)
        {
            if (++idx == musicClips.Length)
                idx = 0;
        }

        currMusicIdx = idx;

        musicClipName = musicClips[currMusicIdx];        
        if (!string.IsNullOrEmpty(musicClipName))
        {
            // Music makes LoadAudioClip read from MUSIC_PATH, and DontRelease keeps ReleasePlayer
            // from pooling the dedicated music player.
            SetMusic(SoundPlayFlags.Repeat | SoundPlayFlags.FadeOut | SoundPlayFlags.FadeIn | SoundPlayFlags.Music | SoundPlayFlags.Custom | SoundPlayFlags.DontRelease, musicClipName);
        }
    }

    public void PlayMiniGameMusic(MiniGameType miniType, bool fadeMusic = false)
    {
        // The enum value is used as an index, so each MiniGameType needs an entry at its position.
        musicClipName = miniGameClips[(int)miniType];
        if (!string.IsNullOrEmpty(musicClipName))
        {
            SetMusic(SoundPlayFlags.Repeat | SoundPlayFlags.FadeOut | SoundPlayFlags.FadeIn | SoundPlayFlags.Music | SoundPlayFlags.Custom | SoundPlayFlags.DontRelease, musicClipName);
        }
    }

    public void PlayMusicClip(string name, bool fadeMusic = false)
	{
		if (!string.IsNullOrEmpty(name))
		{
			// Unlike the random and mini-game paths, Repeat is not set here.
			SetMusic(SoundPlayFlags.FadeOut | SoundPlayFlags.FadeIn | SoundPlayFlags.Music | SoundPlayFlags.Custom | SoundPlayFlags.DontRelease, name);
		}
	}

	/// <summary>
	/// Takes the music player from the pool on first use, which needs the lists from OnInitialize.
	/// </summary>
	public SoundPlayer MusicPlayer
	{
		get
		{
			if (musicPlayer == null)
			{
				musicPlayer = GetPlayer();
			}

			return musicPlayer;
		}
	}

	/// <summary>
	/// A playing track is stopped before the player is reconfigured, and the new clip starts with
	/// fadeTime 4 only if SetPlayerParams reports success.
	/// </summary>
	public void SetMusic(SoundPlayFlags flags, string clip)
	{
		if (Debugger.Sound)
		{
			Debug.Log(string.Format("SetMusic {0} flags {1}", clip, flags));
		}
		if (MusicPlayer.IsPlaying)
		{
			MusicPlayer.Stop(true);
		}
		if (MusicPlayer.SetPlayerParams(flags, clip))
		{
			MusicPlayer.fadeTime = 4f;
			MusicPlayer.Play();
		}
	}

	/// <summary>
	/// Stops with the shorter fadeTime of 1; with no music player yet, nothing happens.
	/// </summary>
	public void StopMusic()
	{
		if (musicPlayer != null)
		{
			musicPlayer.fadeTime = 1f;
			musicPlayer.Stop(true);
		}
	}

	/// <summary>
	/// Preloaded clips come first. Otherwise Music is checked before Sfx, so both flags load from
	/// MUSIC_PATH and neither returns null. Requires preloadedClipsDict from OnInitialize.
	/// </summary>
	public AudioClip LoadAudioClip(SoundPlayFlags flags, string clipName)
	{
		AudioClip clip = null;

		if(!preloadedClipsDict.TryGetValue(clipName, out clip))
		{
			if ((flags & SoundPlayFlags.Music) == SoundPlayFlags.Music)
			{
				clip = Resources.Load(string.Format(MUSIC_PATH, clipName)) as AudioClip;
			}
			else if ((flags & SoundPlayFlags.Sfx) == SoundPlayFlags.Sfx)
			{
				clip = Resources.Load(string.Format(SFX_PATH, clipName)) as AudioClip;
			}
		}

		return clip;
	}

	public SoundPlayer PlayAudioClip(SoundPlayFlags flags, string clip)
	{
		if(Debugger.Sound)
			Debug.Log( "[SoundSystem] Play AudioClip: " + clip );

		// The player is taken from the pool before setup; if setup fails it goes back to the
		// pool and null is returned.
		SoundPlayer player = GetPlayer();
		if (player.SetPlayerParams(flags, clip))
		{
			player.Play();
			return player;
		}

		ReleasePlayer(player);
		return null;
	}

	/// <summary>
	/// Stops only the first working player whose ClipName matches and reports whether one was
	/// found, unlike Stop(string, bool), which can stop every match.
	/// </summary>
	public bool StopAudioClip(string clipName)
	{
		for (int i = 0; i < workingPlayers.Count; i++)
		{
			if (workingPlayers[i].ClipName == clipName)
				{
					workingPlayers[i].Stop(true);
					return true;
				}
		}
		return false;
	}

	public void StopAllSfx()
	{
		// Iterates backward so the loop stays valid if ForceStop removes entries from
		// workingPlayers; the music player is excluded by reference.
		for (int i = workingPlayers.Count - 1; i >= 0; i--)
		{
			if (workingPlayers[i] != musicPlayer)
			{
 				workingPlayers[i].ForceStop(true);
			}
		}

		for (int i = dynamicSounds.Length - 1; i >= 0; i--)
		{
			if (dynamicSounds[i].IsPlaying)
			{
				dynamicSounds[i].ForceStop(true);
			}
		}
		
		for (int i = ambientSounds.Length - 1; i >= 0; i--)
		{
			if (ambientSounds[i].IsPlaying)
			{
				ambientSounds[i].ForceStop(true);
			}
		}
	}

	/// <summary>
	/// Skips players flagged Music so the track keeps playing; dynamic and ambient players are
	/// paused only while playing.
	/// </summary>
	public void PauseSFX()
	{
		foreach (SoundPlayer player in workingPlayers)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music)
				player.Pause ();
		}
		
		foreach (SoundPlayer player in dynamicSounds)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music)
				if (player.IsPlaying)
					player.Pause();
		}
		
		foreach (SoundPlayer player in ambientSounds)
		{
			if ((player.flags & SoundPlayFlags.Music) != SoundPlayFlags.Music)
				if (player.IsPlaying)
					player.Pause();
		}

	}

	/// <summary>
	/// The null checks let this run before Initialize has built workingPlayers; music is paused
	/// too.
	/// </summary>
	public void PauseAll()
	{
		if(Debugger.Sound)
			Debug.Log( "[SoundSystem] PauseAll" );

		if (workingPlayers != null)
		{
			foreach (SoundPlayer player in workingPlayers)
			{
				player.Pause();
			}
		}

		if (dynamicSounds != null)
		{
			foreach (SoundPlayer player in dynamicSounds)
			{
				if (player.IsPlaying)
					player.Pause();
			}
		}

		if (ambientSounds != null)
		{
			foreach (SoundPlayer player in ambientSounds)
			{
				if (player.IsPlaying)
					player.Pause();
			}
		}
	}

	/// <summary>
	/// Mirrors PauseAll, so music resumes along with effects.
	/// </summary>
	public void Resume()
	{
		if(Debugger.Sound)
			Debug.Log( "[SoundSystem] Resume" );

		//resume all
		if (workingPlayers != null)
		{
			foreach (SoundPlayer player in workingPlayers)
			{
				player.Resume();
			}
		}
		
		if (dynamicSounds != null)
		{
			foreach (SoundPlayer player in dynamicSounds)
			{
				if (player.IsPlaying)
					player.Resume();
			}
		}
		
		if (ambientSounds != null)
		{
			foreach (SoundPlayer player in ambientSounds)
			{
				if (player.IsPlaying)
					player.Resume();
			}
		}
	}

	/// <summary>
	/// Only working players are updated; players in the free pool are left as they are.
	/// </summary>
	public void AdjustPlayerVolumes()
	{
		for (int i = 0; i < workingPlayers.Count; i++)
		{
			workingPlayers[i].AdjustVolume(1f);
		}
	}

	/// <summary>
	/// Matches on the AudioClip asset name rather than ClipName, and changes only the first match.
	/// </summary>
	public void SetCustomVolume(string clipName, float volume )
	{
		foreach (SoundPlayer player in workingPlayers)
		{
			if ((player.audioSource.clip.name.Equals(clipName)))
			{
				player.Volume = volume;
				player.AdjustCustomVolume(1);
				break;
			}
		} 		
	}

	/// <summary>
	/// New players are parented under this object and survive scene loads; the prefab must carry a
	/// SoundPlayer component.
	/// </summary>
	protected SoundPlayer CreateSoundPlayer()
	{
		GameObject go = Instantiate(SoundPlayerPrefab, transform.position, transform.rotation) as GameObject;
		DontDestroyOnLoad(go);
		go.transform.parent = this.transform;
		return go.GetComponent<SoundPlayer>();
	}

	/// <summary>
	/// Always drops the player from workingPlayers. It goes back to freePlayers only without
	/// DontRelease and outside the dynamic and ambient arrays, which keeps the music player and
	/// fixed players out of reuse.
	/// </summary>
	public void ReleasePlayer(SoundPlayer player)
	{
		workingPlayers.Remove(player);

		if ((player.flags & SoundPlayFlags.DontRelease) == SoundPlayFlags.DontRelease || 
			Array.IndexOf<SoundPlayer>( dynamicSounds, player ) >= 0 ||
		    Array.IndexOf<SoundPlayer>( ambientSounds, player ) >= 0)
		{
			return;
		}

		freePlayers.Add(player);
	}

	public void Stop(SoundPlayer player)
	{
		player.Stop(true);
	}

	/// <summary>
	/// With all true every matching working player is stopped, with false only the first; returns
	/// whether any matched.
	/// </summary>
	public bool Stop(string clip, bool all=true)
	{
		bool retVal = false;

		for (int i = 0; i < workingPlayers.Count; i++)
		{
			if (workingPlayers[i].ClipName == clip)
			{
				Stop(workingPlayers[i]);
				retVal = true;
				if (!all)
					break;
			}
		}
		
		if (Debugger.Sound)
			Debug.Log("Stop " + name + ", retVal " + retVal);
		
		return retVal;
	}

	/// <summary>
	/// Takes the oldest free player, or instantiates one when the pool is empty, and always
	/// registers it as working; callers hand it back through ReleasePlayer.
	/// </summary>
	public SoundPlayer GetPlayer()
	{
		SoundPlayer result = null;
		if (freePlayers.Count == 0)
		{
			result = CreateSoundPlayer();
		}
		else
		{
			result = freePlayers[0];
			freePlayers.RemoveAt(0);
		}

		workingPlayers.Add(result);

		return result;
	}

	/// <summary>
	/// Only Sfx clips are unloaded, and never one held in preloadedClipsDict, so preloaded clips
	/// stay in memory; music clips are left alone.
	/// </summary>
	public void UnloadClip(AudioClip clip, SoundPlayFlags flags)
	{
		if ((flags & SoundPlayFlags.Sfx) == 0)
		{
			return;
		}

		foreach (var pair in preloadedClipsDict)
		{
			if (pair.Value == clip)
			{
				return;		//do not unload preloadedClipsDict clips
			}
		} 

		Resources.UnloadAsset(clip);
	}

	/// <summary>
	/// Checks whether a working player is registered with this ClipName, not whether its audio
	/// source is actually playing.
	/// </summary>
	public bool IsPlaying(string clip)
	{
		bool retVal = false;
		
		for (int i = 0; i < workingPlayers.Count; i++)
		{
			if (workingPlayers[i].ClipName == clip)
			{
				retVal = true;
				break;
			}
		}
		
		return retVal;
	}

	/// <summary>
	/// Registers an outside player once so volume, pause and stop calls reach it; duplicates are
	/// ignored.
	/// </summary>
	public void AddWorkingPlayers( SoundPlayer soundPlayer )
	{
		if ( workingPlayers.Contains(soundPlayer) == false )
			workingPlayers.Add (soundPlayer);
	}


}
