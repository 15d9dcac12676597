// Stand-in for the Unity engine: the player loop (PlayerLoop, stepped by the host), MonoBehaviour, ScriptableObject, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// Awake/OnEnable run at once inside a Step; outside a Step (host code) they wait for the next Step or LoadLevel, and
// while a level builder or Instantiate runs they wait until it is done.
public static class PlayerLoop
{
	public static float FrameTime { get; set; } = 1f / 30f;

	internal static readonly List<GameObject> gameObjects = new List<GameObject>();
	internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
	internal static readonly List<Animation> animations = new List<Animation>();
	internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
	internal static readonly List<GameObject> pending = new List<GameObject>();
	internal static readonly List<Animation> autoPlay = new List<Animation>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	internal static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
	internal static readonly List<(string name, int frame, AsyncOperation op)> loads = new List<(string, int, AsyncOperation)>();
	static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
	internal static bool inStep;
	internal static int frame, deferDepth, loadDepth, refreshDepth;
	static double fixedTime;

	static bool CanActivate { get { return deferDepth == 0 && (inStep || loadDepth > 0); } }

	public static void Step(int frames)
	{
		for (int i = 0; i < frames; i++) Step();
	}

	public static void Step()
	{
		inStep = true;
		try
		{
			frame++;
			Time.realtime += FrameTime;
			Time.now += FrameTime * Time.timeScale;
			Input.BeginFrame();
			FlushPending();
			RunStarts();
			fixedTime += FrameTime * Time.timeScale;
			Time.inFixedStep = true;
			try
			{
				for (; fixedTime >= Time.fixedDeltaTime - 1E-6; fixedTime -= Time.fixedDeltaTime) Send("FixedUpdate");
			}
			finally
			{
				Time.inFixedStep = false;
			}
			Send("Update");
			RunInvokes();
			RunCoroutines();
			foreach (Animation a in animations.ToArray())
			{
				if (a.enabled && Live(a)) a.Advance(Time.deltaTime);
			}
			foreach (AudioSource s in audioSources.ToArray())
			{
				if (Live(s)) s.Advance(FrameTime);
			}
			Send("LateUpdate");
			GUI.labels.Clear();
			// OnGUI is sent once per Step in this stub, while Unity sends it several times a
			// frame, once for each GUI event such as layout and repaint.
			Send("OnGUI");
			RunLoads();
		}
		finally
		{
			Input.EndFrame();
			inStep = false;
		}
	}

