// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, Transform and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
	[NonSerialized] internal int id;
	[NonSerialized] internal bool destroyed, dying;
	[NonSerialized] string m_Name = "";
	static int nextId;
	// Objects other than GameObjects and components (assets such as materials and clips), for FindObjectsOfTypeAll.
	static readonly List<WeakReference<Object>> others = new List<WeakReference<Object>>();
	static int pruneAt = 1024;

	public Object()
	{
		id = ++nextId;
		if (!(this is GameObject) && !(this is Component))
		{
			Track(this);
		}
	}

	static void Track(Object o)
	{
		if (others.Count >= pruneAt)
		{
			others.RemoveAll(w => !w.TryGetTarget(out Object t) || t.destroyed);
			pruneAt = Math.Max(1024, others.Count * 2);
		}
		others.Add(new WeakReference<Object>(o));
	}

	internal static void AddOthers(Type type, List<Object> result)
	{
		foreach (WeakReference<Object> w in others)
		{
			if (w.TryGetTarget(out Object o) && !o.destroyed && type.IsInstanceOfType(o))
			{
				result.Add(o);
			}
		}
	}

	public string name
	{
		get { Component c = this as Component; return (object)c != null ? c.m_GameObject.name : m_Name; }
		set { Component c = this as Component; if ((object)c != null) c.m_GameObject.name = value; else m_Name = value; }
	}

	static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

	// A destroyed object compares equal to null, as in Unity.
	public static bool operator ==(Object x, Object y)
	{
		bool xNull = IsNull(x), yNull = IsNull(y);
		return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
	}

	public static bool operator !=(Object x, Object y) { return !(x == y); }

	public override bool Equals(object other)
	{
		if (other != null && !(other is Object)) return false;
		return this == (Object)other;
	}

	public override int GetHashCode() { return id; }
	public override string ToString() { return name + " (" + GetType().FullName + ")"; }

	// A copy of a non-GameObject asset (Instantiate of a material, mesh ...).
	internal virtual Object CloneAsset()
	{
		Object c = (Object)MemberwiseClone();
		c.id = ++nextId;
		Track(c);
		return c;
	}

	public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }

	public static void DontDestroyOnLoad(Object target)
	{
		GameObject go = target as GameObject;
		if (go == null && target is Component) go = ((Component)target).m_GameObject;
		if (go != null) go.dontDestroy = true;
	}

	public static Object FindObjectOfType(Type type)
	{
		Object[] found = FindObjectsOfType(type);
		return found.Length > 0 ? found[0] : null;
	}

	public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

	// Scene objects active in hierarchy, in creation order; the array has the element type asked for.
	public static Object[] FindObjectsOfType(Type type) { return PlayerLoop.FindObjects(type, false); }
}

public sealed class GameObject : Object
{
	[NonSerialized] internal readonly List<Component> components = new List<Component>();
	[NonSerialized] internal bool activeFlag = true, isAsset, dontDestroy;
	[NonSerialized] readonly Transform m_Transform;
	/// <summary>
	/// This stub accepts any int, while Unity's layer setter only takes 0 to 31 and logs an error
	/// for other values.
	/// </summary>
	public int layer;

	public GameObject() : this("New Game Object") { }

	public GameObject(string name)
	{
		this.name = name;
		PlayerLoop.gameObjects.Add(this);
		m_Transform = (Transform)Attach(typeof(Transform));
	}

	public Transform transform { get { return m_Transform; } }
	public bool activeSelf { get { return activeFlag; } }

