// The start: the game starts through GlobalControllerStarter with the stand-ins and
// reaches the home screen with the player that the login data gives.
using System;
using System.IO;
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
}
