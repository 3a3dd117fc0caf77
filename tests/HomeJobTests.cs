// The home screen: the daily reward popup, buying a featured card and buying it again,
// opening a bought booster and buying it again, on desktop, with a copy of the data whose
// home/showHome answer has login rewards.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using Xunit;

public class HomeJobTests
{
	[Fact]
	public void DailyRewardThenBuyACardAndOpenABooster()
	{
		using DataCopy copy = new DataCopy();
		string data = copy.Folder;
		string home = Path.Combine(data, "dorrefen", "home", "showHome.json");
		JsonNode reply = JsonNode.Parse(File.ReadAllText(home));
		JsonArray days = new JsonArray();
		for (int day = 1; day <= 7; day++)
			days.Add(new JsonObject { ["dayLoginReward"] = day, ["alreadyReceived"] = day < 3, ["isRubyReward"] = day == 7, ["quantity"] = 10 * day, ["imageReward"] = "day" + day + ".png", ["nextUpdateInH"] = 3, ["nextUpdateInMin"] = 0 });
		reply["data"]["loginRewards"] = new JsonObject { ["rubyCapReached"] = false, ["dailyRewards"] = days };
		File.WriteAllText(home, reply.ToJsonString());

		using (Game game = new Game(data, log: TextWriter.Null))
		{
			DataCopy.StartDesktop(game);
			Assert.True(game.Run(15, () => game.Find("rewardDay7/labelCurrencyReward") != null), game.Screen());

			Assert.Equal("70", game.Get<UILabel>("rewardDay7/labelCurrencyReward").text);
			Assert.Equal("icon_blood_ruby", game.Get<UISprite>("rewardDay7/currencyIconReward").spriteName);
			Assert.Equal("12/40", game.Get<UILabel>("labelTotalRubies").text);
			game.Command("click DailyRewardsViewBindings/buttonOk");
			Assert.Null(game.Find("panelRewards"));

			game.Command("click Card with id 4");
			game.Command("click buyButton1");
			Assert.True(game.Run(5, () => game.Find("panelBuyAgainPopup/BuyResultBindings/panelCards/prefabSmallCard(Clone)") != null), game.Screen());
			game.Command("click panelBuyAgainPopup/BuyResultBindings/buttonBuyAgain");
			Assert.True(game.Run(5, () => game.Server.Requests.Count(r => r.Path == "/dorrefen/shop/buyItem" && r.Form["merchantItemId"] == "101" && r.Form["itemId"] == "4") == 2), game.Screen());
			Assert.True(game.Run(5, () => game.Find("panelBuyAgainPopup/BuyResultBindings/buttonClose") != null), game.Screen());

			game.Command("click panelBuyAgainPopup/BuyResultBindings/buttonClose");
			game.Command("click panelShopContent/prefabShopItemTexture(Clone)");
			game.Command("click buyButton1");
			Assert.True(game.Run(5, () => game.Get<UILabel>("labelDiamonds").text == "35"), game.Screen());
			game.Command("click panelOpenBooster/prefabShopItemTexture(Clone)");
			game.Run(5, () => game.Objects().Count(g => g.name == "prefabSmallCard(Clone)") == 6);

			// Six cards; all but the owned Grave Hound are marked new.
			Assert.Equal(6, game.Objects().Count(g => g.name == "prefabSmallCard(Clone)" && g.transform.IsChildOf(game.Find("panelBoosterResult").transform)));
			Assert.Equal(5, game.Objects().Count(g => g.GetComponents<UILabel>().Any(l => l.text == "New!")));
			// The same request again within 1.5 s would be dropped as a double click.
			game.Run(1.5);
			game.Command("click panelBoosterResult/BuyResultBindings/buttonBuyAgain");
			Assert.True(game.Run(5, () => game.Server.Requests.Count(r => r.Path == "/dorrefen/shop/buyBooster" && r.Form["merchantBoosterId"] == "201") == 2), game.Screen());
		}
	}
}