	public bool activeInHierarchy
	{
		get
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeFlag || t.m_GameObject.destroyed) return false;
			}
			return true;
		}
	}

	// In a registered asset tree (out of the scene).
	internal bool IsAsset
	{
		get
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (t.m_GameObject.isAsset) return true;
			}
			return false;
		}
	}

	public Animation animation { get { return GetComponent<Animation>(); } }
	public Camera camera { get { return GetComponent<Camera>(); } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

	public void SetActive(bool value)
	{
		if (activeFlag == value) return;
		activeFlag = value;
		PlayerLoop.Refresh(this);
	}

	public void SetActiveRecursively(bool state)
	{
		SetFlagRecursively(m_Transform, state);
		PlayerLoop.Refresh(this);
	}

	static void SetFlagRecursively(Transform t, bool state)
	{
		t.m_GameObject.activeFlag = state;
		foreach (Transform child in t.children) SetFlagRecursively(child, state);
	}

	internal Component Attach(Type type)
	{
		Component c = (Component)Activator.CreateInstance(type, true);
		c.m_GameObject = this;
		components.Add(c);
		PlayerLoop.Register(c);
		return c;
	}

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

	public Component AddComponent(Type componentType)
	{
		foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
		{
			foreach (Type required in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
			{
				if (required != null && !required.IsAbstract && GetComponent(required) == null) AddComponent(required);
			}
		}
		Component c = Attach(componentType);
		PlayerLoop.Refresh(c);
		return c;
	}

	public Component GetComponent(Type type)
	{
		foreach (Component c in components)
		{
			if (type.IsInstanceOfType(c) && !c.destroyed) return c;
		}
		return null;
	}

	public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

	public T[] GetComponents<T>() where T : Component
	{
		List<T> result = new List<T>();
		foreach (Component c in components)
		{
			if (c is T && !c.destroyed) result.Add((T)c);
		}
		return result.ToArray();
	}

	public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

	public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
	{
		List<T> result = new List<T>();
		Collect(m_Transform, includeInactive, result);
		return result.ToArray();
	}

	static void Collect<T>(Transform t, bool includeInactive, List<T> result) where T : Component
	{
		if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
		foreach (Component c in t.m_GameObject.components)
		{
			if (c is T && !c.destroyed) result.Add((T)c);
		}
		foreach (Transform child in t.children) Collect(child, includeInactive, result);
	}

	// An active scene object by name, or by path ("Root/Child") from a root object.
	public static GameObject Find(string name)
	{
		string path = name.TrimStart('/');
		int slash = path.IndexOf('/');
		foreach (GameObject go in PlayerLoop.gameObjects)
		{
			if (go.destroyed || !go.activeInHierarchy || go.IsAsset) continue;
			if (slash < 0 && path == name)
			{
				if (go.name == name) return go;
				continue;
			}
			if ((object)go.m_Transform.m_Parent != null || go.name != (slash < 0 ? path : path.Substring(0, slash))) continue;
			Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
			if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
		}
		return null;
	}
}

public class Component : Object
{
	[NonSerialized] internal GameObject m_GameObject;
	// awoken: Awake has run; enableNotified: OnEnable has run without a matching OnDisable.
	[NonSerialized] internal bool awoken, enableNotified;

	public GameObject gameObject { get { return m_GameObject; } }
	public Transform transform { get { return m_GameObject.transform; } }
	public Animation animation { get { return m_GameObject.animation; } }
	public Camera camera { get { return m_GameObject.camera; } }
	public Collider collider { get { return m_GameObject.collider; } }
	public Collider2D collider2D { get { return m_GameObject.collider2D; } }
	public Renderer renderer { get { return m_GameObject.renderer; } }
	public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }

	public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
	public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
	public T[] GetComponents<T>() where T : Component { return m_GameObject.GetComponents<T>(); }
	public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(false); }
	public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

	internal virtual bool IsEnabled { get { return true; } }
	internal virtual void OnAwake() { }
	internal virtual void OnEnableHook() { }
	internal virtual void OnDisableHook() { }
}

public class Behaviour : Component
{
	bool m_Enabled = true;

	public bool enabled
	{
		get { return m_Enabled; }
		set
		{
			if (m_Enabled == value) return;
			m_Enabled = value;
			PlayerLoop.Refresh(this);
		}
	}

	internal override bool IsEnabled { get { return m_Enabled; } }
}

