using System.Collections.Generic;
using UnityEngine;

public class SpriteChar {
	public int id;				// Unicode encoding index
	public Rect UVs;			// box surrounding the char
	public float xOffset;		// X shift
	public float yOffset;		// Y shift
	public float xAdvance;
	public Dictionary<char, float> kernings;
    public Dictionary<char, float> origKernings;    // In case of a multiscaling text block

	/// <summary>
	/// Returns 0 when there is no table or no entry for prevChar.
	/// </summary>
	public float GetKerning(char prevChar) {
		if (kernings == null)
			return 0;
		float kerning = 0;
		kernings.TryGetValue(prevChar, out kerning);
		return kerning;
	}
}
