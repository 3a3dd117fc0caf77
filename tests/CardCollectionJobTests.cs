// Card overview and card destruction: on desktop the user browses the collection, then
// goes from the deck editor's sell button to card destruction and destroys a common card for its
// pearls.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// One desktop run goes from the card overview to the deck editor and then to sell mode. It checks
/// the outcome both in the UI labels and in the form the game posted to the server.
/// </summary>
public class CardCollectionJobTests
{
	[Fact]
	public void DesktopOverviewShowsTheCollectionAndACardIsDestroyedForPearls()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuCardOverview");
			Assert.True(game.Run(10, () => game.Find("cardOverviewDesktopViewBindings/panelOwnedCards/Card with id 19") != null), game.Screen());
			Assert.Equal("19 / 19", game.Get<UILabel>("labelTotalOwnedCards").text);

			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuDeckEditor");
			Assert.True(game.Run(10, () => game.Find("deckEditorDesktopViewBindings/buttonSellMode") != null), game.Screen());
			// Gives the deck editor's card list a short chance to show card 8 before sell mode is
			// opened; its result is not asserted.
			game.Run(1, () => game.Find("panelOwnedCards/Card with id 8") != null);
			game.Command("click buttonSellMode");
			Assert.True(game.Run(10, () => game.Find("cardDestructionDesktopViewBindings/panelOwnedCards/Card with id 8") != null), game.Screen());
			game.Command("click \"panelOwnedCards/Card with id 8\"");
			Assert.Equal("Destroy Leather Vest for 10 Blood Pearls?", game.Get<UILabel>("destroyCardPopup/labelText").text);
			game.Command("click buttonDestroy");
			// Polls up to 5 for the pearl label to read 510 instead of reading it right after the
			// click.
			Assert.True(game.Run(5, () => game.Get<UILabel>("labelPearls").text == "510"), game.Screen());

			// The last request whose path ends in /deckManager/destroyItem must carry the clicked
			// card's id 8 in its itemId form field.
			Assert.Equal("8", game.Server.Requests.Last(r => r.Path.EndsWith("/deckManager/destroyItem")).Form["itemId"]);
			// The card stays listed, now showing a quantity of x1.
			Assert.Equal("x1", game.Get<UILabel>("Card with id 8/labelQuantityDesktop").text);
		}
	}
}
