using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One achievement entry of a guild, and dateCreated is kept as the raw string from the reply.
	/// </summary>
	public class GuildAchievementVo
	{
		public int achievementId { get; set; }
		public string dateCreated { get; set; }
		public int raidPoints { get; set; }
		public string imageQuest { get; set; }
		public string imageQuestUnity { get; set; }
		public int raidQuestId { get; set; }
		public bool firstServerKill { get; set; }

		public GuildAchievementVo()
		{
		}
	}
}
