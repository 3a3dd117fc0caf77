// Stand-in for UnityEngine.AssetBundle and Caching (Unity 4.x). Missing art is blank: a bundle that
// downloaded or whose file exists is a blank bundle whose main asset is a blank placeholder prefab.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		GameObject main;

		internal AssetBundle(string name) { this.name = name; }

		public Object mainAsset
		{
			get
			{
				if (main == null)
				{
					main = EngineRuntime.CreatePlaceholder(Path.GetFileNameWithoutExtension(name));
					main.asset = true;
				}
				return main;
			}
		}

		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle(Path.GetFileName(path)) : null;
		}

		public Object[] LoadAll() { return new Object[0]; }

		public Object[] LoadAll(Type type) { return new Object[0]; }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && main != null) Destroy(main);
		}
	}

	public sealed class Caching
	{
		public static bool IsVersionCached(string url, int version) { return false; }

		public static bool CleanCache() { return true; }
	}
}
