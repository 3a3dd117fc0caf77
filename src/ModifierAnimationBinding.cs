using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Effect shown on a card when a modifier (evade, reflect, toughness) triggers.
    /// </summary>
    public class ModifierAnimationBinding : MonoBehaviour
    {
        public float effectDeleteDelay;
        public GameObject effectPrefab;
        public string targetShakeName;
        public int targetShakeRandomCount;
    }
}
