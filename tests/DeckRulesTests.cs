// The deck rules of DeckManagementBaseController.IsDeckValid, as the desktop deck editor applies
// them to a double-clicked owned card: deck size, copies (a card's variant counts as a copy),
// one legendary, unique cards.
using System.IO;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

public class DeckRulesTests
{
	[Fact]
	public void AFullDeckThenCopiesLegendaryAndUniqueCardsAreRefused()
	{
		using (DataCopy data = new DataCopy())
		{
			// Night Drake (4) is unique, Iron Sentinel (3) a variant of Grave Hound (1).
			string cards = "dorrefen/deckManager/getDefinitionDataForAllCardsAsJson.json";
			data[cards] = new Regex("(\"cardId\": 4,.*?\"uniqueCard\": )false", RegexOptions.Singleline).Replace(
				new Regex("(\"cardId\": 3, \"baseCardId\": )3").Replace(data[cards], "${1}1", 1), "${1}true", 1);
			// Lord Varek and 29 cards: four Grave Hounds and the legendary Pale Seraph among them.
			string deck = "{\"playerDeckId\": 101, \"slot\": 1, \"name\": \"Full\", \"isAttackDeck\": true, \"isDefensiveDeck\": true, " +
				"\"deckCards\": [17, 1, 1, 1, 1, 5, 4, 2, 2, 2, 2, 6, 6, 6, 6, 7, 7, 7, 7, 8, 8, 8, 8, 12, 12, 12, 12, 13, 13, 9]}";
			data["dorrefen/deckManager/showDeckManager.json"] = "{\"success\": true, \"data\": {\"forceReload\": false, \"ownedCards\": [" +
				"{\"itemId\": 1, \"ownedQuantity\": 5, \"useableQuantity\": 1, \"locked\": false}, {\"itemId\": 3, \"ownedQuantity\": 1, \"useableQuantity\": 1, \"locked\": false}, " +
				"{\"itemId\": 4, \"ownedQuantity\": 2, \"useableQuantity\": 1, \"locked\": false}, {\"itemId\": 9, \"ownedQuantity\": 1, \"useableQuantity\": 0, \"locked\": false}, " +
				"{\"itemId\": 10, \"ownedQuantity\": 1, \"useableQuantity\": 1, \"locked\": false}, {\"itemId\": 19, \"ownedQuantity\": 1, \"useableQuantity\": 1, \"locked\": false}], " +
				"\"ownedDecks\": [" + deck + "], \"currentDeck\": " + deck + "}}";
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
				game.Command("click buttonOpenMenu");
				game.Command("click buttonMenuDeckEditor");
				Assert.True(game.Run(10, () => game.Find("panelOwnedCards/Card with id 10") != null), game.Screen());
				Assert.Equal("30 / 30", game.Get<UILabel>("labelNumDeckCards").text);

				Assert.Equal("The deck is full.", Add(game, 10));
				game.Command("doubleclick \"panelDeckCards/Card with id 9\"");
				Assert.Equal("29 / 30", game.Get<UILabel>("labelNumDeckCards").text);
				Assert.Equal("This card is already in the deck four times.", Add(game, 1));
				Assert.Equal("This card is already in the deck four times.", Add(game, 3));
				Assert.Equal("A deck may hold only one legendary card.", Add(game, 19));
				Assert.Equal("This card is unique: a deck may hold only one.", Add(game, 4));
				Assert.Equal("29 / 30", game.Get<UILabel>("labelNumDeckCards").text);

				game.Command("doubleclick \"panelOwnedCards/Card with id 10\"");
				Assert.Equal("30 / 30", game.Get<UILabel>("labelNumDeckCards").text);
				Assert.NotNull(game.Find("panelDeckCards/Card with id 10"));
			}
		}
	}

	// Double-clicks the owned card; the deck editor's message.
	static string Add(Game game, int card)
	{
		UILabel message = game.Get<UILabel>("deckEditorDesktopViewBindings/labelMessage");
		message.text = "";
		game.Command("doubleclick \"panelOwnedCards/Card with id " + card + "\"");
		return message.text;
	}
}
