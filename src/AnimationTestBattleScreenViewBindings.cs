using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Animation test screen: the animations currently chosen for playback.
    /// </summary>
    public class AnimationTestBattleScreenViewBindings : MonoBehaviour
    {
        public GameObject prefabCurrentAdditionalModifierAnimation;
        public GameObject prefabCurrentStandaloneGlobalEffectAnimation;
        public GameObject prefabCurrentTwoCardAnimation;
    }
}
