using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One row in a ranking list.
	/// </summary>
	public class PlayerRankingsVo
	{
		public int playerId {get;set;}
		public string externalUserId {get;set;}
		public int levelId {get;set;}
		public string name {get;set;}
		public int xp {get;set;}
		public int pvpElo {get;set;}
		public int numPvPWins {get;set;}
		public int numPassivePvPWins {get;set;}
		public int numPvEWins {get;set;}
		public string pvpRank {get;set;}
		
		public PlayerRankingsVo()
		{
		}
	}
}
