using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Sits on the global sound list prefab. Each child is named after a SoundName and carries the
    /// AudioSource of that sound.
    /// </summary>
    public class GlobalSoundListBindings : MonoBehaviour
    {
        public AudioSource GetAudioSource(SoundName soundName)
        {
            Transform soundTransform = transform.Find(soundName.ToString());
            return soundTransform == null ? null : soundTransform.GetComponent<AudioSource>();
        }
    }
}
