/*
 * Label and icon references for a scrollable list's selected item.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ScrollableListBindings : MonoBehaviour
    {
        public UILabel selectedLabel;
        public UISprite selectedIcon;
    }
}
