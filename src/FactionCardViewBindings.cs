/*
 * Faction requirement label plus a lock icon and black overlay sprite for a card view.
 */
using UnityEngine;

namespace Dorrefen
{
    public class FactionCardViewBindings : MonoBehaviour
    {
        public UILabel labelFactionRequirement;
        public UISprite spriteCardLockedIcon;
        public UISprite spriteCardLockedBlackOverlay;
    }
}
