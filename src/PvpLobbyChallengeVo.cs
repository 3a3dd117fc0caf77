namespace Dorrefen
{
	/// <summary>
	/// A PvP lobby challenge from a source player to a target player; each player is identified by
	/// both server id and player id.
	/// </summary>
	public class PvpLobbyChallengeVo
	{
		public int id { get; set; }
		
		public string serverIdSource { get; set; }
		public int playerIdSource { get; set; }
		public string playerNameSource { get; set; }
		
		public string serverIdTarget { get; set; }
		public int playerIdTarget { get; set; }
		public string playerNameTarget { get; set; }
		
		/// <summary>
		/// state and rules are plain codes, so compare them only against values the lobby code
		/// defines.
		/// </summary>
		public int state { get; set; }
		public int rules { get; set; }
		
		public int remainingSeconds { get; set; }
		
        public PvpLobbyChallengeVo()
		{
		}
	}
}
