// The game server traffic under every job: GameServerCommunicator's guard against a fast repeat of
// the same request and its session id, and BaseController.CheckResponseError's handling of error
// replies (the server's message, an invalid answer, a failed request, forceReload).
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class ServerReplyTests
{
	[Fact]
	public void AFastRepeatOfTheSameRequestIsDroppedAndRequestsCarryTheLoginsSession()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuSettings");
			Assert.True(game.Run(5, () => game.Find("settingsViewBindings/sliderSound") != null), game.Screen());
			// Each release of the slider sends the settings.
			game.Command("slide sliderSound 0.5");
			game.Run(1.6);
			foreach (string volume in new[] { "0.5", "0.5", "0.3" }) game.Command("slide sliderSound " + volume);
			game.Run(1, () => game.Server.Requests.Count(r => r.Path.EndsWith("/changeMobileSettings")) == 3);

			var sent = game.Server.Requests.Where(r => r.Path == "/dorrefen/mobileAccount/changeMobileSettings").ToList();
			Assert.Equal(new[] { "50", "50", "30" }, sent.Select(r => r.Form["soundVolume"]));
			Assert.All(sent, r => Assert.Equal("session-tester", r.Session));
			Assert.Null(game.Server.Requests.First(r => r.Path == "/dorrefen/mobileAccount/login").Session);
		}
	}

	[Fact]
	public void ErrorRepliesShowTheirMessageAndForceReloadQuitsOnOk()
	{
		using (DataCopy data = new DataCopy())
		{
			// A save answers by the deck's name; "Lost" finds no file (404).
			string save = "dorrefen/deckManager/saveDeck";
			File.Delete(Path.Combine(data.Folder, save + ".json"));
			data[save + "@deckName=Closed.json"] = "{\"success\": false, \"data\": {\"message\": \"Saving is closed tonight.\"}}";
			data[save + "@deckName=Garbled.json"] = "<html>busy</html>";
			data[save + "@deckName=Outdated.json"] = "{\"success\": false, \"data\": {\"message\": \"A new version is out.\", \"forceReload\": true}}";
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
				game.Command("click buttonOpenMenu");
				game.Command("click buttonMenuDeckEditor");
				Assert.True(game.Run(10, () => game.Find("panelDeckCards/Card with id 12") != null), game.Screen());

				Assert.Equal("Error: Saving is closed tonight.", Save(game, "Closed"));
				Assert.Equal("Connection error: Invalid answer: Invalid character '<' in input string <html>busy</html>", Save(game, "Garbled"));
				Assert.Equal("Connection error: Error: 404 Not Found", Save(game, "Lost"));
				game.Command("click UIRootGlobalMenuAndChat/buttonOk");
				Assert.False(game.Quit);
				Assert.Equal("Error: A new version is out.", Save(game, "Outdated"));
				game.Command("click UIRootGlobalMenuAndChat/buttonOk");
				Assert.True(game.Run(2, () => game.Quit));
			}
		}
	}

	// Saves the deck under the name; the error popup's title and message once the reply is in.
	static string Save(Game game, string name)
	{
		UILabel message = game.Get<UILabel>("UIRootGlobalMenuAndChat/labelMessage");
		message.text = "";
		game.Command("click buttonSaveDeck");
		game.Command("type deckName " + name);
		game.Command("click confirmSavePopup/buttonOk");
		game.Run(5, () => message.text != "");
		return game.Get<UILabel>("UIRootGlobalMenuAndChat/labelTitle").text + ": " + message.text;
	}
}
