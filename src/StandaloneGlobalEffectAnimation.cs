/*
 * Plays one global effect as soon as it is constructed. It can vibrate the device, run a camera
 * shake built from a chain of delayed tweens, place an instance of the effect prefab under the
 * parent container, and add up to two sound objects. Each spawned object removes itself after the
 * effect duration plus the delete delay, while GetTotalAnimationCompleteTime reports only the
 * duration.
 */
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;



namespace Dorrefen
{
	public class StandaloneGlobalEffectAnimation
	{

		
		protected GameObject parentContainer;
		protected StandAloneGlobalAnimationBinding globalAnimationBinding;
		protected Vector3 position;
		protected Camera fightCamera;
		protected Vector3 defaultCameraPos;
		protected AnimationSoundTool animationSoundTool;
		protected int soundVolumeInPercent;
		

		/// <summary>
		/// StartAnimation runs at the end of the constructor, so creating an instance is enough to
		/// play the effect; calling StartAnimation again plays it a second time.
		/// </summary>
		public StandaloneGlobalEffectAnimation (GameObject parentContainer, Vector3 position, StandAloneGlobalAnimationBinding globalAnimationBinding, Camera fightCamera, Vector3 defaultCameraPos, int soundVolumeInPercent)
		{
			this.parentContainer = parentContainer; //i.e. the fightCenter
			this.globalAnimationBinding = globalAnimationBinding;
			this.position = position;
			this.fightCamera = fightCamera;
			this.defaultCameraPos = defaultCameraPos;
			this.animationSoundTool = new AnimationSoundTool();
			this.soundVolumeInPercent = soundVolumeInPercent;
			this.StartAnimation();
		}
		
		public void StartAnimation()
		{
			if (globalAnimationBinding.useVibration) {
				Handheld.Vibrate();
			}
			if (globalAnimationBinding.usedCameraShake) {
				// Any running tweens on the camera are completed and the camera is reset to its
				// default position first, so overlapping shakes do not start from an offset
				// position.
				List<Holoville.HOTween.Tweener> tweenInstances = HOTween.GetTweenersByTarget(fightCamera.transform, true);
				if(tweenInstances != null){
					foreach(Tweener tw in tweenInstances){
						tw.Complete();
					}
				}
				fightCamera.transform.localPosition = defaultCameraPos;
				float totalDelay = 0;
				// In each step, x, y and z are an offset from the default camera position and w is
				// the step's duration in seconds; the delays add up, so the steps run one after
				// another. Example: for steps (2,0,0,0.05) and (-2,0,0,0.05), the first starts at
				// 0 and the second at 0.05, and the return tween starts at 0.1 and lasts 0.1
				// seconds.
				foreach(Vector4 v in globalAnimationBinding.cameraShakeSteps){
					Vector3 targetCameraPosition = new Vector3(defaultCameraPos.x+v.x, defaultCameraPos.y+v.y, defaultCameraPos.z+v.z);
					HOTween.To(fightCamera.transform, v.w, new TweenParms().Prop("localPosition", targetCameraPosition).Delay(totalDelay));
					totalDelay+=v.w;
				}
				HOTween.To(fightCamera.transform, 0.1f, new TweenParms().Prop("localPosition", defaultCameraPos).Ease(globalAnimationBinding.cameraShakeEaseType).Delay(totalDelay));
				
			}

			GameObject anmGameObj = NGUITools.AddChild(parentContainer,globalAnimationBinding.effectPrefab);
			anmGameObj.name = "GLOBALSOURCEFFECT BY SCRIPT";
			anmGameObj.transform.localPosition = position;
			// The effect object lives for effectDuration plus effectDeleteDelay, the same lifetime
			// given to the sound objects below.
			UnityEngine.GameObject.Destroy(anmGameObj, globalAnimationBinding.effectDuration + globalAnimationBinding.effectDeleteDelay);
			// With a volume of zero or less, no sound object is created.
			if(soundVolumeInPercent > 0){
				GameObject soundGameObj;
				if(globalAnimationBinding.soundOnePrefab != null){
					soundGameObj = NGUITools.AddChild(parentContainer,globalAnimationBinding.soundOnePrefab); 
					soundGameObj.name = "GLOBALSOUND ONE BY SCRIPT";
					animationSoundTool.SelectRandomGameObjectSound(soundGameObj); 
					animationSoundTool.AdjustSoundVolume(soundGameObj, soundVolumeInPercent);
					UnityEngine.GameObject.Destroy(soundGameObj, globalAnimationBinding.effectDuration + globalAnimationBinding.effectDeleteDelay);
				}
				if(globalAnimationBinding.soundTwoPrefab != null && soundVolumeInPercent > 0){
					soundGameObj = NGUITools.AddChild(parentContainer,globalAnimationBinding.soundTwoPrefab); 
					soundGameObj.name = "GLOBALSOUND TWO BY SCRIPT";
					animationSoundTool.SelectRandomGameObjectSound(soundGameObj);
					// Only a positive soundTwoDelay adds a delay; at zero or below, the second
					// sound gets none.
					if(globalAnimationBinding.soundTwoDelay > 0){
						animationSoundTool.AddSoundDelay(soundGameObj, globalAnimationBinding.soundTwoDelay);
					}
					animationSoundTool.AdjustSoundVolume(soundGameObj, soundVolumeInPercent);
					UnityEngine.GameObject.Destroy(soundGameObj, globalAnimationBinding.effectDuration + globalAnimationBinding.effectDeleteDelay);
				}
			}
		}
		
		/// <summary>
		/// The returned time leaves out effectDeleteDelay, so spawned objects are still present for
		/// that long after this time.
		/// </summary>
		public float GetTotalAnimationCompleteTime(){
			return globalAnimationBinding.effectDuration;
		}

	}
}
