// A quest from the quest map is fought round by round on the battle screen (desktop:
// click a hand card) and won; the reward screen steps to the rewards and goes back to the quests.
// A mount keeps its health through a rearranged board, and the opponent's card clears all own
// played spells.
using System.IO;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own Game; tests that alter server replies edit a DataCopy first and hand
/// its Folder to the Game, and the nested using blocks dispose the Game before the copy.
/// </summary>
public class BattleJobTests
{
	/// <summary>
	/// The path of a card in the own hand, without its id: appending the id completes it, so
	/// HandCard + 6 ends in "smallCard 6".
	/// </summary>
	const string HandCard = "OWN_HAND 0/prefabCardAnimationRootNode(Clone)/smallCard ";

	[Fact]
	public void QuestBattleIsWonRoundByRoundAndTheRewardScreenLeadsBackToTheQuests()
	{
		// Runs on the default data; TextWriter.Null drops the game's log output.
		using (Game game = new Game(log: TextWriter.Null))
		{
			StartTheFirstQuest(game);
			// The surrender button stands for the battle screen being up; game.Screen() is the
			// assertion's failure message.
			Assert.True(game.Run(10, () => game.Find("buttonSurrender") != null), game.Screen());

			Assert.Equal("The Gravedigger", game.Get<UILabel>("labelOpponentName3d").text);
			Assert.Equal("25", game.Get<UILabel>("OPPONENT_VAMPIRE_LORD 0/prefabCardAnimationRootNode(Clone)/smallCard 19/labelHealth").text);
			// Three clicks on the speed button reach 4x, which the game also sends to
			// changeMobileSettings as gameSpeed 4, as checked at the end.
			for (int i = 0; i < 3; i++) game.Command("click buttonChangeSpeed");
			Assert.Equal("4x", game.Get<UILabel>("buttonChangeSpeed/UILabel").text);
			// Cards 1, 6 and 2 are played in this order, one per round; the three rounds send
			// turns 0, 2 and 4.
			foreach (int card in new[] { 1, 6, 2 })
			{
				Assert.True(game.Run(10, () => game.Find("buttonSurrender") != null && game.Find(HandCard + card) != null), game.Screen());
				game.Command("click " + HandCard + card);
				// Not asserted: after the last card the reward view shows instead of the battle
				// screen, and either one ends the wait.
				game.Run(10, () => game.Find("buttonSurrender") != null || game.Find("rewardViewBindings") != null);
				// After the first card the opponent's creature in slot 0 is down to 5 health.
				if (card == 1) Assert.Equal("5", game.Get<UILabel>("OPPONENT_CREATURE 0/prefabCardAnimationRootNode(Clone)/smallCard 3/labelHealth").text);
			}

			// With loot in the last round, the reward screen first shows the looted card; a click
			// on the background steps on to the summary.
			Assert.True(game.Run(10, () => game.Find("labelCardName") != null), game.Screen());
			Assert.Equal("ASH WRAITH", game.Get<UILabel>("labelCardName").text);
			game.Command("click spriteBackground");
			Assert.True(game.Run(5, () => game.Find("labelExperienceValue") != null), game.Screen());
			Assert.Equal("+40", game.Get<UILabel>("labelExperienceValue").text);
			Assert.Equal("+15", game.Get<UILabel>("labelPearlsValue").text);
			Assert.Equal("+1", game.Get<UILabel>("labelRubiesValue").text);
			Assert.Equal("+10", game.Get<UILabel>("labelFactionValue").text);
			Assert.Equal("515", game.Get<UILabel>("UIRootGlobalMenuAndChat/labelPearls").text);
			game.Command("click buttonBackToQuest");
			Assert.True(game.Run(10, () => game.Find("questsViewBindings/panelQuests/prefabQuestRoundButton(Clone)") != null), game.Screen());

			var rounds = game.Server.Requests.FindAll(r => r.Path == "/dorrefen/quests/nextRound");
			Assert.Equal(new[] { "0", "2", "4" }, rounds.ConvertAll(r => r.Form["turn"]));
			// Every round is sent with selectedCardSlot 0.
			Assert.All(rounds, r => Assert.Equal("0", r.Form["selectedCardSlot"]));
			// Opening the first quest sent doQuest with questId 1.
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/quests/doQuest" && r.Form["questId"] == "1");
			Assert.Contains(game.Server.Requests, r => r.Path == "/dorrefen/mobileAccount/changeMobileSettings" && r.Form["gameSpeed"] == "4");
		}
	}

