/*
 * Wraps one AudioSource to play a single clip with volume scaling, fade in and fade out, and
 * reports when it ends. Play sets up state and registers the player with SoundSystem. Update then
 * advances its own real-time clip timer, drives fades and calls ClipFinished when the timer passes
 * the clip length or the source stops by itself. ClipFinished unloads the clip unless DontRelease
 * is set, hands the player back to SoundSystem and raises SoundPlayerFinished.
 */
using UnityEngine;


public class SoundPlayer : MonoBehaviour
{

	[HideInInspector]
	public SoundSystem.SoundPlayFlags flags = 0;
	
	public AudioSource audioSource = null;
	private AudioClip clip = null;
	private string clipName = null;
	private float fadingTime = 0;
	private bool isPlaying = false;

	public float fadeTime = 6.0f; // in seconds
	private float tempTime = 0;
	public float customVolume = 1.0f;
	private float pauseTime = -1.0f;
	/// <summary>
	/// Counts application pause and lost-focus events that have not been undone; Update does
	/// nothing while it is above zero.
	/// </summary>
	private int lockCount;
    
    public event SoundPlayerFinishedEventHandler SoundPlayerFinished;

    // properties
    
	public string ClipName { get { return clipName; } } // AudioClip in Player can be changed, so we need it

	// sending events

	protected void OnSoundPlayerFinished()
	{
		if (SoundPlayerFinished != null)
			SoundPlayerFinished(this);
	}

	public bool IsPlaying
	{
		get
		{
			return isPlaying;
		}
	}

	public bool IsPlayingClip(string clipName)
	{
		// Short-circuits on isPlaying, since clip can be null while the player is idle.
		return (isPlaying && clip.name.Equals(clipName));
	}

	public float Volume
	{
		get
		{
			return customVolume;
		}
		set
		{
			customVolume = Mathf.Clamp01(value);
		}
	}


	// only for other function, not for enumerations (asynchronic events occur)
	public void AdjustVolume(float fadeScale=1.0f)
	{
		
		if ((flags & SoundSystem.SoundPlayFlags.Custom) == SoundSystem.SoundPlayFlags.Custom)
			AdjustCustomVolume(fadeScale);
		else {
			// Volume is the category volume times the master volume, clamped, then scaled by the
			// fade factor: music 0.8, master 0.9 and fade 0.5 give 0.72 * 0.5 = 0.36.
			audioSource.volume = Mathf.Clamp01(GetVolume(flags) * SoundSystem.Instance.MasterVolume) * Mathf.Clamp01(fadeScale);
		}
	}


	// only for other function, not for enumerations (asynchronic events occur)
	public void AdjustCustomVolume(float fadeScale=1.0f)
	{
        // Custom players also multiply in their own Volume; GetVolume returns 1 for Custom-only
        // flags, so Volume 0.5 with master 0.9 plays at 0.45.
        audioSource.volume = Mathf.Clamp01(GetVolume(flags) * Volume * SoundSystem.Instance.MasterVolume) * Mathf.Clamp01(fadeScale);
	}

