// Stand-in for the Unity engine: AudioSource and AudioClip (play state and time only, no sound device).
using System;

namespace UnityEngine;

public sealed class AudioClip : Object
{
	float m_Length;

	AudioClip() { }

	public float length { get { return m_Length; } }

	// length = lengthSamples / frequency seconds.
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
		return clip;
	}
}

// Time runs on real (unscaled) frame time while playing; the source stops at the clip's end unless it loops.
public class AudioSource : Behaviour
{
	[NonSerialized] bool m_Playing;
	[NonSerialized] float m_Time;

	public AudioClip clip { get; set; }
	public bool loop { get; set; }
	public float volume { get; set; } = 1f;
	public bool isPlaying { get { return m_Playing; } }
	public float time { get { return m_Time; } set { m_Time = value; } }

	// A source that is playing starts over; otherwise it plays on from its time (0 after Stop, kept after Pause).
	public void Play()
	{
		if (clip == null) return;
		if (m_Playing) m_Time = 0f;
		m_Playing = true;
	}

	public void Pause() { m_Playing = false; }

	public void Stop()
	{
		m_Playing = false;
		m_Time = 0f;
	}

	internal override void OnDisableHook() { Stop(); }

	internal void Advance(float deltaTime)
	{
		if (!m_Playing || !enabled) return;
		if (clip == null)
		{
			Stop();
			return;
		}
		m_Time += deltaTime;
		if (m_Time < clip.length) return;
		if (loop && clip.length > 0f) m_Time %= clip.length;
		else Stop();
	}
}
