// Stand-in for UnityEngine.PlayerPrefs (Unity 4.x): a key/value store written through to
// <EngineRuntime.PrefsFolder>/playerprefs.json on every change, so a killed player keeps it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static readonly object gate = new object();

		static string FilePath { get { return Path.Combine(EngineRuntime.PrefsFolder, "playerprefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, JsonElement>();
					if (File.Exists(FilePath))
						values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? values;
				}
				return values;
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(EngineRuntime.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = JsonSerializer.SerializeToElement(value);
				Save();
			}
		}

		static bool TryGet(string key, JsonValueKind kind, out JsonElement value)
		{
			lock (gate) return Values.TryGetValue(key, out value) && value.ValueKind == kind;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			int v;
			return TryGet(key, JsonValueKind.Number, out e) && e.TryGetInt32(out v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return TryGet(key, JsonValueKind.String, out e) ? e.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			lock (gate)
			{
				if (Values.Remove(key)) Save();
			}
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				Values.Clear();
				Save();
			}
		}

		internal static void Reset() { lock (gate) values = null; }
	}
}
