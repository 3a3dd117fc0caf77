// The first run: a new user plays the recorded tutorial battle, comes back to the start
// deck screen, picks a deck and a name and reaches the quest map.
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class FirstRunJobTests
{
	[Fact]
	public void NewUserPlaysTheTutorialThenPicksDeckAndNameAndReachesTheQuestMap()
	{
		using DataCopy copy = new DataCopy();
		string data = copy.Folder;
		string login = Path.Combine(data, "dorrefen", "mobileAccount", "login.json");
		File.WriteAllText(login, File.ReadAllText(login).Replace("\"tutorialCompleted\": true", "\"tutorialCompleted\": false"));
		using (Game game = new Game(data, log: TextWriter.Null))
		{
			DataCopy.StartDesktop(game);
			Assert.True(game.Run(15, () => game.Find("startdeckSelectionViewBindings/playerName") != null && game.Get<UIInput>("playerName").value == "Tester"), game.Screen());

			game.Command("click buttonStartTutorial");
			Assert.True(game.Run(10, () => game.Find("panelTutorial/buttonStartTutorial") != null), game.Screen());
			// The battle screen takes the recorded rounds once it is activated.
			game.Run(2);
			game.Command("click buttonStartTutorial");
			// The first recorded round stops at its first event for the tutorial's text.
			Assert.True(game.Run(5, () => game.Find("OPPONENT_VAMPIRE_LORD 0") != null), game.Screen());
			game.Command("click buttonContinueTutorial");
			Assert.True(game.Run(5, () => game.Find("OWN_HAND 0/prefabCardAnimationRootNode(Clone)/smallCard 1") != null), game.Screen());
			game.Run(2);
			game.Command("click smallCard 1");
			Assert.True(game.Run(5, () => game.Get<UILabel>("OPPONENT_VAMPIRE_LORD 0/prefabCardAnimationRootNode(Clone)/smallCard 18/labelHealth").text == "16"), game.Screen());
			game.Command("click buttonContinueTutorial");
			Assert.True(game.Run(5, () => game.Find("OWN_HAND 0/prefabCardAnimationRootNode(Clone)/smallCard 12") != null), game.Screen());
			game.Run(2);
			game.Command("click smallCard 12");
			// Back on the start deck screen once its reply has filled in the player's name.
			Assert.True(game.Run(10, () => game.Find("startdeckSelectionViewBindings/playerName") != null && game.Get<UIInput>("playerName").value == "Tester"), game.Screen());

			game.Command("click buttonDeck2");
			Assert.Equal("Ashen Host", game.Get<UILabel>("labelSelectedDeckName").text);
			game.Command("type playerName Nightwalker");
			game.Command("click buttonSelectDeck");
			Assert.True(game.Run(10, () => game.Find("questsViewBindings/labelCurrentDeckName") != null), game.Screen());

			var requests = game.Server.Requests;
			int name = requests.FindIndex(r => r.Path == "/dorrefen/account/selectName" && r.Form["userName"] == "Nightwalker");
			Assert.True(name >= 0);
			Assert.Contains(requests.Skip(name), r => r.Path == "/dorrefen/tutorial/selectStartdeck" && r.Form["selectedDeckId"] == "2");
			// The chat, told of the new name, fetches a new access token.
			Assert.True(game.Run(5, () => game.Server.Requests.Skip(name).Any(r => r.Path == "/dorrefen/home/createNewChatAccessToken")));
		}
	}
}
