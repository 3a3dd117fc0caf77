/*
 * Reads the player's Steam achievement state for the configured definitions and unlocks
 * achievements through the Steam user stats API. InitAchievementManager stores the definitions
 * and, when Steam is active, requests the current stats. ProcessSteamUserStatsReceived then fills
 * the base class maps and marks the manager active, after which SendAchievementToPlatform can
 * unlock.
 */
using UnityEngine;
using Steamworks;

namespace Dorrefen
{
	public class SteamAchievementManager : BaseAchievementManager, IAchievementManager
	{
		/// <summary>
		/// Kept in a field so the stats callback stays referenced while the request is outstanding.
		/// </summary>
		protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	
		public SteamAchievementManager()
		{
			_isActive = false ;
		}
		
		override public void InitAchievementManager(SteamAchievementVo[] achievements)
		{
			achievementsDefinitions = achievements ;
			
			if (PlatformCheckTool.IsSteamManagerActive())
			{
				m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(ProcessSteamUserStatsReceived);  
				SteamUserStats.RequestCurrentStats();
			}
		}
	
		
		override public void ReInitAchievementManager(SteamAchievementVo[] achievements)
		{
			// nothing to doh  	
		}

		override public void SendAchievementToPlatform(SteamAchievementVo currentAchievement)
		{
			// Sends only when the entry exists and is false, and it is marked true first, so each
			// achievement is sent at most once per load.
			if (playerHasAchievementMap.ContainsKey(currentAchievement.apiName) && !playerHasAchievementMap[currentAchievement.apiName])
			{
				playerHasAchievementMap[currentAchievement.apiName] = true;
				SteamUserStats.SetAchievement(currentAchievement.apiName);
				// Reports progress as 1 of 1 alongside the unlock.
				SteamUserStats.IndicateAchievementProgress(currentAchievement.apiName , 1 , 1) ;
			}		
		}
		
		
		override public void DebugRemoveAllPlayerAchievements()
		{
				// Clears only achievements marked unlocked in the local map, and leaves the map
				// entries unchanged.
				foreach(string apiName in playerHasAchievementMap.Keys)
				{
					if (playerHasAchievementMap[apiName])
					{
						SteamUserStats.ClearAchievement(apiName) ;
						NGUIDebug.Log("Deleted " + apiName)  ;
					}
				}
			
		}
		
		
		protected void ProcessSteamUserStatsReceived(UserStatsReceived_t pCallback)
		{
			if (! PlatformCheckTool.IsSteamManagerActive())
			{
				return ;
			}
			
			bool achieved  = false ;
			
			// Only stats for this game's app id with an OK result are used. Any other callback is
			// ignored and leaves the manager inactive.
			if(((long)DorrefenConstants.STEAM_APP_ID == (long)pCallback.m_nGameID) && (pCallback.m_eResult == EResult.k_EResultOK))
			{
				InitMaps() ;
				
				foreach (var achievDef in achievementsDefinitions)
				{
			        // Load achievements
					bool success = SteamUserStats.GetAchievement(achievDef.apiName, out achieved);
					// Definitions that Steam cannot read are put in the invalid map and get no
					// player entry, so they are never sent.
					if (! success)
					{
						invalidSteamAchievementMap[achievDef.apiName]  = true ; 
					}
					else
					{
						playerHasAchievementMap[achievDef.apiName]  = achieved ;
					}
				}			
				
				SortAchievementsIntoSubCategories() ;
				
				_isActive = true ;
			}
		}
	}
}
