// Stand-in for UnityEngine.AudioSource (Unity 4.x): silent, keeps its settings.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public void PlayDelayed(float delay) { }
		public void Stop() { }
	}
}
