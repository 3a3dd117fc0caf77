/*
 * Keeps one reference to the prefab holding the global sound list.
 */
using UnityEngine;

namespace Dorrefen
{
    public class SoundListReferenceBindings : MonoBehaviour
    {
        public GameObject prefabGlobalSoundList;
    }
}
