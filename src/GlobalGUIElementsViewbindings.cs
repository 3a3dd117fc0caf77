using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Global overlays: glass panes, the scene change overlay, the screen ratio fillers and the web request marker.
    /// </summary>
    public class GlobalGUIElementsViewbindings : MonoBehaviour
    {
        public UIPanel panelGlassPane;
        public UIPanel panelSceneChangeOverlay;
        public UISprite spriteBottomFiller;
        public UISprite spriteGlassPane;
        public UISprite spriteLeftFiller;
        public UISprite spriteRightFiller;
        public UISprite spriteTopFiller;
        public UISprite spriteWebRequestMarker;
    }
}
