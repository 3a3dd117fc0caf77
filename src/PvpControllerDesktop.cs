/*
 * Adds a looping background video to the desktop PvP view on top of the base PvP controller.
 * Activation asks the texture loader for the movie and registers this controller as a user of it.
 * The completion callback shows the video background and plays the clip. Scene unload removes this
 * controller's use references.
 */
using UnityEngine;

namespace Dorrefen {

    public class PvpControllerDesktop : PvpController {

        public PvpControllerDesktop(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper,
            CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager,
            PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
            :
                base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo) {

        }

        public override void ActivateController(PvpViewBindings pvpViewBindings, bool initPvp = false) {
            base.ActivateController(pvpViewBindings, initPvp);
            // Passing this ties the texture to this controller, which
            // ClearRessourcesBeforeSceneUnload later releases.
            textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/otherVideos", "PvP_5sec_V1_windows.unity3d", this, OnMovieTextureLoadComplete);
        }

        protected void OnMovieTextureLoadComplete(MovieTexture loadedTexture, string imageName, string requestIdString, object requestIdObject) {
            // A null texture leaves the video background untouched.
            if (loadedTexture != null) {
                NGUITools.SetActive(pvpViewBindings.textureVideoBackground.gameObject, true);
                // Looping is set before Play so the clip repeats instead of stopping after one
                // pass.
                loadedTexture.loop = true;
                loadedTexture.Play();
                pvpViewBindings.textureVideoBackground.mainTexture = loadedTexture;
            }

        }

        public override void ClearRessourcesBeforeSceneUnload() {
            base.ClearRessourcesBeforeSceneUnload();
            // Base cleanup runs first, then the loader drops every use reference held by this
            // controller.
            textureLoader.RemoveAllUseReferencesForObject(this);
        }

    }

}
