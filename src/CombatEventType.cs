/*
 * Event type strings that CombatEventParseHelper switches on to pick a data class. Incoming
 * combatEventType values must match them exactly, and BASE_DAMAGE shares ProcEventDataVo with
 * PROC_EFFECT.
 */
using UnityEngine;

namespace Dorrefen
{
public class CombatEventType
{
	
	public const string PROC_EFFECT = "PROC_EFFECT";
	public const string BASE_DAMAGE = "BASE_DAMAGE";
	
	public const string INIT_GAME = "INIT_GAME";
	public const string DRAW_CARD = "DRAW_CARD";
	public const string PLAY_CARD = "PLAY_CARD";
	public const string REMOVE_CARD_FROM_HAND  = "REMOVE_CARD_FROM_HAND";
	public const string REMOVE_CARD_FROM_PLAY  = "REMOVE_CARD_FROM_PLAY";
	public const string EQUIP_ITEM = "EQUIP_ITEM";
	public const string REARRANGE_CARDS = "REARRANGE_CARDS";
	public const string END_OF_GAME = "END_OF_GAME";
	
	
}
}
