// Guilds and raids: from the menu to the raid map, the loot of a finished raid quest,
// then through the raid sub-menu to the guild list and the own guild, where a join request is
// accepted.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class GuildRaidJobTests
{
	[Fact]
	public void RaidLootThenOwnGuildAcceptsAJoinRequest()
	{
		// Runs on the default data, with no edited copy.
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());

			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuRaid");
			// The wait ends once the collect-loot button has been created on the raid map.
			Assert.True(game.Run(10, () => game.Find("prefabCollectLootButton(Clone)") != null), game.Screen());
			Assert.Equal("Raid 46 %", game.Get<UILabel>("labelPercentageProgress").text);
			Assert.Equal("Blood Marsh", game.Get<UILabel>("labelLocation").text);

			game.Command("click prefabCollectLootButton(Clone)");
			Assert.True(game.Run(5, () => game.Find("panelCollectLoot/labelGuildRewardRubies") != null), game.Screen());
			Assert.Equal("+ 2 Blood Rubies", game.Get<UILabel>("labelGuildRewardRubies").text);
			Assert.Equal("14/40", game.Get<UILabel>("labelRubies").text);
			// The request names raid quest 501; Contains passes if any recorded request matches.
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/raid/collectRaidLoot" && r.Form["raidQuestId"] == "501");

			game.Command("click buttonCloseGuildLoot");
			// Entry 3 existing means the guild list shows at least three guilds.
			game.Command("click GuildSubMenuViewBindings/buttonGuildList");
			Assert.True(game.Run(10, () => game.Find("GuildEntry3/labelGuildName") != null), game.Screen());
			Assert.Equal("Ember Pact", game.Get<UILabel>("GuildEntry1/labelGuildName").text);

			// The My Guild button is named by its path under panelSubnaviGuildList.
			game.Command("click panelSubnaviGuildList/GuildSubMenuViewBindings/buttonMyGuild");
			// A third member entry marks the loaded own guild.
			Assert.True(game.Run(5, () => game.Find("GuildMemberEntry3") != null), game.Screen());
			Assert.Equal("Night Watch", game.Get<UILabel>("panelGuild/labelGuildName").text);
			game.Command("click buttonShowGuildJoinRequests");
			Assert.Equal("Lena (8)", game.Get<UILabel>("GuildJoinRequestEntry1/labelGuildNameOrPlayerName").text);

			// Accepting the first request raises the member count to 4. It also moves the second
			// request, Ulf, up to entry 1 and leaves no entry 2.
			game.Command("click GuildJoinRequestEntry1/buttonAcceptRequest");
			Assert.True(game.Run(5, () => game.Get<UILabel>("labelGuildMemberCount").text == "4"), game.Screen());
			Assert.Equal("Ulf (3)", game.Get<UILabel>("GuildJoinRequestEntry1/labelGuildNameOrPlayerName").text);
			Assert.Null(game.Find("GuildJoinRequestEntry2"));
			// Single also demands that exactly one accept request was sent, and that it carries
			// request id 31.
			Assert.Equal("31", game.Server.Requests.Single(r => r.Path == "/dorrefen/guilds/acceptJoinRequest").Form["requestId"]);
		}
	}
}
