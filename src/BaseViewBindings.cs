using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Widgets and prefabs that every screen's bindings carry: the message panel, the maximized card and the 2D UI root.
    /// </summary>
    public class BaseViewBindings : MonoBehaviour
    {
        public UILabel labelMessage;
        public GameObject objectPositionMaximizedCard;
        public UIPanel panelMaximizedCard;
        public UIPanel panelMessage;
        public GameObject prefabIcon;
        public GameObject prefabLabel;
        public UIRoot uiRoot2d;
    }
}
