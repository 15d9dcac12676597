// Stand-in for the Unity engine: enums, script attributes and UnityException.
using System;

namespace UnityEngine;

public enum KeyCode
{
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	BackQuote = 96,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Delete = 127,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

public enum LogType { Error, Assert, Warning, Log, Exception }

public enum SystemLanguage
{
	Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
	Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
	Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
	Thai, Turkish, Ukrainian, Vietnamese, Unknown,
}

public enum TextureFormat
{
	Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
	BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35,
	ATC_RGBA8 = 36, ATF_RGB_DXT1 = 38, ATF_RGBA_JPG = 39, ATF_RGB_JPG = 40,
}

public sealed class AddComponentMenu : Attribute
{
	public AddComponentMenu(string menuName) { }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

// AddComponent adds the required components that are missing (abstract ones, such as Collider, are left to the caller).
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
	public Type m_Type0, m_Type1, m_Type2;

	/// <summary>
	/// Unity also has a constructor that takes three types, but only these two exist here, so
	/// neither of them sets m_Type2.
	/// </summary>
	public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
}

public class UnityException : Exception
{
	public UnityException() { }
	public UnityException(string message) : base(message) { }
}
