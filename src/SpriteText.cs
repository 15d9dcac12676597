/*
 * Lays a string out as one textured quad per glyph in a mesh, using the SpriteFont that FontStore
 * returns for the font asset. Layout runs on Awake and again on every Text assignment. Glyph
 * metrics come in font pixels and are scaled so that the font's line height equals characterSize.
 * The laid-out size is kept in world units, and PixelSize turns it into screen pixels through the
 * main camera.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text laid out with a SpriteFont into its object's mesh: one quad per glyph, lines
/// characterSize high and characterSize * lineSpacing apart, starting at the object's origin
/// and growing right and down.
/// </summary>
public class SpriteText : MonoBehaviour {
	public TextAsset font;
	public float characterSize = 1.0f;
	public float lineSpacing = 1.1f;
	[SerializeField]
	private string text = "";

	private Vector2 size;

	void Awake() {
		Layout();
	}

	public string Text {
		get {
			return text;
		}
		set {
			text = value;
			Layout();
		}
	}

	/// <summary>
	/// Size of the laid-out text in screen pixels.
	/// </summary>
	public Vector2 PixelSize {
		get {
			float k = getWorldUnitsPerScreenPixel();
			return new Vector2(size.x * transform.lossyScale.x / k, size.y * transform.lossyScale.y / k);
		}
	}

	public float getWorldUnitsPerScreenPixel() {
		Camera cam = Camera.main;
		if (cam == null) {
			return 1.0f;
		}
		// An orthographic view spans twice orthographicSize vertically over Screen.height pixels,
		// so size 5 on a 1000-pixel screen gives 0.01 units per pixel.
		return cam.orthographicSize * 2.0f / Screen.height;
	}

	private void Layout() {
		SpriteFont spriteFont = FontStore.GetFont(font);
		// With no font or no text only size is zeroed, and the mesh keeps the glyphs it had
		// before.
		if (spriteFont == null || text == null) {
			size = Vector2.zero;
			return;
		}
		// A font with line height 32 and characterSize 1 gives a scale of 1/32, so a glyph 16 font
		// pixels wide spans 0.5.
		float scale = characterSize / spriteFont.lineHeight;
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		float x = 0, y = 0, width = 0;
		int lines = 1;
		char prev = (char)0;
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (c == '\n') {
				x = 0;
				y -= characterSize * lineSpacing;
				lines++;
				prev = (char)0;
				continue;
			}
			SpriteChar sc = spriteFont.GetChar(c);
			if (sc == null) {
				continue;
			}
			x += sc.GetKerning(prev) * scale;
			float left = x + sc.xOffset * scale;
			float top = y - sc.yOffset * scale;
			float w = sc.UVs.width * spriteFont.texWidth * scale;
			float h = sc.UVs.height * spriteFont.texHeight * scale;
			int v = vertices.Count;
			vertices.Add(new Vector3(left, top, 0));
			vertices.Add(new Vector3(left + w, top, 0));
			vertices.Add(new Vector3(left + w, top - h, 0));
			vertices.Add(new Vector3(left, top - h, 0));
			uvs.Add(new Vector2(sc.UVs.xMin, sc.UVs.yMax));
			uvs.Add(new Vector2(sc.UVs.xMax, sc.UVs.yMax));
			uvs.Add(new Vector2(sc.UVs.xMax, sc.UVs.yMin));
			uvs.Add(new Vector2(sc.UVs.xMin, sc.UVs.yMin));
			triangles.AddRange(new int[] { v, v + 1, v + 2, v, v + 2, v + 3 });
			x += sc.xAdvance * scale;
			width = System.Math.Max(width, x);
			prev = c;
		}
		// Three lines at characterSize 1 and spacing 1.1 give a height of 1 + 2 * 1.1 = 3.2.
		size = new Vector2(width, characterSize + (lines - 1) * characterSize * lineSpacing);

		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null) {
			mf = gameObject.AddComponent<MeshFilter>();
		}
		Mesh mesh = mf.mesh;
		if (mesh == null) {
			mesh = new Mesh();
			mf.mesh = mesh;
		}
		// Emptying the triangles first keeps old indices from pointing past a shorter vertex array
		// while that array is set.
		mesh.triangles = new int[0];
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();
	}
}