	[Fact]
	public void AQuestWonWithoutLootShowsTheRewardSummary()
	{
		using (DataCopy data = new DataCopy())
		{
			// Drops the loot map from the last round's reply, so no card is shown and the summary
			// comes up without the click on the background.
			data["dorrefen/quests/nextRound@turn=4.json"] = data["dorrefen/quests/nextRound@turn=4.json"].Replace(", \"lootItemIdQuantityMap\": {\"2\": 1}", "");
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				StartTheFirstQuest(game);
				foreach (int card in new[] { 1, 6, 2 })
				{
					Assert.True(game.Run(10, () => game.Find("buttonSurrender") != null && game.Find(HandCard + card) != null), game.Screen());
					game.Command("click " + HandCard + card);
					game.Run(10, () => game.Find("buttonSurrender") != null || game.Find("rewardViewBindings") != null);
				}

				Assert.True(game.Run(10, () => game.Find("labelExperienceValue") != null), game.Screen());
				Assert.Equal("+40", game.Get<UILabel>("labelExperienceValue").text);
			}
		}
	}

	[Fact]
	public void AMountKeepsItsHealthWhenTheBoardIsRearranged()
	{
		using (DataCopy data = new DataCopy())
		{
			// Card 14 comes first in the hand; its round plays it as a mount on the own vampire
			// lord and then rearranges the board with the mount in slot 0.
			FirstRound(data, "14, 6, 2, 12, 8",
				"{\"id\": 4, \"combatEventType\": \"PLAY_CARD\", \"selectedHandSlot\": 0, \"cardId\": 14, \"cardType\": \"MOUNT\", \"targetType\": \"OWN_VAMPIRE_LORD\", \"cardSlot\": 0, \"baseDamage\": -1, \"health\": -1, \"flying\": false}, " +
				"{\"id\": 5, \"combatEventType\": \"REARRANGE_CARDS\", \"playerId\": 1001, \"ownMount\": {\"cardId\": 14, \"slot\": 0, \"active\": false, \"bloodlust\": 1, \"decayCounter\": 0, \"baseDamage\": 0}, " +
				"\"ownCreatures\": [], \"ownArtifacts\": [], \"opponentCreatures\": [], \"opponentArtifacts\": []}");
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				StartTheFirstQuest(game);
				Assert.True(game.Run(10, () => game.Find("buttonSurrender") != null && game.Find(HandCard + 14) != null), game.Screen());
				game.Command("click " + HandCard + 14);

				// A mount sits on the lord's slot, hence "0_0" in its path.
				const string Mount = "OWN_VAMPIRE_LORD 0_0/prefabCardAnimationRootNode(Clone)/smallCard 14/labelHealth";
				// Card 6 back in the first hand slot marks the round as handled; game.Run(1) lets
				// the remaining animations finish before the health is read.
				Assert.True(game.Run(10, () => game.Find(Mount) != null && game.Find("OWN_HAND 0/prefabCardAnimationRootNode(Clone)/smallCard 6") != null), game.Screen());
				game.Run(1);
				Assert.Equal("2", game.Get<UILabel>(Mount).text);
			}
		}
	}

	[Fact]
	public void TwoOwnSpellsLeaveTheFieldWhenTheOpponentPlays()
	{
		using (DataCopy data = new DataCopy())
		{
			// Cards 12 and 13 are powers on own played cards; the opponent's creature 3 follows
			// them in the same round.
			FirstRound(data, "12, 13, 1, 6, 2",
				"{\"id\": 4, \"combatEventType\": \"PLAY_CARD\", \"selectedHandSlot\": 0, \"cardId\": 12, \"cardType\": \"POWER\", \"targetType\": \"OWN_PLAYED_CARD\", \"cardSlot\": 0, \"baseDamage\": -1, \"health\": -1, \"flying\": false}, " +
				"{\"id\": 5, \"combatEventType\": \"PLAY_CARD\", \"selectedHandSlot\": 0, \"cardId\": 13, \"cardType\": \"POWER\", \"targetType\": \"OWN_PLAYED_CARD\", \"cardSlot\": 0, \"baseDamage\": -1, \"health\": -1, \"flying\": false}, " +
				"{\"id\": 6, \"combatEventType\": \"PLAY_CARD\", \"selectedHandSlot\": 0, \"cardId\": 3, \"cardType\": \"CREATURE\", \"targetType\": \"OPPONENT_CREATURE\", \"cardSlot\": 0, \"baseDamage\": 2, \"health\": 7, \"flying\": false}");
			using (Game game = new Game(data.Folder, log: TextWriter.Null))
			{
				StartTheFirstQuest(game);
				Assert.True(game.Run(10, () => game.Find("buttonSurrender") != null && game.Find(HandCard + 12) != null), game.Screen());
				game.Command("click " + HandCard + 12);

				Assert.True(game.Run(10, () => game.Find("OPPONENT_CREATURE 0/prefabCardAnimationRootNode(Clone)/smallCard 3") != null), game.Screen());
				game.Run(1);
				// The second own played card (slot 1) is gone once the opponent's creature is on
				// the field.
				Assert.Null(game.Find("OWN_PLAYED_CARD 1"));
			}
		}
	}

	// The quest's first hand and the events that answer the first hand card.
	static void FirstRound(DataCopy data, string hand, string events)
	{
		// The default first hand must appear as exactly "[1, 6, 2, 12, 8]" in the reply; if it
		// does not, Replace changes nothing and the hand stays as it was.
		data["dorrefen/quests/doQuest.json"] = data["dorrefen/quests/doQuest.json"].Replace("[1, 6, 2, 12, 8]", "[" + hand + "]");
		string round = data["dorrefen/quests/nextRound@turn=0.json"];
		// Keeps the reply up to and including its first "[", which must open the round's event
		// list, and closes it with "]}}" after the given events; whatever followed that bracket in
		// the reply is dropped.
		data["dorrefen/quests/nextRound@turn=0.json"] = round.Substring(0, round.IndexOf("[") + 1) + events + "]}}";
	}

	// Starts on the desktop and opens the first quest of the quest map.
	static void StartTheFirstQuest(Game game)
	{
		// StartDesktopHome reports whether the home screen was reached.
		Assert.True(DataCopy.StartDesktopHome(game), game.Screen());
		game.Command("click buttonOpenMenu");
		game.Command("click buttonMenuQuests");
		Assert.True(game.Run(10, () => game.Find("questButton") != null), game.Screen());
		game.Command("click questButton");
		// Clicking the quest popup opens the quest's battle.
		game.Command("click QuestPopupViewBindings");
	}
}
