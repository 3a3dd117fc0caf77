// The start: the game starts through GlobalControllerStarter with the stand-ins and
// reaches the home screen with the player that the login data gives, on the desktop and on
// Android, where the achievements load once Google Play is connected.
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The engine is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void DesktopLoginReachesHomeWithThePlayersName()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Run(1, () => game.Get<UILabel>("labelCurrentAccount").text.Contains("Tester"));

			Assert.Contains("Tester", game.Get<UILabel>("labelCurrentAccount").text);
			Assert.Equal("500", game.Get<UILabel>("UIRootGlobalMenuAndChat/labelPearls").text);
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/mobileAccount/login" && r.Form["loginType"] == "STEAM");
			// The Steam ticket goes at its own length, without the rest of its 1024-byte buffer.
			string ticket = game.Server.Requests.Find(r => r.Path == "/dorrefen/mobileAccount/login").Form["externalAccessToken"];
			Assert.DoesNotContain((byte)0, Convert.FromHexString(ticket));
		}
	}

	[Fact]
	public void AndroidLoginReachesHomeAndLoadsTheAchievementsOnceConnected()
	{
		TestLog log = new TestLog();
		using (Game game = new Game(android: true, log: log.Writer))
		{
			game.Start();
			Assert.True(game.Run(20, () => game.Find("homeViewBindings/labelCurrentAccount") != null), game.Screen());
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/mobileAccount/login" && r.Form["loginType"] == "ANDROID_GOOGLE_ACCOUNT");

			// The achievement manager's start loads the achievements once (its retry comes 10 s later).
			Assert.True(game.Run(5, () => Achievements(log) == "IL"), Achievements(log));
			game.Run(1);
			Assert.Equal("IL", Achievements(log));
		}
	}

	// The achievement manager's starts (I) and finished loads (L), in their order in the log.
	static string Achievements(TestLog log)
	{
		return string.Concat(log.Text.Split('\n').Select(l => l.Contains("achievement manager init") ? "I" : l.Contains("Achievements loaded") ? "L" : ""));
	}
}