// Positions and scales compose through the parents; rotations are kept but ignored in the math.
public class Transform : Component
{
	Vector3 m_LocalPosition;
	Quaternion m_LocalRotation = Quaternion.identity;
	Vector3 m_LocalScale = Vector3.one;
	[NonSerialized] internal Transform m_Parent;
	[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

	internal Transform() { }

	public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
	public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
	public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

	public Vector3 position
	{
		get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
		set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
	}

	public Quaternion rotation
	{
		get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
		set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
	}

	public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

	// Setting the parent keeps the world position, scale and rotation (Unity 4).
	public Transform parent
	{
		get { return m_Parent; }
		set
		{
			if (ReferenceEquals(value, m_Parent)) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if ((object)m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = value;
			if ((object)value != null) value.children.Add(this);
			position = p;
			m_LocalScale = (object)value == null ? s : Vector3.Divide(s, value.lossyScale);
			rotation = r;
			PlayerLoop.Refresh(m_GameObject);
		}
	}

	public int childCount { get { return children.Count; } }
	/// <summary>
	/// An index out of range throws ArgumentOutOfRangeException from the list in this stub, while
	/// Unity throws a UnityException saying the Transform child is out of bounds.
	/// </summary>
	public Transform GetChild(int index) { return children[index]; }

	public Transform Find(string name)
	{
		Transform t = this;
		foreach (string part in name.Split('/'))
		{
			t = t.children.Find(c => c.m_GameObject.name == part);
			if ((object)t == null) return null;
		}
		return t;
	}

	public Vector3 TransformPoint(Vector3 position)
	{
		Vector3 p = m_LocalPosition + Vector3.Scale(m_LocalScale, position);
		return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
	}

	public Vector3 InverseTransformPoint(Vector3 position)
	{
		Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
		return Vector3.Divide(p - m_LocalPosition, m_LocalScale);
	}
}

// Instantiate: copies a GameObject tree the way Unity's serialization would.
static class Cloner
{
	static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

	internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
	{
		if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
		GameObject source = original as GameObject;
		if (source == null && original is Component) source = ((Component)original).m_GameObject;
		if (source == null)
		{
			Object copy = original.CloneAsset();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		List<Component> sources = new List<Component>();
		GameObject root;
		PlayerLoop.deferDepth++;
		try
		{
			root = CopyTree(source, null, map, sources);
			foreach (Component c in sources) CopyFields(c, map[c], c.GetType(), map, 0);
			root.name = source.name + "(Clone)";
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
		}
		finally
		{
			PlayerLoop.deferDepth--;
		}
		PlayerLoop.Refresh(root);
		return map[original];
	}

	static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
	{
		GameObject copy = new GameObject(source.name);
		copy.activeFlag = source.activeFlag;
		copy.layer = source.layer;
		map[source] = copy;
		map[source.transform] = copy.transform;
		sources.Add(source.transform);
		if ((object)parent != null)
		{
			copy.transform.m_Parent = parent;
			parent.children.Add(copy.transform);
		}
		foreach (Component c in source.components.ToArray())
		{
			if (c is Transform || c.destroyed) continue;
			map[c] = copy.Attach(c.GetType());
			sources.Add(c);
		}
		foreach (Transform child in source.transform.children.ToArray()) CopyTree(child.m_GameObject, copy.transform, map, sources);
		return copy;
	}

	static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

	// Engine types copy all their fields but [NonSerialized] ones; script types copy what Unity serializes.
	static FieldInfo[] Fields(Type type)
	{
		FieldInfo[] fields;
		if (fieldCache.TryGetValue(type, out fields)) return fields;
		List<FieldInfo> list = new List<FieldInfo>();
		for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
		{
			bool engine = IsEngine(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
				if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) list.Add(f);
			}
		}
		fields = list.ToArray();
		fieldCache[type] = fields;
		return fields;
	}

	static bool Serializable(Type t)
	{
		if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
		if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
		if (IsEngine(t)) return t.IsValueType;
		return UserSerializable(t);
	}

	static bool UserSerializable(Type t)
	{
		return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
			&& !IsEngine(t) && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
	}

	static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
	{
		foreach (FieldInfo f in Fields(type)) f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
	}

	static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
	{
		// A null value stays null in this stub, even for a field whose type is a [Serializable]
		// class, while Unity's serializer has no null for such fields and gives the clone a new
		// instance instead.
		if (value == null) return null;
		Object o = value as Object;
		if ((object)o != null) return map.TryGetValue(o, out Object mapped) ? mapped : o;
		Type t = value.GetType();
		if (t.IsPrimitive || t.IsEnum || value is string) return value;
		Array array = value as Array;
		if (array != null)
		{
			if (array.Rank != 1) return value;
			Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
			for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
			return copy;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList copy = (IList)Activator.CreateInstance(t);
			foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth));
			return copy;
		}
		// Unity copies [Serializable] classes by value, up to 7 levels deep.
		if (depth < 7 && UserSerializable(t))
		{
			object copy = t.IsValueType ? value : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
			CopyFields(value, copy, t, map, depth + 1);
			return copy;
		}
		return value;
	}
}
