/*
 * Common contract for scene controllers: each reports the asset bundles and music it needs, hides
 * the scene-change overlay and popups, clears resources before unload, handles menu scene changes
 * and global events, and holds an active flag.
 */
using UnityEngine;

namespace Dorrefen
{
    public interface IBaseController
    {
        string[] GetNeededAssetBundles();

        SoundName GetMusicName();
        
        void              HideSceneChangeOverlay(float delay = 0.0f);
        void              ClearRessourcesBeforeSceneUnload();
        bool              ProcessMenuSceneChange(GlobalEvent e);
        void              HideAllPopups();
        SharedDelegateTypes.GlobalEventDelegate onGlobalEvent    { get; set; }
        bool              activeController { get; set; }    
    }
}