	public SoundSystem.SoundPlayFlags Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}


    // Return Volume
    public float GetVolume(SoundSystem.SoundPlayFlags flags)
	{
		if ((flags & SoundSystem.SoundPlayFlags.Music) == SoundSystem.SoundPlayFlags.Music)
			return SoundSystem.Instance.MusicVolume;
		if ((flags & SoundSystem.SoundPlayFlags.Sfx) == SoundSystem.SoundPlayFlags.Sfx)
			return SoundSystem.Instance.SfxVolume;
		// Flags are checked in the order Music, Sfx, Custom, so a Music|Custom player uses the
		// music volume.
		if ((flags & SoundSystem.SoundPlayFlags.Custom) == SoundSystem.SoundPlayFlags.Custom)
			return 1.0f;
		else
			return Volume;
 	}

	public bool SetPlayerParams(SoundSystem.SoundPlayFlags flags, string clipName) 
    {
        Flags = flags;
		// Returns false and keeps the old clipName if SoundSystem cannot load the clip; Flags have
		// already been overwritten by then.
		clip = SoundSystem.Instance.LoadAudioClip(flags, clipName);
		if (clip == null) return false; // Fault

		this.clipName = clipName;
		
		if ((flags & SoundSystem.SoundPlayFlags.Repeat) == SoundSystem.SoundPlayFlags.Repeat)
		{
			audioSource.loop = true;
		}
		else
        {
			audioSource.loop = false;
		}
		
		return true;
    }

    public void SetPlayerParams()
    {
		if (audioSource != null && audioSource.clip != null) SetPlayerParams (flags, audioSource.clip.name);
		else if (Debugger.Sound) Debug.Log("[SoundPlayer] No audio source or clips");
	}
	
	public void Play()
	{
		// Prefers the clip loaded by SetPlayerParams and otherwise adopts whatever the AudioSource
		// already holds; if neither exists, it does nothing.
		if (clip != null) audioSource.clip = clip;
		else if (audioSource.clip == null) return;
		else clip = audioSource.clip;
		
		if (Debugger.Sound) Debug.Log ("[SoundPlayer] Play " + ClipName);

		audioSource.Play();
		audioSource.time = 0;
		AdjustVolume(1.0f);

        // Resets the real-time timer that Update uses to detect the end of the clip, separately
        // from AudioSource.time.
        clipTime = 0;
		forceFadeOut = false;
		pauseTime = -1;

		if ((flags & SoundSystem.SoundPlayFlags.FadeIn) == SoundSystem.SoundPlayFlags.FadeIn)
		{
			fadingTime = fadeTime;
			FadeIn(fadingTime);
		}

		timeNow = Time.realtimeSinceStartup;
        lastTime = timeNow;
        
        clipLength = audioSource.clip.length;
        
        isPlaying = true;
		SoundSystem.Instance.AddWorkingPlayers(this);
	}


	// This function stops the AudioSource at once, without fading out
	public void ForceStop(bool sendEvent = true)
	{
		if (isPlaying) {
			ClipFinished (sendEvent);
		}
	}

	public void Stop(bool sendEvent = true)
	{
		if (isPlaying)
		{
			if ((flags & SoundSystem.SoundPlayFlags.FadeOut) == SoundSystem.SoundPlayFlags.FadeOut)
			{
				clipTime = 0;
				// Stopping with FadeOut reuses the end-of-clip timer: the remaining length becomes
				// fadeTime, and forceFadeOut makes even repeating players finish once it has
				// elapsed.
				clipLength = fadeTime;
				FadeOut(fadeTime);
				forceFadeOut = true;
			}
			else
			{
				ClipFinished(sendEvent);
			}
		}
	}

	public void Pause()
	{
		if (isPlaying)
		{
			pauseTime = audioSource.time;
			audioSource.Pause();
			
		} else {
			
			pauseTime = -1;
		}
    }
    
    public void Resume()
    {
		// Only resumes after a Pause made while playing; a pauseTime of -1 means there is nothing
		// to resume.
		if (pauseTime >= 0)
		{
			timeNow = Time.realtimeSinceStartup;
			lastTime = timeNow;
	        clipTime = pauseTime;
	        audioSource.time = pauseTime;
			audioSource.Play();
			pauseTime = -1;
		}
    }

    private void ClipFinished(bool sendEvent = true)
	{
		if (Debugger.Sound) Debug.Log(string.Format("Clip Finished {0}, sendEvent {1}", ClipName, sendEvent), this);
		audioSource.Stop();

		// Clips flagged DontRelease stay assigned, so a later Play reuses them without loading
		// again.
		if ((flags & SoundSystem.SoundPlayFlags.DontRelease) == 0)
		{
			audioSource.clip = null;
			SoundSystem.Instance.UnloadClip(clip, Flags);
			clip = null;
		}
		
		SoundSystem.Instance.ReleasePlayer(this);
		
		fadeState = FadeType.None;
		isPlaying = false;

		// The event fires after the player is released, so handlers may start a new clip.
		if (sendEvent)
			OnSoundPlayerFinished();
    }

	void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus)
            ++lockCount;
        else
            --lockCount;
	}

	void OnApplicationFocus (bool focusStatus) {
        if(focusStatus)
            --lockCount;
        else
            ++lockCount;
	}

	private float lastTime;
	private float MyDelta { get { return timeNow - lastTime; } }


	// Time of clip pased, if pass 100% - event "clip finished"
	private float clipTime = 0;
	private float clipLength = 0;

	FadeType fadeState = FadeType.None;
	float fadeCurrTime = 0;
	private bool forceFadeOut = false;

	private float timeNow = 0 ;
	
	void Update()
	{
		if (lockCount > 0) return;

		if (audioSource.isPlaying == true)
			{
			lastTime = timeNow;
			timeNow = Time.realtimeSinceStartup;


			if (fadeState != FadeType.None)
			{				
				fadeCurrTime += MyDelta;

				if (fadeState == FadeType.FadeIn)
					AdjustVolume(fadeCurrTime / fadeTime);
				
				if (fadeState == FadeType.FadeOut)
					AdjustVolume(1 - fadeCurrTime / fadeTime);
				
				// Fade effect is finished
				if (fadeCurrTime > fadeTime)
					fadeState = FadeType.None;
			}
			
			// Repeating clips never finish by time; only a forced fade-out lets them reach the end
			// check.
			if (((flags & SoundSystem.SoundPlayFlags.Repeat) == SoundSystem.SoundPlayFlags.Repeat) && !forceFadeOut)
				return;
			
			if (clipTime < clipLength)
			{
				clipTime += MyDelta;
				
				// With fade out effect
				if ((clipTime > clipLength - fadeTime) && (!forceFadeOut) && ((flags & SoundSystem.SoundPlayFlags.FadeOut) == SoundSystem.SoundPlayFlags.FadeOut) && (fadeState == FadeType.None))
					FadeOut(clipLength - clipTime);
				
				// Clip is finished
				if (clipTime > clipLength)
				{					
					ClipFinished();
				}
			}
		}
		else if (isPlaying && Time.timeScale > 0 && pauseTime < 0)
		{
			if (Debugger.Sound) Debug.Log("[SoundPlayer] OnFinished " + ClipName);

            ClipFinished();
		}
	}

	// Fade control
	public FadeType FadeState { get { return fadeState; } }

	public void FadeIn(float length)
	{
		if (Debugger.Sound) Debug.Log("[SoundPlayer] FadeIn " + clip.name);
		
		fadeState = FadeType.FadeIn;
		fadingTime = length;
		fadeCurrTime = 0;
		
		// Fade-in starts from silence, and Update then raises the volume by fadeCurrTime /
		// fadeTime.
		AdjustVolume(0);
		timeNow = Time.realtimeSinceStartup;
	}
	
	public void FadeOut(float length)
	{
		if (Debugger.Sound) Debug.Log("[SoundPlayer] FadeOut " + clip.name);

		fadeState = FadeType.FadeOut;
		fadingTime = length;
		fadeCurrTime = 0;
		AdjustVolume(1);
        timeNow = Time.realtimeSinceStartup;
	}
}
