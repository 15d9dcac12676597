using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Blank placeholder art: the sprite atlas imported from Resources/Atlas.txt, a text font with a
/// glyph for every letter the strings use, silent music and sound clips, and the sound prefabs.
/// </summary>
public static class Art {
	public static SpriteAsset atlas;
	public static int blank;
	public static TextAsset font;
	public static Material textMaterial;

	private static bool registered = false;

	public static void Register() {
		if (registered) {
			return;
		}
		registered = true;

		// The atlas description is read as code page 1250, as the editor import does.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		atlas = ScriptableObject.CreateInstance<SpriteAsset>();
		string path = Path.Combine(AppContext.BaseDirectory, "Resources") + Path.DirectorySeparatorChar;
		atlas.ImportAtlas("Atlas", path, Resources.Load("Atlas") as TextAsset, new Texture2D(512, 512), new Material(Shader.Find("Sprite")));
		blank = atlas.FindSpriteIndexByName("blank");

		font = new TextAsset(FontDefinition());
		font.name = "Font";
		textMaterial = new Material(Shader.Find("Text"));

		for (int i = 1; i <= BelvilorSoundSystem.MusicCount; i++) {
			Resources.Register(string.Format(SoundSystem.MUSIC_PATH, i), Clip(i.ToString(), 120));
		}
		string[] sfx = new string[(int)SFX.Wyjazd + 1];
		for (SFX s = SFX.Click; s <= SFX.Wyjazd; s++) {
			sfx[(int)s] = s.ToString();
			Resources.Register(string.Format(SoundSystem.SFX_PATH, sfx[(int)s]), Clip(sfx[(int)s], 1));
		}

		GameObject player = new GameObject("SoundPlayer");
		player.AddComponent<SoundPlayer>().audioSource = player.AddComponent<AudioSource>();
		Resources.Register(SoundSystem.SoundPlayerResourcePath, player);

		GameObject system = new GameObject("SoundSystem");
		SoundSystem ss = system.AddComponent<SoundSystem>();
		ss.SoundPlayerPrefab = player;
		ss.ambientSounds = new SoundPlayer[0];
		ss.dynamicSounds = new SoundPlayer[0];
		ss.preloadedClips = sfx;
		Resources.Register("Prefabs/SoundSystem", system);
	}

	private static AudioClip Clip(string name, int seconds) {
		return AudioClip.Create(name, seconds * 1000, 1, 1000, false);
	}

	/// <summary>
	/// One 16 x 32 glyph for each printable ASCII, Latin-1 and Latin Extended-A letter.
	/// </summary>
	private static string FontDefinition() {
		StringBuilder sb = new StringBuilder("common lineHeight=32 base=26 scaleW=512 scaleH=512\n");
		for (int c = 32; c < 384; c++) {
			if (c > 126 && c < 160) {
				continue;
			}
			sb.AppendFormat("char id={0} x={1} y={2} width=16 height=32 xoffset=0 yoffset=0 xadvance=16\n", c, c % 32 * 16, c / 32 * 32);
		}
		return sb.ToString();
	}
}
