/*
 * Routes player progress events to platform achievement unlocks. A subclass supplies the platform
 * calls and loads achievementsDefinitions. InitMaps and SortAchievementsIntoSubCategories then
 * split those definitions into lookup tables by type. The public Check methods consult the tables
 * and call SendAchievementToPlatform for each achievement whose condition holds. Every check
 * except CheckCompleteSetAchievements returns at once while _isActive is false.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Dorrefen
{
	public abstract class BaseAchievementManager : IAchievementManager
	{
		public abstract void InitAchievementManager (SteamAchievementVo[] achievements);

		public abstract void ReInitAchievementManager (SteamAchievementVo[] achievements);

		public abstract void DebugRemoveAllPlayerAchievements ();

		public abstract void SendAchievementToPlatform (SteamAchievementVo currentAchievement);

		public OnConnectionResultReceived onConnectionResultReceived { get; set; }

		public bool IsActive ()
		{
			return _isActive;
		}

		/// <summary>
		/// Only subclasses set this flag. While it is false, the Check methods other than
		/// CheckCompleteSetAchievements do nothing.
		/// </summary>
		protected bool _isActive = false;
		protected SteamAchievementVo[] achievementsDefinitions;

		protected CustomDictionary<string, bool> invalidSteamAchievementMap = new CustomDictionary<string, bool> ();
		/// <summary>
		/// Maps an apiName to whether the player already holds that achievement. Only the number
		/// check reads it, and it never sends an achievement whose apiName is missing from this
		/// map.
		/// </summary>
		protected CustomDictionary<string, bool> playerHasAchievementMap = new CustomDictionary<string, bool> ();

		/// <summary>
		/// Each table is keyed by the id the achievement requires. A later definition with the same
		/// id replaces an earlier one.
		/// </summary>
		protected CustomDictionary<int, SteamAchievementVo> raidQuestAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
		protected CustomDictionary<int, SteamAchievementVo> questAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
		protected CustomDictionary<int, SteamAchievementVo> cardAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
		protected CustomDictionary<int, SteamAchievementVo> completeSetAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
		/// <summary>
		/// These are lists rather than maps because one faction, or one number type, can carry
		/// several thresholds.
		/// </summary>
		protected CustomList<SteamAchievementVo> factionAchievements = new CustomList<SteamAchievementVo> ();
		protected CustomList<SteamAchievementVo> numberAchievements = new CustomList<SteamAchievementVo> ();

		/// <summary>
		/// Replaces every table with a fresh empty one. On a reinit it must run before
		/// SortAchievementsIntoSubCategories, because sorting appends to the two lists and would
		/// otherwise add duplicate entries.
		/// </summary>
		protected void InitMaps ()
		{
			invalidSteamAchievementMap = new CustomDictionary<string, bool> ();
			playerHasAchievementMap = new CustomDictionary<string, bool> ();
			raidQuestAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
			questAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
			cardAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
			completeSetAchievementsMap = new CustomDictionary<int, SteamAchievementVo> ();
			factionAchievements = new CustomList<SteamAchievementVo> ();
			numberAchievements = new CustomList<SteamAchievementVo> ();
		}

		public void DebugCurrentPlayerAchievements ()
		{
			foreach (string achievementName in playerHasAchievementMap.Keys) {
				if (playerHasAchievementMap [achievementName]) {
					NGUIDebug.Log (achievementName);
				}
			}
		}

		// ***********************************************
		// base class methods for different player states
		// ***********************************************

		public void CheckPlayerNumberAchievements (PlayerDataVo playerVo)
		{
			if (!_isActive) {
				return;
			}
			// For each threshold achievement, picks the player stat that matches its type; an
			// unknown type leaves the value at 0. It sends at most once: e.g. PLAYER_LEVEL needing
			// 10 with level 12 is sent if its apiName maps to false, then marked true so later
			// calls skip it.
			foreach (var currentAchievement in numberAchievements) {
				int playerValue = 0;
				switch (currentAchievement.type) {
				case "PLAYER_LEVEL":
					playerValue = playerVo.level;
					break;
				case "PVP_RATING":
					playerValue = playerVo.pvpRating;
					break;
				case "PVP_WINS":
					playerValue = playerVo.numPvpWins;
					break;
				}

				if (playerValue >= currentAchievement.requiredNumberValue) {
					if (playerHasAchievementMap.ContainsKey (currentAchievement.apiName)) {
						if (!playerHasAchievementMap [currentAchievement.apiName]) {
							SendAchievementToPlatform (currentAchievement);
							playerHasAchievementMap [currentAchievement.apiName] = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks each id in list order through the single-id overload.
		/// </summary>
		public void CheckCardReceivedAchievements (List<int> newCardIds)
		{
			if (!_isActive) {
				return;
			}
			foreach (var newCardId in newCardIds) {
				CheckCardReceivedAchievements (newCardId);
			}
		}

		/// <summary>
		/// Sends every set achievement whose set counter has reached the required size. It neither
		/// checks _isActive nor records what it sent, so each call resends every set already met.
		/// </summary>
		public void CheckCompleteSetAchievements (Dictionary<int, int> cardSetCounterMap)
		{
			// get all achievements
			foreach (var currentAchievement in completeSetAchievementsMap.Values) {
				// get the required card set id
				var achievementCardSetId = currentAchievement.requiredCardSetId;

				if (cardSetCounterMap.ContainsKey (achievementCardSetId)) {
					if (cardSetCounterMap [achievementCardSetId] >= currentAchievement.requiredCardSetSize) {
						SendAchievementToPlatform (currentAchievement);
					}
				}
			}
		}

		/// <summary>
		/// Card, quest and raid checks are single lookups by id. Unlike the number check, they
		/// resend whenever the same id comes in again.
		/// </summary>
		public void CheckCardReceivedAchievements (int newCardId)
		{
			if (!_isActive) {
				return;
			}
			if (cardAchievementsMap.ContainsKey (newCardId)) {
				SendAchievementToPlatform (cardAchievementsMap [newCardId]);
			}
		}

		public void CheckQuestAchievements (int[] completedQuestIds)
		{
			Debug.Log ("Check Quest Achievements");
			if (!_isActive) {
				return;
			}
			foreach (var completedQuestId in completedQuestIds) {
				CheckQuestAchievements (completedQuestId);
			}
		}

		public void CheckQuestAchievements (int completedQuestId)
		{
			if (!_isActive) {
				return;
			}
			if (questAchievementsMap.ContainsKey (completedQuestId)) {

				SendAchievementToPlatform (questAchievementsMap [completedQuestId]);
			}
		}

		public void CheckRaidQuestAchievements (int completedRaidQuestId)
		{
			if (!_isActive) {
				return;
			}
			if (raidQuestAchievementsMap.ContainsKey (completedRaidQuestId)) {
				SendAchievementToPlatform (raidQuestAchievementsMap [completedRaidQuestId]);
			}
		}

		public void CheckFactionAchievements (int factionId, int currentFactionValue)
		{
			if (!_isActive) {
				return;
			}
			// Sends every achievement for the given faction whose threshold is at or below the
			// value. E.g. faction 3 at 500 sends its 200 and 500 thresholds but not 800.
			foreach (var currentAchievement in factionAchievements) {
				if (currentAchievement.requiredFactionId == factionId) {
					if (currentFactionValue >= currentAchievement.requiredFactionValue) {
						SendAchievementToPlatform (currentAchievement);
					}
				}
			}
		}

		/// <summary>
		/// Walks achievementsDefinitions, so that array must be set first. EPIC_QUEST_COMPLETED and
		/// LOCATION_UNLOCKED share the quest table keyed by requiredQuestId, and types outside the
		/// listed cases are dropped.
		/// </summary>
		protected void SortAchievementsIntoSubCategories ()
		{
			foreach (var currentAchievement in achievementsDefinitions) {
				switch (currentAchievement.type) {
				// number type subcategory
				case "PLAYER_LEVEL":
				case "PVP_RATING":
				case "PVP_WINS":
					numberAchievements.Add (currentAchievement);
					break;

				// quest type subcategory
				case "EPIC_QUEST_COMPLETED":
				case "LOCATION_UNLOCKED":
					questAchievementsMap [currentAchievement.requiredQuestId] = currentAchievement;
					break;

				case "GUILD_RAID_ACHIEVEMENT":
					raidQuestAchievementsMap [currentAchievement.requiredQuestId] = currentAchievement;
					break;

				case "CARD_RECEIVED":
					cardAchievementsMap [currentAchievement.requiredCardId] = currentAchievement;
					break;

				case "REQUIRED_FACTION_LEVEL":
					factionAchievements.Add (currentAchievement);
					break;

				case "CARD_SET_COMPLETE":
					completeSetAchievementsMap [currentAchievement.requiredCardSetId] = currentAchievement;
					break;

				// special
				default:
					break;
				}
			}
		}
	}
}
