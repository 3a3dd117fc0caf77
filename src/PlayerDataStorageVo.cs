/*
 * Holds session-wide player state in public fields, from the server player object and chat
 * credentials to login details and the set of tutorial steps.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class PlayerDataStorageVo {

		public PlayerDataVo playerServerVo;
		public bool testFunctionReplays;
		public bool testFunctionAgainstPlayerDecks;
		public bool testFunctionHandCardCheat;
		public bool testFunctionUncriticalOptions;
		public bool inPvpLobby;
		public bool isLoggedIn;
		public string chatUserId;
		public string chatGuildId;
		public string chatAccessToken;
		public string chatCurrentState;
		public QuestDataVo lastSelectedQuestData;
		public string loginType;
		public string externalUserId;
		public string externalUserAccountName;
		public HashSet<int> tutorialSteps;

		/// <summary>
		/// Creates both reference fields here, so playerServerVo and tutorialSteps start out
		/// non-null.
		/// </summary>
		public PlayerDataStorageVo() {
			playerServerVo = new PlayerDataVo ();
			tutorialSteps = new HashSet<int> ();
		}

		/// <summary>
		/// Replaces the set instead of merging into it, so earlier steps are lost and duplicates
		/// collapse; for example, [3, 5, 5] gives {3, 5}. A null array throws after the set has
		/// already been replaced, which leaves it empty.
		/// </summary>
		public void UpdateTutorialSteps (int[] newSteps){
			tutorialSteps = new HashSet<int> ();
			foreach (int newStep in newSteps) {
				tutorialSteps.Add (newStep);
			}
		}
	}

}
