/*
 * Adds a looping background movie for the current location on desktop, on top of the base quest
 * view setup. InitViewAndLocationBackground asks the shared texture loader for the movie under the
 * "LOCATION_BACKGROUND_VIDEO" tag, and OnMovieTextureLoadComplete applies the result only if it is
 * still the pending one. Two fields hold the pending and the shown movie names, so each use
 * reference taken on the loader ends up either kept or released. Reward cards built here open the
 * faction shop through the radial menu helper.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Dorrefen 
{
	public class QuestsControllerDesktop : QuestsController
	{
		protected string movieToLoadLocationBackground;
		protected string movieAlreadyLoadedLocationBackground;
		
		public QuestsControllerDesktop(   GameServerCommunicator gameServerCommunicator, 
											RadialMenuHelper radialMenuHelper,
											CachedTextureLoader textureLoader,
											SoundManager soundManager, 
											IAchievementManager achievementManager,
											PlayerDataStorageVo playerDataVo, 
											CoreDataStorageVo coreDataStorageVo)
											: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager,  playerDataVo, coreDataStorageVo)
		{
		}		
		
		protected override void InitViewAndLocationBackground ()
		{
			base.InitViewAndLocationBackground ();
			
			// Clear cards in Quest panel
			ClearQuestPanel();

			// Background movie
			string translatedMovie = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( currentLocation.unityMovieQuestBackgroundHd );
			// When the same movie is already shown, nothing is requested and the pending name is
			// cleared, so a late completion from an earlier request goes to the release branch.
			if ( translatedMovie == movieAlreadyLoadedLocationBackground )
			{
				movieToLoadLocationBackground = null;
				return;
			}
			
			movieToLoadLocationBackground = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName (currentLocation.unityMovieQuestBackgroundHd);
			textureLoader.LoadMovieTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath() + "/locationsVideos", movieToLoadLocationBackground, this, "LOCATION_BACKGROUND_VIDEO", null, OnMovieTextureLoadComplete );	
		}
		
		protected void OnMovieTextureLoadComplete (MovieTexture loadedMovieTexture, string movieName, string requestIdString, object requestIdObject)
		{
			if ( requestIdString == "LOCATION_BACKGROUND_VIDEO" )
			{
				// A completion for any other name was superseded, for example a switch from
				// location A to B before A's movie arrived; A's use reference is released in the
				// else branch.
				if ( movieName == movieToLoadLocationBackground )
				{
					// The old reference must be released before the shown name is overwritten, or
					// it would never be released.
					ClearLocationBackgroundMovieTexture();
					movieAlreadyLoadedLocationBackground = movieToLoadLocationBackground;
					movieToLoadLocationBackground = null;
					
					// A failed load still counts as shown: its name stays recorded and the video
					// object is only hidden.
					if (loadedMovieTexture != null)
					{
						loadedMovieTexture.loop = true;
						loadedMovieTexture.Play();
						questsViewBindings.textureVideoBackground.mainTexture = loadedMovieTexture;
						NGUITools.SetActive(this.questsViewBindings.textureVideoBackground.gameObject, true);
					} else {
						NGUITools.SetActive(this.questsViewBindings.textureVideoBackground.gameObject, false);
					}
					CustomUIParticleSorter.SortAllRenderQueueValues(true);
				} else {
					textureLoader.RemoveUseReference( movieName, this );
				}
			}
		}
		
		protected override void CreateNewCardMeshVo(int i, CardServerDataVo currentCard, GameObject factionCardObject)
		{
			CardMeshVo cmv = new CardMeshVo(factionCardObject.gameObject, textureLoader, currentCard, "SMALL_CARD_2D_GUI_LAYER", true);
			cmv.showLevel = true;
			cmv.smallCardGameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			cmv.SetDepthValue(20);
			// The index is part of the name, for example "RewardCardMeshVo2" for i = 2.
			cmv.smallCardGameObject.gameObject.name = "RewardCardMeshVo" + i;
			AddSmallCardEventListener(cmv);
			UIEventListener.Get(cmv.smallCardGameObject).onClick += OnClickRewardCard;
		}

		protected override void ClearLocationBackgroundAllTextures ()
		{
			ClearLocationBackgroundImageTexture ();
			ClearLocationBackgroundMovieTexture ();
		}
		
		protected void ClearLocationBackgroundMovieTexture ()
		{
			// The name is nulled after release, so repeated calls release only once.
			if ( movieAlreadyLoadedLocationBackground != null )
			{
				textureLoader.RemoveUseReference( movieAlreadyLoadedLocationBackground, this );
				movieAlreadyLoadedLocationBackground = null;
			}
		}
		
		protected virtual void OnClickRewardCard(GameObject clickedCard)
		{
			radialMenuHelper.DispatchEvent("MENU_SHOW_SHOP_FACTION");
		}
	}
}