	// Destroys every scene object (DontDestroyOnLoad ones too; registered assets stay) and clears all loop state.
	public static void Reset()
	{
		foreach (GameObject g in gameObjects.FindAll(g => !g.IsAsset))
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
		}
		Compact();
		pending.Clear();
		autoPlay.Clear();
		coroutines.Clear();
		invokes.Clear();
		loads.Clear();
		Input.Reset();
		GUI.labels.Clear();
		Time.now = Time.realtime = Time.levelLoadTime = fixedTime = 0;
		Time.timeScale = 1f;
		frame = deferDepth = loadDepth = refreshDepth = 0;
		inStep = false;
		Application.loadedLevelName = "";
		Application.quitRequested = false;
	}

	internal static void Register(Component c)
	{
		if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
		else if (c is Animation) animations.Add((Animation)c);
		else if (c is AudioSource) audioSources.Add((AudioSource)c);
	}

	internal static bool Live(Component c)
	{
		GameObject go = c.m_GameObject;
		return !c.destroyed && !c.dying && !go.dying && go.activeInHierarchy && !go.IsAsset;
	}

	// Brings the Awake/OnEnable/OnDisable state of a component or a whole subtree up to date.
	internal static void Refresh(Component c)
	{
		bool activate = CanActivate;
		if (!activate) pending.Add(c.m_GameObject);
		refreshDepth++;
		RefreshComponent(c, activate);
		EndRefresh();
	}

	internal static void Refresh(GameObject go)
	{
		bool activate = CanActivate;
		if (!activate) pending.Add(go);
		refreshDepth++;
		foreach (GameObject g in Subtree(go)) RefreshObject(g, activate);
		EndRefresh();
	}

	static void RefreshObject(GameObject go, bool activate)
	{
		foreach (Component c in go.components.ToArray()) RefreshComponent(c, activate);
	}

	static void RefreshComponent(Component c, bool activate)
	{
		if (activate && !c.awoken && Live(c))
		{
			c.awoken = true;
			c.OnAwake();
		}
		bool on = c.IsEnabled && Live(c);
		if (on && activate && c.awoken && !c.enableNotified)
		{
			c.enableNotified = true;
			c.OnEnableHook();
		}
		else if (!on && c.enableNotified)
		{
			c.enableNotified = false;
			c.OnDisableHook();
		}
		MonoBehaviour b = c as MonoBehaviour;
		if (b != null && b.running > 0 && !Live(c)) b.StopCoroutines(null);
	}

	// Animations play automatically once the whole batch of Awake calls is done (so Awake can turn it off).
	static void EndRefresh()
	{
		refreshDepth--;
		if (refreshDepth > 0 || autoPlay.Count == 0) return;
		Animation[] list = autoPlay.ToArray();
		autoPlay.Clear();
		foreach (Animation a in list)
		{
			if (a.playAutomatically && a.clip != null && a.enabled && Live(a)) a.Play();
		}
	}

	static List<GameObject> Subtree(GameObject go)
	{
		List<GameObject> list = new List<GameObject>();
		AddSubtree(go.transform, list);
		return list;
	}

	static void AddSubtree(Transform t, List<GameObject> list)
	{
		list.Add(t.m_GameObject);
		foreach (Transform child in t.children.ToArray()) AddSubtree(child, list);
	}

	// Runs the waiting Awake/OnEnable calls, object by object in creation order.
	static void FlushPending()
	{
		refreshDepth++;
		while (pending.Count > 0)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject g in pending) all.AddRange(Subtree(g));
			pending.Clear();
			foreach (GameObject g in all.Distinct().OrderBy(g => g.id)) RefreshObject(g, true);
		}
		EndRefresh();
	}

	static void RunStarts()
	{
		bool any = true;
		while (any)
		{
			any = false;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !b.awoken || !b.enabled || !Live(b)) continue;
				b.started = true;
				any = true;
				IEnumerator routine = Call(b, FindMessage(b.GetType(), "Start"), null) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
		}
	}

	static void Send(string message)
	{
		foreach (MonoBehaviour b in behaviours.ToArray())
		{
			if (!b.started || !b.enabled || !Live(b)) continue;
			MethodInfo m = FindMessage(b.GetType(), message);
			if (m != null) Call(b, m, null);
		}
	}

	static void RunInvokes()
	{
		double now = Time.now;
		var due = invokes.Where(i => i.time <= now).OrderBy(i => i.time).ToList();
		invokes.RemoveAll(i => i.time <= now);
		foreach (var i in due)
		{
			if (i.target.destroyed) continue;
			MethodInfo m = FindMessage(i.target.GetType(), i.method);
			if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			else Call(i.target, m, null);
		}
	}

	static void RunCoroutines()
	{
		foreach (Coroutine c in coroutines.ToArray())
		{
			if (!c.done && c.Ready()) c.Run();
		}
		coroutines.RemoveAll(c => c.done);
	}

	static void DestroyNow(GameObject go)
	{
		List<GameObject> tree = Subtree(go);
		foreach (GameObject g in tree) g.dying = true;
		foreach (GameObject g in tree) RefreshObject(g, false);
		foreach (GameObject g in tree)
		{
			g.destroyed = true;
			foreach (Component k in g.components) k.destroyed = true;
		}
		Transform parent = go.transform.m_Parent;
		if ((object)parent != null) parent.children.Remove(go.transform);
		Compact();
	}

	static void Compact()
	{
		gameObjects.RemoveAll(g => g.destroyed);
		behaviours.RemoveAll(b => b.destroyed);
		animations.RemoveAll(a => a.destroyed);
		audioSources.RemoveAll(a => a.destroyed);
		coroutines.RemoveAll(c => c.owner.destroyed);
		invokes.RemoveAll(i => i.target.destroyed);
	}

	static void RunLoads()
	{
		foreach (var load in loads.ToArray())
		{
			if (load.frame > frame) continue;
			loads.Remove(load);
			LoadNow(load.name);
			if (load.op != null)
			{
				load.op.progress = 1f;
				load.op.isDone = true;
			}
		}
	}

	// Destroys the scene (but DontDestroyOnLoad roots and assets), then runs the level's builder with Awake deferred.
	internal static void LoadNow(string name)
	{
		Action build;
		if (!Application.levels.TryGetValue(name, out build))
		{
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
			return;
		}
		foreach (GameObject g in gameObjects.ToArray())
		{
			if (!g.destroyed && !g.isAsset && !g.dontDestroy && (object)g.transform.m_Parent == null) DestroyNow(g);
		}
		Application.loadedLevelName = name;
		Time.levelLoadTime = Time.now;
		loadDepth++;
		try
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			FlushPending();
		}
		finally
		{
			loadDepth--;
		}
	}

	internal static Object[] FindObjects(Type type, bool all)
	{
		List<Object> result = new List<Object>();
		foreach (GameObject go in gameObjects)
		{
			if (go.destroyed || (!all && (!go.activeInHierarchy || go.IsAsset))) continue;
			if (type.IsInstanceOfType(go)) result.Add(go);
			foreach (Component c in go.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
		}
		if (all || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) Object.AddOthers(type, result);
		Object[] array = (Object[])Array.CreateInstance(type, result.Count);
		result.CopyTo(array);
		return array;
	}

	// A message method found by name on the most derived type first, public or not, as Unity does.
	internal static MethodInfo FindMessage(Type type, string name)
	{
		MethodInfo found;
		if (messages.TryGetValue((type, name), out found)) return found;
		for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
		{
			found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
		}
		messages[(type, name)] = found;
		return found;
	}

	// Script exceptions are logged (Debug.LogException) and the frame goes on, as in Unity.
	internal static object Call(object target, MethodInfo method, object[] args)
	{
		if (method == null) return null;
		try
		{
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}
}

public class MonoBehaviour : Behaviour
{
	[NonSerialized] internal bool started;
	[NonSerialized] internal int running;

	internal override void OnAwake() { PlayerLoop.Call(this, PlayerLoop.FindMessage(GetType(), "Awake"), null); }
	internal override void OnEnableHook() { PlayerLoop.Call(this, PlayerLoop.FindMessage(GetType(), "OnEnable"), null); }
	internal override void OnDisableHook() { PlayerLoop.Call(this, PlayerLoop.FindMessage(GetType(), "OnDisable"), null); }

	// Calls the method by name after the delay (scaled time).
	public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add((this, methodName, Time.now + time)); }

	// Runs the routine at once up to its first yield.
	public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

	public Coroutine StartCoroutine(string methodName)
	{
		MethodInfo m = PlayerLoop.FindMessage(GetType(), methodName);
		IEnumerator routine = m != null ? PlayerLoop.Call(this, m, null) as IEnumerator : null;
		if (routine == null)
		{
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		return Start(routine, methodName);
	}

	public void StopCoroutine(string methodName) { StopCoroutines(methodName); }

	Coroutine Start(IEnumerator routine, string methodName)
	{
		if (!gameObject.activeInHierarchy)
		{
			Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			return null;
		}
		Coroutine c = new Coroutine(this, routine, methodName);
		running++;
		PlayerLoop.coroutines.Add(c);
		c.Run();
		return c;
	}

	internal void StopCoroutines(string methodName)
	{
		foreach (Coroutine c in PlayerLoop.coroutines)
		{
			if (c.owner == this && !c.done && (methodName == null || c.methodName == methodName)) c.Finish();
		}
	}
}

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

	public static ScriptableObject CreateInstance(Type type)
	{
		ScriptableObject s = (ScriptableObject)Activator.CreateInstance(type, true);
		PlayerLoop.Call(s, PlayerLoop.FindMessage(type, "Awake"), null);
		PlayerLoop.Call(s, PlayerLoop.FindMessage(type, "OnEnable"), null);
		return s;
	}
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
	internal readonly float seconds;

	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// Done when the level load or unload it stands for has happened.
public class AsyncOperation : YieldInstruction
{
	public bool isDone { get; internal set; }
	public float progress { get; internal set; }
}

public sealed class Coroutine : YieldInstruction
{
	internal readonly MonoBehaviour owner;
	internal readonly string methodName;
	readonly IEnumerator routine;
	internal bool done;
	object wait;
	Coroutine waiter;
	int yieldFrame;
	double resumeTime;

	internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
	{
		this.owner = owner;
		this.routine = routine;
		this.methodName = methodName;
	}

	internal bool Ready()
	{
		if (wait is Coroutine) return ((Coroutine)wait).done;
		if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
		if (yieldFrame == PlayerLoop.frame) return false;
		return !(wait is WaitForSeconds) || Time.now >= resumeTime - 1E-6;
	}

	internal void Run()
	{
		bool more;
		try
		{
			more = routine.MoveNext();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			more = false;
		}
		if (done) return;
		if (!more)
		{
			Finish();
			// The coroutine that waits for this one goes on at once.
			if (waiter != null && !waiter.done && waiter.wait == this) waiter.Run();
			return;
		}
		wait = routine.Current;
		yieldFrame = PlayerLoop.frame;
		if (wait is WaitForSeconds) resumeTime = Time.now + ((WaitForSeconds)wait).seconds;
		if (wait is Coroutine) ((Coroutine)wait).waiter = this;
	}

	internal void Finish()
	{
		if (done) return;
		done = true;
		owner.running--;
	}
}

public static class Time
{
	internal static double now, realtime, levelLoadTime;
	internal static bool inFixedStep;

	// FixedUpdate sees fixedDeltaTime, as in Unity.
	public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : PlayerLoop.FrameTime * timeScale; } }
	public static float fixedDeltaTime { get; set; } = 0.02f;
	/// <summary>
	/// This is the scaled clock as it stood at the start of the Step, inside FixedUpdate too, where
	/// Unity returns Time.fixedTime instead.
	/// </summary>
	public static float time { get { return (float)now; } }
	/// <summary>
	/// In this stub the value advances by FrameTime on each Step and stays still between Steps,
	/// unlike Unity, where it follows the real clock.
	/// </summary>
	public static float realtimeSinceStartup { get { return (float)realtime; } }
	public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
	public static float timeScale { get; set; } = 1f;
}
