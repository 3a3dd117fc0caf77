/*
 * Mobile variant of the battle screen controller. It picks bright or dark battle geometry from the
 * player's battleScreenColor setting and fetches prefabs from the bundle manager by the same names
 * it lists as needed bundles. It creates a mobile renderer whose events go to
 * ProcessBattleScreenEvent.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Dorrefen{
	public class BattleScreenControllerMobile : BaseBattleScreenController{
		
		public BattleScreenControllerMobile(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager,BaseAtlasAndRessourceManager bundleManager, IAchievementManager achievementManager,
		                                    PlayerDataStorageVo playerDataVo,
		                                    CoreDataStorageVo coreDataStorageVo)
			:base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, bundleManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}
		public override string[] GetNeededAssetBundles(){

			// String == compares exact text, so any value other than "BRIGHT_BATTLE_SCREEN", null
			// included, selects the dark geometry bundle.
			if (playerDataStorageVo.playerServerVo.battleScreenColor == "BRIGHT_BATTLE_SCREEN") {
				return new string[] {"BattleScreenGeometryBright", "BattleScreenAnimationListBindings", "BattleScreenAtlas"};
			} else {
				return new string[] {"BattleScreenGeometryDark", "BattleScreenAnimationListBindings", "BattleScreenAtlas"};
			}
		}

		protected override GameObject GetPrefabBattleScreenAnimationList(){
			return bundleManager.GetLoadedSpecialRessources("BattleScreenAnimationListBindings");
		}
		
		protected override GameObject GetPrefabForBattleScreenGeometry(){
			// This repeats the test in GetNeededAssetBundles, so the geometry prefab always comes
			// from the bundle that was listed for the same setting.
			if (playerDataStorageVo.playerServerVo.battleScreenColor == "BRIGHT_BATTLE_SCREEN") {
				return bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryBright");
			} else {
				return bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryDark");
			}
		}
		
		protected override void InitBattleScreenRender(){
			// Unlike the desktop variant, no extra hover listener is added, because cards are
			// handled by clicks on mobile.
			battleScreenRender = new BattleScreenRendererMobile(textureLoader, coreDataStorageVo, soundManager);
			battleScreenRender.onBattleScreenRenderEvent += ProcessBattleScreenEvent;
		}
		
	}
}
