using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Shop screen controller (mobile). The pages are the ShopType values CARDS, FACTION, PVP and
	/// PAYMENT_PAGE that the global controller opens it with.
	/// </summary>
	public class ShopController : ShopBaseController
	{
		protected ShopViewBindings shopViewBindings;

		public ShopController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		public virtual void ActivateController (ShopViewBindings shopViewBindings, string shopType)
		{
			this.shopViewBindings = shopViewBindings;
			ActivateSharedControllerFunctions (shopViewBindings);
		}
	}
}
