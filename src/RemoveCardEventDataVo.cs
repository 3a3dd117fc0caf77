/*
 * Combat event for a card leaving play, identified by group id, slot, card id, target type and
 * card type.
 */
using UnityEngine;
using Dorrefen;


namespace Dorrefen
{
public class RemoveCardEventDataVo : CombatEventDataVo
{
	public RemoveCardEventDataVo ()
	{
		
	}
	
	public int groupId { get; set;}	
	public int cardSlot { get; set;}	
	public int cardId { get; set;}	
	public string targetType { get; set;}	
	public string cardType { get; set;}	
	
	/// <summary>
	/// Copies the base fields and the five removal fields, with no flying conversion, unlike the
	/// play and equip events.
	/// </summary>
	public static RemoveCardEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {

		RemoveCardEventDataVo combatEventVo = new RemoveCardEventDataVo ();
		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.groupId = genericEvent.groupId;
		combatEventVo.cardSlot = genericEvent.cardSlot;
		combatEventVo.cardId = genericEvent.cardId;
		combatEventVo.targetType = genericEvent.targetType;
		combatEventVo.cardType = genericEvent.cardType;
		return combatEventVo;
	}
}
}
