using UnityEngine;
using Holoville.HOTween;

namespace Dorrefen
{
    /// <summary>
    /// Effect that plays on its own over the battle field, with optional camera shake and sounds.
    /// </summary>
    public class StandAloneGlobalAnimationBinding : MonoBehaviour
    {
        public EaseType cameraShakeEaseType;
        public Vector4[] cameraShakeSteps;
        public float effectDeleteDelay;
        public float effectDuration;
        public GameObject effectPrefab;
        public GameObject soundOnePrefab;
        public float soundTwoDelay;
        public GameObject soundTwoPrefab;
        public bool usedCameraShake;
        public bool useVibration;
    }
}
