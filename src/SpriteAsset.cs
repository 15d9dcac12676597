/*
 * Holds an atlas texture, its material and the frames read from a text description beside it.
 * Reimport reads path + designation + ".txt", groups the values under each quoted frame name, and
 * turns each group into a SpriteAssetFrame whose UVs are computed against the texture size.
 * CreateSpriteObject then uses one frame to build a child GameObject with a Sprite component and a
 * centred quad mesh, scaled by sizePercent. ImportAtlas sets the fields Reimport needs, so it must
 * run before Reimport.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[System.Serializable]
public class SpriteAsset : ScriptableObject {
    public string designation;
    public string path;
    public Texture2D texture;
    public Material material;
    public TextAsset description;
    public List<SpriteAssetFrame> frames;
    public List<SpriteAssetEvent> events;
	public Vector2 commonSize;

	/// <summary>
	/// Each char in plChars maps to the engChars char at the same index, so the two arrays must
	/// keep equal length and matching order.
	/// </summary>
	static char[] plChars = {'ą', 'ć', 'ę', 'ł', 'ń', 'ó', 'ś', 'ź', 'ż', 'Ą', 'Ć', 'Ę', 'Ł', 'Ń', 'Ó', 'Ś', 'Ź', 'Ż'};
	static char[] engChars = {'a', 'c', 'e', 'l', 'n', 'o', 's', 'z', 'z', 'A', 'C', 'E', 'L', 'N', 'O', 'S', 'Z', 'Z'};
	/// <summary>
	/// The material gets the texture before Reimport, which needs path, designation and texture
	/// already set.
	/// </summary>
	public void ImportAtlas(string name, string path, TextAsset description, Texture2D texture, Material material) {
		designation = name;
		this.path = path;
		this.description = description;
		this.texture = texture;
		this.material = material;
		material.mainTexture = this.texture;
		Reimport();
	}

	public void CreateSpriteObject(int frameIdx, float sizePercent, Transform parent) {
		GameObject spriteObject = new GameObject(frames[frameIdx].name);
		Transform tr = spriteObject.transform;
		tr.parent = parent;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		
		Vector3 shift = Vector3.zero;
        // Places the object at the centre of the trimmed sprite within its source frame, with y
        // flipped because the rect's yMin counts from the top: for source height 64, rect y 10 and
        // height 20, y = 64 - 10 - 10 = 44, then scaled by sizePercent.
        shift.x = frames[frameIdx].spriteSouceUvRect.xMin + frames[frameIdx].spriteSouceUvRect.width / 2;
        shift.y = frames[frameIdx].sourceSize.y - frames[frameIdx].spriteSouceUvRect.yMin - frames[frameIdx].spriteSouceUvRect.height / 2;
		shift *= sizePercent;
		tr.localPosition = shift;

		Sprite sprite = spriteObject.AddComponent(typeof(Sprite)) as Sprite;
		sprite.spriteAsset = this;
		sprite.frame = frames[frameIdx];
		sprite.frameIdx = frameIdx;
		sprite.sizePercent = sizePercent;
		Mesh mesh = new Mesh();
		MeshFilter filter = spriteObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
		MeshRenderer rend = spriteObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        Rect frameRect = frames[frameIdx].textureRect;
        // Corners run top-left, top-right, bottom-right, bottom-left to match uvRect; for rotated
        // frames RecalculateUVRect swaps width and height when reading the atlas, so this quad
        // stays upright.
        Vector3[] vertices = new Vector3[4]{
            new Vector3(frameRect.width / -2, frameRect.height / 2, 0), 
            new Vector3(frameRect.width / 2, frameRect.height / 2, 0), 
            new Vector3(frameRect.width / 2, frameRect.height / -2, 0), 
            new Vector3(frameRect.width / -2, frameRect.height / -2, 0)
        };
        for (int i = 0; i < vertices.Length; i++)
            vertices[i] *= sizePercent;
		// Two triangles, 0-1-2 and 2-3-0, which only cover the quad because vertices and UVs both
		// list corners clockwise from top-left.
		int[] triangles = new int[6]{0, 1, 2, 2, 3, 0};		// from special order!!!

		// The vertices and UVs are also kept on the Sprite, and Wake runs only after the mesh and
		// material are assigned.
		for (int i = 0; i < vertices.Length; i++)
			sprite.meshVertices[i] = vertices[i];
		for (int i = 0; i < frames[frameIdx].uvRect.Length; i++)
			sprite.meshUvs[i] = frames[frameIdx].uvRect[i];
		mesh.vertices = sprite.meshVertices;
		mesh.triangles = triangles;
		// All three UV channels get the same coordinates.
		mesh.uv2 = mesh.uv1 = mesh.uv = sprite.meshUvs;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		filter.mesh = mesh;
		rend.material = material;
		sprite.Wake();
	}

	/// <summary>
	/// Exact, case-sensitive match; returns -1 when absent, so check the result before indexing
	/// frames.
	/// </summary>
	public int FindSpriteIndexByName(string name) {
		for (int i = 0; i < frames.Count; i++)
			if (frames[i].name.Equals(name))
				return i;
		return -1;
	}

	/// <summary>
	/// Each run of whitespace becomes a single underscore and every ".png" or ".PNG" is removed
	/// anywhere in the result, e.g. "big  ship.png" gives "big_ship".
	/// </summary>
	public static string ParseFrameName(string name) {
		StringBuilder sb = new StringBuilder();
		bool whitesp = false;
		for (int i = 0; i < name.Length; i++) {
			if (Char.IsWhiteSpace(name[i])) {
				if (!whitesp) {
					sb.Append('_');
					whitesp = true;
				}
			}
			else {
				int idx = Array.IndexOf(plChars, name[i]);
				if (idx >= 0)
					sb.Append(engChars[idx]);
				else
					sb.Append(name[i]);
				whitesp = false;
			}
		}
		return sb.ToString().Replace(".png", string.Empty).Replace(".PNG", string.Empty);
	}

	public void Reimport() {
		var importedFrames = new Dictionary<int, List<string>>();
		// READ
		try {
			// A frame starts at a line beginning with a quote; its name is the text between the
			// first and last quote, and each later line containing ": " adds the text after it,
			// with commas trimmed from both ends, until a "}," line.
			using (StreamReader reader = new StreamReader(path + designation + ".txt", Encoding.GetEncoding(1250))) {
				string line;
				while((line = reader.ReadLine()) != null)
				{
					if (string.IsNullOrEmpty(line) || !line.StartsWith("\"")) continue;
					// Keys are 0, 1, 2 in read order, so the dictionary is indexed like a list by
					// frame number.
					importedFrames.Add(importedFrames.Count, new List<string>());
					importedFrames[importedFrames.Count - 1].Add(line.Substring(1, line.LastIndexOf("\"") - 1));
					while((line = reader.ReadLine()) != null && !line.Equals("},")) {
						if (line.Contains(": ")) 
							importedFrames[importedFrames.Count - 1].Add(line.Substring(line.IndexOf(": ") + 2).Trim(','));
					}
				}
			}
		// PARSE
			if (frames == null)
				frames = new List<SpriteAssetFrame>();
			else
				frames.Clear();
			for (int i = 0; i < importedFrames.Count; i++) {
				importedFrames[i][0] = ParseFrameName(importedFrames[i][0]);
				// Values 1 to 5 are taken by position as frame rect, rotated, trimmed, source rect
				// and source size, so the description must list them in that order.
				frames.Add(new SpriteAssetFrame(importedFrames[i][0], importedFrames[i][1], importedFrames[i][2], importedFrames[i][3], importedFrames[i][4], importedFrames[i][5]));
				frames[i].RecalculateUVRect(texture.width, texture.height);
			}

			// commonSize stays zero for an empty atlas; otherwise every frame must match the first
			// frame's sourceSize, and this exception, like any read or parse error, is only logged
			// by the catch below.
			commonSize = Vector2.zero;
			if (frames.Count == 0)
				return;
			commonSize = frames[0].sourceSize;
			for (int i = 1; i < frames.Count; i++) {
				if (!commonSize.Equals(frames[i].sourceSize))
					throw new UnityException("Different frame sizes! DO NOT USE \"INNER PADDING\" AND \"EXTRUDE\"! " + commonSize.ToString() + " " + frames[i].sourceSize.ToString());
			}
		}
		catch(Exception e) {
			Debug.Log(e);
		}
	}
	
	/// <summary>
	/// Logs the name of every Sprite found in the loaded scenes.
	/// </summary>
	void FindSpriteObjects() {
		var sprites = GameObject.FindObjectsOfType(typeof(Sprite)) as Sprite[];
		for (int i = 0; i < sprites.Length; i++) {
			Debug.Log(sprites[i].name);
		}
	}
}
