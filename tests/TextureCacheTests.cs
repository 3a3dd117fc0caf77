// The texture cache's use references (CachedTextureLoader, as the screens call it on Android where
// bundles are downloaded): users of one texture share a single download, a user that lets go
// while it loads is not called back, and a load that brought no texture is tried again.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorrefen;
using Player;
using UnityEngine;
using Xunit;

public class TextureCacheTests
{
	[Fact]
	public void UsersShareOneDownloadAndOnlyThoseStillUsingItAreCalledBack()
	{
		using (Game game = new Game(android: true, log: TextWriter.Null))
		{
			game.Start();
			Assert.True(game.Run(20, () => game.Find("homeViewBindings/labelCurrentAccount") != null), game.Screen());
			CachedTextureLoader cache = new CachedTextureLoader();
			string path = GlobalAppSettings.GetBundleDefaultPath() + "/factions";
			List<string> called = new List<string>();
			object quests = new object(), menu = new object();

			cache.LoadTextureAndAddUseReference(path, "marsh.unity3d", quests, (t, name, s, o) => called.Add("quests " + name));
			cache.LoadTextureAndAddUseReference(path, "marsh.unity3d", menu, (t, name, s, o) => called.Add("menu " + name));
			cache.RemoveUseReference("marsh.unity3d", quests);
			cache.LoadTextureAndAddUseReference(path, "ash.unity3d", quests, (t, name, s, o) => called.Add("quests " + name));
			cache.RemoveAllUseReferencesForObject(quests);
			Assert.True(game.Run(5, () => Downloads(game, "ash") == 1 && called.Count > 0));
			game.Run(0.5);
			Assert.Equal(new[] { "menu marsh.unity3d" }, called);
			Assert.Equal(1, Downloads(game, "marsh"));

			// The blank bundle holds no texture: the next user loads it again.
			cache.LoadTextureAndAddUseReference(path, "marsh.unity3d", quests, (t, name, s, o) => called.Add("quests " + name));
			Assert.True(game.Run(5, () => called.Count == 2));
			Assert.Equal("quests marsh.unity3d", called[1]);
			Assert.Equal(2, Downloads(game, "marsh"));
		}
	}

	static int Downloads(Game game, string name)
	{
		return game.Server.Requests.Count(r => r.Path.EndsWith("/factions/" + name + ".unity3d"));
	}
}
