// CombatEventParseHelper, as the battle screen calls it on a round's reply (MapCombatEvents on the
// mapped events) and on a replay log or missed events (raw JSON): each event type becomes its typed
// event, in order, with its fields; an unknown type or an entry without one is dropped; a JSON
// flying value true, false or null becomes 1, 0 or -1.
using System.Linq;
using Dorrefen;
using LitJson;
using Xunit;

/// <summary>
/// Feeds one event list through three entry points: the typed round reply, a replay log and raw
/// JSON. The first two are checked against the same expectations in Check, so both parse paths must
/// keep ids, order and field mapping alike.
/// </summary>
public class CombatEventParseTests
{
	/// <summary>
	/// Written with single quotes; each use replaces them with double quotes before parsing.
	/// Entries 5 (TELEPORT_CARD) and 12 (no combatEventType) are the ones that must be dropped.
	/// </summary>
	const string Events = "[" +
		"{'id': 1, 'combatEventType': 'INIT_GAME', 'ownName': 'Tester', 'opponentName': 'Gravedigger', 'ownVampireId': 17, 'gameCardIds': [17, 19]}," +
		"{'id': 2, 'combatEventType': 'DRAW_CARD', 'addedHandCardIds': [1, 6]}," +
		"{'id': 3, 'combatEventType': 'REMOVE_CARD_FROM_HAND', 'removedHandCardIds': [6], 'playerIdDiscarder': 1001}," +
		"{'id': 4, 'combatEventType': 'PLAY_CARD', 'cardId': 1, 'cardSlot': 2, 'selectedHandSlot': 1, 'targetType': 'OWN_CREATURE', 'health': 4, 'flying': true}," +
		"{'id': 5, 'combatEventType': 'TELEPORT_CARD', 'cardId': 1}, {'id': 12, 'cardId': 1}," +
		"{'id': 6, 'combatEventType': 'BASE_DAMAGE', 'procType': 'BASE_DAMAGE', 'damage': 2, 'targetSlot': 0, 'targetTargetType': 'OPPONENT_CREATURE', 'flying': false}," +
		"{'id': 7, 'combatEventType': 'PROC_EFFECT', 'procType': 'HEAL', 'healing': 3, 'sourceSlot': 2, 'flying': false}," +
		"{'id': 8, 'combatEventType': 'EQUIP_ITEM', 'cardId': 6, 'cardSlot': 2, 'baseDamage': 1, 'flying': true}," +
		"{'id': 9, 'combatEventType': 'REMOVE_CARD_FROM_PLAY', 'cardId': 3, 'cardSlot': 0, 'targetType': 'OPPONENT_CREATURE'}," +
		"{'id': 10, 'combatEventType': 'REARRANGE_CARDS', 'playerId': 1001, 'ownCreatures': [{'cardId': 1, 'slot': 2}]}," +
		"{'id': 11, 'combatEventType': 'END_OF_GAME', 'playerIdWinner': 1001}]";

	[Fact]
	public void EachEventTypeBecomesItsTypedEventAndUnknownOnesAreDropped()
	{
		string reply = "{'success': true, 'data': {'turn': 2, 'combatEvents': " + Events + "}}";
		// Goes through LitJson's typed mapping to NextRoundVo, then MapCombatEvents on
		// data.combatEvents.
		Check(CombatEventParseHelper.MapCombatEvents(JsonMapper.ToObject<NextRoundVo>(reply.Replace('\'', '"')).data.combatEvents));

		string log = "[{'___round': 1}, {'data': {'combatEvents': " + Events + "}}]";
		// The log holds a "___round" entry and one entry with data; exactly one round's list must
		// come out.
		CustomList<CustomList<CombatEventDataVo>> rounds = CombatEventParseHelper.TranslateReplayLogCombatEventLists(JsonMapper.ToObject(log.Replace('\'', '"')));
		Assert.Single(rounds);
		Check(rounds[0]);

		JsonData missing = JsonMapper.ToObject("[{\"combatEventType\": \"BASE_DAMAGE\", \"damage\": 1, \"flying\": null}]");
		// A null flying value must read as -1 after TranslateCombatEventList.
		Assert.Equal(-1, ((ProcEventDataVo)CombatEventParseHelper.TranslateCombatEventList(missing)[0]).flying);
	}

	static void Check(CustomList<CombatEventDataVo> events)
	{
		// Ids 5 and 12 are absent, so later indexes shift: id 6 is events[4] and id 11 is
		// events[9].
		Assert.Equal(new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11 }, events.Select(e => e.id));
		Assert.Equal(new[] { "Tester", "Gravedigger" }, new[] { ((InitGameEventDataVo)events[0]).ownName, ((InitGameEventDataVo)events[0]).opponentName });
		Assert.Equal(new[] { 17, 19 }, ((InitGameEventDataVo)events[0]).gameCardIds);
		Assert.Equal(new[] { 1, 6 }, ((DrawCardEventDataVo)events[1]).addedHandCardIds);
		// REMOVE_CARD_FROM_HAND maps to DiscardCardEventDataVo.
		Assert.Equal(1001, ((DiscardCardEventDataVo)events[2]).playerIdDiscarder);
		PlayCardEventDataVo play = (PlayCardEventDataVo)events[3];
		// The last value is flying, true in the source, so it must read as 1.
		Assert.Equal(new[] { 1, 2, 1, 4, 1 }, new[] { play.cardId, play.cardSlot, play.selectedHandSlot, play.health, play.flying });
		Assert.True(play.IsOwnPlayCardEvent());
		// Both BASE_DAMAGE and PROC_EFFECT entries map to ProcEventDataVo.
		ProcEventDataVo hit = (ProcEventDataVo)events[4], heal = (ProcEventDataVo)events[5];
		// Here flying is false in the source and must read as 0.
		Assert.Equal(new object[] { "BASE_DAMAGE", 2, "OPPONENT_CREATURE", 0 }, new object[] { hit.procType, hit.damage, hit.targetTargetType, hit.flying });
		Assert.Equal(new object[] { "HEAL", 3, 2 }, new object[] { heal.procType, heal.healing, heal.sourceSlot });
		EquipItemEventDataVo equip = (EquipItemEventDataVo)events[6];
		// On EQUIP_ITEM, flying true also reads as 1.
		Assert.Equal(new[] { 6, 2, 1, 1 }, new[] { equip.cardId, equip.cardSlot, equip.baseDamage, equip.flying });
		// REMOVE_CARD_FROM_PLAY maps to RemoveCardEventDataVo with cardId 3.
		Assert.Equal(3, ((RemoveCardEventDataVo)events[7]).cardId);
		// ownCreatures is mapped entry by entry, keeping each slot.
		Assert.Equal(2, ((RearrangeCardsEventDataVo)events[8]).ownCreatures[0].slot);
		Assert.Equal(1001, ((EndOfGameEventDataVo)events[9]).playerIdWinner);
	}
}
