/*
 * A MonoBehaviour made only of public fields, which Unity serializes and shows in the Inspector,
 * so each instance holds its own values. These are GameObject prefabs for a projectile, effects
 * and sounds, float delays, durations and heights, a bool for where the target effect goes, shake
 * names as strings, and integer random counts for source and target shakes.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Timing and prefabs of an effect that flies from a source card to a target card.
    /// </summary>
    public class TwoCardAnimationBinding : MonoBehaviour
    {
        public float additionalNumberDelayTime;
        public float projectileDeleteDelay;
        public float projectileFlightHeight;
        public float projectileFlightStartHeight;
        public float projectileFlyDuration;
        public GameObject projectilePrefab;
        public GameObject projectileSoundPrefab;
        public float sourceGlobalTargetEffectDeleteDelay;
        public float sourceGlobalTargetEffectDuration;
        public GameObject sourceGlobalTargetEffectPrefab;
        public float sourceShakeDelay;
        public string sourceShakeName;
        public int sourceShakeRandomCount;
        public float targetEffectDeleteDelay;
        public float targetEffectDuration;
        public bool targetEffectIsInCardObject;
        public GameObject targetEffectPrefab;
        public float targetEffectSoundDelay;
        public GameObject targetEffectSoundPrefab;
        public float targetShakeDelay;
        public string targetShakeName;
        public int targetShakeRandomCount;
    }
}
