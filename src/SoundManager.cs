using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Singleton that plays one looping music track and any number of one-shot sounds cloned from a
	/// sound-list prefab.
	/// </summary>
	public class SoundManager
	{
		protected GameObject gameObjectGlobalSoundList ;
		protected GameObject gameObjectcontainerPlayingSounds ;

		protected GlobalSoundListBindings globalSoundListBindings ;
		
		protected float soundVolume ;
		protected float musicVolume ;
		
		protected SoundName playingMusicName ;
		protected GameObject gameObjectPlayingMusic ;
		
		protected SoundManager()
		{
		}
		
		protected static SoundManager soundManagerInstance = null ;
		
		public static SoundManager GetInstance()
		{
		    if (soundManagerInstance == null)
			{
				soundManagerInstance =  new SoundManager() ;
			}
			
			return soundManagerInstance ;
		}
		
		/// <summary>
		/// A null prefab leaves the manager uninitialized and all play calls do nothing.
		/// </summary>
		public void InitSoundList(GameObject prefabSoundList , bool fromBundle)
		{
			if (prefabSoundList != null)
			{
				gameObjectGlobalSoundList = (GameObject)GameObject.Instantiate(prefabSoundList);  
				// Survives scene loads so music keeps playing.
				GameObject.DontDestroyOnLoad(gameObjectGlobalSoundList);
				if (! fromBundle)
				{
					gameObjectGlobalSoundList.name = "GlobalSoundList-HARDCODED_IN_APP" ;
				}
				else
				{
					gameObjectGlobalSoundList.name = "GlobalSoundList-DOWNLOAD" ;	
				}
				
				gameObjectcontainerPlayingSounds = NGUITools.AddChild(gameObjectGlobalSoundList);
				gameObjectcontainerPlayingSounds.name = "containerPlayingScounds" ;
				
				globalSoundListBindings  = gameObjectGlobalSoundList.GetComponent<GlobalSoundListBindings>() ;

				
				// Only logs problems; a bad prefab is still used.
				CheckSoundPrefabValidity() ;
			}
		}
		
		private void CheckSoundPrefabValidity()
		{
			AudioSource[] audioSourceComponents = gameObjectGlobalSoundList.GetComponents<AudioSource>() ;  
			if (audioSourceComponents.Length > 0)
			{
				NGUIDebug.Log("INVALID BUILD:  Soundlistprefab has audiolistener on prefab-gameObject ") ;
			}
			
			// Template children must stay inactive so they do not play on their own; clones are
			// activated.
			AudioSource[] audioSourceAllComponents = gameObjectGlobalSoundList.GetComponentsInChildren<AudioSource>(true) ;
			foreach (var audioSourceElement in audioSourceAllComponents)
			{
				if (audioSourceElement.gameObject.activeSelf)
				{
					NGUIDebug.Log("INVALID BUILD:  Soundlistprefab child game objects must be disabled. VisibleObject: " + audioSourceElement.gameObject.name) ;
				}
			}
		}
		
		
		public bool IsSoundListInitialized()
		{
			return gameObjectGlobalSoundList != null ;
		}
		
		public void UpdateVolumeSettings(float soundVolume , float musicVolume)
		{
			this.soundVolume = soundVolume ;
			this.musicVolume = musicVolume ;

			// Volumes are percentages: a base volume of 0.8 at 50 gives 0.8 * 50 * 0.01 = 0.4.
			if (playingMusicName != SoundName.NONE)
			{
				if (gameObjectPlayingMusic == null)    // passiert wenn die Soundlieste mit der Bundleverion ausgetauscht wird
				{
					// Restarts music whose object was destroyed with a replaced sound list.
					PlayMusic(playingMusicName) ; // dann setzen wir den Sound neu auf
				}
				else
				{
					AudioSource baseAudioSource = globalSoundListBindings.GetAudioSource(playingMusicName) ;
					 ///dairekt zu musik, ist eigentjlich Quatsch , da die Musik nicht in die container kommiert
					gameObjectPlayingMusic.audio.volume = baseAudioSource.volume *  musicVolume * 0.01f ;
				}
			}
		}
		
		
		public void PlayMusic(SoundName musicName) 
		{
			// The name is kept even when music cannot play now, so a later volume update can start
			// it.
			playingMusicName = musicName ; // auch wenn keine Musik da ist verschich tun wir den Namen
			
			if (musicName == SoundName.NONE && gameObjectPlayingMusic != null)
			{
				GameObject.Destroy(gameObjectPlayingMusic) ;
				gameObjectPlayingMusic = null ;
			}
			
			// With music volume 0 nothing starts, but a track already playing is left running.
			if (globalSoundListBindings != null && musicName != SoundName.NONE && musicVolume > 0)
			{	
				UnityEngine.AudioSource baseAudioSource = globalSoundListBindings.GetAudioSource(musicName) ;
				
				if (baseAudioSource == null)
				{
					Debug.LogWarning("Unknown music " + musicName);
					return ;
				}

				if (gameObjectPlayingMusic != null)
				{
					// Clones carry the template name, so the same track keeps playing instead of
					// restarting.
					if (gameObjectPlayingMusic.name == baseAudioSource.name)
					{
						return ; // die selbe Musik können wir einifach weiterspielen lassen (gameObjectPlayingMusic internes flag bei komvertion auschalten (ist meines wissens nach nur ein konvertionswarnung) 
					}
					
					GameObject.Destroy(gameObjectPlayingMusic) ;   // wird der Sound nicht mehr benutzt wird der speicher gelöscht 
					gameObjectPlayingMusic = null;
				}

				// Cloned under the shared container so it is destroyed with the sound list.
				GameObject musicInstance = NGUITools.AddChild(gameObjectcontainerPlayingSounds, baseAudioSource.gameObject) ;	
				
				musicInstance.audio.volume = baseAudioSource.volume *  musicVolume * 0.01f ;
				musicInstance.audio.loop = true ;
				musicInstance.name = baseAudioSource.name ;  // wichtig für späteren Sound-Vergleich mit demselben Sound
				
				NGUITools.SetActive(musicInstance , true) ;
				
				gameObjectPlayingMusic = musicInstance ;
			}
		}
		
		/// <summary>
		/// Delay is in seconds; a zero delay relies on the clone playing on activation.
		/// </summary>
		public void PlaySound(SoundName soundName , float delay = 0) 
		{
			if (globalSoundListBindings != null && soundVolume> 0)
			{	
				UnityEngine.AudioSource baseAudioSource = globalSoundListBindings.GetAudioSource(soundName) ;
				
				if (baseAudioSource == null)
				{
					Debug.LogWarning("Unknown sound " + soundName);
					return ;
				}
				
				GameObject soundInstance = NGUITools.AddChild(gameObjectcontainerPlayingSounds, baseAudioSource.gameObject) ;
				
				soundInstance.audio.volume = baseAudioSource.volume *  soundVolume * 0.01f ;
				
				soundInstance.name = baseAudioSource.gameObject.name ;
				
				NGUITools.SetActive(soundInstance , true) ;
				
				if (delay > 0)
				{
					soundInstance.audio.PlayDelayed(delay) ;
				}
				
				// Destroyed one second after the clip and the delay end, e.g. a 2 s clip with 0.5
				// s delay lives 3.5 s.
				GameObject.Destroy(soundInstance , baseAudioSource.clip.length + 1 + delay  );	// wird der Sound nicht mehr benutzt wird der speicher gelöscht 
			}
		}
		
		// spielt den sound ab und löscht in nach beendigung wieder den speicher.  Wichtig ist eigenlich nur dass Toolsettings nicht hierfür ausgelegt sind sondern eher cløine-Settings
		public void PlayAndUnloadSoundFromBundle(AudioClip externalAudioClip , float volumeModifier = 1f , float delay = 0)
		{
			if (globalSoundListBindings != null && soundVolume> 0) 
			{
				// Any template source works here; only its settings and base volume are used.
				AudioSource baseAudioSource = globalSoundListBindings .GetAudioSource(SoundName.BATTLE_DEFAT) ; // irgendeiner passt schon
				
				GameObject soundInstance = NGUITools.AddChild(gameObjectcontainerPlayingSounds, baseAudioSource.gameObject) ;
				soundInstance.audio.clip = externalAudioClip ;    // referenzname ist die id
				soundInstance.audio.volume = baseAudioSource.volume *  volumeModifier * soundVolume * 0.01f ;
				
				soundInstance.name = "AUDIOCLIP_" + externalAudioClip.name ;
				
				NGUITools.SetActive(soundInstance , true) ;
				
				if (delay > 0)
				{
					soundInstance.audio.PlayDelayed(delay) ;
				}
				
				// wichtig da die sonst nicht mehr spielt
				float timeToDeletion = externalAudioClip.length + 1 + delay ;
				GameObject.Destroy(soundInstance , timeToDeletion );	// wird der Sound nicht mehr benutzt wird der speicher gelöscht 
			
				// The clip is released one second after its object is destroyed, so it is not
				// freed while playing.
				globalSoundListBindings.StartCoroutine(DeleteAudioClipFromBundle(externalAudioClip , timeToDeletion + 1)) ;
			}
			else
			{
				// eigenlich sben wieder unloaden
				GameObject.DestroyImmediate(externalAudioClip , true) ;	
			}
		}
		
		protected IEnumerator DeleteAudioClipFromBundle(AudioClip externalAudioClip , float deleteDelay)  // delete immediate funktioniert noch nciht auf geladenen Verzeichnissen
		{
			yield return new WaitForSeconds(deleteDelay) ;
			GameObject.DestroyImmediate(externalAudioClip , true) ;	
		}
	}
}
