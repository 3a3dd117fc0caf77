/*
 * Proc type strings naming what a triggered card effect does. They fall loosely into groups:
 * damage and healing, prevention, evasion and reflection, counters, destruction, calling cards,
 * moving cards and damage over time. They are plain const strings, matched by exact,
 * case-sensitive value.
 */
using UnityEngine;

namespace Dorrefen
{
public class ProcType
{
	
	public const string DAMAGE = "DAMAGE";
	public const string RESURRECTION = "RESURRECTION";
	public const string SUMMON = "SUMMON";
	
	/// <summary>
	/// Modifiers on base damage, proc damage and healing, plus status effects such as stun, confuse
	/// and curse.
	/// </summary>
	public const string CALL_CREATURE_TYPE = "CALL_CREATURE_TYPE";
	public const string INCREASE_BASE_DAMAGE = "INCREASE_BASE_DAMAGE";
	public const string DECREASE_BASE_DAMAGE = "DECREASE_BASE_DAMAGE";
	public const string PREVENT_BASE_DAMAGE = "PREVENT_BASE_DAMAGE";
	public const string IGNORE_PREVENT_BASE_DAMAGE = "IGNORE_PREVENT_BASE_DAMAGE";
	public const string INCREASE_BASE_AND_PROC_DAMAGE = "INCREASE_BASE_AND_PROC_DAMAGE";
	public const string PREVENT_BASE_AND_PROC_DAMAGE = "PREVENT_BASE_AND_PROC_DAMAGE";
	public const string DIRECT_DAMAGE = "DIRECT_DAMAGE";
	public const string PREVENT_HEALING = "PREVENT_HEALING";
	public const string STUN = "STUN";
	public const string CONFUSE = "CONFUSE";
	public const string HEAL = "HEAL";
	public const string DIRECT_HEAL = "DIRECT_HEAL";
	public const string EVADE_BASE_DAMAGE = "EVADE_BASE_DAMAGE";
	public const string EVADE_HOSTILE_PROC = "EVADE_HOSTILE_PROC";
	public const string CURSE = "CURSE";	
	public const string REFLECT_BASE_DAMAGE = "REFLECT_BASE_DAMAGE";
	public const string REFLECT_PROC = "REFLECT_PROC";

	/// <summary>
	/// Counter adjustments matching the bloodlust and decayCounter fields carried by
	/// ProcEventDataVo.
	/// </summary>
	public const string INCREASE_BLOODLUST_COUNTER = "INCREASE_BLOODLUST_COUNTER";
	public const string DECREASE_BLOODLUST_COUNTER = "DECREASE_BLOODLUST_COUNTER";
	public const string INCREASE_DECAY_COUNTER = "INCREASE_DECAY_COUNTER";
	public const string DECREASE_DECAY_COUNTER = "DECREASE_DECAY_COUNTER";

	/// <summary>
	/// Effects that remove or cancel creatures, mounts, artifacts, items, powers, debuffs or hand
	/// cards.
	/// </summary>
	public const string DESTROY_MOUNT = "DESTROY_MOUNT";
	public const string DESTROY_CREATURE = "DESTROY_CREATURE";
	public const string DESTROY_ALL_CREATURES = "DESTROY_ALL_CREATURES";
	public const string DESTROY_ALL_ARTIFACTS = "DESTROY_ALL_ARTIFACTS";
	public const string DESTROY_ITEM = "DESTROY_ITEM";
	public const string CANCEL_POWER = "CANCEL_POWER";
	public const string DISCARD_CARD = "DISCARD_CARD";
	public const string REMOVE_DEBUFF = "REMOVE_DEBUFF";
	public const string CHANGE_BASE_TO_DIRECT_DAMAGE = "CHANGE_BASE_TO_DIRECT_DAMAGE";
	public const string CHAIN_ATTACK = "CHAIN_ATTACK";
	
	public const string REFLECT_FRIENDLY_PROC = "REFLECT_FRIENDLY_PROC";
	public const string MIMIC_PROC = "MIMIC_PROC";
	/// <summary>
	/// BASE_DAMAGE has the same string as CombatEventType.BASE_DAMAGE, so a check against either
	/// class matches the same value.
	/// </summary>
	public const string BASE_DAMAGE = "BASE_DAMAGE";
	public const string DIRECT_BASE_DAMAGE = "DIRECT_BASE_DAMAGE";
	public const string CLONE = "CLONE";
	public const string RESET_DARK_GIFT = "RESET_DARK_GIFT";
	public const string CONSUME_DARK_GIFT = "CONSUME_DARK_GIFT";
	/// <summary>
	/// These two equal the CombatEventTargetType strings of the same names, so one string can mean
	/// either a proc type or a target type depending on which field holds it.
	/// </summary>
	public const string OWN_DARK_GIFT = "OWN_DARK_GIFT";
	public const string OPPONENT_DARK_GIFT = "OPPONENT_DARK_GIFT";
	public const string DISABLE = "DISABLE";
	public const string DEACTIVATE_PROC = "DEACTIVATE_PROC";
	public const string INCREASE_ABILITY = "INCREASE_ABILITY";
	public const string IGNORE_FLYING_AND_DEAL_DAMAGE = "IGNORE_FLYING_AND_DEAL_DAMAGE";
	public const string INCREASE_HEALING = "INCREASE_HEALING";
	public const string CALL_MOUNT = "CALL_MOUNT";
	public const string CALL_ITEM = "CALL_ITEM";
	public const string CALL_ARTIFACT = "CALL_ARTIFACT";
	/// <summary>
	/// Position changes and adjacent-slot damage act on card slots.
	/// </summary>
	public const string MOVE_LEFT = "MOVE_LEFT";
	public const string MOVE_RIGHT = "MOVE_RIGHT";
	public const string SWITCH_POSITIONS = "SWITCH_POSITIONS";
	public const string LEFT_ADJACENT_BASE_DAMAGE = "LEFT_ADJACENT_BASE_DAMAGE";
	public const string RIGHT_ADJACENT_BASE_DAMAGE = "RIGHT_ADJACENT_BASE_DAMAGE";
	public const string RESHUFFLE_INTO_DECK = "RESHUFFLE_INTO_DECK";	
	public const string CHANGE_HEALTH = "CHANGE_HEALTH";
	
	/// <summary>
	/// Damage over time has a separate tick value beside the main entry.
	/// </summary>
	public const string DAMAGE_OVER_TIME = "DAMAGE_OVER_TIME";
	public const string DAMAGE_OVER_TIME_TICK = "DAMAGE_OVER_TIME_TICK";
}
}
