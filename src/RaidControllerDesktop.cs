/*
 * Loads a looping location background movie for the desktop raid view through the shared texture
 * loader, and builds the reward cards. It keeps two movie names, one requested and one applied, so
 * a late load callback for a superseded request gives back its use reference instead of replacing
 * the shown movie. Each reward card is a scaled small card mesh whose click opens the faction shop
 * menu.
 */
using UnityEngine;

namespace Dorrefen
{
	public class RaidControllerDesktop : RaidController
	{
		/// <summary>
		/// Movie requested but not yet applied; null when nothing is pending.
		/// </summary>
		protected string movieToLoadLocationBackground;
		/// <summary>
		/// Movie for which this controller currently holds a use reference; null once released.
		/// </summary>
		protected string movieAlreadyLoadedLocationBackground;

		public RaidControllerDesktop(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		protected override void InitViewAndLocationBackground()
		{
			base.InitViewAndLocationBackground();
			ClearQuestPanel();

			string movieToLoadLocationBackgroundTemp = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(currentLocation.unityMovieQuestBackgroundHd);

			// The movie is already showing, so no request is made, and clearing the pending name
			// makes any late callback from an earlier request release its reference.
			if (movieToLoadLocationBackgroundTemp == movieAlreadyLoadedLocationBackground)
			{
				movieToLoadLocationBackground = null;
				return;
			}
			movieToLoadLocationBackground = movieToLoadLocationBackgroundTemp;
			textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/locationsVideos", movieToLoadLocationBackground, this, "LOCATION_BACKGROUND_VIDEO", null, OnMovieTextureLoadComplete);
		}

		protected void OnMovieTextureLoadComplete(MovieTexture loadedMovieTexture, string movieName, string requestIdString, object requestIdObject)
		{
			if (requestIdString == "LOCATION_BACKGROUND_VIDEO")
			{
				// Only the latest request is applied: if A then B were requested and A finishes
				// last, A no longer matches and goes to the else branch.
				if (movieName == movieToLoadLocationBackground)
				{
					// Releases the previous movie's reference before this one is recorded as
					// loaded.
					ClearLocationBackgroundMovieTexture();
					movieAlreadyLoadedLocationBackground = movieToLoadLocationBackground;
					movieToLoadLocationBackground = null;
					if (loadedMovieTexture != null)
					{
						loadedMovieTexture.loop = true;
						loadedMovieTexture.Play();
						questsViewBindings.textureVideoBackground.mainTexture = loadedMovieTexture;
						NGUITools.SetActive(questsViewBindings.textureVideoBackground.gameObject, true);
					}
					else
					{
						// A failed load still counts as loaded, but the video object is hidden.
						NGUITools.SetActive(questsViewBindings.textureVideoBackground.gameObject, false);
					}
					CustomUIParticleSorter.SortAllRenderQueueValues(true);
				}
				else // This is an old movie, we need to free memory now. If we wait for unload, we risk going of this view without unloading the movie.
				{
					textureLoader.RemoveUseReference(movieName, this);
				}
			}
		}

		/// <summary>
		/// Releases both the image and movie references held for the location background.
		/// </summary>
		protected override void ClearLocationBackgroundAllTextures()
		{
			ClearLocationBackgroundImageTexture();
			ClearLocationBackgroundMovieTexture();
		}

		protected void ClearLocationBackgroundMovieTexture()
		{
			if (movieAlreadyLoadedLocationBackground != null)
			{
				textureLoader.RemoveUseReference(movieAlreadyLoadedLocationBackground, this);
				movieAlreadyLoadedLocationBackground = null;
			}
		}

		protected override void CreateNewCardMeshVo(int i, CardServerDataVo currentCard, GameObject factionCardObject)
		{
			CardMeshVo cardMeshVo = new CardMeshVo(factionCardObject.gameObject, textureLoader, currentCard, "SMALL_CARD_2D_GUI_LAYER", true);
			cardMeshVo.showLevel = true;
			cardMeshVo.smallCardGameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			cardMeshVo.SetDepthValue(20);

			cardMeshVo.smallCardGameObject.gameObject.name = "RewardCardMeshVo" + i;
			AddSmallCardEventListener(cardMeshVo);

			// Added after the shared small card listener, so a click runs both.
			UIEventListener.Get(cardMeshVo.smallCardGameObject).onClick += OnClickRewardCard;
		}

		protected virtual void OnClickRewardCard(GameObject clickedCard)
		{
			radialMenuHelper.DispatchEvent("MENU_SHOW_SHOP_FACTION");
		}
	}
}
