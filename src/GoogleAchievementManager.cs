/*
 * Connects to Google Play Games, loads the player's achievements, records which configured
 * achievements are already unlocked, and unlocks new ones on request. InitAchievementManager
 * subscribes the handlers, then either connects first or loads at once. On success the connection
 * handler starts the load, and OnAchievmentsLoaded fills the base class maps that
 * SendAchievementToPlatform reads. The connection and load handlers unsubscribe themselves after
 * one call, so each Init drives one connect-and-load round.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Dorrefen
{
	public class GoogleAchievementManager : BaseAchievementManager, IAchievementManager
	{	
		public GoogleAchievementManager()
		{		
			// Stays inactive until a successful achievement load has processed at least one
			// achievement.
			_isActive = false ;
		}

		
		override public void InitAchievementManager(SteamAchievementVo[] achievements)
		{
			Debug.Log("Google achievement manager init " + achievements.Length) ;

			// Removing before adding keeps a repeated Init from registering the same handler
			// twice, which would run it twice per event.
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived ;
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived ;

			GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
			GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;

			// When already connected, the connection event will not come, so the load is started
			// here directly.
			if(! GooglePlayConnection.CheckState()) {
				// The achievements are loaded once the connection result arrives.
				GooglePlayConnection.instance.connect() ;
			} else {
				GooglePlayManager.ActionAchievementsLoaded+= OnAchievmentsLoaded;
				GooglePlayManager.instance.LoadAchievements ();
			}
			
			// The definitions are read later by OnAchievmentsLoaded, which matches them against
			// the loaded platform achievements.
			achievementsDefinitions = achievements ;
		}

		override public void ReInitAchievementManager(SteamAchievementVo[] achievements)
		{
			// Without a connection this does nothing, so a re-init never starts a new connect
			// attempt.
			if (GooglePlayConnection.CheckState()) {
				InitAchievementManager(achievements);
			}
		}

		override public void DebugRemoveAllPlayerAchievements()
		{
			GooglePlayManager.instance.ResetAllAchievements();
		}


		override public void SendAchievementToPlatform(SteamAchievementVo currentAchievement)
		{
			// Only definitions whose entry exists and is false are sent. Unknown, hidden or
			// already unlocked ones are skipped. Setting the entry to true before the unlock call
			// makes repeated calls for the same achievement send nothing.
			if (playerHasAchievementMap.ContainsKey(currentAchievement.apiName) && !playerHasAchievementMap[currentAchievement.apiName])
			{
				Debug.Log("Send achievement " + currentAchievement.googleAchievementId) ;

				playerHasAchievementMap[currentAchievement.apiName] = true;
				GooglePlayManager.instance.UnlockAchievementById(currentAchievement.googleAchievementId);
			}
		}

		protected void ActionConnectionResultReceived(GooglePlayConnectionResult result)
		{
			Debug.Log("ActionConnectionResultReceived, result.success is " + result.IsSuccess);
			
			
			// The useAchievements preference records whether the last connect succeeded: 1 on
			// success, 0 on failure.
			if (result.IsSuccess) 
			{
				PlayerPrefs.SetInt("useAchievements" , 1);

				GooglePlayManager.ActionAchievementsLoaded+= OnAchievmentsLoaded;
				GooglePlayManager.instance.LoadAchievements ();
			}
			else
			{
				PlayerPrefs.SetInt("useAchievements" , 0);
			}
			
			// The callback runs on both success and failure, after the load has been started.
			if (onConnectionResultReceived != null)
			{
				onConnectionResultReceived() ;
			}
			
			Debug.Log("calling LoadAchievements,  connection state is " +   GooglePlayConnection.CheckState()) ;
			
			// Unsubscribing here means only the first connection result after an Init is handled.
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived ;
		}
	
	
		private void OnAchievementUpdated(GP_GamesResult result)
		{
			// On success, shows an Android message pairing the localized "achievement.new" text
			// with the platform's name for the achievement.
			if(result.isSuccess) 
			{
				Debug.Log("OnAchievementUpdated " + result.achievementId);

				GPAchievement achievement =  GooglePlayManager.instance.GetAchievement(result.achievementId);
				AndroidMessage.Create(G.GetMessageText("achievement.new") , achievement.name);
			}
		}
		
		
		//--------------------------------------
		// EVENTS
		//--------------------------------------
		
		protected void OnAchievmentsLoaded(GooglePlayResult result) 
		{	
			Debug.Log("!!!!!!Achievements loaded " + result.isSuccess);
			
			if(result.isSuccess) 
			{
				InitMaps() ;
				
				// For each loaded achievement, every definition with the same Google id is
				// updated. Unlocked gives true and revealed gives false. Any other state leaves no
				// entry, so SendAchievementToPlatform ignores that definition.
				foreach (var achievementKey in GooglePlayManager.instance.achievements.Keys) 
				{
					GPAchievement achievement = GooglePlayManager.instance.GetAchievement(achievementKey);
					
					foreach (var achievementsDefinition in achievementsDefinitions)
					{
						if (GooglePlayManager.instance.achievements.Keys.Contains(achievementKey)) 
						{
							if (achievementsDefinition.googleAchievementId == achievement.id)
							{
								if (achievement.state == GPAchievementState.STATE_UNLOCKED) 
								{
									playerHasAchievementMap[achievementsDefinition.apiName] = true ;
								}	
								else if (achievement.state == GPAchievementState.STATE_REVEALED)
								{	
									playerHasAchievementMap[achievementsDefinition.apiName] = false ;
								}
							}
						}
						else
						{
							invalidSteamAchievementMap[achievementsDefinition.apiName]  = true ;
						}
					}			
					
					// This runs once per loaded achievement, so with zero loaded achievements the
					// manager stays inactive.
					SortAchievementsIntoSubCategories() ;
					
					_isActive = true ;
				}
				
				Debug.Log("useAchievements is " + PlayerPrefs.GetInt("useAchievements"));
				
				// After a successful load, a missing or 0 preference is set to 1.
				if(! PlayerPrefs.HasKey("useAchievements") || PlayerPrefs.GetInt("useAchievements") == 0) {
					Debug.Log ("!!!!!!set use achievements to true");
					PlayerPrefs.SetInt("useAchievements", 1);
				}
			} 
			else 
			{
				// A failed load shows the platform's error message and leaves the maps and active
				// flag unchanged.
				AndroidMessage.Create("Achievements Loading error:", result.message);
			}
			
			// Removing the handler here means each subscription made before LoadAchievements
			// handles exactly one load result.
			GooglePlayManager.ActionAchievementsLoaded-= OnAchievmentsLoaded;
		}
	}
}
