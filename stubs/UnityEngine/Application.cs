// Stand-in for the Unity engine: Application (levels, settings), Resources, Screen, QualitySettings, Debug and GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine;

public static class Application
{
	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
	internal static LogCallback logCallback;

	public static string loadedLevelName { get; internal set; } = "";
	public static bool quitRequested { get; internal set; }
	public static bool isPlaying { get { return true; } }

	// The builder creates the level's objects; it stands in for the scene file.
	public static void RegisterLevel(string name, Action build) { levels[name] = build; }

	// Immediate outside a Step, else at the end of the current frame.
	public static void LoadLevel(string name)
	{
		if (PlayerLoop.inStep) PlayerLoop.loads.Add((name, PlayerLoop.frame, null));
		else PlayerLoop.LoadNow(name);
	}

	// The load happens at the end of the next frame.
	public static AsyncOperation LoadLevelAsync(string levelName)
	{
		AsyncOperation op = new AsyncOperation();
		PlayerLoop.loads.Add((levelName, PlayerLoop.frame + 1, op));
		return op;
	}

	// TRADER_DATA, else ~/.trader; created when missing.
	public static string persistentDataPath
	{
		get
		{
			string path = Environment.GetEnvironmentVariable("TRADER_DATA");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".trader");
			Directory.CreateDirectory(path);
			return path;
		}
	}

	// From the current UI culture's language (Unknown when it has no match).
	public static SystemLanguage systemLanguage
	{
		get
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			while (!culture.IsNeutralCulture && culture.Parent != culture && !string.IsNullOrEmpty(culture.Parent.Name)) culture = culture.Parent;
			string language = culture.EnglishName.Split(' ', '(')[0];
			SystemLanguage result;
			return Enum.TryParse(language, out result) ? result : SystemLanguage.Unknown;
		}
	}

	public static void OpenURL(string url) { Console.Error.WriteLine("OpenURL: " + url); }
	public static void Quit() { quitRequested = true; }

	// One handler, as in Unity 4 (a new one replaces the old; null removes it).
	public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
}

public static class Resources
{
	static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

	// A registered GameObject tree becomes an asset: out of the scene, never awoken or updated, kept across loads.
	public static void Register(string path, Object asset)
	{
		assets[path] = asset;
		GameObject go = asset as GameObject;
		if (go == null) return;
		go.isAsset = true;
		PlayerLoop.Refresh(go);
	}

	// A registered asset, else the text file <AppContext.BaseDirectory>/Resources/<path>.* as a TextAsset.
	public static Object Load(string path)
	{
		Object asset;
		if (assets.TryGetValue(path, out asset) && asset != null) return asset;
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
		string file = Path.GetFileName(path);
		if (!Directory.Exists(dir) || file.Length == 0) return null;
		string[] found = Directory.GetFiles(dir, file + ".*");
		if (found.Length == 0) return null;
		Array.Sort(found, StringComparer.Ordinal);
		TextAsset text = new TextAsset(File.ReadAllBytes(found[0]));
		text.name = file;
		assets[path] = text;
		return text;
	}

	public static Object Load(string path, Type systemTypeInstance)
	{
		Object asset = Load(path);
		return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
	}

	// Everything: scene objects active or not, assets, and other live objects (materials, clips ...).
	public static Object[] FindObjectsOfTypeAll(Type type) { return PlayerLoop.FindObjects(type, true); }
	public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

	public static AsyncOperation UnloadUnusedAssets()
	{
		AsyncOperation op = new AsyncOperation();
		op.isDone = true;
		op.progress = 1f;
		return op;
	}

	public static void UnloadAsset(Object assetToUnload) { }
}

public static class Screen
{
	public static int width { get { return 1280; } }
	public static int height { get { return 720; } }
	public static bool showCursor { get; set; } = true;
}

public static class QualitySettings
{
	public static int GetQualityLevel() { return 0; }
}

// Writes to standard error and calls the callback given to Application.RegisterLogCallback.
public static class Debug
{
	public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("TRADER_DEVELOPER") == "1"; } }

	public static void Log(object message) { Write(LogType.Log, message, ""); }
	public static void Log(object message, Object context) { Write(LogType.Log, message, ""); }
	public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
	public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, ""); }
	public static void LogError(object message) { Write(LogType.Error, message, ""); }
	public static void LogError(object message, Object context) { Write(LogType.Error, message, ""); }

	public static void LogException(Exception exception)
	{
		Console.Error.WriteLine(exception);
		Application.LogCallback callback = Application.logCallback;
		if (callback != null) callback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
	}

	static void Write(LogType type, object message, string stackTrace)
	{
		string text = message == null ? "Null" : message.ToString();
		Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
		Application.LogCallback callback = Application.logCallback;
		if (callback != null) callback(text, stackTrace, type);
	}

	public static void Break() { }
	public static void DebugBreak() { }
	public static void DrawLine(Vector3 start, Vector3 end) { }
	public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	public static void DrawRay(Vector3 start, Vector3 dir) { }
	public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
}

public static class GUI
{
	// The text of every GUI.Label drawn this frame (cleared before OnGUI).
	public static readonly List<string> labels = new List<string>();

	public static Color color { get; set; } = Color.white;

	public static void Label(Rect position, string text) { labels.Add(text); }
}
