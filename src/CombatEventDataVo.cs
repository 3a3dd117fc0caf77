/*
 * Base record for every combat event, holding an id, the event type string and a tutorial-wait
 * flag. Subclasses fill these through mapCombatEventAttributes before they copy their own fields.
 */
using UnityEngine;
using Dorrefen;

namespace Dorrefen
{
public class CombatEventDataVo
{
	public CombatEventDataVo ()
	{
		
		this.tutorialWaitEvent = false;
	}

	public int id { get; set;}
	public string combatEventType { get; set;}	
	public bool tutorialWaitEvent {get; set;}
	
	public void mapCombatEventAttributes (GenericCombatEventVo genericEvent)
	{
		this.id = genericEvent.id;
		this.combatEventType = genericEvent.combatEventType;	
		this.tutorialWaitEvent = genericEvent.tutorialWaitEvent;
	}
}
}
