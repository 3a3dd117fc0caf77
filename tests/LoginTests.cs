// The login controllers' retry and error paths: an error reply to the Steam login restarts the
// Steam sequence with a new ticket, up to ten tries, then shows the server's message; a failed
// request to the account directory shows the error with the server that was asked; card data that
// fails in one piece is loaded in ten parts.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void RefusedSteamLoginIsTriedTenTimesWithNewTicketsThenShowsTheServersMessage()
	{
		using (DataCopy data = new DataCopy())
		{
			data["dorrefen/mobileAccount/login.json"] = "{\"success\": false, \"data\": {\"message\": \"Steam login refused.\"}}";
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				DataCopy.StartDesktop(game);
				Assert.True(game.Run(10, () => game.Get<UILabel>("UIRootGlobalMenuAndChat/labelMessage").text != ""), game.Screen());

				Assert.Equal("Steam login refused.", game.Get<UILabel>("UIRootGlobalMenuAndChat/labelMessage").text);
				Assert.Equal("Login 3/3  Login problem, try 10/10", game.Get<UILabel>("labelLoadPhase").text);
				var logins = game.Server.Requests.Where(r => r.Path == "/dorrefen/mobileAccount/login").ToList();
				Assert.Equal(10, logins.Select(r => r.Form["externalAccessToken"]).Distinct().Count());
				Assert.All(logins, r => Assert.Equal("STEAM", r.Form["loginType"]));
				// The account directory was asked once; its server is kept for the next start.
				Assert.Single(game.Server.Requests, r => r.Path.EndsWith("/getServerForPlatformLogin"));
				Assert.Equal("https://world1.dorrefen.example", PlayerPrefs.GetString("serverUrl"));
				game.Run(1);
				Assert.Equal(10, game.Server.Requests.Count(r => r.Path == "/dorrefen/mobileAccount/login"));
			}
		}
	}

	[Fact]
	public void AFailedAccountDirectoryRequestShowsTheErrorAndTheServerAsked()
	{
		using (DataCopy data = new DataCopy())
		{
			File.Delete(Path.Combine(data.Folder, "dorrefenmobileaccountdirectory/client/getServerForPlatformLogin.json"));
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				DataCopy.StartDesktop(game);
				Assert.True(game.Run(10, () => game.Get<UILabel>("UIRootGlobalMenuAndChat/labelMessage").text != ""), game.Screen());

				Assert.Equal("Error: 404 Not Found\n\n Server: 'https://www.dorrefen.example'", game.Get<UILabel>("UIRootGlobalMenuAndChat/labelMessage").text);
				Assert.Equal("Connection error", game.Get<UILabel>("UIRootGlobalMenuAndChat/labelTitle").text);
				Assert.DoesNotContain(game.Server.Requests, r => r.Path == "/dorrefen/mobileAccount/login");
				Assert.Equal("", PlayerPrefs.GetString("serverUrl"));
			}
		}
	}

	[Fact]
	public void CardDataThatFailsInOnePieceIsLoadedInTenParts()
	{
		using (DataCopy data = new DataCopy())
		{
			string all = "dorrefen/deckManager/getDefinitionDataForAllCardsAsJson.json";
			for (int i = 0; i < 10; i++)
			{
				JsonNode part = JsonNode.Parse(data[all]);
				JsonArray cards = part["data"]["cards"].AsArray();
				for (int k = cards.Count - 1; k >= 0; k--) if (k % 10 != i) cards.RemoveAt(k);
				data["dorrefen/deckManager/getSplittedDefinitionDataForCardsAsJson@splitIndex=" + i + ".json"] = part.ToJsonString();
			}
			File.Delete(Path.Combine(data.Folder, all));
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
				Assert.Equal(Enumerable.Range(0, 10).Select(i => i.ToString()),
					game.Server.Requests.Where(r => r.Path.EndsWith("/getSplittedDefinitionDataForCardsAsJson")).Select(r => r.Form["splitIndex"]));
				game.Command("click buttonOpenMenu");
				game.Command("click buttonMenuCardOverview");
				Assert.True(game.Run(10, () => game.Find("panelOwnedCards/Card with id 19") != null), game.Screen());
				Assert.Equal("19 / 19", game.Get<UILabel>("labelTotalOwnedCards").text);
			}
		}
	}
}
