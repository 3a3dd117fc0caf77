/*
 * String constants for the click and drag states; the container stores one of them as its state
 * and compares by value.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ClickAndDragState
    {
        public const string NONE = "NONE";
        public const string CLICK_OBJECT = "OBJECT_CLICK";
        public const string HORIZONTAL_CONTAINER_DRAG = "HORIZONTAL_CONTAINER_DRAG";
        public const string VERTICAL_CONTAINER_DRAG = "VERTICAL_CONTAINER_DRAG";
        public const string VERTIAL_OBJECT_DRAG = "VERTIAL_OBJECT_DRAG";
    }
}
