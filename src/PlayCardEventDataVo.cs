/*
 * Combat event for a card played from a hand slot into a card slot, with the card id, target and
 * card type, damage, health and flying state.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class PlayCardEventDataVo : CombatEventDataVo
{
	public PlayCardEventDataVo ()
	{
		
	}
	
	public int selectedHandSlot { get; set;}	
	public int cardSlot { get; set;}	
	public int cardId { get; set;}	
	public string targetType { get; set;}	
	public string cardType { get; set;}	
	public int baseDamage { get; set;}	
	public int health { get; set;}	
	public int flying { get; set;}
	
	/// <summary>
	/// Returns true only when targetType equals one of six OWN_ constants. OWN_DARK_GIFT, every
	/// OPPONENT_ value and null all give false.
	/// </summary>
	public bool IsOwnPlayCardEvent() {
			
		if (targetType == CombatEventTargetType.OWN_ARTIFACT ||
			targetType == CombatEventTargetType.OWN_CREATURE ||
			targetType == CombatEventTargetType.OWN_LOCATION ||
			targetType == CombatEventTargetType.OWN_PLAYED_CARD ||
			targetType == CombatEventTargetType.OWN_VAMPIRE_LORD ||
			targetType == CombatEventTargetType.OWN_ITEMS) {
				return true;
		}
		
		return false;	
	}
	
		
	/// <summary>
	/// Copies fields one by one; flying becomes 1 for true and 0 for false, while the JSON path may
	/// also leave -1.
	/// </summary>
	public static PlayCardEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
	
		PlayCardEventDataVo combatEventVo = new PlayCardEventDataVo();
		
		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.selectedHandSlot = genericEvent.selectedHandSlot;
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
