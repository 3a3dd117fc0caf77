using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Desktop shop screen.
	/// </summary>
	public class ShopControllerDesktop : ShopController
	{
		public ShopControllerDesktop (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}
	}
}
