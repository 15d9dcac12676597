// Stand-in for the Unity engine: Mesh, MeshFilter, Renderer, Material, Shader, textures and TextAsset (data only, no drawing).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine;

// The array properties hand out and take copies, as in Unity.
public sealed class Mesh : Object
{
	Vector3[] m_Vertices = new Vector3[0];
	Vector2[] m_Uv = new Vector2[0], m_Uv1 = new Vector2[0], m_Uv2 = new Vector2[0];
	int[] m_Triangles = new int[0];

	public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
	public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
	public Vector2[] uv1 { get { return (Vector2[])m_Uv1.Clone(); } set { m_Uv1 = Copy(value); } }
	public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
	public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Copy(value); RecalculateBounds(); } }
	public Bounds bounds { get; set; }

	static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }

	public void MarkDynamic() { }
	/// <summary>
	/// Does nothing here, and the mesh keeps no normals at all, whereas Unity's RecalculateNormals
	/// computes the vertex normals from the triangles.
	/// </summary>
	public void RecalculateNormals() { }

	public void RecalculateBounds()
	{
		if (m_Vertices.Length == 0)
		{
			bounds = new Bounds();
			return;
		}
		Vector3 min = m_Vertices[0], max = m_Vertices[0];
		foreach (Vector3 v in m_Vertices)
		{
			min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
			max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
		}
		bounds = new Bounds((min + max) * 0.5f, max - min);
	}
}

public sealed class MeshFilter : Component
{
	Mesh m_Mesh;
	[NonSerialized] bool m_Own;

	public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }

	// The first read copies the shared mesh into one of this filter's own.
	public Mesh mesh
	{
		get
		{
			if (!m_Own && m_Mesh != null)
			{
				Mesh copy = (Mesh)m_Mesh.CloneAsset();
				copy.name = m_Mesh.name + " Instance";
				m_Mesh = copy;
				m_Own = true;
			}
			return m_Mesh;
		}
		set { m_Mesh = value; m_Own = true; }
	}
}

public class Renderer : Component
{
	Material m_Material;
	[NonSerialized] bool m_Own;

	public bool enabled { get; set; } = true;
	public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Own = false; } }

	// The first read copies the shared material into one of this renderer's own; a material
	// assigned here is shared like one assigned to sharedMaterial, as in Unity.
	public Material material
	{
		get
		{
			if (!m_Own && m_Material != null)
			{
				Material copy = new Material(m_Material);
				copy.name = m_Material.name + " (Instance)";
				m_Material = copy;
				m_Own = true;
			}
			return m_Material;
		}
		set { m_Material = value; m_Own = false; }
	}
}

public class MeshRenderer : Renderer { }

public class Material : Object
{
	readonly Dictionary<int, float> floats = new Dictionary<int, float>();
	readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
	static readonly int colorId = Shader.PropertyToID("_Color");

	public Material(Shader shader) { this.shader = shader; }

	public Material(Material source)
	{
		shader = source.shader;
		mainTexture = source.mainTexture;
		name = source.name;
		floats = new Dictionary<int, float>(source.floats);
		vectors = new Dictionary<int, Vector4>(source.vectors);
	}

	internal override Object CloneAsset() { return new Material(this); }

	public Shader shader { get; set; }
	public Texture mainTexture { get; set; }

	public Color color
	{
		get
		{
			Vector4 v;
			return vectors.TryGetValue(colorId, out v) ? new Color(v.x, v.y, v.z, v.w) : Color.white;
		}
		set { vectors[colorId] = value; }
	}

	public float GetFloat(int nameID)
	{
		float f;
		return floats.TryGetValue(nameID, out f) ? f : 0f;
	}

	public void SetFloat(int nameID, float value) { floats[nameID] = value; }
	public void SetVector(int nameID, Vector4 vector) { vectors[nameID] = vector; }
}

public sealed class Shader : Object
{
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

	Shader() { }

	public static int PropertyToID(string name)
	{
		int id;
		if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
		return id;
	}

	// Any name gives a shader (the same object for the same name).
	public static Shader Find(string name)
	{
		Shader s;
		// Unity's Shader.Find gives null for a shader it does not have, whereas here an unknown
		// name registers and returns a new shader with that name.
		if (!shaders.TryGetValue(name, out s))
		{
			s = new Shader();
			s.name = name;
			shaders[name] = s;
		}
		return s;
	}
}

public class Texture : Object
{
	internal int m_Width, m_Height;

	public virtual int width { get { return m_Width; } }
	public virtual int height { get { return m_Height; } }
}

public sealed class Texture2D : Texture
{
	public Texture2D(int width, int height)
	{
		m_Width = width;
		m_Height = height;
		format = TextureFormat.ARGB32;
		int levels = 1;
		for (int s = Math.Max(width, height); s > 1; s /= 2) levels++;
		mipmapCount = levels;
	}

	public TextureFormat format { get; private set; }
	public int mipmapCount { get; private set; }
}

public sealed class Cubemap : Texture
{
	public Cubemap(int size, TextureFormat format, bool mipmap)
	{
		// The mipmap flag is dropped here and the cubemap has no mipmapCount, whereas Unity gives
		// the cubemap a mip chain when the flag is true.
		m_Width = m_Height = size;
		this.format = format;
	}

	public TextureFormat format { get; private set; }
}

public class TextAsset : Object
{
	readonly byte[] m_Bytes;

	public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
	internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

	// UTF-8, byte order mark left out.
	public string text
	{
		get
		{
			int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
		}
	}
}
