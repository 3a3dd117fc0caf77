// The ranked PvP screen joins the queue, an opponent is found and the live battle is
// played turn by turn (nextTurn, updateGameState) to the reward screen; back on the PvP screen the
// lobby shows its players and an incoming challenge, which the player declines.
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class PvpJobTests
{
	/// <summary>
	/// Path prefix of a card in the own hand; the card's id is appended, as in smallCard 1.
	/// </summary>
	const string HandCard = "OWN_HAND 0/prefabCardAnimationRootNode(Clone)/smallCard ";

	[Fact]
	public void RankedLiveBattleIsWonTurnByTurnAndTheLobbyChallengeIsDeclined()
	{
		using (Game game = new Game(log: TextWriter.Null))
		{
			Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
			game.Command("click buttonOpenMenu");
			game.Command("click buttonMenuPvp");
			// Checks the text too, so the wait lasts until the rank has been filled in, not just
			// until the label exists.
			Assert.True(game.Run(10, () => game.Find("pvpViewBindings/labelRank") != null && game.Get<UILabel>("labelRank").text == "Bronze"), game.Screen());
			Assert.Equal("Season 1", game.Get<UILabel>("labelSeason").text);
			Assert.Equal("1500", game.Get<UILabel>("panelPvpRewards/Card with id 7/labelRequired").text);

			game.Command("click buttonActivePvp");
			// Waits for the battle's opponent name to read Corvin after the player joins the
			// queue.
			Assert.True(game.Run(10, () => game.Find("labelOpponentName3d") != null && game.Get<UILabel>("labelOpponentName3d").text == "Corvin"), game.Screen());
			// Cards 1, 6 and 2 are played in this order, one per own turn.
			foreach (int card in new[] { 1, 6, 2 })
			{
				// A turn is ready when the Dark Gift button shows and the card is in hand.
				Assert.True(game.Run(10, () => game.Find("buttonPlayDarkGift") != null && game.Find(HandCard + card) != null), game.Screen());
				game.Command("click " + HandCard + card);
				// Not asserted, because after the last card the reward screen comes instead of
				// another turn.
				game.Run(10, () => game.Find("buttonPlayDarkGift") != null || game.Find("rewardViewBindings") != null);
			}
			Assert.True(game.Run(10, () => game.Find("labelEloChangeValue") != null), game.Screen());
			Assert.Equal("+16", game.Get<UILabel>("labelEloChangeValue").text);
			Assert.Equal("+1", game.Get<UILabel>("labelBadgesValue").text);

			game.Command("click buttonBackToPvp");
			Assert.True(game.Run(10, () => game.Find("buttonFriendlyPvp") != null), game.Screen());
			game.Command("click buttonFriendlyPvp");
			Assert.True(game.Run(10, () => game.Find("PvpLobbyChallengeVo_0/buttonDecline") != null), game.Screen());
			Assert.Equal("Brina", game.Get<UILabel>("PvpLobbyPlayerEntry_1/labelPlayerName").text);
			Assert.Equal("Aldo", game.Get<UILabel>("PvpLobbyChallengeVo_0/labelPlayerName").text);
			game.Command("click PvpLobbyChallengeVo_0/buttonDecline");
			// The declined challenge's entry has to disappear before the requests are checked.
			Assert.True(game.Run(5, () => game.Find("PvpLobbyChallengeVo_0") == null), game.Screen());

			var requests = game.Server.Requests;
			// Three played cards give three nextTurn posts, for turns 0, 2 and 4; updateGameState
			// follows only for turns 2 and 4.
			Assert.Equal(new[] { "0", "2", "4" }, requests.FindAll(r => r.Path == "/dorrefen/fightLongPolling/nextTurn").ConvertAll(r => r.Form["turn"]));
			Assert.Equal(new[] { "2", "4" }, requests.FindAll(r => r.Path == "/dorrefen/fightLongPolling/updateGameState").ConvertAll(r => r.Form["turn"]));
			// Only fight requests that carry gameSessionId are checked, and each of them must name
			// the ranked session.
			Assert.All(requests.FindAll(r => r.Path.StartsWith("/dorrefen/fightLongPolling/") && r.Form.ContainsKey("gameSessionId")), r => Assert.Equal("ranked-41", r.Form["gameSessionId"]));
			Assert.Contains(requests, r => r.Path == "/dorrefen/pvpLobby/declineChallenge" && r.Form["challengeId"] == "7");
		}
	}
}
