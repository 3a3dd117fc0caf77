/*
 * Keeps the seven reward-day objects as separate fields rather than an array, along with the ruby
 * labels and OK button of the daily rewards view.
 */
using UnityEngine;

namespace Dorrefen
{
	public class DailyRewardsViewBindings : MonoBehaviour
	{
        public GameObject rewardDay1;
        public GameObject rewardDay2;
        public GameObject rewardDay3;
        public GameObject rewardDay4;
        public GameObject rewardDay5;
        public GameObject rewardDay6;
        public GameObject rewardDay7;
        public UILabel labelRubyCapInformation;
        public UILabel labelTotalRubies;
        public UIButton buttonOk;
	}
}
