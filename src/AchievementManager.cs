/*
 * Declares the achievement service contract: it is set up, or set up again, from an array of
 * SteamAchievementVo entries, reports whether it is active, and takes checks for new cards,
 * faction values, player data, completed quests and raid quests, and card set counts. A
 * parameterless delegate is its connection-result callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{
    public interface IAchievementManager
    {
        OnConnectionResultReceived onConnectionResultReceived { get; set; }
        void InitAchievementManager(SteamAchievementVo[] achievements);
        void ReInitAchievementManager(SteamAchievementVo[] achievements);
        bool IsActive();
        void CheckCardReceivedAchievements(List<int> newCardIds);
        /// <summary>
        /// Single-id overload of the list form above, so a caller with one new card needs no list.
        /// </summary>
        void CheckCardReceivedAchievements(int newCardId);
        void CheckFactionAchievements(int factionId, int currentFactionValue);
        void CheckPlayerNumberAchievements(PlayerDataVo playerVo);
        void CheckQuestAchievements(int completedQuestId);
        void CheckQuestAchievements(int[] completedQuestIds);
        void CheckRaidQuestAchievements(int completedRaidQuestId);
        void CheckCompleteSetAchievements(Dictionary<int, int> cardSetCounterMap);
    }
    public delegate void OnConnectionResultReceived();
}
