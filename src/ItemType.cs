/*
 * Item category strings for cards such as vampires, scourges, creatures, gear, powers, mounts,
 * artifacts and locations.
 */
using UnityEngine;

namespace Dorrefen
{
public class ItemType
{
	public const string VAMPIRE = "VAMPIRE";
	public const string SCOURGE = "SCOURGE";
	public const string CREATURE = "CREATURE";
	public const string WEAPON = "WEAPON";
	public const string ARMOUR = "ARMOUR";
	public const string POWER = "POWER";
	public const string MOUNT = "MOUNT";
	public const string ARTIFACT = "ARTIFACT";
	public const string LOCATION = "LOCATION";
}
}
