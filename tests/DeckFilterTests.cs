// The filters of DeckEditorFilterHelper as the desktop deck editor applies them to the owned
// cards: the name search, a card type checkbox (only that type), rarity and damage type lists on
// top of it, the reset, the ability list and the cards without a usable copy.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class DeckFilterTests
{
	[Fact]
	public void NameTypeRarityAndDamageFiltersNarrowTheOwnedCardsAndResetShowsAll()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuDeckEditor");
			Assert.True(game.Run(10, () => game.Find("panelOwnedCards/Card with id 19") != null), game.Screen());
			int[] all = { 1, 2, 6, 8, 9, 10, 11, 12, 13, 14, 15, 16, 19 };
			Assert.Equal(all, Owned(game));

			game.Command("type filterCardName bONe");
			Assert.Equal(new[] { 9, 14 }, Owned(game));
			game.Command("type filterCardName ");
			Assert.Equal(all, Owned(game));

			game.Command("click filterArtifacts");
			Assert.Equal(new[] { 10, 11, 19 }, Owned(game));
			game.Command("click filterCreatures");
			Assert.Equal(new[] { 1, 2, 19 }, Owned(game));
			Assert.False(game.Get<UIToggle>("filterArtifacts").value);
			game.Command("select filterRarity UNCOMMON");
			Assert.Equal(new[] { 2 }, Owned(game));
			game.Command("select filterRarity COMMON");
			game.Command("select filterDamageType PHYSICAL");
			Assert.Equal(new[] { 1 }, Owned(game));

			game.Command("click buttonResetFilter");
			Assert.Equal(all, Owned(game));

			// An ability matches any of a card's three; cards without a usable copy show on demand.
			game.Command("select filterAbility Scorch");
			Assert.Equal(new[] { 2, 11, 12 }, Owned(game));
			game.Command("click buttonShowUnuseable");
			Assert.Equal(new[] { 2, 4, 5, 11, 12, 17 }, Owned(game));
		}
	}

	// The ids of the owned cards shown, in id order.
	static int[] Owned(Game game)
	{
		return game.Objects().Where(g => g.name.StartsWith("Card with id ") && g.transform.parent.name == "panelOwnedCards")
			.Select(g => int.Parse(g.name.Substring(12))).OrderBy(id => id).ToArray();
	}
}
