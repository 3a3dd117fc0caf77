/*
 * Damage type strings, the values a ProcEventDataVo damageType can be compared against. ANY and
 * NONE sit beside the twelve concrete kinds.
 */
using UnityEngine;

namespace Dorrefen
{
public class DamageType
{
	public const string PHYSICAL = "PHYSICAL";
	public const string BALLISTIC = "BALLISTIC";
	public const string FIRE = "FIRE";
	public const string ICE = "ICE";
	public const string SHADOW = "SHADOW";
	public const string HOLY = "HOLY";
	public const string TOXIC = "TOXIC";
	public const string ELECTRIC = "ELECTRIC";
	public const string MYSTIC = "MYSTIC";
	public const string SOUL = "SOUL";
	public const string PSYCHIC = "PSYCHIC";
	public const string BACKLASH = "BACKLASH";
	public const string ANY = "ANY";
	public const string NONE = "NONE";

	
	
}
}
