/*
 * Subclass of the start-deck screen that adds a looping video background. It runs the whole base
 * activation first and then starts loading the movie. The texture only becomes visible once the
 * load callback gets a non-null texture, so a failed load leaves the background hidden.
 */
using UnityEngine;

namespace Dorrefen
{
	public class StartDeckSelectionControllerDesktop : StartDeckSelectionController
	{
		public StartDeckSelectionControllerDesktop (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base (gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}
		
		public override void ActivateController (StartdeckSelectionViewBindings startDeckSelectionViewBindings)
		{	      	
			base.ActivateController(startDeckSelectionViewBindings);

			// The base activation runs before this load, so the bindings read in
			// OnMovieTextureLoadComplete are already set.
			textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/otherVideos", "Home_castle_20sec_V6_windows.unity3d", this, OnMovieTextureLoadComplete);
		}

		protected void OnMovieTextureLoadComplete(MovieTexture loadedTexture, string imageName, string requestIdString, System.Object requestIdObject)
		{
			if (loadedTexture != null)
			{
				NGUITools.SetActive(startDeckSelectionViewBindings.textureVideoBackground.gameObject, true);
				loadedTexture.loop = true;
				loadedTexture.Play();
				startDeckSelectionViewBindings.textureVideoBackground.mainTexture = loadedTexture;
			}
		}
		
		public override void ClearRessourcesBeforeSceneUnload ()
		{
			base.ClearRessourcesBeforeSceneUnload ();

			// Runs after the base cleanup and releases the texture uses registered under this
			// controller. This controller was the owner passed both for the movie and for the deck
			// images.
			textureLoader.RemoveAllUseReferencesForObject(this);		
		}
	}
}
