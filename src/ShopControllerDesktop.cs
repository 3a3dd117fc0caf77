using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Desktop shop screen: the mouse wheel scrolls the shop content.
	/// </summary>
	public class ShopControllerDesktop : ShopController
	{
		public ShopControllerDesktop (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
		                              PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		public override void ActivateController (ShopViewBindings shopViewBindings, string shopType)
		{
			base.ActivateController (shopViewBindings, shopType);

			MouseWheelScrollListener mouseWheelScrollListener = shopViewBindings.panelMouseWheelEvents.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];
			mouseWheelScrollListener.onContainerScrollChange -= OnMouseWheelChanged;
			mouseWheelScrollListener.onContainerScrollChange += OnMouseWheelChanged;
		}

		protected override void OnMouseWheelChanged(float delta)
		{
			// As in the deck editor: half the wheel delta, the scrollbar keeps it within 0 to 1.
			shopViewBindings.verticalScrollbar.value -= delta * 0.5f;
		}
	}
}
