/*
 * Combat event carrying the ids of cards added to a hand.
 */
using UnityEngine;

namespace Dorrefen
{
public class DrawCardEventDataVo : CombatEventDataVo
{
	public DrawCardEventDataVo ()
	{
		
	}
	
	public int[] addedHandCardIds { get; set;}
	
	
	/// <summary>
	/// Maps the base fields plus addedHandCardIds, whose array reference is shared with the source
	/// event.
	/// </summary>
	public static DrawCardEventDataVo CreateFromGenericEvent ( GenericCombatEventVo genericEvent )
	{
		DrawCardEventDataVo combatEventVo = new DrawCardEventDataVo ();
		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.addedHandCardIds = genericEvent.addedHandCardIds;
		
		return combatEventVo;
	}
}
}
