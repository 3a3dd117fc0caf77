// The shop, on Android: opened from the menu on the cards page, a card bought with its
// second price, a deck answered NOT_ENOUGH_DIAMONDS whose popup leads to the payment page, and a
// Blood Diamonds offer bought through the billing stand-in, which leaves it unpaid.
using System.Collections.Generic;
using System.Linq;
using Dorrefen;
using Player;
using UnityEngine;
using Xunit;

public class ShopJobTests
{
	[Fact]
	public void BuyCardThenNotEnoughDiamondsLeadsToAnUnpaidDiamondPurchase()
	{
		TestLog log = new TestLog();
		using (Game game = new Game(android: true, log: log.Writer))
		{
			game.Start();
			Assert.True(game.Run(20, () => game.Find("homeViewBindings/labelCurrentAccount") != null), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuShop");
			Assert.True(game.Run(10, () => game.Find("shopViewBindings/panelShopContent/Card with id 3") != null), game.Screen());
			Assert.True(game.Get<UIToggle>("buttonCards").value);

			game.Command("click Card with id 3");
			game.Command("click buyButton2");
			// The bought card shows once the page is loaded again.
			Assert.True(game.Run(5, () => game.Find("panelBuyAgainPopup/BuyResultBindings/panelCards/prefabSmallCard(Clone)") != null), game.Screen());
			Assert.Equal("30", game.Get<UILabel>("labelDiamonds").text);
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/shop/buyItem" && r.Form["merchantItemId"] == "302" && r.Form["itemId"] == "3");

			game.Command("click panelBuyAgainPopup/BuyResultBindings/buttonClose");
			// The images come in any order: the deck "Ashes of the Keep" (120 diamonds) is the one
			// that holds it.
			Assert.True(game.Run(5, () => Images(game).Count == 4), game.Screen());
			int deck = Images(game).FindIndex(g => g.GetComponents<ShopItemBindings>()[0].shopItemType == "DECK" && g.GetComponents<ShopItemBindings>()[0].shopDeckDataVo.merchantDeckId == 502);
			game.Command("click panelShopContent/prefabShopItemTexture(Clone)#" + (deck + 1));
			game.Command("click buyButton1");
			Assert.True(game.Run(5, () => game.Find("panelNotEnoughDiamonds/InformationPopupViewBindings/labelMessage") != null), game.Screen());
			Assert.Equal("You do not have enough Blood Diamonds.", game.Get<UILabel>("panelNotEnoughDiamonds/InformationPopupViewBindings/labelMessage").text);
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/shop/buyDeck" && r.Form["merchantDeckId"] == "502");

			game.Command("click panelNotEnoughDiamonds/InformationPopupViewBindings/buttonOk");
			Assert.True(game.Run(5, () => game.Find("Payment offer 11/labelPrice") != null), game.Screen());
			Assert.Equal("2.79 USD", game.Get<UILabel>("Payment offer 11/labelPrice").text);
			Assert.True(game.Get<UIToggle>("buttonDiamonds").value);

			game.Command("click Payment offer 11");
			Assert.True(game.Run(5, () => log.Text.Contains("Purchased Response: 1")), game.Screen());
			game.Run(0.5);
			Assert.Equal("30", game.Get<UILabel>("labelDiamonds").text);
			Assert.DoesNotContain(game.Server.Requests, r => r.Path.StartsWith("/googleplay/"));
		}
	}

	static List<GameObject> Images(Game game)
	{
		return game.Objects().Where(g => g.name == "prefabShopItemTexture(Clone)" && g.transform.parent.name == "panelShopContent").ToList();
	}
}
