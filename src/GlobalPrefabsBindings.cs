using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Prefabs and embedded message files of the start scene, kept by the global controller object.
    /// </summary>
    public class GlobalPrefabsBindings : MonoBehaviour
    {
        public GameObject prefabBigCard;
        public GameObject prefabCardAnimationRootNode;
        public TextAsset prefabEmbbedMessagePropsDE;
        public TextAsset prefabEmbbedMessagePropsEL;
        public TextAsset prefabEmbbedMessagePropsEN;
        public TextAsset prefabEmbbedMessagePropsRU;
        public GameObject prefabSmallCard;
        public GameObject prefabSoundListReference;
        public GameObject prefabUIRootGlobalMenuAndChat;
    }
}
