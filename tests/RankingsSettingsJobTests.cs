// Rankings and settings: from the menu, the rankings fill their rows for each ranking
// type; in Settings the battle look and speed picked in their radio rows go to the server, and
// connecting to the account on server 2 (confirmed when asked) logs in there and returns home.
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class RankingsSettingsJobTests
{
	[Fact]
	public void RankingsFillPerTypeAndSettingsSwitchToServer2()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());

			game.Command("click buttonOpenMenu");
			game.Command("click buttonRankings");
			Assert.True(game.Run(5, () => game.Find("rankingEntry4/labelRankText") != null && game.Get<UILabel>("rankingEntry4/labelRankText").text == "84000 XP"), game.Screen());
			game.Command("select popupListRankingType PvP rating");
			Assert.True(game.Run(5, () => game.Get<UILabel>("rankingEntry0/labelRankText").text == "1800 rating"), game.Screen());
			// The PvP rating list has 4 rows: the fifth no longer shows the XP list's player.
			Assert.Equal("", game.Get<UILabel>("rankingEntry4/labelPlayerName").text);

			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuSettings");
			Assert.True(game.Run(5, () => game.Find("settingsViewBindings/sliderSound") != null), game.Screen());
			// Dark after Bright, and Four after the stored One: each row keeps only the last pick.
			game.Command("click radioButtonBrightModel");
			game.Command("click radioButtonDarkModel");
			game.Command("click radioButtonGamespeedFour");
			game.Command("click buttonAccounts");
			Assert.True(game.Run(5, () => game.Get<UIPopupList>("popupListAllServers").items.Count == 2), game.Screen());
			game.Command("select popupListAllServers Server 2");
			game.Command("type inputAccountName Tester");
			game.Command("type inputTransferPassword secret7");
			game.Command("click buttonConnectToOtherAccount");
			Assert.True(game.Run(5, () => game.Get<UILabel>("confirmPopup/labelText").text.Contains("server 2")), game.Screen());
			game.Command("click confirmPopup/buttonOk");
			Assert.True(game.Run(15, () => game.Find("homeViewBindings/labelCurrentAccount") != null
				&& game.Get<UILabel>("labelCurrentAccount").text.Contains("server 2")), game.Screen());

			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/rankings/pvpElo");
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/mobileAccount/changeMobileSettings"
				&& r.Form["battleScreenColor"] == "DARK_BATTLE_SCREEN" && r.Form["gameSpeed"] == "4");
			Assert.Contains(game.World2.Requests, r => r.Path == "/dorrefen/mobileAccount/addOtherPlatformLoginToAccount" && r.Form["overrideAccountWithSameLogin"] == "True");
			Assert.Contains(game.World2.Requests, r => r.Path == "/dorrefen/mobileAccount/login");
			Assert.Equal("https://world2.dorrefen.example", PlayerPrefs.GetString("serverUrl"));
		}
	}
}
