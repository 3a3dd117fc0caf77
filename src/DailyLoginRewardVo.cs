/*
 * Property bag for one daily login reward: the day, a received flag, a ruby flag, the quantity, an
 * image, and the time to the next update split into hours and minutes.
 */
using UnityEngine;
using Dorrefen;


namespace Dorrefen
{
public class DailyLoginRewardVo
{
	public DailyLoginRewardVo ()
	{
	}
	
	public int dayLoginReward { get; set; }
	public bool alreadyReceived { get; set; }
	public bool isRubyReward { get; set; }
	public int quantity { get; set; }
	public string imageReward { get; set; }
	public int nextUpdateInH { get; set; }
	public int nextUpdateInMin { get; set; }
}
}
