/*
 * Holds an array of daily reward entries and a ruby-cap flag.
 */
namespace Dorrefen {
	public class DailyLoginRewardResultVo {

		public DailyLoginRewardVo[] dailyRewards { get; set; }
		public bool rubyCapReached { get; set; }


		public DailyLoginRewardResultVo() {
			
		}

	}

}
