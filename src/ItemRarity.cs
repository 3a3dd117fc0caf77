/*
 * Five rarity strings, COMMON to LEGENDARY.
 */
using UnityEngine;

namespace Dorrefen
{
public class ItemRarity
{
	public const string COMMON = "COMMON";
	public const string UNCOMMON = "UNCOMMON";
	public const string RARE = "RARE";
	public const string EPIC = "EPIC";
	public const string LEGENDARY = "LEGENDARY";
	
}
}
