/*
 * Holds two string constants that name a dark and a bright battle-screen mode.
 */
using UnityEngine;

namespace Dorrefen
{
public class BattleScreenColor
{
	public const string DARK_BATTLE_SCREEN = "DARK_BATTLE_SCREEN";
	public const string BRIGHT_BATTLE_SCREEN = "BRIGHT_BATTLE_SCREEN";

}
}
