/*
 * Combat event holding a snapshot of both sides' boards: one mount and arrays of creatures and
 * artifacts per side, as ShortCardDataVo values.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class RearrangeCardsEventDataVo : CombatEventDataVo
{
	public RearrangeCardsEventDataVo ()
	{
		
	}
	
	public int playerId { get; set;}	
	public ShortCardDataVo ownMount { get; set;}	
	public ShortCardDataVo[] ownCreatures { get; set;}	
	public ShortCardDataVo[] ownArtifacts { get; set;}	
	public ShortCardDataVo[] opponentCreatures { get; set;}	
	public ShortCardDataVo[] opponentArtifacts { get; set;}	
	public ShortCardDataVo opponentMount { get; set;}	
	/// <summary>
	/// CreateFromGenericEvent does not set this, so it is false right after the factory.
	/// </summary>
	public bool normalProcessingDone {get; set;}
	
	/// <summary>
	/// Copies the player id and the board references; the arrays and mount objects are shared with
	/// the generic event, not cloned.
	/// </summary>
	public static RearrangeCardsEventDataVo CreateFromGenericEvent(GenericCombatEventVo genericEvent) {

		RearrangeCardsEventDataVo combatEventVo = new RearrangeCardsEventDataVo();
		combatEventVo.mapCombatEventAttributes (genericEvent);
		combatEventVo.playerId = genericEvent.playerId;
		combatEventVo.ownMount = genericEvent.ownMount;
		combatEventVo.ownCreatures = genericEvent.ownCreatures;
		combatEventVo.ownArtifacts = genericEvent.ownArtifacts;
		combatEventVo.opponentCreatures = genericEvent.opponentCreatures;
		combatEventVo.opponentArtifacts = genericEvent.opponentArtifacts;
		combatEventVo.opponentMount = genericEvent.opponentMount;
		return combatEventVo;
	}
	
}
}
