/*
 * Combat event for equipping an item card into a slot, with its id, target and card type, damage,
 * health and flying state.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class EquipItemEventDataVo : CombatEventDataVo
{
	public EquipItemEventDataVo ()
	{
		
	}
	
	public int cardSlot { get; set;}	
	public int cardId { get; set;}	
	public string targetType { get; set;}	
	public string cardType { get; set;}	
	public int baseDamage { get; set;}	
	public int health { get; set;}	
	/// <summary>
	/// An int rather than a bool: the typed factory stores 1 or 0, and the JSON path can also store
	/// -1 for a null flying value.
	/// </summary>
	public int flying { get; set;}

	
	/// <summary>
	/// Copies fields one by one and turns the generic event's bool flying into 1 or 0.
	/// </summary>
	public static EquipItemEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
	
		EquipItemEventDataVo combatEventVo = new EquipItemEventDataVo();
		
		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.cardSlot = genericEvent.cardSlot;
		combatEventVo.cardId = genericEvent.cardId;
		combatEventVo.targetType = genericEvent.targetType;
		combatEventVo.cardType = genericEvent.cardType;
		combatEventVo.baseDamage = genericEvent.baseDamage;
		combatEventVo.health = genericEvent.health;
		
		if (genericEvent.flying) {
			combatEventVo.flying = 1;	
		} else {
			combatEventVo.flying = 0;	
		}
		
		return combatEventVo;

	}
}

}
