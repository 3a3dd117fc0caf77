/*
 * Sets up a battle screen controller that shows the battle view without building the usual battle
 * geometry, for testing animations. ActivateController stores the view bindings, hides the radial
 * menu and runs the post-download activation at once. That activation runs the shared setup, hides
 * the cheat popup, moves the 3D camera back on 4:3 screens and starts an
 * AnimationTestBattleScreenRenderer, which InitBattleScreenRenderer supplies. The two prefab
 * getters throw, and no event listeners are added.
 */
using UnityEngine;
using System;
using Dorrefen;

namespace Dorrefen
{
    /// <summary>
    /// This controller is for debugging animation stuff and has only one list of cards in the center of the screen.
    /// </summary>

	public class AnimationTestController : BaseBattleScreenController {

        /// <summary>
        /// All dependencies go to the base constructor unchanged, except that null is passed in the
        /// sixth position.
        /// </summary>
        public AnimationTestController(GameServerCommunicator gameServerCommunicator
                                        , RadialMenuHelper radialMenuHelper
                                        , CachedTextureLoader textureLoader
                                        , SoundManager soundManager
                                        , BaseAtlasAndRessourceManager bundleManager
                                        , PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
            : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, bundleManager, null, playerDataVo, coreDataStorageVo)
        {
        }

        protected override void ActivateControllerAfterDownloadComplete()
        {
            Debug.Log("ActivateControllerAfterDownloadComplete ");
            // Shared setup runs first, so the cheat popup and the camera are adjusted after it and
            // before the renderer starts.
            ActivateSharedControllerFunctions(battleScreenViewBindings);


            if (battleScreenViewBindings.panelCheatPopup != null)
            {
                NGUITools.SetActive(battleScreenViewBindings.panelCheatPopup.gameObject, false);
            }

            // Vector3 is a struct, so the position is copied, its z is changed and the copy is
            // assigned back; only z changes and x and y stay as they were.
            if (GlobalAppSettings.Is4To3ScreenRatio()) {
                var pos = battleScreenViewBindings.camera3d.transform.localPosition;
                pos.z = -4100f;
                battleScreenViewBindings.camera3d.transform.localPosition = pos;
            }

            // The renderer gets null for two arguments and false for the flag; the volume is read
            // from the player's server data.
            battleScreenRender.ActivateRenderer(battleScreenViewBindings, null, null, false, playerDataStorageVo.playerServerVo.soundVolume);

            // activationComplete is reset to false in ActivateController and becomes true only
            // after every step above has finished.
            activationComplete = true;
        }

		protected override GameObject GetPrefabBattleScreenAnimationList() {
			throw new InvalidOperationException("Not implemented for Animationtestcontroller");
		}

        protected override GameObject GetPrefabForBattleScreenGeometry()
        {
			throw new InvalidOperationException("Not implemented for Animationtestcontroller");
        }

		protected override void AddEventListeners() {}

        /// <summary>
        /// The download step is skipped: activation runs directly after the bindings are stored.
        /// </summary>
        public override void ActivateController(BattleScreenViewBindings battleScreenViewBindings)
        {
            activationComplete = false;
            this.battleScreenViewBindings = battleScreenViewBindings;
            radialMenuHelper.HideMenu();

            ActivateControllerAfterDownloadComplete();
        }

        /// <summary>
        /// This override is where the animation-test renderer replaces the standard battle
        /// renderer.
        /// </summary>
        protected override void InitBattleScreenRender()
        {
            battleScreenRender = new AnimationTestBattleScreenRenderer(textureLoader, coreDataStorageVo, soundManager);
        }
    }
}
