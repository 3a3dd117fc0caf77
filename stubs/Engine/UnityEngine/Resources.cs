// Stand-in for UnityEngine.Resources (Unity 4.x): text assets shipped with the game, read from
// <AppContext.BaseDirectory>/Resources/<name>.(txt|json|bytes|xml).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly string[] extensions = { ".txt", ".json", ".bytes", ".xml" };

		/// <summary>
		/// Only text assets load, unlike Unity's prefabs and textures.
		/// </summary>
		public static Object Load(string path)
		{
			foreach (string ext in extensions)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (!File.Exists(file)) continue;
				byte[] data = File.ReadAllBytes(file);
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(path);
				asset.content = new StreamReader(new MemoryStream(data), true).ReadToEnd();
				return asset;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
