/*
 * Opening combat event describing both sides: the cards in the game and, for each side, a vampire
 * id, draw-pile size, name, player id and server id.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class InitGameEventDataVo : CombatEventDataVo
{
		
	public InitGameEventDataVo ()
	{
		
	}
		
	public int[] gameCardIds { get; set;}	
	public int ownVampireId { get; set;}	
	public int opponentVampireId { get; set;}	
	public int numOwnCardsDrawpile { get; set;}	
	public int numOpponentCardsDrawpile { get; set;}	
	public string ownName { get; set;}	
	public string opponentName { get; set;}	
	
	/// <summary>
	/// Each side has an int player id and a separate string server id.
	/// </summary>
	public int ownPlayerId { get; set;}
	public string ownServerId { get; set;}
	public int opponentPlayerId { get; set;}
	public string opponentServerId { get; set;}
		
	
	/// <summary>
	/// Copies the base fields and all eleven setup fields. gameCardIds keeps the same array
	/// reference as the generic event, so a change to the elements through one shows in the other.
	/// </summary>
	public static InitGameEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
	
		InitGameEventDataVo combatEventVo = new InitGameEventDataVo();

		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.gameCardIds = genericEvent.gameCardIds;
		combatEventVo.ownVampireId = genericEvent.ownVampireId;
		combatEventVo.opponentVampireId = genericEvent.opponentVampireId;
		combatEventVo.numOwnCardsDrawpile = genericEvent.numOwnCardsDrawpile;
		combatEventVo.numOpponentCardsDrawpile = genericEvent.numOpponentCardsDrawpile;
		combatEventVo.ownName = genericEvent.ownName;
		combatEventVo.opponentName = genericEvent.opponentName;
		combatEventVo.ownPlayerId = genericEvent.ownPlayerId;
		combatEventVo.ownServerId = genericEvent.ownServerId;
		combatEventVo.opponentPlayerId = genericEvent.opponentPlayerId;
		combatEventVo.opponentServerId = genericEvent.opponentServerId;
		
		return combatEventVo;

	}
}
}
