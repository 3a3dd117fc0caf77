/*
 * Target-type strings, paired as OWN_ and OPPONENT_ variants of the same seven targets.
 * PlayCardEventDataVo.IsOwnPlayCardEvent treats six of the OWN_ values, all but OWN_DARK_GIFT, as
 * own-side plays.
 */
using UnityEngine;

namespace Dorrefen
{
public class CombatEventTargetType
{
	public const string OWN_VAMPIRE_LORD = "OWN_VAMPIRE_LORD";
	public const string OWN_CREATURE = "OWN_CREATURE";
	public const string OWN_ARTIFACT = "OWN_ARTIFACT";
	public const string OWN_PLAYED_CARD = "OWN_PLAYED_CARD";
	public const string OWN_DARK_GIFT = "OWN_DARK_GIFT";
	public const string OWN_ITEMS = "OWN_ITEMS";
	public const string OWN_LOCATION = "OWN_LOCATION";

	/// <summary>
	/// The opponent values mirror the own list one to one.
	/// </summary>
	public const string OPPONENT_VAMPIRE_LORD = "OPPONENT_VAMPIRE_LORD";
	public const string OPPONENT_CREATURE = "OPPONENT_CREATURE";
	public const string OPPONENT_ARTIFACT = "OPPONENT_ARTIFACT";
	public const string OPPONENT_PLAYED_CARD = "OPPONENT_PLAYED_CARD";
	public const string OPPONENT_DARK_GIFT = "OPPONENT_DARK_GIFT";
	public const string OPPONENT_ITEMS = "OPPONENT_ITEMS";
	public const string OPPONENT_LOCATION = "OPPONENT_LOCATION";


}
}
