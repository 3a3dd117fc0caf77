/*
 * Plays one card-to-card battle animation from a binding of prefabs and durations, plus per-call
 * parameters that name the source, the target and two flags. The constructor computes the timings
 * once through CalcTime, so callers can read GetNumberUpdateTime and GetTotalAnimationCompleteTime
 * whether or not StartAnimation has run. StartAnimation may spawn a global effect on the source.
 * It then either flies a projectile along a tweened path, whose completion callback runs
 * StartTargetEffectPhase, or runs that phase at once. The target phase schedules removal of the
 * projectile, plays Animator shake states on cards, and spawns the target effect and its sound.
 * Delayed steps run as coroutines on a MonoBehaviour of the parent container.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;

namespace Dorrefen
{
	public class TwoCardAnimation
	{
		protected GameObject					parentContainer;
		protected TwoCardAnimationDynamicParameters 	dynamicParameters;
		protected TwoCardAnimationBinding				animationBinding;

		protected float									projectileCompleteTime; // time after which the target effect or the target modifier animation must be triggered
		/// <summary>
		/// Projectile time plus the target effect duration, raised to the source global effect
		/// duration when that is longer; set only in CalcTime.
		/// </summary>
		protected float									totalAnimationCompleteTime; 

		protected int									soundVolumeInPercent;

		/// <summary>
		/// The spawned projectile and its sound are kept between StartProjectilePhase and
		/// StartTargetEffectPhase so the latter can schedule their destruction; each is null when
		/// none is alive.
		/// </summary>
		protected GameObject							projectileEffectObj;
		protected GameObject							projectileSoundObj;

		protected AnimationSoundTool					animationSoundTool;


		/// <summary>
		/// Timings are computed here from the binding and parameters, so both must be complete at
		/// construction; the cached times are never recomputed afterwards.
		/// </summary>
		public TwoCardAnimation(GameObject parentContainer, TwoCardAnimationDynamicParameters dynamicParameters, TwoCardAnimationBinding animationBinding, int soundVolumeInPercent)
		{
			this.parentContainer 		= parentContainer;
			this.dynamicParameters		= dynamicParameters;
			this.animationBinding		= animationBinding;
			this.soundVolumeInPercent   = soundVolumeInPercent;

			animationSoundTool = new AnimationSoundTool();

			CalcTime();


			// QUICK HACK TO SEE WHICH PREFABS HAVE ATTACHED SOUNDS THAT MUST BE REMOVED
			if (Application.isEditor)
			{
				CheckIfSoundsAreInvalid();
			}
		}


		/// <summary>
		/// Collects AudioSource components, including those on inactive children, from the
		/// projectile and target effect prefabs. If any are found, it logs them with their parent
		/// names and lists the direct children of the prefab they came from.
		/// </summary>
		private void CheckIfSoundsAreInvalid()
		{
			int invalidSoundsProjectileCount 	= 0;
			// Empty arrays keep the logging loops valid when a prefab is missing.
			AudioSource[] invalidSoundsProjectile = new AudioSource[0];

			int invalidSoundsTargetEffectCount 		= 0;
			AudioSource[] invalidSoundsTargetEffect = new AudioSource[0];

			// check the prefabs - lookup for the sound
			if (animationBinding.projectilePrefab != null)
			{
				invalidSoundsProjectile 	= animationBinding.projectilePrefab.GetComponentsInChildren<AudioSource>(true);
				invalidSoundsProjectileCount = invalidSoundsProjectile.Length;
			}
			if (animationBinding.targetEffectPrefab != null)
			{
				invalidSoundsTargetEffect 		= animationBinding.targetEffectPrefab.GetComponentsInChildren<AudioSource>(true);
				invalidSoundsTargetEffectCount 	= invalidSoundsTargetEffect.Length;
			}

			// any invalid sounds found ?
			if (invalidSoundsProjectileCount > 0 || invalidSoundsTargetEffectCount > 0)
			{
				NGUIDebug.Log("INVALID SOUNDS ON ANIMATION " + animationBinding.gameObject.name);

				DebugPrefabsWithIllegalSounds(invalidSoundsProjectile);

				if (invalidSoundsTargetEffectCount > 0)
				{
					DebugChildren(animationBinding.targetEffectPrefab, "=targetEffectPrefab");
				}

				DebugPrefabsWithIllegalSounds(invalidSoundsTargetEffect);

				if (invalidSoundsProjectileCount > 0)
				{
					DebugChildren(animationBinding.projectilePrefab, "=projectileEffectPrefab");
				}
			}
		}


		/// <summary>
		/// Logs each AudioSource's object name with its parent's name; a root object gets an empty
		/// parent name.
		/// </summary>
		private void DebugPrefabsWithIllegalSounds(AudioSource[] invalidSounds)
		{
			foreach (AudioSource audioSource in invalidSounds)
			{
				string 		parentName = string.Empty;

				if (audioSource.transform.parent != null && audioSource.transform.parent.gameObject != null)
				{
					parentName = audioSource.transform.parent.gameObject.name;
				}
				NGUIDebug.Log("     invalid object " + audioSource.gameObject.name + " parent " + parentName);
			}
		}


		/// <summary>
		/// Logs only direct children, numbered from zero; the suffix tells which prefab slot they
		/// belong to.
		/// </summary>
		private void DebugChildren(GameObject gameObj, string parentInformation)
		{
			int count = gameObj.transform.childCount;

			for (int i=0; i<count; i++)
			{
				NGUIDebug.Log("   " + i + ": " + gameObj.transform.GetChild(i).name + "     parent " + gameObj.transform.name + parentInformation); 
			}
		}


		/// <summary>
		/// The global source effect is independent of the rest and starts first. With a projectile,
		/// a coroutine starts the modifier animation after one flight duration, and the target
		/// phase waits for the tween callback; without a projectile, both start at once.
		/// </summary>
		public void StartAnimation()
		{
			if (HasSourceGlobalEffect() == true)
			{
				StartSourceGlobalEffect();
			}

			if (HasProjectilePhase() == true)
			{
				// quick hack: if no own target card, but target modifier animation, then trigger target modifierAnimation after animating projectile
				if (dynamicParameters.targetModifierAnimationBinding != null)
				{
					// StartCoroutine needs a MonoBehaviour; GetComponent takes the first one on
					// parentContainer.
					parentContainer.GetComponent<MonoBehaviour>().StartCoroutine(StartTargetModifierAnimationDelayed());
				}
				StartProjectilePhase();
			}
			else
			{
				// quick hack: if no own target card, but target modifier animation, then trigger target modifierAnimation directly
				if (dynamicParameters.targetModifierAnimationBinding != null)
				{
					StartTargetModifierAnimation();
				}
				StartTargetEffectPhase();
			}
		}


		/// <summary>
		/// Spawns the global effect under parentContainer at the source's local position and
		/// destroys it after its duration plus its delete delay; HasSourceGlobalEffect guarantees
		/// the prefab is set.
		/// </summary>
		protected void StartSourceGlobalEffect()
		{
			PositionAndRotationVo 	positionAndRotation;
			GameObject 				effectObj;

			// start global effect on source
			positionAndRotation = dynamicParameters.sourcePosition;

			// add container for card game object
			effectObj = NGUITools.AddChild(parentContainer, animationBinding.sourceGlobalTargetEffectPrefab);
			effectObj.name = "GLOBALSOURCE-EFFECT BY SCRIPT";
			effectObj.transform.localPosition = positionAndRotation.localPosition;

			// destroy at the end
			GameObject.Destroy (effectObj,  animationBinding.sourceGlobalTargetEffectDuration + animationBinding.sourceGlobalTargetEffectDeleteDelay);
		}


		/// <summary>
		/// Builds a polyline through the points at 0, 20, 50, 80 and 100 percent of the way in x
		/// and y, with z peaking at projectileFlightHeight in the middle. Example: start x 0 and
		/// end x 10 give x values 0, 2, 5, 8 and 10. With a flight height of 3 and a start z of
		/// 0.5, the z values are 0.5, about 2.15, 3, 1.98 and the target's z.
		/// </summary>
		protected void StartProjectilePhase() 
		{
			// The source position without the start height serves as the end point of a reflected
			// flight.
			Vector3	effectStartPosition = dynamicParameters.sourcePosition.localPosition;
			Vector3 startPosition = dynamicParameters.sourcePosition.localPosition;
			startPosition.z += animationBinding.projectileFlightStartHeight;
			Vector3 endPosition = dynamicParameters.targetPosition.localPosition;

			Vector3 positionStart80 = new Vector3( startPosition.x * 0.8f + endPosition.x * 0.2f,
				startPosition.y * 0.8f + endPosition.y * 0.2f,
				animationBinding.projectileFlightHeight * 0.66f + startPosition.z * 0.33f);
			Vector3 positionMiddle = new Vector3( (startPosition.x *0.5f) + (endPosition.x*0.5f),
				(startPosition.y *0.5f) + (endPosition.y*0.5f),
				animationBinding.projectileFlightHeight);
			Vector3 positionEnd80 = new Vector3( startPosition.x * 0.2f + endPosition.x * 0.8f,
				startPosition.y * 0.2f + endPosition.y * 0.8f,
				animationBinding.projectileFlightHeight * 0.66f);
			// Same x and y as positionStart80, but without the start z term, for the return leg.
			Vector3 positionReflectFlyBack80 = new Vector3( startPosition.x * 0.8f + endPosition.x * 0.2f,
				startPosition.y * 0.8f + endPosition.y * 0.2f,
				animationBinding.projectileFlightHeight * 0.66f);


			projectileEffectObj = NGUITools.AddChild(parentContainer, animationBinding.projectilePrefab);
			projectileEffectObj.name = "PROJECTILE BY SCRIPT";
			projectileEffectObj.transform.localPosition = startPosition;
			
			// bullet flies towards target
			if (dynamicParameters.reflected == false)
			{
				// A linear path with linear easing gives constant speed over
				// projectileFlyDuration; OnStepComplete runs StartTargetEffectPhase when the
				// single loop ends.
				Vector3[] positionPath = new Vector3[] { startPosition, positionStart80, positionMiddle, positionEnd80, endPosition};
				HOTween.To(projectileEffectObj.transform, animationBinding.projectileFlyDuration, new TweenParms().
					Prop("localPosition", new PlugVector3Path(positionPath, PathType.Linear)).					    
					Ease(EaseType.Linear).
					OnStepComplete(StartTargetEffectPhase));
			}
			else
			{
				// bullet flies towards target and back to source
				Vector3[] positionPath = new Vector3[] { startPosition, positionStart80, positionMiddle, positionEnd80,  endPosition, positionEnd80, positionMiddle, positionReflectFlyBack80, effectStartPosition};
				// The nine-point path retraces the outward points and ends at the source, so the
				// duration doubles to keep the same speed; the target phase then fires at the
				// source.
				HOTween.To(projectileEffectObj.transform, animationBinding.projectileFlyDuration * 2, new TweenParms().
					Prop("localPosition", new PlugVector3Path(positionPath, PathType.Linear)).					    
					Ease(EaseType.Linear).
					OnStepComplete(StartTargetEffectPhase));
			}
				    

			// add sound on first shoot only
			if (animationBinding.projectileSoundPrefab != null && soundVolumeInPercent > 0 && dynamicParameters.firstAnimationInGroup == true)
			{
				// Reached only for the first animation in a group that has a sound prefab and a
				// positive volume; a random sound is chosen before the volume is applied.
				projectileSoundObj = NGUITools.AddChild(parentContainer, animationBinding.projectileSoundPrefab);
				projectileSoundObj.name = "PROJECTILESOUND BY SCRIPT";
				animationSoundTool.SelectRandomGameObjectSound(projectileSoundObj);
				animationSoundTool.AdjustSoundVolume(projectileSoundObj, soundVolumeInPercent);
			}
		}


		/// <summary>
		/// Runs from the tween callback or directly. The projectile fields are cleared after
		/// scheduling destruction, so a repeated call does not destroy them again. The sound's
		/// delay is scaled by GlobalAppSettings.animationSpeedScale, while the projectile's delay
		/// is not.
		/// </summary>
		protected void StartTargetEffectPhase()
		{
			// destroy bullet
			if (projectileEffectObj != null)
			{
				GameObject.Destroy (projectileEffectObj, animationBinding.projectileDeleteDelay);
				projectileEffectObj = null;
			}
			if (projectileSoundObj != null)
			{
				GameObject.Destroy (projectileSoundObj, animationBinding.projectileDeleteDelay * GlobalAppSettings.animationSpeedScale);
				projectileSoundObj = null;
			}

			// activate attacker shake
			if (animationBinding.sourceShakeName != string.Empty && animationBinding.sourceShakeName != null)
			{
				// A delay of zero or less shakes at once; otherwise a coroutine waits
				// sourceShakeDelay seconds first.
				if (animationBinding.sourceShakeDelay <= 0.0f)
				{
					StartSourceShake();
				}
				else
				{
					parentContainer.GetComponent<MonoBehaviour>().StartCoroutine(StartSourceShakeDelayed());
				}
			}

			// activate defender shake but only if no target modifier animation is defined

			if (animationBinding.targetShakeName != string.Empty && animationBinding.targetShakeName != null)
			{
				// The binding's target shake is skipped when the modifier binding names its own
				// shake, because StartTargetModifierAnimation plays that one instead.
				if (dynamicParameters.targetModifierAnimationBinding == null || 
				    dynamicParameters.targetModifierAnimationBinding.targetShakeName == null || 
				    dynamicParameters.targetModifierAnimationBinding.targetShakeName == string.Empty)
				{
				    if (animationBinding.targetShakeDelay <= 0.0f)
				    {
				            StartTargetShake();
				    }
				    else
				    {
				            parentContainer.GetComponent<MonoBehaviour>().StartCoroutine(StartTargetShakeDelayed());
				    }
				}
			}


			// start target effect
			if (HasTargetPhase())
			{
				PositionAndRotationVo 	positionAndRotation;
				GameObject 				addedParentGameObject = null;
				string addDebugText = string.Empty;

				// in the default case the target effect is added into a new container
				// but editors may also need to attach it into the card mesh (there it is possible to use the normalMap texture to place the effect exactly on its target
				if (animationBinding.targetEffectIsInCardObject == false || dynamicParameters.targetCardGameObject == null)
				{
					// By default the effect goes under parentContainer at the target, or at the
					// source when reflected, because the projectile ended there.
					addedParentGameObject = parentContainer;
					if (dynamicParameters.reflected == false)
					{
						positionAndRotation = dynamicParameters.targetPosition;
					}
					else
					{
						positionAndRotation = dynamicParameters.sourcePosition;
					}
					// place effect at a higher z position to make sure that for a small amount of cards we see the effect
					positionAndRotation.z += 2.0f;
				}
				else
				{
					// Inside the card mesh, the effect becomes a child of the first Animator
					// object found under the target card, at a fixed local PositionAndRotationVo
					// instead of the card's position.
					addedParentGameObject = dynamicParameters.targetCardGameObject.GetComponentInChildren<Animator>().gameObject;
					positionAndRotation = new PositionAndRotationVo(0.0f, 2.0f, 0.0f, 0.0f, 0.0f, 0.0f);
					addDebugText = "INSIDE CARDMESH";
				}
				
				// add target effect
				GameObject effectObj = NGUITools.AddChild(addedParentGameObject, animationBinding.targetEffectPrefab);
				// The name suffix marks effects placed inside the card mesh when they are
				// inspected in the hierarchy.
				effectObj.name = "TARGETEFFECT BY SCRIPT " + addDebugText;
				effectObj.transform.localPosition = positionAndRotation.localPosition;

				// destroy at the end
				GameObject.Destroy (effectObj,  animationBinding.targetEffectDuration + animationBinding.targetEffectDeleteDelay);

				// add sound on first shoot only
				if (animationBinding.targetEffectSoundPrefab != null && soundVolumeInPercent > 0)
				{
					// Unlike the flight sound, the hit sound also plays for reflected animations
					// that are not first in their group.
					if (dynamicParameters.firstAnimationInGroup == true ||
					    dynamicParameters.reflected == true)
					{
						GameObject effectSoundObj = NGUITools.AddChild(parentContainer, animationBinding.targetEffectSoundPrefab);
						effectSoundObj.name = "TARGETSOUND BY SCRIPT";
						// The sound object lives as long as the effect plus its delete delay,
						// scaled by animationSpeedScale.
						GameObject.Destroy (effectSoundObj, (animationBinding.targetEffectDuration + animationBinding.targetEffectDeleteDelay) * GlobalAppSettings.animationSpeedScale);
						animationSoundTool.SelectRandomGameObjectSound(effectSoundObj);
						if (animationBinding.targetEffectSoundDelay > 0.0f)
						{
							animationSoundTool.AddSoundDelay(effectSoundObj, animationBinding.targetEffectSoundDelay);
						}
						animationSoundTool.AdjustSoundVolume(effectSoundObj, soundVolumeInPercent);
					}
				}
			}
		}


		/// <summary>
		/// Waits one outward flight duration, when the projectile reaches the target in both normal
		/// and reflected flights, then starts the modifier animation.
		/// </summary>
		protected IEnumerator StartTargetModifierAnimationDelayed()
		{
			yield return new WaitForSeconds(animationBinding.projectileFlyDuration);  
			StartTargetModifierAnimation();
		}


		/// <summary>
		/// Spawns the modifier effect at the target position, raised by 2 in z, and destroys it
		/// after effectDeleteDelay alone. It then plays the modifier's own shake with the target as
		/// the primary side.
		/// </summary>
		protected void StartTargetModifierAnimation()
		{
			// add target effect
			GameObject addedParentGameObject = parentContainer;
			PositionAndRotationVo 	positionAndRotation = dynamicParameters.targetPosition;
			// place effect at a higher z position to make sure that for a small amount of cards we see the effect
			positionAndRotation.z += 2.0f;

			GameObject effectObj = NGUITools.AddChild(addedParentGameObject, dynamicParameters.targetModifierAnimationBinding.effectPrefab);
			effectObj.name = "MODIFIEREFFECT BY SCRIPT";
			effectObj.transform.localPosition = positionAndRotation.localPosition;
			
			// destroy at the end
			GameObject.Destroy (effectObj,  dynamicParameters.targetModifierAnimationBinding.effectDeleteDelay);


			// start immediately the target Shake ?
			PlayShakeOnGameObjects(dynamicParameters.targetModifierAnimationBinding.targetShakeName, dynamicParameters.targetModifierAnimationBinding.targetShakeRandomCount,
			                       dynamicParameters.targetCardGameObject, dynamicParameters.targetAttachedCardGameObjects,
			                       dynamicParameters.sourceCardGameObject, dynamicParameters.sourceAttachedCardGameObjects);
		}


		protected IEnumerator StartSourceShakeDelayed()
		{
			yield return new WaitForSeconds(animationBinding.sourceShakeDelay);  
			StartSourceShake();
		}


		/// <summary>
		/// Passes the source as the primary side, so in reflected mode PlayShakeOnGameObjects plays
		/// this shake on the target cards instead.
		/// </summary>
		protected void StartSourceShake()
		{
			PlayShakeOnGameObjects(animationBinding.sourceShakeName, animationBinding.sourceShakeRandomCount,
			                       dynamicParameters.sourceCardGameObject, dynamicParameters.sourceAttachedCardGameObjects,
			                       dynamicParameters.targetCardGameObject, dynamicParameters.targetAttachedCardGameObjects);
		}


		protected IEnumerator StartTargetShakeDelayed()
		{
			yield return new WaitForSeconds(animationBinding.targetShakeDelay);  
			StartTargetShake();
		}


		/// <summary>
		/// Passes the target as the primary side; in reflected mode the shake lands on the source
		/// cards.
		/// </summary>
		protected void StartTargetShake()
		{
			PlayShakeOnGameObjects(animationBinding.targetShakeName, animationBinding.targetShakeRandomCount,
			                       dynamicParameters.targetCardGameObject, dynamicParameters.targetAttachedCardGameObjects,
			                       dynamicParameters.sourceCardGameObject, dynamicParameters.sourceAttachedCardGameObjects);
		}


		/// <summary>
		/// Chooses the state name, then plays it on the primary card and its attached cards, or on
		/// the other side's cards when reflected. The attached lists are iterated without a null
		/// check.
		/// </summary>
		protected void PlayShakeOnGameObjects(string usedShakeName, int randomCounter, GameObject paramTargetObject, CustomList<GameObject> paramTargetObjectItems, GameObject paramSourceObject, CustomList<GameObject> paramSourceObjectItems)
		{
			// optional random extension
			if (randomCounter >= 1)
			{
				// Integer Random.Range excludes its maximum, so a randomCounter of 3 yields 1 or
				// 2: 1 keeps the base name and 2 appends 2 to it. A counter of 1 always gives 1
				// and keeps the base name.
				int rnd =	UnityEngine.Random.Range(1, randomCounter);
				if (rnd > 1)
				{
				    usedShakeName = usedShakeName + rnd.ToString();
				}
			}

			if (dynamicParameters.reflected == false)
			{
				// play shake on origin card as well as on all attached cards 
				PlayCardShakeOnSingleGameObjectIntern(paramTargetObject, usedShakeName);
				for (int i=0; i<paramTargetObjectItems.Count; i++)
				{
					PlayCardShakeOnSingleGameObjectIntern(paramTargetObjectItems[i], usedShakeName);
	            }
			}
			else
			{
				// in reflection mode, replay the shake for the origin side and his attached cards
				// (this only works if the origin card only has one attached card which is true for dorrefen, but may not be true for other battle card games)
				PlayCardShakeOnSingleGameObjectIntern(paramSourceObject, usedShakeName);
				for (int i=0; i<paramSourceObjectItems.Count; i++)
				{
					PlayCardShakeOnSingleGameObjectIntern(paramSourceObjectItems[i], usedShakeName);
				}
			}

		}
		
		/// <summary>
		/// Skips missing or inactive cards and cards with no Animator in their hierarchy; otherwise
		/// it plays the named state on the first Animator found.
		/// </summary>
		protected void PlayCardShakeOnSingleGameObjectIntern(GameObject cardGameObject, string stateName)
		{
			if (cardGameObject == null || cardGameObject.activeSelf == false)
			{
				return;
			}
			
			Animator animator = cardGameObject.GetComponentInChildren<Animator>();
			if (animator == null)
			{
				return;
			}

			animator.Play(stateName);
		}
			

		/// <summary>
		/// Example: a reflected flight of 0.5 s gives a projectileCompleteTime of 1.0, and a 0.8 s
		/// target effect makes the total 1.8. A 2.5 s global effect on the first animation in a
		/// group then replaces the total with 2.5, because the global effect starts at time zero
		/// and is compared rather than added.
		/// </summary>
		protected void CalcTime()
		{
			if (HasProjectilePhase() == true)
			{
				if (dynamicParameters.reflected == false)
				{
					projectileCompleteTime = animationBinding.projectileFlyDuration;
				}
				else
				{
					projectileCompleteTime = animationBinding.projectileFlyDuration * 2;
				}
			}
			else
			{
				projectileCompleteTime = 0;
			}

			if (HasTargetPhase() == true)
			{
				totalAnimationCompleteTime = projectileCompleteTime + animationBinding.targetEffectDuration;
			}
			else
			{
				totalAnimationCompleteTime = projectileCompleteTime;
			}


			// special case: source global effects take the whole stack duration if they are longer than the other effects
			if (HasSourceGlobalEffect() == true)
			{
				if (animationBinding.sourceGlobalTargetEffectDuration > totalAnimationCompleteTime)
				{
					totalAnimationCompleteTime = animationBinding.sourceGlobalTargetEffectDuration;
				}
			}
		}


		/// <summary>
		/// True only for the first animation in a group that has a global effect prefab, so a group
		/// shows at most one global effect.
		/// </summary>
		protected bool HasSourceGlobalEffect()
		{
			if (animationBinding.sourceGlobalTargetEffectPrefab != null && dynamicParameters.firstAnimationInGroup == true)
			{
				return true;
			}
			return false;
		}


		protected bool HasTargetPhase()
		{
			if (animationBinding.targetEffectPrefab != null)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// A card targeting itself gets no flight, even with a projectile prefab; two null card
		/// objects also compare equal and give no flight.
		/// </summary>
		protected bool HasProjectilePhase()
		{
			if (dynamicParameters.sourceCardGameObject != dynamicParameters.targetCardGameObject && animationBinding.projectilePrefab != null)
			{
				return true;
			}
			return false;
		}


		public float GetNumberUpdateTime()
		{
			// Projectile completion time, including the return leg when reflected, plus
			// additionalNumberDelayTime; for example, 1.0 + 0.2 gives 1.2.
			return (projectileCompleteTime + animationBinding.additionalNumberDelayTime);
		}


		public float GetTotalAnimationCompleteTime()
		{
			return totalAnimationCompleteTime;
		}

	}

}
