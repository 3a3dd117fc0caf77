/*
 * Holds the desktop-only active region and container range values that ClickAndDragContainer
 * copies into its working coordinates when the platform isn't mobile.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ClickAndDragDesktopCoordinates : MonoBehaviour
    {
        public Vector3 activeRegionPositionDesktop = new Vector3(0, 0);
        public float activeRegionWidthDesktop = 200f;
        public float activeRegionHeightDesktop = 200f;

        public float containerMinXDesktop = 0f;
        public float containerMaxXDesktop = 0f;
        public float containerMinYDesktop = 0f;
        public float containerMaxYDesktop = 0f;
    }
}
