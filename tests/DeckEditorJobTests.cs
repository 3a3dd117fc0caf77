// The deck editor: on desktop a new user opens it from the menu, double-clicks an owned
// card into the deck and a deck card out of it, and saves the deck under a new name as attack deck.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class DeckEditorJobTests
{
	[Fact]
	public void DesktopDeckIsBuiltAndSavedWithItsCards()
	{
		// Built without a data folder, unlike the tests that pass a DataCopy folder, and with a
		// log that discards its output.
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuDeckEditor");
			// Card 12 appearing in the deck panel marks the loaded deck; game.Screen() is the
			// failure message.
			Assert.True(game.Run(10, () => game.Find("panelDeckCards/Card with id 12") != null), game.Screen());
			Assert.Equal("10 / 30", game.Get<UILabel>("labelNumDeckCards").text);

			game.Command("doubleclick \"panelOwnedCards/Card with id 8\"");
			// One card goes in and one comes out, so 10 + 1 − 1 keeps the count at 10, which is
			// checked again after the save.
			game.Command("doubleclick \"panelDeckCards/Card with id 12\"");
			Assert.Null(game.Find("panelDeckCards/Card with id 12"));
			Assert.Equal("1/2", game.Get<UILabel>("panelOwnedCards/Card with id 8/labelQuantityDesktop").text);
			game.Command("click buttonSaveDeck");
			game.Command("type deckName Night Hunt II");
			game.Command("click checkBoxActiveDeck");
			game.Command("click confirmSavePopup/buttonOk");
			Assert.True(game.Run(5, () => game.Server.Requests.Any(r => r.Path.EndsWith("/deckManager/saveDeck"))));
			// Waits for the reply's message without asserting it; the text is checked once the
			// form has been read.
			game.Run(1, () => game.Get<UILabel>("deckEditorDesktopViewBindings/labelMessage").text != "");

			Dictionary<string, string> form = game.Server.Requests.Last(r => r.Path.EndsWith("/deckManager/saveDeck")).Form;
			Assert.Equal("Night Hunt II", form["deckName"]);
			Assert.Equal("1", form["slot"]);
			Assert.Equal("True", form["activeDeck"]);
			// Pairs cardIds with quantities by position; ToDictionary throws if an id repeats.
			Dictionary<string, string> deck = form["cardIds"].Split(',').Zip(form["quantities"].Split(','), (id, n) => new KeyValuePair<string, string>(id, n)).ToDictionary(p => p.Key, p => p.Value);
			// The quantities add up to 1 + 4 + 1 + 1 + 2 + 1 = 10. Card 12 is gone, and card 8
			// holds the one copy moved in.
			Assert.Equal(new Dictionary<string, string> { { "17", "1" }, { "1", "4" }, { "2", "1" }, { "5", "1" }, { "6", "2" }, { "8", "1" } }, deck);
			Assert.Equal("10 / 30", game.Get<UILabel>("labelNumDeckCards").text);
			Assert.Equal("Deck saved.", game.Get<UILabel>("deckEditorDesktopViewBindings/labelMessage").text);
		}
	}
}
