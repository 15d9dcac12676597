/*
 * Declares easing delegates for floats and vectors, handlers for animation events and invocations
 * keyed by an integer id, and bit flag sets for audio clips and property keyframes.
 */
using System;
using UnityEngine;


[AddComponentMenu("Animation2D/Animate")]
public delegate float EaseFloat( float time, float valueStart, float valueEnd, float duration );

public delegate Vector3 EaseVector3( float time, Vector3 valueStart, Vector3 valueEnd, float duration );

public delegate void AnimateEventHandler( int id );

public delegate void AnimateInvokeHandler( int id, object param );

[Flags]
public enum AudioClipFlags
{
	/// <summary>
	/// Default is zero, so a value with no bits set equals Default.
	/// </summary>
	Default = 0,
	Sequence = 1 << 0,
	Random = 1 << 1,
	RandomDontRepeat = 1 << 2,
	Loop = 1 << 3,
	Sfx = 1 << 4,
	AbsolutePath = 1 << 5,
	Preload = 1 << 6,
	/// <summary>
	/// Bit 7 is unassigned, so Subtitle skips to 256 rather than 128.
	/// </summary>
	Subtitle = 1 << 8
}

// Special designation for those keyframes
[Flags]
public enum PropertyKeyFrameFlags
{
	Default = 0,
	RescanOnStart = 1 << 0,
	ValueStartFromProperty = 1 << 1
}
