// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and AnimationEvent (clip time and events, no curves).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Animation : Behaviour
{
	AnimationClip m_Clip;
	bool m_PlayAutomatically = true;
	WrapMode m_WrapMode;
	[NonSerialized] List<AnimationState> m_States;

	// The default clip; it also gets a state under its own name.
	public AnimationClip clip
	{
		get { return m_Clip; }
		set
		{
			m_Clip = value;
			if (m_States != null && value != null && this[value.name] == null) m_States.Add(new AnimationState(value, value.name));
		}
	}

	// Plays the default clip when the object becomes active.
	public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

	// Setting it sets the wrap mode of every state.
	public WrapMode wrapMode
	{
		get { return m_WrapMode; }
		set
		{
			m_WrapMode = value;
			foreach (AnimationState s in States) s.wrapMode = value;
		}
	}

	List<AnimationState> States
	{
		get
		{
			if (m_States == null)
			{
				m_States = new List<AnimationState>();
				if (m_Clip != null && this[m_Clip.name] == null) m_States.Add(new AnimationState(m_Clip, m_Clip.name));
			}
			return m_States;
		}
	}

	public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
	public bool isPlaying { get { return States.Any(s => s.enabled); } }

	public bool Play() { return m_Clip != null && Play(m_Clip.name); }

	// Stops the other states; a state that is already playing goes on from its time.
	public bool Play(string animation)
	{
		AnimationState state = this[animation];
		if (state == null)
		{
			Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return false;
		}
		foreach (AnimationState s in States)
		{
			if (s != state) s.Stop();
		}
		state.enabled = true;
		return true;
	}

	public void Stop()
	{
		foreach (AnimationState s in States) s.Stop();
	}

	public void Rewind()
	{
		foreach (AnimationState s in States) s.time = 0f;
	}

	public void Rewind(string name)
	{
		AnimationState s = this[name];
		if (s != null) s.time = 0f;
	}

	public void Sample() { }

	internal override void OnEnableHook() { PlayerLoop.autoPlay.Add(this); }
	internal override void OnDisableHook() { Stop(); }

	// Once/Default stop and rewind at the end, Loop and PingPong wrap, ClampForever holds the end; then the events crossed fire.
	internal void Advance(float deltaTime)
	{
		foreach (AnimationState s in States.ToArray())
		{
			if (!s.enabled) continue;
			float from = s.time, length = s.length, to = from + deltaTime * s.speed;
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode != WrapMode.Default ? m_WrapMode : WrapMode.Once;
			List<AnimationEvent> fired = new List<AnimationEvent>();
			if ((mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0f)
			{
				Collect(s.clip, from, Math.Min(to, length), false, fired);
				while (to >= length)
				{
					to -= length;
					Collect(s.clip, 0f, Math.Min(to, length), false, fired);
				}
				s.time = to;
			}
			else if (to >= length || to < 0f)
			{
				if (mode != WrapMode.ClampForever || from < length) Collect(s.clip, from, length, true, fired);
				if (mode == WrapMode.ClampForever) s.time = length;
				else s.Stop();
			}
			else
			{
				Collect(s.clip, from, to, false, fired);
				s.time = to;
			}
			foreach (AnimationEvent e in fired) Fire(e);
		}
	}

	static void Collect(AnimationClip clip, float from, float to, bool includeEnd, List<AnimationEvent> fired)
	{
		foreach (AnimationEvent e in clip.events)
		{
			if (e.time >= from && (e.time < to || includeEnd && e.time <= to)) fired.Add(e);
		}
	}

	// Calls the method on every script of the object: with no parameter, a string or the event itself.
	void Fire(AnimationEvent e)
	{
		bool received = false;
		foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
		{
			for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == e.functionName && x.GetParameters().Length <= 1);
				if (m == null) continue;
				ParameterInfo[] p = m.GetParameters();
				object arg = p.Length == 0 ? null : p[0].ParameterType == typeof(string) ? e.stringParameter : p[0].ParameterType == typeof(AnimationEvent) ? e : null;
				PlayerLoop.Call(b, m, p.Length == 0 ? null : new object[] { arg });
				received = true;
				break;
			}
		}
		if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
	}
}

public sealed class AnimationState
{
	internal AnimationState(AnimationClip clip, string name)
	{
		this.clip = clip;
		this.name = name;
		wrapMode = clip.wrapMode;
	}

	public AnimationClip clip { get; private set; }
	public string name { get; private set; }
	public bool enabled { get; set; }
	public float time { get; set; }
	public float speed { get; set; } = 1f;
	public WrapMode wrapMode { get; set; }
	public float length { get { return clip.length; } }

	public float normalizedTime
	{
		get { return length > 0f ? time / length : 0f; }
		set { time = value * length; }
	}

	internal void Stop()
	{
		enabled = false;
		time = 0f;
	}
}

public sealed class AnimationClip : Object
{
	internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

	// Settable here: there is no curve data to take it from.
	public float length { get; set; }
	public WrapMode wrapMode { get; set; }

	public void AddEvent(AnimationEvent evt)
	{
		events.Add(evt);
		events.Sort((a, b) => a.time.CompareTo(b.time));
	}
}

public sealed class AnimationEvent
{
	public float time;
	public string functionName;
	public string stringParameter;
}
