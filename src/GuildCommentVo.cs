using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One comment on a guild's page, naming the member who wrote it.
	/// </summary>
	public class GuildCommentVo
	{
		public int id { get; set; }
		public int commentatorId { get; set; }
		public string commentatorName { get; set; }
		public string comment { get; set; }
		public string commentatorPvpRatingIcon { get; set; }
		
		public GuildCommentVo()
		{
		}
	}
}
