/*
 * Final combat event, naming the winning player's id.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class EndOfGameEventDataVo : CombatEventDataVo
{
	public EndOfGameEventDataVo ()
	{
		
	}
	
	public int playerIdWinner { get; set;}
	
	/// <summary>
	/// Copies only the base fields and playerIdWinner from the generic event.
	/// </summary>
	public static EndOfGameEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
		EndOfGameEventDataVo combatEventVo = new EndOfGameEventDataVo();
		
		combatEventVo.mapCombatEventAttributes(genericEvent);

		combatEventVo.playerIdWinner = genericEvent.playerIdWinner;
		
		return combatEventVo;

	}
}

}
