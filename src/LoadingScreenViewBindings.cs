/*
 * References for the loading screen: phase, progress and download labels, a progress bar texture,
 * and a hidden button that opens a debug panel with console, flag and error output.
 */
using UnityEngine;

namespace Dorrefen
{
    public class LoadingScreenViewBindings : BaseViewBindings
    {


        // --- LOADING ---
        public UILabel labelLoadPhase;
        public UILabel labelDownloadProgress;
        public UITexture textureProgressBar;

        public UIButton buttonInvisibleOpenDebugConsole;

        public UIPanel panelDebugStart;

        public UILabel labelDownloadDetails;

        public UILabel labelConsole;

        public UILabel labelProgressFlags;

        public UILabel labelFileDownloadError;

        public UIButton buttonCloseDebug;

        public UITexture textureIntroVideoBackground;

    }
}
