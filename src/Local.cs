using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The string table of the current text language, read from Resources/Localization/&lt;Language&gt;.txt:
/// one Key=Value per line (split at the first '='), "\n" in a value is a newline, lines starting
/// with '#' are comments.
/// </summary>
public static class Local
{
	private static StringTable table = null;

	public static StringTable STR {
		get {
			if(table == null) {
				Load(LocalizationController.currentLanguage);
			}
			return table;
		}
	}

	internal static void Load(string language)
	{
		TextAsset asset = Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
		table = new StringTable(asset.text);
	}
}

/// <summary>
/// Key to text table. A missing key reads as the key itself and is reported once.
/// </summary>
public class StringTable : Dictionary<string, string>
{
	private HashSet<string> reported = new HashSet<string>();

	public StringTable(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 0; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if(line.Trim() == string.Empty || line.StartsWith("#")) {
				continue;
			}

			int split = line.IndexOf('=');
			if(split < 0) {
				Debug.LogWarning(string.Format("String table line {0} has no '=': {1}", i + 1, line));
				continue;
			}

			base[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
		}
	}

	public new string this[string key] {
		get {
			string value;
			if(TryGetValue(key, out value)) {
				return value;
			}
			if(reported.Add(key)) {
				Debug.LogWarning("No localized text for key: " + key);
			}
			return key;
		}
	}
}
