/*
 * Combat event for a triggered effect or a base damage hit, used for both the PROC_EFFECT and
 * BASE_DAMAGE types. It records which proc fired and its damage, healing and counter values. It
 * also records the source and target cards, each with a slot and a second slot value.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class ProcEventDataVo : CombatEventDataVo
{
	public ProcEventDataVo ()
	{
		
	}
	
	/// <summary>
	/// These discard fields mirror DiscardCardEventDataVo, so a proc event can also report removed
	/// hand cards.
	/// </summary>
	public int[] removedHandCardIds { get; set;}	
	public int playerIdDiscarder { get; set;}	
	public int groupId { get; set;}	
	public int procId { get; set;}	
	public string procType { get; set;}	
	public string damageType { get; set;}	
	public int damage { get; set;}	
	public int damageDiff { get; set;}	
	public int healing { get; set;}	
	public int bloodlust { get; set;}	
	public int decayCounter { get; set;}	
	public int baseDamage { get; set;}	
	public int health { get; set;}	
	public int value { get; set;}	
	/// <summary>
	/// flying is an int: the factory stores 1 or 0, and the JSON path stores -1 when the source
	/// value is null.
	/// </summary>
	public int flying { get; set;}	
	/// <summary>
	/// reflected and evaded stay booleans and are copied as they are.
	/// </summary>
	public bool reflected { get; set;}	
	public bool evaded { get; set;}	
	public string sourceTargetType { get; set;}	
	/// <summary>
	/// sourceSlot sits beside newSourceSlot, as targetSlot sits beside newTargetSlot; the factory
	/// copies each one separately.
	/// </summary>
	public int sourceSlot { get; set;}	
	public int newSourceSlot { get; set;}	
	public string sourceProcImage { get; set;}	
	public string targetTargetType { get; set;}	
	public int targetSlot { get; set;}	
	public int newTargetSlot { get; set;}	
	public int targetCardId { get; set;}	
	public string targetCardType { get; set;}	
	public string additionalInfo { get; set;}	

	/// <summary>
	/// Copies every field from the generic event in declaration order and converts only flying. The
	/// removedHandCardIds array reference is shared with the generic event.
	/// </summary>
	public static ProcEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {
	
		ProcEventDataVo combatEventVo = new ProcEventDataVo();
		combatEventVo.mapCombatEventAttributes(genericEvent);
		combatEventVo.removedHandCardIds = genericEvent.removedHandCardIds;
		combatEventVo.playerIdDiscarder = genericEvent.playerIdDiscarder;
		combatEventVo.groupId = genericEvent.groupId;
		combatEventVo.procId = genericEvent.procId;
		combatEventVo.procType = genericEvent.procType;
		combatEventVo.damageType = genericEvent.damageType;
		combatEventVo.damage = genericEvent.damage;
		combatEventVo.damageDiff = genericEvent.damageDiff;
		combatEventVo.healing = genericEvent.healing;
		combatEventVo.bloodlust = genericEvent.bloodlust;
		combatEventVo.decayCounter = genericEvent.decayCounter;
		combatEventVo.baseDamage = genericEvent.baseDamage;
		combatEventVo.health = genericEvent.health;
		combatEventVo.value = genericEvent.value;
		if (genericEvent.flying) {
			combatEventVo.flying = 1;	
		} else {
			combatEventVo.flying = 0;	
		}
		combatEventVo.reflected = genericEvent.reflected;
		combatEventVo.evaded = genericEvent.evaded;
		combatEventVo.sourceTargetType = genericEvent.sourceTargetType;
		combatEventVo.sourceSlot = genericEvent.sourceSlot;
		combatEventVo.newSourceSlot = genericEvent.newSourceSlot;
		combatEventVo.sourceProcImage = genericEvent.sourceProcImage;
		combatEventVo.targetTargetType = genericEvent.targetTargetType;
		combatEventVo.targetSlot = genericEvent.targetSlot;
		combatEventVo.newTargetSlot = genericEvent.newTargetSlot;
		combatEventVo.targetCardId = genericEvent.targetCardId;
		combatEventVo.targetCardType = genericEvent.targetCardType;
		combatEventVo.additionalInfo = genericEvent.additionalInfo;
		
		return combatEventVo;

	}
}
}
