using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bitmap font read from a plain text definition: a "common lineHeight= scaleW= scaleH="
/// line, one "char id= x= y= width= height= xoffset= yoffset= xadvance=" line per glyph and
/// "kerning first= second= amount=" lines.
/// </summary>
public class SpriteFont {
	public TextAsset fontDef;
	public float lineHeight;
	public float texWidth = 1;
	public float texHeight = 1;
	public Dictionary<int, SpriteChar> chars = new Dictionary<int, SpriteChar>();

	public SpriteFont(TextAsset fontDef) {
		this.fontDef = fontDef;
		string[] lines = fontDef.text.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			Dictionary<string, string> values = ParseLine(lines[i]);
			string tag = lines[i].Trim().Split(' ')[0];
			if (tag == "common") {
				lineHeight = Value(values, "lineHeight");
				texWidth = Value(values, "scaleW");
				texHeight = Value(values, "scaleH");
			} else if (tag == "char") {
				SpriteChar c = new SpriteChar();
				c.id = (int)Value(values, "id");
				// UVs are in 0..1 with y up, as the mesh takes them.
				c.UVs = new Rect(Value(values, "x") / texWidth, 1 - (Value(values, "y") + Value(values, "height")) / texHeight,
				                 Value(values, "width") / texWidth, Value(values, "height") / texHeight);
				c.xOffset = Value(values, "xoffset");
				c.yOffset = Value(values, "yoffset");
				c.xAdvance = Value(values, "xadvance");
				chars[c.id] = c;
			} else if (tag == "kerning") {
				SpriteChar c;
				if (chars.TryGetValue((int)Value(values, "second"), out c)) {
					if (c.kernings == null) {
						c.kernings = new Dictionary<char, float>();
					}
					c.kernings[(char)(int)Value(values, "first")] = Value(values, "amount");
				}
			}
		}
	}

	public SpriteChar GetChar(char c) {
		SpriteChar sc;
		if (chars.TryGetValue(c, out sc) || chars.TryGetValue('?', out sc)) {
			return sc;
		}
		return null;
	}

	private static Dictionary<string, string> ParseLine(string line) {
		Dictionary<string, string> values = new Dictionary<string, string>();
		string[] parts = line.Trim().Split(' ');
		for (int i = 1; i < parts.Length; i++) {
			int eq = parts[i].IndexOf('=');
			if (eq > 0) {
				values[parts[i].Substring(0, eq)] = parts[i].Substring(eq + 1).Trim('"');
			}
		}
		return values;
	}

	private static float Value(Dictionary<string, string> values, string key) {
		string v;
		return values.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : 0;
	}
}
