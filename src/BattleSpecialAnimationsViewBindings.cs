/*
 * Serialized references to special battle animation assets, with no logic; a field left unassigned
 * reads as null.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Special battle animation prefabs; sits on the animation list prefab beside BattleAnimationListViewBindings.
    /// </summary>
    public class BattleSpecialAnimationsViewBindings : MonoBehaviour
    {
        /// <summary>
        /// The only Material field here; the others hold GameObject prefabs.
        /// </summary>
        public Material materialPrefabFlying;
        public GameObject prefabActiveCard;
        public GameObject prefabCardIndicatorPlacement;
        public GameObject prefabDeathCard;
        public GameObject prefabFlying;
        public GameObject prefabModiferReflect;
        public GameObject prefabModiferToughness;
        public GameObject prefabModifierEvade;
        public GameObject prefabOverlayBlackout;
        public GameObject prefabOverlayConfuse;
        public GameObject prefabOverlayDisabled;
        public GameObject prefabOverlayFadeoutStun;
        public GameObject prefabOverlayStun;
    }
}
