/*
 * Caches one SpriteFont per font definition asset in a static array, building it on first request;
 * null definitions give null.
 */
using UnityEngine;

public static class FontStore {
	static SpriteFont[] fonts = new SpriteFont[0];

	public static SpriteFont GetFont(TextAsset fontDef) {
		if (fontDef == null)
			return null;
		for (int i = 0; i < fonts.Length; i++) {
			if (fonts[i].fontDef == fontDef) {
                // Outside play mode the cached entry is replaced by a fresh build on every call,
                // so it is never reused there.
                if (!Application.isPlaying)
                    fonts[i] = new SpriteFont(fontDef);
				return fonts[i];
			}
		}
		var newFont = new SpriteFont(fontDef);
		AddFont(newFont);
		return newFont;
	}

	static void AddFont(SpriteFont f) {
		// The array grows by exactly one slot per new font, keeping earlier entries in order.
		SpriteFont[] arr = new SpriteFont[fonts.Length + 1];
		fonts.CopyTo(arr, 0);
		arr[fonts.Length] = f;
		fonts = arr;
	}
}
