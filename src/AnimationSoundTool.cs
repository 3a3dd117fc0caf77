/*
 * Manages the audio sources under a sound game object, including inactive children.
 * SelectRandomGameObjectSound leaves one randomly chosen source enabled. AddSoundDelay and
 * AdjustSoundVolume act only on enabled sources, so calling the selection first makes delay and
 * volume apply to the chosen sound alone.
 */
using System;


using UnityEngine;

namespace Dorrefen {
public class AnimationSoundTool {

	public AnimationSoundTool () {
	}
	
	public void SelectRandomGameObjectSound (GameObject soundGameObject) {
		int selectedSoundIndex = 0;
		AudioSource[] childAudioSouces = soundGameObject.GetComponentsInChildren<AudioSource>(true);
		if (childAudioSouces.Length>1) {
			System.Random random = new System.Random();
			selectedSoundIndex = random.Next(childAudioSouces.Length);
			for (int i=0;i<childAudioSouces.Length;i++) {
				if (i!=selectedSoundIndex) {
					childAudioSouces[i].enabled = false;
				}
			}
		}
		// Sources are fetched again. With a single source the index stays 0, so that source is
		// enabled; with no sources nothing happens.
		childAudioSouces = soundGameObject.GetComponentsInChildren<AudioSource>(true);
		if (childAudioSouces.Length>=1) {
			childAudioSouces[selectedSoundIndex].enabled = true;
		}
	}

	public void AddSoundDelay (GameObject soundGameObject, float delay) {
		AudioSource[] childAudioSouces = soundGameObject.GetComponentsInChildren<AudioSource>(true);
		for (int i=0;i<childAudioSouces.Length;i++) {
			if (childAudioSouces[i].enabled==true) {
				childAudioSouces[i].Stop();
				// The delay is divided by the animation speed scale, so a delay of 1 at scale 2
				// starts playback after 0.5.
				childAudioSouces[i].PlayDelayed(delay/GlobalAppSettings.animationSpeedScale);
			}
		}
	}

	public void AdjustSoundVolume (GameObject soundGameObject, float soundVolumeInPercent) {
		AudioSource[] childAudioSouces = soundGameObject.GetComponentsInChildren<AudioSource>(true);
		for (int i=0;i<childAudioSouces.Length;i++) {
			if (childAudioSouces[i].enabled==true) {
				if (soundVolumeInPercent==0f) {
					childAudioSouces[i].mute = true;
				} else {
					// Volume scales multiplicatively: 0.8 at 50 percent becomes 0.4, and a second
					// call compounds it to 0.2.
					childAudioSouces[i].volume = childAudioSouces[i].volume * (0.01f*soundVolumeInPercent);
				}
			} else {
				childAudioSouces[i].mute = true;
			}
		}
	}

}

}
