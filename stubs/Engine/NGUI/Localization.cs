// Stand-in for NGUI's Localization (NGUI 3.x): texts loaded from a TextAsset of "KEY = value" lines
// (NGUI's txt format); Get gives the text, or the key itself when it is missing.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void Load(TextAsset asset)
	{
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		if (asset != null)
		{
			StringReader reader = new StringReader(asset.text);
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				int eq = line.IndexOf('=');
				if (eq <= 0 || line.StartsWith("//")) continue;
				loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
		}
		texts = loaded;
	}

	public static string Get(string key)
	{
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}
}
