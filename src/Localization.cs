using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of one language, read from the text resource Lang/&lt;GameLang name&gt;: one KEY=Text
/// per line, "\n" in a text is a line break, blank lines and lines starting with '#' are skipped.
/// A missing key throws.
/// </summary>
public class Localization
{
	public static Localization current;

	private Dictionary<string, string> texts;

	public Localization()
	{
		Load(Platform.LanguageID);
	}

	public string this[string key]
	{
		get { return texts[key]; }
	}

	public string GetMessage(string key)
	{
		return texts[key];
	}

	/// <summary>
	/// Stores the choice in the settings, then loads that language.
	/// </summary>
	public void ChangeLanguage(int id)
	{
		Platform.LanguageID = id;
		Load(id);
	}

	private void Load(int id)
	{
		TextAsset asset = Resources.Load("Lang/" + ((GameLang)id).ToString()) as TextAsset;
		string[] lines = asset.text.Split('\n');
		texts = new Dictionary<string, string>();
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line[0] == '#')
				continue;
			int split = line.IndexOf('=');
			texts[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
		}
	}
}
