/*
 * Combat event for cards removed from a hand, listing their ids and the discarding player's id.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class DiscardCardEventDataVo : CombatEventDataVo
{
	public DiscardCardEventDataVo ()
	{
		
	}
	
	public int[] removedHandCardIds { get; set;}	
	public int playerIdDiscarder { get; set;}
	
	/// <summary>
	/// Copies the base fields, then the two discard fields; the id array is shared with the generic
	/// event, not cloned.
	/// </summary>
	public static DiscardCardEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
	
		DiscardCardEventDataVo combatEventVo = new DiscardCardEventDataVo();

		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.removedHandCardIds = genericEvent.removedHandCardIds;
		combatEventVo.playerIdDiscarder = genericEvent.playerIdDiscarder;
		
		return combatEventVo;

	}
}
}
