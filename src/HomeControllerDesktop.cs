/*
 * Desktop home screen: the same flow as HomeController, with desktop placement of bought cards, a
 * looping background video started after activation, and release of this controller's texture
 * references when the scene unloads.
 */
using Dorrefen;
using UnionAssets.FLE;
using UnityEngine;

namespace Dorrefen
{
	public class HomeControllerDesktop : HomeController
	{

		public HomeControllerDesktop (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		public override string[] GetNeededAssetBundles()
		{
			return new string[] { "ShopAtlas"};
		}

		protected override float GetScaleBoughtCard()
		{
			return 0.7f;
		}

		protected override int GetXPosCardInBooster(int cardCount)
		{
			// Desktop placement of booster cards starts at 225, or at 50 when there are six.
			int xPosCard = 225;
			if (cardCount == 6) 
			{
				xPosCard = 50;
			}
			return xPosCard;
		}


		public override void ActivateController (HomeViewBindings homeViewBindings)
		{
			base.ActivateController (homeViewBindings);

			// Loaded asynchronously after the base activation; OnMovieTextureLoadComplete receives
			// the result.
			textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/otherVideos", "Home_castle_20sec_V6_windows.unity3d", this, OnMovieTextureLoadComplete);
			
		}
		
		protected void OnMovieTextureLoadComplete(MovieTexture loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			// A null movie leaves the video background inactive; otherwise the movie loops from
			// here on.
			if(loadedTexture != null)
			{
				NGUITools.SetActive(homeViewBindings.textureVideoBackground.gameObject, true);
				loadedTexture.loop = true;
				loadedTexture.Play();	
				homeViewBindings.textureVideoBackground.mainTexture = loadedTexture;
			}
			
		}	

		public override void ClearRessourcesBeforeSceneUnload()
		{  
			base.ClearRessourcesBeforeSceneUnload ();	
			// Runs after the base cleanup and passes this controller, the owner object given to
			// the texture loads in these classes.
			this.textureLoader.RemoveAllUseReferencesForObject(this);			
		}
			
	}

}
