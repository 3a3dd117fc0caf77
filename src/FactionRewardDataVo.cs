/*
 * Card reward tied to a required faction level name, with a lock flag.
 */
using UnityEngine;

namespace Dorrefen
{
public class FactionRewardDataVo
{
	public FactionRewardDataVo ()
	{
		
	}
	
	public int cardId { get; set; }
	public string requiredFactionLevelName { get; set; }
	public bool locked { get; set; }
	
}
}
