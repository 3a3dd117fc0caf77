/*
 * Desktop variant of the battle screen controller. It lists the three asset bundles it needs and
 * fetches its animation-list and geometry prefabs from the bundle manager by two of those same
 * names. It creates a desktop renderer whose events go to ProcessBattleScreenEvent, and adds a
 * hover listener to the dark gift button.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Dorrefen{
	public class BattleScreenControllerDesktop : BaseBattleScreenController{
		public BattleScreenControllerDesktop(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, BaseAtlasAndRessourceManager bundleManager, IAchievementManager achievementManager,
		                               PlayerDataStorageVo playerDataVo,
		                               CoreDataStorageVo coreDataStorageVo):base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, bundleManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}
		
		/// <summary>
		/// The first two names must stay identical to the keys used in the two GetPrefab overrides
		/// below, or those lookups ask for a bundle that was never requested.
		/// </summary>
		public override string[] GetNeededAssetBundles(){
			return new string[]{"BattleScreenGeometryDarkDesktop","BattleScreenAnimationListBindingsDesktop","BattleScreenAtlas"};
		}
		
		protected override GameObject GetPrefabBattleScreenAnimationList(){
			return bundleManager.GetLoadedSpecialRessources("BattleScreenAnimationListBindingsDesktop");
		}
		protected override GameObject GetPrefabForBattleScreenGeometry(){
			return bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryDarkDesktop");
		}
		
		protected override void InitBattleScreenRender(){
			battleScreenRender = new BattleScreenRendererDesktop(textureLoader, coreDataStorageVo, soundManager);
			// Without this subscription, events raised by the renderer would never reach
			// ProcessBattleScreenEvent.
			battleScreenRender.onBattleScreenRenderEvent += ProcessBattleScreenEvent;
		}
		
		protected override void AddEventListeners(){
			// The base listeners are registered first, and only the hover listener is added on
			// top.
			base.AddEventListeners();
			UIEventListener.Get(battleScreenViewBindings.buttonPlayDarkGift.gameObject).onHover += OnHoverButtonPlayDarkGift;
		}
		
		protected void OnHoverButtonPlayDarkGift(GameObject sender, bool mouseInside){
			// Hover enter and leave are passed on only while the button is enabled, so hovering a
			// disabled button leaves the renderer's lord hover state as it was.
			if(battleScreenViewBindings.buttonPlayDarkGift.isEnabled){
				battleScreenRender.SimulateOnHoverOwnLordDesktop(mouseInside);
			}
		}

	}
}
