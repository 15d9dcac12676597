/*
 * Builds one atlas frame from the six text values Reimport collects, parsing rects and sizes from
 * compact key text by character offsets. RecalculateUVRect must then run with the texture size to
 * fill uvRect with four normalized corners in the order CreateSpriteObject's quad expects.
 */
using UnityEngine;

[System.Serializable]
public partial class SpriteAssetFrame {
    public string name;
    public Rect textureRect;
    public Vector2[] uvRect;
    public bool rotated;
    public bool trimmed;
    public Rect spriteSouceUvRect;
    public Vector2 sourceSize;

	public SpriteAssetFrame(string _name, string _frame, string _rotated, string _trimmed, string _spriteSourceFrame, string _sourceSize) {
		SetName(_name);
		SetRect(ref textureRect, _frame);
		SetFlag(ref rotated, _rotated);
		SetFlag(ref trimmed, _trimmed);
		SetRect(ref spriteSouceUvRect, _spriteSourceFrame);
		SetSourceSize(_sourceSize);
	}
	void SetName(string text) {
		name = text;
	}
	void SetFlag(ref bool flag, string text) {
		// Only the exact lowercase text "true" sets the flag; anything else, including "True",
		// gives false.
		flag = text.Equals("true");
	}
	void SetSourceSize(string text) {
        // For {"w":64,"h":32} the width starts three chars after 'w' and ends two before 'h',
        // giving "64"; the height runs from three after 'h' to the '}', giving "32".
        string width = text.Substring(text.IndexOf('w') + 3, text.IndexOf('h') - text.IndexOf('w') - 5);
        string height = text.Substring(text.IndexOf('h') + 3, text.IndexOf('}') - text.IndexOf('h') - 3);
		sourceSize.x = float.Parse(width);
		sourceSize.y = float.Parse(height);
	}
	void SetRect(ref Rect rect, string text) {
        // Expects {"x":0,"y":0,"w":64,"h":32} with no spaces, read the way SetSourceSize reads its text.
        string x = text.Substring(text.IndexOf('x') + 3, text.IndexOf('y') - text.IndexOf('x') - 5);
        // Each value sits between its own key letter and the next one, so the keys must come in x,
        // y, w, h order.
        string y = text.Substring(text.IndexOf('y') + 3, text.IndexOf('w') - text.IndexOf('y') - 5);
        string width = text.Substring(text.IndexOf('w') + 3, text.IndexOf('h') - text.IndexOf('w') - 5);
        string height = text.Substring(text.IndexOf('h') + 3, text.IndexOf('}') - text.IndexOf('h') - 3);
		rect = new Rect(float.Parse(x), float.Parse(y), float.Parse(width), float.Parse(height));
	}

    /// <summary>
    /// Converts a pixel rect whose y counts from the atlas top into bottom-origin UVs: with texture
    /// height 512 and rect y 0, height 32, v runs from (512 - 32) / 512 to 1.
    /// </summary>
    public void RecalculateUVRect(int textureWidth, int textureHeight)
    {
        float xMin = 0, yMax = 0, xMax = 0, yMin = 0;
        uvRect = new Vector2[4];
        if (!rotated) {
            xMin = textureRect.xMin;
            yMax = textureHeight - textureRect.yMin;
            xMax = textureRect.xMax;
            yMin = textureHeight - textureRect.yMax;
        }
        else {
            xMin = textureRect.xMin;
            yMax = textureHeight - textureRect.yMin;
            // A rotated frame occupies height by width pixels in the atlas, so its extents swap.
            xMax = textureRect.xMin + textureRect.height;
            yMin = textureHeight - (textureRect.yMin + textureRect.width);
        }

        // from top right clock order
        if (!rotated) {
            uvRect[0] = new Vector2(xMin, yMax);
            uvRect[1] = new Vector2(xMax, yMax);
            uvRect[2] = new Vector2(xMax, yMin);
            uvRect[3] = new Vector2(xMin, yMin);
        }
        else {
            // Corners shift one step so the upright quad samples the rotated region: vertex 0, the
            // quad's top-left, takes the region's top-right.
            uvRect[0] = new Vector2(xMax, yMax);
            uvRect[1] = new Vector2(xMax, yMin);
            uvRect[2] = new Vector2(xMin, yMin);
            uvRect[3] = new Vector2(xMin, yMax);
        }
        // Dividing by the texture size turns pixel corners into 0 to 1 UVs.
        for (int i = 0; i < uvRect.Length; i++) {
            uvRect[i].x /= textureWidth;
            uvRect[i].y /= textureHeight;
        }
    }
}
