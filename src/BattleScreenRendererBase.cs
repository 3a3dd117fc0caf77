/*
 * Renders a card battle from lists of combat events sent by a server, and lets the local player
 * inspect and play cards in between. Every card is a BattleScreenCardVo in one of six lists:
 * field, hand, both draw stacks and both unused-item rows. The ICardCoordinatesHelper supplied by
 * the subclass turns a card's positionType, slotNumber and attached index into a transform, and
 * MoveBattleCardMeshVoToPosition either snaps or tweens the mesh there. ProcessServerCombatEvents
 * queues events and starts a Timer; each tick, OnEventTimerHandler calls ProcessNextCombatEvent,
 * which picks a handler by event type, advances currentEventIndex and returns the delay before the
 * next tick. When the queue is empty it raises ANIMATION_RENDERING_FINISHED through
 * onBattleScreenRenderEvent. The constructor must run first, then ActivateRenderer must bind the
 * view before any event or input call; DestroyGame tears down all meshes and drops the bindings.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

namespace Dorrefen
{
	/// <summary>
	/// Abstract base: subclasses provide the coordinate helper, the per-card input listeners and
	/// the drag control for maximized cards, and everything else (event queue, card bookkeeping,
	/// animation choice) is shared here.
	/// </summary>
	public abstract class BattleScreenRendererBase
	{
		/// <summary>
		/// Set true by the init-game event and false by the end-of-game event or DestroyGame; the
		/// timer handler only raises ANIMATION_RENDERING_FINISHED and clears the queue through its
		/// normal path while this is true.
		/// </summary>
		protected bool gameRunning = true;
		/// <summary>
		/// Cleared when the own dark gift is played or consumed, set again by a RESET_DARK_GIFT
		/// proc aimed at the own dark gift; exposed to callers through IsPlayerDarkGiftPossible.
		/// </summary>
		protected bool playerDarkGiftPossible = true;
		
		/// <summary>
		/// Real-time moment at which the locally tweened played hand card reaches its preview spot;
		/// ProcessNextCombatEvent waits out the remainder before it handles the matching own play
		/// event. DateTime.MinValue means no such wait is pending.
		/// </summary>
		protected DateTime timeFakedPlayedCardMovementComplete = DateTime.MinValue;

		/// <summary>
		/// Message plus stack trace of the last exception thrown while processing events; the next
		/// timer tick sends it as the textInfo of an EVENT_EXCEPTION event.
		/// </summary>
		protected string exceptionTest = string.Empty;

		/// <summary>
		/// Holds one of OWN_TURN, WAIT_FOR_ENEMY, WAITING_FOR_ANIMATIONS or
		/// WAIT_FOR_TUTORIAL_CONTINUE_ANIMATIONS. Because it starts as WAITING_FOR_ANIMATIONS, a
		/// first request for that same mode is ignored by ChangeGameInteractionMode's early return.
		/// </summary>
		protected string interactionMode = "WAITING_FOR_ANIMATIONS";
		/// <summary>
		/// True while the local player is shown as the acting side; rearrange events flip it, and
		/// proc handling reads it to decide whether the source card receives the active marker.
		/// </summary>
		protected bool playerActiveMarkerFlag = true;
		/// <summary>
		/// Applied unchanged to the flying material's renderQueue in ActivateRenderer.
		/// </summary>
		protected const int RENDER_QUEUE_FLYING = 2851;

		/// <summary>
		/// Durations in seconds for card tweens, opponent draw flights, the faked flight of a
		/// played hand card and the default gap between combat events.
		/// </summary>
		public const float  CARD_MAXIMIZE_MOVEMENT_TIME = 0.2f;
		public const float  OPPONENT_DRAW_MOVEMENT_TIME = 1f;
		public const float  DEFAULT_CARD_MOVEMENT_TIME = 0.3f;
		public const float  PLAYED_CARD_FAKED_MOVEMENT_TIME = 0.5f;
		/// <summary>
		/// Both the timer's starting delay and the default run time ProcessNextCombatEvent returns
		/// for an event that reports nothing else.
		/// </summary>
		public const float  DEFAULT_TIME_PER_EVENT = 1f;

		/// <summary>
		/// Raised with the event names ANIMATION_RENDERING_FINISHED, EVENT_EXCEPTION,
		/// ANIMATION_TUTORIAL_WAIT_EVENT and GAME_FINISHED; every call site checks the field for
		/// null first, so having no subscriber is allowed.
		/// </summary>
		public delegate void BattleScreenEventDelegate(BattleScreenEvent battleScreenEvent);
		public BattleScreenEventDelegate onBattleScreenRenderEvent;

		protected SoundManager soundManager;

		protected BattleScreenViewBindings battleScreenViewBinding;
		protected BattleAnimationListViewBindings battleAnimationListViewBindings;
		protected BattleSpecialAnimationsViewBindings battleSpecialAnimationsViewBindings;

		protected UIPanel panel3dFightContainer;
		protected ClickAndDragContainer clickAndDragContainerFieldCards;
		protected CoreDataStorageVo coreDataStorageVo;
		protected CachedTextureLoader textureLoader;
		protected bool useBrightScheme;


		protected GameObject battleScreenGeometryOuterContainer;

		/// <summary>
		/// Field card whose enlarged view is open; RemoveAllBigCardsCard moves its main mesh back
		/// to its slot and clears this reference.
		/// </summary>
		protected BattleScreenCardVo currentMaximizedMainFieldCardBattleScreenCard = null;
		/// <summary>
		/// Enlarged meshes created by CreateBigMaximizedCardIntern; this list owns them, and
		/// RemoveAllBigCardsCard disposes them all and empties it.
		/// </summary>
		protected CustomList<CardMeshVo> currentMaximizedFieldBigCardMeshVos = null;
		/// <summary>
		/// The single mesh currently carrying the active marker, or null; MoveCardActiveMarker and
		/// HideCardActiveMarker keep at most one marked card.
		/// </summary>
		protected CardMeshVo lastActiveCard = null;

		/// <summary>
		/// Every card on the board, whatever its positionType. Lookups go by positionType plus
		/// slotNumber with a linear search, so list order is not slot order, and the move procs
		/// swap entries in place.
		/// </summary>
		protected CustomList<BattleScreenCardVo> fieldCards;
		/// <summary>
		/// Own hand; after ResortHandBattleScreenCards each card's slotNumber equals its list
		/// index, which the tutorial flags and selectedHandSlot rely on.
		/// </summary>
		protected CustomList<BattleScreenCardVo> handCards;

		/// <summary>
		/// Face-down stack cards have no main mesh, only a drawStackOnlyGameObject; the top card is
		/// the last in the list.
		/// </summary>
		protected CustomList<BattleScreenCardVo> ownDrawStackCards;
		/// <summary>
		/// Equipment that is not attached to a creature is kept here with slotNumber equal to its
		/// list index at the time it was added.
		/// </summary>
		protected CustomList<BattleScreenCardVo> ownUnusedItemCards;
		protected CustomList<BattleScreenCardVo> enemyDrawStackCards;
		protected CustomList<BattleScreenCardVo> enemyUnusedItemCards;


		/// <summary>
		/// Grey out the first five hand cards by list index; UpdateTutorialHandCardsRestrictions
		/// applies them, and cards beyond the fifth are never affected.
		/// </summary>
		protected bool tutorialHandCardOneBlocked = false;
		protected bool tutorialHandCardTwoBlocked = false;
		protected bool tutorialHandCardThreeBlocked = false;
		protected bool tutorialHandCardFourBlocked = false;
		protected bool tutorialHandCardFiveBlocked = false;
		/// <summary>
		/// When set, OWN_TURN and WAIT_FOR_ENEMY keep the field-card drag container disabled; it
		/// only takes effect at the next mode change.
		/// </summary>
		protected bool tutorialCameraLocked = false;

		/// <summary>
		/// Created once in the constructor by the subclass and used for every position and camera
		/// calculation.
		/// </summary>
		protected ICardCoordinatesHelper cardCoordinatesHelper;
		/// <summary>
		/// Set by SkipAnimationsForThisRound; the next timer tick processes the whole queue at once
		/// with snapped moves and then clears it.
		/// </summary>
		protected bool skipAnimationsFlag = false;

		/// <summary>
		/// Card count per line that the camera was last placed for; lets UpdateDefaultCamera refuse
		/// to zoom back in when zoomInPossible is false.
		/// </summary>
		protected int oldMaxCardCountPerLine = 0;
		

		/// <summary>
		/// Hidden whenever playing cards is not possible and destroyed in DestroyGame.
		/// </summary>
		protected GameObject previewFieldPositionForHandCardMarker = null;

		/// <summary>
		/// Fires OnEventTimerHandler; its delayInSeconds is rewritten each tick with the run time
		/// of the events just processed.
		/// </summary>
		protected Timer  eventQueueTimer;
		/// <summary>
		/// Events of the batch being rendered, or null when none is in progress; batches that
		/// arrive while one runs are appended to it.
		/// </summary>
		protected CustomList<CombatEventDataVo> combatEvents = null;
		/// <summary>
		/// Index of the next unprocessed event; grouped events advance it by the group size, and
		/// events that must run twice leave it unchanged.
		/// </summary>
		protected int currentEventIndex;
		protected int ownPlayerId;
		/// <summary>
		/// Set before a tick processes events and cleared after it succeeds; if the next tick still
		/// finds it set, the previous tick threw, so the timer stops and EVENT_EXCEPTION is raised.
		/// </summary>
		protected bool exceptionTestProcessNextCombatEventStarted;
		/// <summary>
		/// Compared against BattleMode constants to enable tutorial texts and live-PvP speed
		/// changes.
		/// </summary>
		public string battleMode = string.Empty;

		/// <summary>
		/// Passed on to the standalone and two-card animation objects.
		/// </summary>
		protected int soundVolumeInPercent;

		/// <summary>
		/// ProcessPlayCardEventDataVo appends one line per played card with a known definition, so
		/// this list must be assigned before such events are processed.
		/// </summary>
		public CustomList<string> debugPlayedCardsLog;

		/// <summary>
		/// Called from the base constructor, which runs before the subclass constructor body, so
		/// the override cannot rely on fields that body sets.
		/// </summary>
		protected abstract ICardCoordinatesHelper CreateCardCoordinatesHelper();

		/// <summary>
		/// Lets callers drive the hover state of the own lord card without a real pointer event.
		/// </summary>
		public abstract void SimulateOnHoverOwnLordDesktop(bool mouseInside);

		/// <summary>
		/// Must undo every listener that AddHandCardEventListeners or AddFieldCardEventListeners
		/// attached; mode changes call it before re-adding, so listeners do not pile up.
		/// </summary>
		protected abstract void RemoveAllEventListenersFromCard(BattleScreenCardVo battleScreenCardVo);

		protected abstract void AddHandCardEventListeners(BattleScreenCardVo battleScreenCardVo);

		protected abstract void AddFieldCardEventListeners(BattleScreenCardVo battleScreenCardVo);

		/// <summary>
		/// Called right after enlarged cards are created, so the subclass can set up dragging
		/// across them.
		/// </summary>
		protected abstract void UpdateClickAndDragControlForMaxmizedCards();

		/// <summary>
		/// Only builds the idle timer, the coordinate helper and the empty card lists; no view
		/// object is touched, so ActivateRenderer must follow before anything is shown.
		/// </summary>
		public BattleScreenRendererBase (CachedTextureLoader textureLoader, CoreDataStorageVo coreDataStorageVo, SoundManager soundManager)
		{
			this.soundManager = soundManager;
			this.textureLoader = textureLoader;
			this.cardCoordinatesHelper = CreateCardCoordinatesHelper();
			this.coreDataStorageVo = coreDataStorageVo;

			// The timer is created stopped; ProcessServerCombatEvents starts it when the first
			// batch arrives.
			eventQueueTimer = new Timer(DEFAULT_TIME_PER_EVENT);
			eventQueueTimer.onTimer += OnEventTimerHandler;


			fieldCards = new CustomList<BattleScreenCardVo>();
			handCards = new CustomList<BattleScreenCardVo>();

			ownDrawStackCards = new CustomList<BattleScreenCardVo>();
			ownUnusedItemCards = new CustomList<BattleScreenCardVo>();
			enemyDrawStackCards = new CustomList<BattleScreenCardVo>();
			enemyUnusedItemCards = new CustomList<BattleScreenCardVo>();
			// Starts empty rather than null, so RemoveAllBigCardsCard can iterate it right away.
			currentMaximizedFieldBigCardMeshVos = new CustomList<CardMeshVo>();
		}

		/// <summary>
		/// Binds the scene objects, configures the flying material, places the hand-card blocking
		/// collider and subscribes to horizontal drag of the field container. Each call adds one
		/// more pair of drag subscriptions.
		/// </summary>
		public virtual void ActivateRenderer (BattleScreenViewBindings battleScreenViewBinding, BattleAnimationListViewBindings battleAnimationListViewBindings, BattleSpecialAnimationsViewBindings battleSpecialAnimationsViewBindings, bool useBrightScheme, int soundVolumeInPercent)
		{
			this.soundVolumeInPercent = soundVolumeInPercent;
			this.useBrightScheme = useBrightScheme;

			panel3dFightContainer = battleScreenViewBinding.panel3dFight;
			clickAndDragContainerFieldCards = battleScreenViewBinding.clickAndDragContainerFieldCards;
			this.battleScreenViewBinding = battleScreenViewBinding;
			this.battleAnimationListViewBindings = battleAnimationListViewBindings;
			this.battleSpecialAnimationsViewBindings = battleSpecialAnimationsViewBindings;
			// Found by object name; if it is missing the field stays null, which
			// AdjustGUIAnimationsWithFixedSpeed tolerates.
			this.battleScreenGeometryOuterContainer = GameObject.Find("BattleScreenOuterContainer");

			// sorgt für alphasortierung der flying-card materialien
			if (this.battleSpecialAnimationsViewBindings.materialPrefabFlying != null)
			{
				this.battleSpecialAnimationsViewBindings.materialPrefabFlying.renderQueue = RENDER_QUEUE_FLYING;
			}
			else
			{
				NGUIDebug.Log("Flying-Material nicht gefunden");
			}



			// The helper receives the drag container before any position is computed, since every
			// later card placement goes through it.
			cardCoordinatesHelper.UpdateClickAndDragContainerFieldCards(this.battleScreenViewBinding.clickAndDragContainerFieldCards);
			
			// Drag updates and drag end both reposition the blocking collider and the hand cards,
			// so they stay put while the field scrolls.
			this.battleScreenViewBinding.clickAndDragContainerFieldCards.onContainerHorizontalDragPositionChange +=
				OnContainerFieldCardsHorizontalDragPositionChange;
			this.battleScreenViewBinding.clickAndDragContainerFieldCards.onContainerHorizontalDragComplete +=
				OnContainerFieldCardsHorizontalDragComplete;
			
			// collider für blockade der handkarten setzen
			PositionAndRotationVo colliderPos = cardCoordinatesHelper.GetHandCardsBlockingColliderPos();
			// Collider position and scale come from the helper; the drag handler later offsets the
			// x by the container's scroll.
			this.battleScreenViewBinding.spriteHandCardsBlockingCollider.collider.transform.localPosition = colliderPos.localPosition;
			this.battleScreenViewBinding.spriteHandCardsBlockingCollider.collider.transform.localScale = colliderPos.localeScale;

			// The blocking collider becomes the drag container's only blocking overlap collider.
			CustomList<Collider> overlappingColliders = new CustomList<Collider>();
			overlappingColliders.Add(this.battleScreenViewBinding.spriteHandCardsBlockingCollider.collider);

			this.battleScreenViewBinding.clickAndDragContainerFieldCards.blockingOverlappingColliders = overlappingColliders;


		}

		/// <summary>
		/// Sets the global speed scale and Unity's Time.timeScale, then re-syncs particle systems
		/// and fly animators. Example: speed 2 gives timeScale 2 and particle playbackSpeed 0.5, so
		/// particles still run at 2 × 0.5 = 1 times their normal real-time rate.
		/// </summary>
		public void SetAnimationSpeedAndReAdjustGUIAnimations(float speed)
		{
			GlobalAppSettings.animationSpeedScale = speed;
			Time.timeScale = speed;
			
			// The marker, the 3D board and the 2D GUI are each handled; a null root is skipped.
			AdjustGUIAnimationsWithFixedSpeed(previewFieldPositionForHandCardMarker);
			AdjustGUIAnimationsWithFixedSpeed(battleScreenGeometryOuterContainer);
			AdjustGUIAnimationsWithFixedSpeed(battleScreenViewBinding.panel2dGUI.gameObject);

			// Only flying cards need their animator speed reapplied, since
			// UpdateFlyAnimationMeshesForCard derives it from the new scale.
			for (int i = 0; i < fieldCards.Count; i++)
			{
				if (fieldCards[i].flying)
				{
					UpdateFlyAnimationMeshesForCard(fieldCards[i]);
				}
			}

		}


		/// <summary>
		/// Sets every particle system below the object, inactive ones included, to the inverse of
		/// the speed scale, which offsets the Time.timeScale change; with float math a scale of 0
		/// yields infinity, not an exception.
		/// </summary>
		protected void AdjustGUIAnimationsWithFixedSpeed(GameObject parentGameObject)
		{
			if (parentGameObject == null)
			{
				return;
			}

			ParticleSystem[] foundParticleSystems = parentGameObject.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem particleSystem in foundParticleSystems)
			{
				float playbackSpeed = 1/GlobalAppSettings.animationSpeedScale;
				// Assigns only when the value differs, so systems already at the right rate are
				// left alone.
				if (particleSystem.playbackSpeed != playbackSpeed)
				{
					particleSystem.playbackSpeed = playbackSpeed;
				}
			}

		}
		
		/// <summary>
		/// Depth-first, pre-order walk that appends every descendant of currentObject but not the
		/// object itself; recursion depth equals hierarchy depth.
		/// </summary>
		protected void GetChildObjects(CustomList<GameObject> list, GameObject currentObject)
		{
			for (int i = 0; i < currentObject.transform.childCount; i++)
			{
				GameObject childGameObject = currentObject.transform.GetChild(i).gameObject;
				list.Add(childGameObject);
				if (childGameObject.transform.childCount > 0)
				{
					GetChildObjects(list, childGameObject);
				}
			}			
		}



		/// <summary>
		/// Stores the id that rearrange events are compared with and drops any queued batch so the
		/// next batch starts at index 0; the timer itself is not stopped here.
		/// </summary>
		public void InitOwnPlayerId(int ownPlayerId)
		{
			this.ownPlayerId = ownPlayerId;
			this.combatEvents = null;
			this.currentEventIndex = 0;
		}

		/// <summary>
		/// Switches the input state: three flags decide whether cards can be played, whether the
		/// field can be dragged and whether hand and maximized cards react, then the camera, drag
		/// containers, hand cards and field listeners are updated. A non-negative
		/// playedHandCardSlot also starts the faked flight of that hand card to its field spot.
		/// </summary>
		public void ChangeGameInteractionMode(string newState, int playedHandCardSlot = -1)
		{
			// Requesting the current mode does nothing at all, including the played-card tween, so
			// a playedHandCardSlot given with the current mode is ignored.
			if (newState == interactionMode) { return; }

			interactionMode = newState;


			// Any mode string not listed below leaves all three flags false, which behaves like
			// WAITING_FOR_ANIMATIONS.
			int i = 0;
			bool playingCardsPossible = false;
			bool spellCardsInteractive = false;
			bool handCardsInteractive = false;
			if (interactionMode == "OWN_TURN")
			{
				playingCardsPossible = true;
				// Reduces to !tutorialCameraLocked: the field can be dragged unless the tutorial
				// has locked the camera.
				spellCardsInteractive = true && ! tutorialCameraLocked;
				handCardsInteractive = true;
			}
			else if (interactionMode == "WAIT_FOR_ENEMY")
			{
				playingCardsPossible = false;
				spellCardsInteractive = true && ! tutorialCameraLocked;
				handCardsInteractive = true;
			}
			else if (interactionMode == "WAITING_FOR_ANIMATIONS")
			{
				playingCardsPossible = false;
				spellCardsInteractive = false;
				handCardsInteractive = false;
			}
			else if (interactionMode == "WAIT_FOR_TUTORIAL_CONTINUE_ANIMATIONS")
			{
				playingCardsPossible = false;
				spellCardsInteractive = false;
				handCardsInteractive = true;
			}
			
			// OWN_TURN always positions the camera for zero cards per line; other modes use the
			// current field size.
			UpdateDefaultCamera(true, true);

			clickAndDragContainerFieldCards.enabled = spellCardsInteractive;
			battleScreenViewBinding.clickAndDragContainer3dMaximizedCards.enabled = handCardsInteractive;
			if (spellCardsInteractive)
			{
				int maxLine = GetMaxFieldCardCountPerLine();
				// Limits how far left the field can be scrolled. Example: 6 cards in the fullest
				// line gives -300 × (6 − 4) = -600; four or fewer give 0, so no scrolling.
				battleScreenViewBinding.clickAndDragContainerFieldCards.containerMinX = - 300 * Math.Max(0,(maxLine - 4));
			}
			
			// Runs before the played-card tween below, so the played card is made visible even
			// when the other hand cards are hidden.
			ChangeHandCardInteractionMode(playingCardsPossible, playedHandCardSlot);

			// Faked play: the chosen hand card flies at once toward its predicted field spot, and
			// the deadline is stored so the server's later play event waits for it instead of
			// moving the card twice.
			if (playedHandCardSlot >= 0)
			{
				// forPlaceHolder false means equipment targets the next attached index on the
				// creature rather than its main position.
				PositionAndRotationVo previewPos = GetPreviewFieldPositionForHandCard(handCards[playedHandCardSlot].mainCardMeshVo.GetItemType(), false);

				// Depth -200 sets the flying card apart from hand cards, which use 1000 plus 100
				// per slot.
				handCards[playedHandCardSlot].mainCardMeshVo.SetDepthValue(-200);

				// The deadline uses the unscaled duration, while the tween duration below is
				// multiplied by the speed scale.
				timeFakedPlayedCardMovementComplete = DateTime.Now.AddSeconds(PLAYED_CARD_FAKED_MOVEMENT_TIME);

				HOTween.To (handCards[playedHandCardSlot].mainCardMeshVo.smallCardGameObject.transform, PLAYED_CARD_FAKED_MOVEMENT_TIME * GlobalAppSettings.animationSpeedScale, new TweenParms()
				            .Prop("localPosition", previewPos.localPosition)
				            .Prop("localRotation", previewPos.localRotation)
				            .Prop("localScale", previewPos.localeScale)
				            .Ease(EaseType.EaseOutCirc)
				            .AutoKill(true));
				soundManager.PlaySound(SoundName.BATTLE_PLAY_CARD, 0f);
			}


			// The field preview marker only makes sense while a card can be placed.
			if (!playingCardsPossible && previewFieldPositionForHandCardMarker != null)
			{
				NGUITools.SetActive(previewFieldPositionForHandCardMarker, false);
			}
			
			
			// Both branches close enlarged cards first; field cards get their listeners back only
			// when hand cards are interactive, and removing before adding keeps each card at one
			// set of listeners.
			if (handCardsInteractive)
			{
				RemoveAllBigCardsCard(false);
				
				for (i = 0; i < fieldCards.Count; i++)
				{
					RemoveAllEventListenersFromCard(fieldCards[i]);
					AddFieldCardEventListeners(fieldCards[i]);
				}
			}
			else
			{
				RemoveAllBigCardsCard(false);
				
				for (i = 0; i < fieldCards.Count; i++)
				{
					RemoveAllEventListenersFromCard(fieldCards[i]);
				}
			}
		}

		/// <summary>
		/// Shows or hides every hand card by whether playing is possible, but always keeps the
		/// played slot visible so its faked flight can be seen; listeners follow the same flag.
		/// </summary>
		protected virtual void ChangeHandCardInteractionMode(bool playingCardsPossible, int playedHandCardSlot)
		{
			for (int i = 0; i < handCards.Count; i++)
			{
				if (playedHandCardSlot != i)
				{
					NGUITools.SetActive(handCards[i].mainCardMeshVo.smallCardGameObject, playingCardsPossible);
				}
				else
				{
					NGUITools.SetActive(handCards[i].mainCardMeshVo.smallCardGameObject, true);
				}
				
				if (playingCardsPossible)
				{
					AddHandCardEventListeners(handCards[i]);
				}
				else
				{
					RemoveAllEventListenersFromCard(handCards[i]);
				}
			}
		}

		/// <summary>
		/// Greys matching current hand cards immediately; cards drawn later are greyed again when
		/// ProcessOwnDrawCardEventDataVo calls UpdateTutorialHandCardsRestrictions. The camera lock
		/// waits for the next mode change.
		/// </summary>
		public void SetTutorialRestrictions(bool handCardOneBlocked, bool handCardTwoBlocked, bool handCardThreeBlocked, bool handCardFourBlocked, bool handCardFiveBlocked, bool cameraLocked)
		{
			this.tutorialHandCardOneBlocked = handCardOneBlocked;
			this.tutorialHandCardTwoBlocked = handCardTwoBlocked;
			this.tutorialHandCardThreeBlocked = handCardThreeBlocked;
			this.tutorialHandCardFourBlocked = handCardFourBlocked;
			this.tutorialHandCardFiveBlocked = handCardFiveBlocked;
			UpdateTutorialHandCardsRestrictions();

			this.tutorialCameraLocked = cameraLocked;
		}

		/// <summary>
		/// Consumed and cleared by the next timer tick, which processes all queued events in one
		/// pass.
		/// </summary>
		public void SkipAnimationsForThisRound()
		{
			this.skipAnimationsFlag = true;
		}


		/// <summary>
		/// Only tutorial battles have a tutorial panel; in other modes this and HideTutorialTexts
		/// do nothing.
		/// </summary>
		public void ShowTutorialTexts()
		{
			if (battleMode == BattleMode.TUTORIAL_BATTLE)
			{
				NGUITools.SetActive(battleScreenViewBinding.panelTutorial.gameObject, true);
			}
		}

		public void HideTutorialTexts()
		{
			if (battleMode == BattleMode.TUTORIAL_BATTLE)
			{
				NGUITools.SetActive(battleScreenViewBinding.panelTutorial.gameObject, false);
			}
		}


		/// <summary>
		/// Debug helper: disposes hand card 0 if there is one and puts a fresh card in its place,
		/// snapped without animation and with hand listeners; the other hand cards keep their
		/// slots.
		/// </summary>
		public void CheatReplaceOwnHandCard(int newCardId)
		{
			// Erste Handkarte löschen 
 			if (this.handCards.Count > 0)
			{
				BattleScreenCardVo cardToDelete = this.handCards[0];
				cardToDelete.DisposeMeshes();
				this.handCards.RemoveAt(0);
			}

			// Closes any enlarged view, which could still refer to the disposed card's data.
			this.RemoveAllBigCardsCard(false);
			BattleScreenCardVo newCard = this.CreateNewBattleScreenCard("OWN_HAND", 0, newCardId, false);
			this.handCards.Insert(0, newCard);

			this.MoveBattleCardCurrentPosition(newCard, false, false);
			this.AddHandCardEventListeners(newCard);
		}


		/// <summary>
		/// Moves the camera to the standard position for the fullest card line and scrolls the
		/// field container back to its origin. With zoomInPossible false the camera never moves
		/// closer: example, previous line size 6 and now 5 keeps 6, while true would use 5.
		/// </summary>
		protected void UpdateDefaultCamera(bool withAnimation, bool zoomInPossible)
		{
			int maxLine;
			
			// During the own turn the camera always uses the closest setting, whatever the field
			// size.
			if (interactionMode == "OWN_TURN")
			{
				maxLine = 0;
			}
			else
			{
				maxLine = GetMaxFieldCardCountPerLine();
				if (!zoomInPossible && maxLine < oldMaxCardCountPerLine)
				{
					maxLine = oldMaxCardCountPerLine;
				}
				
			}
			
			PositionAndRotationVo camStandardPosition =  cardCoordinatesHelper.GetCameraStandardPosition(maxLine);
			// Stored after the possible clamp, so the widest size stays in force until zooming in
			// is allowed again.
			this.oldMaxCardCountPerLine = maxLine;
			Vector3 oldCamPosition = battleScreenViewBinding.camera3d.transform.localPosition;
			
			// Only tweens when the position really differs, which avoids restarting a camera tween
			// every call; the tween lasts 0.5 s times the speed scale.
			if(oldCamPosition.x != camStandardPosition.x || oldCamPosition.y != camStandardPosition.y || oldCamPosition.z != camStandardPosition.z)
			{
				if (withAnimation)
				{
					HOTween.To (battleScreenViewBinding.camera3d.transform, 0.5f * GlobalAppSettings.animationSpeedScale, new TweenParms()
					            .Prop("localPosition", camStandardPosition.localPosition)
					            .Ease(EaseType.Linear));
				}
				else
				{
					battleScreenViewBinding.camera3d.transform.localPosition = camStandardPosition.localPosition;
				}
			} 
			
			// A scrolled field container is tweened back to the origin so the camera position
			// matches the unscrolled layout.
			Vector3 oldFieldCardsContainerPos = battleScreenViewBinding.clickAndDragContainerFieldCards.transform.localPosition;
			if(oldFieldCardsContainerPos.x != 0 || oldFieldCardsContainerPos.y != 0 || oldFieldCardsContainerPos.z != 0)
			{
				if (withAnimation)
				{
					HOTween.To (battleScreenViewBinding.clickAndDragContainerFieldCards.transform, 0.5f * GlobalAppSettings.animationSpeedScale, new TweenParms()
					            .Prop("localPosition", new Vector3(0,0,0))
					            .Ease(EaseType.Linear));
				}
				else
				{
					battleScreenViewBinding.clickAndDragContainerFieldCards.transform.localPosition = camStandardPosition.localPosition;
				}
			} 
		}


		/// <summary>
		/// Copies the five tutorial flags onto hand cards 0 to 4 for as many cards as exist; a hand
		/// of three leaves flags four and five unused.
		/// </summary>
		protected void UpdateTutorialHandCardsRestrictions()
		{
			if (this.handCards.Count >= 1)
			{
				this.handCards[0].mainCardMeshVo.isGreyTutorialCard = this.tutorialHandCardOneBlocked;
			}

			if (this.handCards.Count >= 2)
			{
				this.handCards[1].mainCardMeshVo.isGreyTutorialCard = this.tutorialHandCardTwoBlocked;
			}

			if (this.handCards.Count >= 3)
			{
				this.handCards[2].mainCardMeshVo.isGreyTutorialCard = this.tutorialHandCardThreeBlocked;
			}

			if (this.handCards.Count >= 4)
			{
				this.handCards[3].mainCardMeshVo.isGreyTutorialCard = this.tutorialHandCardFourBlocked;
			}

			if (this.handCards.Count >= 5)
			{
				this.handCards[4].mainCardMeshVo.isGreyTutorialCard = this.tutorialHandCardFiveBlocked;
			}
		}


		/// <summary>
		/// Picks a live-PvP game speed from the fullest line: up to 4 cards 1.5, up to 8 2, up to
		/// 12 2.5, up to 16 3, up to 20 3.5, beyond that 4. Example: 13 cards gives 3.
		/// </summary>
		public void UpdateLivePvPGameSpeed()
		{
			int maxCards = this.GetMaxFieldCardCountPerLine();
			float newSpeed;

			if (maxCards <= 4)
			{
				newSpeed = 1.5f;
			}
			else if (maxCards <= 8)
			{
				newSpeed = 2f;
			}
			else if (maxCards <= 12)
			{
				newSpeed = 2.5f;
			}
			else if (maxCards <= 16)
			{
				newSpeed = 3f;
			}
			else if (maxCards <= 20)
			{
				newSpeed = 3.5f;
			}
			else
			{
				newSpeed = 4f;
			}


			// Exact float comparison is fine here because both sides come from the same literal
			// constants; re-adjusting only on change avoids touching every particle system each
			// batch.
			if (GlobalAppSettings.animationSpeedScale != newSpeed)
			{
				SetAnimationSpeedAndReAdjustGUIAnimations(newSpeed);
			}
		}

		public bool IsGameRunning()
		{
			return this.gameRunning;
		}

		public bool HasNoMoreHandCards()
		{
			if (handCards.Count > 0)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Index -1 returns the main mesh, 0 and above an attached mesh; a null card or a null
		/// attachment list gives null. The index must be below the attachment count.
		/// </summary>
		protected CardMeshVo GetCardMeshVoFromBattleScreenCard(BattleScreenCardVo battleScreenVo, int attachedCardIndex)
		{
			if (battleScreenVo == null)
			{
				return null;
			}
			
			if (attachedCardIndex < 0)
			{
				return battleScreenVo.mainCardMeshVo;
			}
			
			if (battleScreenVo.attachedCardMeshVos == null)
			{
				return null;
			}
			
			return battleScreenVo.attachedCardMeshVos[attachedCardIndex];
		}

		/// <summary>
		/// Largest of the own and opponent creature and artifact line sizes; lords, locations and
		/// played cards are not counted. Example: 3 own creatures and 5 opponent artifacts give 5.
		/// </summary>
		protected int GetMaxFieldCardCountPerLine()
		{
			int ownCreatures = this.GetFieldCardCount("OWN_CREATURE");
			int ownArtifacts = this.GetFieldCardCount("OWN_ARTIFACT");
			
			int opponentCreatures = this.GetFieldCardCount("OPPONENT_CREATURE");
			int opponentArtifacts = this.GetFieldCardCount("OPPONENT_ARTIFACT");
			
			int maxCards = Math.Max(Math.Max(Math.Max(ownArtifacts, ownCreatures), opponentArtifacts), opponentCreatures);
			return maxCards;
		}


		/// <summary>
		/// Linear count over all field cards with exactly this position string.
		/// </summary>
		protected int GetFieldCardCount(string positionType)
		{
			int found = 0;
			for (int i = 0; i < fieldCards.Count; i++)
			{
				if (fieldCards[i].positionType == positionType)
				{
					found++;
				}	
			}
			
			return found;
		}

		/// <summary>
		/// Returns the list index of the first field card with this position and slot, or -1. The
		/// default slot 0 suits single-slot positions such as the vampire lords.
		/// </summary>
		protected int GetOnFieldCardIndex(string positionType, int slotNumber = 0)
		{
			for (int i = 0; i < fieldCards.Count; i++)
			{
				if (fieldCards[i].positionType == positionType && fieldCards[i].slotNumber == slotNumber)
				{
					return i;
				}	
			}
			
			return -1;
		}

		/// <summary>
		/// First hand card with this id; with duplicate ids the earliest index wins, and -1 means
		/// none.
		/// </summary>
		protected int GetHandCardIndexByCardId(int handCardId)
		{
			for (int i = 0; i < handCards.Count; i++)
			{
				if (handCards[i].mainCardMeshVo.GetCardId() == handCardId)
				{
					return i;
				}	
			}
			
			return -1;
		}

		/// <summary>
		/// Only creature rows can report flying; every other position, or an empty slot, gives
		/// false.
		/// </summary>
		protected bool IsFlyingFieldCard(string positionType, int slotNumber = 0)
		{

			if (positionType == "OWN_CREATURE" || positionType == "OPPONENT_CREATURE")
			{
				BattleScreenCardVo card = GetFieldCard(positionType, slotNumber);
				if (card != null)
				{
					return card.flying;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Null when no card holds this position and slot, which callers use as a missing-card
		/// check.
		/// </summary>
		protected BattleScreenCardVo GetFieldCard(string positionType, int slotNumber = 0)
		{
			int index = GetOnFieldCardIndex(positionType, slotNumber);
			if (index == -1)
			{
				return null;
			}
			
			return fieldCards[index];
		}

		/// <summary>
		/// True only when the proc is outside the listed animated types and its source and target
		/// are the same position and slot. Example: a self-targeted proc of an unlisted type
		/// returns true and gets no two-card animation, while a self-targeted HEAL returns false
		/// and is animated.
		/// </summary>
		protected bool IsProcWithoutAnimation(ProcEventDataVo procEventDataVo)
		{
			if (
				procEventDataVo.procType != ProcType.HEAL && 
				procEventDataVo.procType != ProcType.RESURRECTION && 
				procEventDataVo.procType != ProcType.DAMAGE &&
				procEventDataVo.procType != ProcType.OWN_DARK_GIFT &&
				procEventDataVo.procType != ProcType.OPPONENT_DARK_GIFT &&
				procEventDataVo.procType != ProcType.MOVE_LEFT &&
				procEventDataVo.procType != ProcType.MOVE_RIGHT &&
				procEventDataVo.procType != ProcType.SWITCH_POSITIONS &&
				procEventDataVo.procType != ProcType.DAMAGE_OVER_TIME_TICK && 
				(procEventDataVo.targetTargetType == procEventDataVo.sourceTargetType &&
				procEventDataVo.targetSlot == procEventDataVo.sourceSlot))
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Read-only views of renderer state for the surrounding screen logic.
		/// </summary>
		public bool IsPlayerDarkGiftPossible()
		{
			return this.playerDarkGiftPossible;
		}

		public string GetInteractionMode()
		{
			return this.interactionMode;
		}

		public bool IsPlayerShownAsActive()
		{
			return this.playerActiveMarkerFlag;
		}

		
		/// <summary>
		/// Predicts where a played hand card will land: armour and weapons go onto the first own
		/// creature with a free matching slot (at its next attached index) or else to the own item
		/// row, a mount onto the own lord's first attachment, powers one past the last artifact,
		/// creatures and artifacts into the next free slot, locations into slot 0. Any other type
		/// keeps an empty position string and slot 0.
		/// </summary>
		protected PositionAndRotationVo GetPreviewFieldPositionForHandCard(string playedCardType, bool forPlaceHolder)
		{
			int slot = 0;
			int attachedCardIndex = -1;
			string positionType = string.Empty;
			bool flyingCard = false;
			
			if (playedCardType == ItemType.ARMOUR || playedCardType == ItemType.WEAPON)
			{
				positionType = "OWN_ITEMS";
				
				// Scans in field list order, so with several creatures having a free slot the
				// first one found in the list wins.
				foreach (BattleScreenCardVo cardVo in this.fieldCards)
				{
					if (cardVo.positionType == "OWN_CREATURE")
					{
						if ((playedCardType == ItemType.ARMOUR && cardVo.HasFreeArmourSlot())
						    || (playedCardType == ItemType.WEAPON && cardVo.HasFreeWeaponSlot()))
						{
							positionType = "OWN_CREATURE";
							slot = cardVo.slotNumber;
							
							if (cardVo.attachedCardMeshVos != null)
							{
								// The next attached index is the current count; with a null list
								// it stays -1, which targets the creature's main position.
								attachedCardIndex = cardVo.attachedCardMeshVos.Count;
							}
							
							if (cardVo.flying)
							{
								flyingCard = true;
							}
							
							// A placeholder marks the creature itself, so the attached index is
							// dropped and the main-card position is used.
							if (forPlaceHolder)
							{
								attachedCardIndex = -1;
								playedCardType = ItemType.CREATURE;
							}

							break;
						}
					}
				}
				
			}
			else if (playedCardType == ItemType.MOUNT)
			{
				positionType = "OWN_VAMPIRE_LORD";
				attachedCardIndex = 0;
			}
			else if (playedCardType == ItemType.POWER)
			{
				positionType = "OWN_ARTIFACT";
				// Power cards land where OWN_PLAYED_CARD cards sit, one past the artifact count.
				// Example: 2 artifacts gives slot 3, the same slot ProcessPlayCardEventDataVo
				// assigns.
				slot = this.GetFieldCardCount("OWN_ARTIFACT") + 1;
			}
			else if (playedCardType == ItemType.CREATURE)
			{
				positionType = "OWN_CREATURE";
				// Slots start at 0, so the current count is the next free slot: 3 creatures means
				// slot 3.
				slot = this.GetFieldCardCount(positionType);
			}
			else if (playedCardType == ItemType.ARTIFACT)
			{
				positionType = "OWN_ARTIFACT";
				slot = this.GetFieldCardCount(positionType);
			}
			else if (playedCardType == ItemType.LOCATION)
			{
				positionType = "OWN_LOCATION";
				slot = 0;
			}
			
			PositionAndRotationVo camPos =  this.cardCoordinatesHelper.CalcCardPosition(positionType, slot, flyingCard, attachedCardIndex);
			// Flying creatures get an extra -50 on z after the helper's own flying offset.
			if (flyingCard)
			{
				camPos.z = camPos.z - 50;
			}
			
			return camPos;
		}

		/// <summary>
		/// Restores drag control (the field scrolls only in OWN_TURN and maximized cards never
		/// scroll), returns the maximized field card's main mesh to its slot and disposes every
		/// enlarged mesh. Called before each new maximize and on most mode changes.
		/// </summary>
		protected void RemoveAllBigCardsCard(bool  withAnimation)
		{
			this.clickAndDragContainerFieldCards.horizontalContainerDraggingEnabled = this.interactionMode == "OWN_TURN";
			this.battleScreenViewBinding.clickAndDragContainer3dMaximizedCards.horizontalContainerDraggingEnabled = false;
			
			
			if (this.currentMaximizedMainFieldCardBattleScreenCard != null)
			{
				CardMeshVo card = this.GetCardMeshVoFromBattleScreenCard(this.currentMaximizedMainFieldCardBattleScreenCard, -1);
				if (card != null)
				{
					// Only the main mesh is moved back; its attached meshes were never moved,
					// since the enlarged view uses separate copies.
					this.MoveBattleCardMeshVoToPosition(card, null, this.currentMaximizedMainFieldCardBattleScreenCard.positionType, this.currentMaximizedMainFieldCardBattleScreenCard.slotNumber, -1, withAnimation);
				}
				this.currentMaximizedMainFieldCardBattleScreenCard = null;
			}
			
			// The enlarged meshes are copies owned by this list, so disposing them leaves the real
			// cards intact.
			if (this.currentMaximizedFieldBigCardMeshVos != null)
			{
				for (int i = 0; i < this.currentMaximizedFieldBigCardMeshVos.Count; i++)
				{
					this.currentMaximizedFieldBigCardMeshVos[i].DisposeMeshes();
				}
				this.currentMaximizedFieldBigCardMeshVos.Clear();
			}
		}

		/// <summary>
		/// Shows one enlarged copy of the hand card at the given index; the index must be valid,
		/// and scrolling the field is turned off while it is shown.
		/// </summary>
		protected void ShowBigMaximizedHandCard(int slot)
		{
			this.RemoveAllBigCardsCard(true);
			CardMeshVo cardMeshVo = this.CreateBigMaximizedCardIntern(this.handCards[slot].mainCardMeshVo, 0, false);
			cardMeshVo.bigCardGameObject.name = "MAXIMIZED BIG HAND CARD " + slot;
			this.clickAndDragContainerFieldCards.horizontalContainerDraggingEnabled = false;
			this.UpdateClickAndDragControlForMaxmizedCards();
		}

		/// <summary>
		/// ownSpell true removes OWN_PLAYED_CARD entries, false removes OPPONENT_PLAYED_CARD
		/// entries; the index steps back after each RemoveAt so the element shifted into that place
		/// is not skipped.
		/// </summary>
		protected void RemoveOldSpellCardsFromField(bool ownSpell)
		{
			for (int i = 0; i < this.fieldCards.Count; i++)
			{
				if (
					(this.fieldCards[i].positionType == "OPPONENT_PLAYED_CARD" && ownSpell == false ) ||
					(this.fieldCards[i].positionType == "OWN_PLAYED_CARD" && ownSpell == true)
				)
				{
					BattleScreenCardVo cardToDelete = this.fieldCards[i];
					this.fieldCards.RemoveAt(i);
					i--;
					cardToDelete.DisposeMeshes();
				}	
			}
		}

		/// <summary>
		/// Test helper that places one card, optionally with a weapon and an armour made from fixed
		/// card ids; each attachment gets its depth re-sorted right after it is added.
		/// </summary>
		protected void InitSingleTestCard(string posType, int slotNumber, int cardId, bool addWeapon, bool addArmour)
		{
			
			BattleScreenCardVo newCard = this.CreateNewBattleScreenCard(posType, slotNumber, cardId, false);
			if (addWeapon)
			{
				CardMeshVo attachedMesh = CreateNewCardMeshVoIntern(52);
				newCard.attachedCardMeshVos.Add(attachedMesh);
				this.ResortAttactedCardsOnBattleScreenCard(newCard);
			}
			
			if (addArmour)
			{
				CardMeshVo attachedMesh = CreateNewCardMeshVoIntern(53);
				newCard.attachedCardMeshVos.Add(attachedMesh);
				this.ResortAttactedCardsOnBattleScreenCard(newCard);
			}
			
			
			
			// Snaps the card and its attachments before it joins the field list.
			this.MoveBattleCardCurrentPosition(newCard, false, true);
			this.fieldCards.Add(newCard);

		}

		/// <summary>
		/// A negative cardId creates a face-down stack card from a prefab with no main mesh; any
		/// other id builds a full card mesh. Only the position is recorded, so callers must move
		/// the card to its place.
		/// </summary>
		protected BattleScreenCardVo CreateNewBattleScreenCard(string positionType, int slotNumber, int cardId, bool flying)
		{
			CardMeshVo mainCardMeshVo = null;
			GameObject drawStackOnlyGameObject = null;

			BattleScreenCardVo battleScreenCardVo;

			if(cardId < 0)
			{
				// noch nicht aufgedecktec Kartenstapel

				drawStackOnlyGameObject = NGUITools.AddChild(this.clickAndDragContainerFieldCards.gameObject, this.battleScreenViewBinding.prefabDrawStackCard);
				// Face-down stack cards start without shadows; the opponent-draw handler turns
				// them back on as a card flies off.
				drawStackOnlyGameObject.GetComponentInChildren<SmallCardViewBindings>().meshCubeDepthWriter.renderer.castShadows = false;
				if(useBrightScheme)
				{
						drawStackOnlyGameObject.GetComponentInChildren<UISprite>().spriteName = "card_small_backside_bright";
				}

			}
			else
			{
				// normale Kartenmesh erstellen
				mainCardMeshVo = CreateNewCardMeshVoIntern(cardId);
			}


			// Exactly one of mainCardMeshVo and drawStackOnlyGameObject is set, which
			// MoveBattleCardCurrentPosition uses to pick the object to move.
			battleScreenCardVo = new BattleScreenCardVo(positionType, slotNumber, mainCardMeshVo, drawStackOnlyGameObject);
			battleScreenCardVo.flying = flying;

			return battleScreenCardVo;
		}

		/// <summary>
		/// Builds a small 3D card mesh from the card definition under the field container, in the
		/// bright scheme if selected, and re-sorts the panel's widgets so the new mesh draws in
		/// order.
		/// </summary>
		protected CardMeshVo CreateNewCardMeshVoIntern(int cardId)
		{
			// kartenmesh erstellen
			CardServerDataVo cardDefinition = this.coreDataStorageVo.GetCardDefinition(cardId);
			
			CardMeshVo mainCardMeshVo = new CardMeshVo(this.clickAndDragContainerFieldCards.gameObject, this.textureLoader, cardDefinition, "SMALL_CARD_3D_FIGHT_LAYER", true);
			if (useBrightScheme)
			{
				mainCardMeshVo.ChangeToBrightColorScheme();
			}
			
			
			this.panel3dFightContainer.SortWidgets();
			if (cardDefinition.type == ItemType.CREATURE)
			{
				// Blutlust vorsichtshalber aufs Null setzen, weil sie beim Ursprungstemplate u.U.
				// noch vom letzten Spiel aufgeladen ist.
				mainCardMeshVo.bloodLust = 0;
			}

			return mainCardMeshVo;

		}

		/// <summary>
		/// Pops a number above a position: after delay it fades in and rises 200 units over 0.3 s;
		/// at delay + 0.6 it fades out and grows to 2.4 over 0.3 s; at delay + 0.9 it is destroyed.
		/// Any type other than DAMAGE_NUMBER uses the healing prefab.
		/// </summary>
		protected void ShowMovingNumber(PositionAndRotationVo positionVo, int numberValue, string movingNumberType, float delay)
		{
			GameObject movingNumberPrefab;
			if (movingNumberType == "DAMAGE_NUMBER")
			{
				movingNumberPrefab = NGUITools.AddChild(this.panel3dFightContainer.gameObject, this.battleScreenViewBinding.prefabDamageNumbers);
			}
			else
			{
				movingNumberPrefab = NGUITools.AddChild(this.panel3dFightContainer.gameObject, this.battleScreenViewBinding.prefabHealingNumbers);
			}
			
			movingNumberPrefab.transform.localScale = new Vector3(2f, 2f, 2f);
			UILabel numberLabel = movingNumberPrefab.GetComponent<UILabel>();
			numberLabel.text = numberValue.ToString();
			// Starts invisible, so nothing shows during the delay before the fade-in.
			numberLabel.alpha = 0f ;
			// move damage numbers little up
			positionVo.z = positionVo.z - 65;
			movingNumberPrefab.transform.localPosition = positionVo.localPosition;
			movingNumberPrefab.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			
			HOTween.To(movingNumberPrefab.transform, BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME, new TweenParms()
			           .Prop("localPosition", new Vector3(positionVo.x, positionVo.y + 200, positionVo.z))
			           .Ease(EaseType.Linear)
			           .Delay(delay));
			
			HOTween.To(numberLabel, BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME, new TweenParms()
			           .Prop("alpha", 1)
			           .Ease(EaseType.Linear)
			               .Delay(delay)); 
			
			HOTween.To(numberLabel, BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME, new TweenParms()
			           .Prop("alpha", 0)
			           .Ease(EaseType.Linear)
			           .Delay(delay + 0.6f)); 
			
			HOTween.To(numberLabel.gameObject.transform, BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME, new TweenParms()
			           .Prop("localScale", new Vector3(2.4f, 2.4f, 2.4f)) 
			           .Ease(EaseType.Linear)
			           .Delay(delay + 0.6f));
			
			// Destroyed right as the fade-out ends: 0.6 + 0.3 seconds after the start delay.
			GameObject.Destroy(movingNumberPrefab, 0.9f + delay);
			
		}

		/// <summary>
		/// Stops event handling and frees every card mesh. The mode change and
		/// RemoveAllBigCardsCard still need the view bindings, so both run before the bindings are
		/// set to null at the end.
		/// </summary>
		public virtual void DestroyGame()
		{
			// Stopping first keeps a pending tick from processing events against meshes that are
			// about to be disposed.
			this.eventQueueTimer.Stop();
			this.combatEvents = null;
			this.HideCardActiveMarker();
			
			// Cleared before the mode change, so nothing can treat the game as still running.
			this.gameRunning = false;
			this.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);
			this.playerDarkGiftPossible = false;
			
			this.DestroyMeshesInList(this.fieldCards);
			this.DestroyMeshesInList(this.handCards);
			this.DestroyMeshesInList(this.ownDrawStackCards);
			this.DestroyMeshesInList(this.enemyDrawStackCards);
			this.DestroyMeshesInList(this.ownUnusedItemCards);
			this.DestroyMeshesInList(this.enemyUnusedItemCards);
			
			
			// Cleared before RemoveAllBigCardsCard so it does not try to move a main mesh that was
			// just disposed.
			this.currentMaximizedMainFieldCardBattleScreenCard = null;
			this.RemoveAllBigCardsCard(false);
			
			// Fresh lists instead of clearing, since DestroyMeshesInList only disposes and leaves
			// the old entries in place.
			this.fieldCards  = new CustomList<BattleScreenCardVo>();
			this.handCards = new CustomList<BattleScreenCardVo>();
			this.ownDrawStackCards = new CustomList<BattleScreenCardVo>();
			this.enemyDrawStackCards = new CustomList<BattleScreenCardVo>();
			this.ownUnusedItemCards = new CustomList<BattleScreenCardVo>();
			this.enemyUnusedItemCards = new CustomList<BattleScreenCardVo>();
			
			this.currentMaximizedFieldBigCardMeshVos = new CustomList<CardMeshVo>();
			
			if (this.previewFieldPositionForHandCardMarker != null)
			{
				GameObject.Destroy(this.previewFieldPositionForHandCardMarker);
				this.previewFieldPositionForHandCardMarker = null;
			}
			
			// With the container null, a later timer tick returns at once in OnEventTimerHandler.
			this.clickAndDragContainerFieldCards = null;
			this.battleScreenViewBinding = null;
			this.battleAnimationListViewBindings = null;
			this.battleSpecialAnimationsViewBindings = null;

		}

		/// <summary>
		/// Detaches listeners and disposes meshes of every card but leaves the list itself
		/// unchanged; callers replace or clear it.
		/// </summary>
		protected void DestroyMeshesInList(CustomList<BattleScreenCardVo> listToDispose)
		{
			for (int i = 0; i < listToDispose.Count; i++)
			{
				RemoveAllEventListenersFromCard( listToDispose[i]);
				listToDispose[i].DisposeMeshes();
			}
		}

		/// <summary>
		/// Builds an enlarged copy of a card with the template's live stats and grey-proc states,
		/// placed at the MAXIMIZED_CARD spot 300 nearer on z, at half scale, and registered for
		/// later disposal. With fadingAnimation it fades in over CARD_MAXIMIZE_MOVEMENT_TIME.
		/// </summary>
		protected virtual CardMeshVo CreateBigMaximizedCardIntern(CardMeshVo templateVo, int maximizeSlot, bool fadingAnimation)
		{
			CardMeshVo maximizedMeshVo = new CardMeshVo(this.battleScreenViewBinding.clickAndDragContainer3dMaximizedCards.gameObject, this.textureLoader, templateVo.GetCardServerDataVo(), "BIG_CARD_3D_FIGHT_LAYER", true);
			if (useBrightScheme)
			{
				maximizedMeshVo.ChangeToBrightColorScheme();
			}
			maximizedMeshVo.bigCardGameObject.name = "MAXIMIZED BIG-FIELD-CARD";
			
			// The definition only carries base values, so current damage, health, decay and
			// bloodlust are copied from the small card.
			maximizedMeshVo.baseDamage = templateVo.baseDamage;
			maximizedMeshVo.health = templateVo.health;
			maximizedMeshVo.decayCounter = templateVo.decayCounter;
			maximizedMeshVo.bloodLust = templateVo.bloodLust;
			
			
			maximizedMeshVo.greyProcOne = templateVo.greyProcOne;
			maximizedMeshVo.greyProcTwo = templateVo.greyProcTwo;
			maximizedMeshVo.greyProcThree = templateVo.greyProcThree;
			
			PositionAndRotationVo cardPositionVo =  this.cardCoordinatesHelper.CalcCardPosition("MAXIMIZED_CARD", -1, false, -1);
			cardPositionVo.z = cardPositionVo.z - 300;
			// Each further copy moves one helper distance to the left, with a fixed +30 and the
			// field's scroll offset so the copies follow the scrolled field. Example: distance
			// 400, slot 2, scroll -600 gives x = base − 800 + 30 − 600.
			cardPositionVo.x = cardPositionVo.x - (this.cardCoordinatesHelper.GetMaximizedCardDistBetweenMoreCards()) * maximizeSlot + 30 + this.clickAndDragContainerFieldCards.transform.localPosition.x;
			
			maximizedMeshVo.bigCardGameObject.transform.localPosition = cardPositionVo.localPosition;
			maximizedMeshVo.bigCardGameObject.transform.localRotation = cardPositionVo.localRotation;
			maximizedMeshVo.bigCardGameObject.transform.localScale = new Vector3(cardPositionVo.localeScale.x / 2, cardPositionVo.localeScale.y / 2, cardPositionVo.localeScale.z / 2);
			
			if (fadingAnimation)
			{
				maximizedMeshVo.bigAlpha = 0;
				// Depth 1000 is set only for the fading case, along with starting the alpha at 0.
				maximizedMeshVo.SetDepthValue(1000);
				HOTween.To(maximizedMeshVo, CARD_MAXIMIZE_MOVEMENT_TIME, new TweenParms()
				           .Prop("bigAlpha", 1f)
				           .Ease(EaseType.Linear));
			}
			
			this.currentMaximizedFieldBigCardMeshVos.Add(maximizedMeshVo);
			
			return maximizedMeshVo;
		}

		/// <summary>
		/// Moves a card to the spot for its own position and slot: face-down cards move their stack
		/// object, others their main mesh. With withChildCards the attached meshes go to their
		/// attached indices and the flying effect object follows. Cards in an item row are first
		/// marked as unused items.
		/// </summary>
		protected void MoveBattleCardCurrentPosition(BattleScreenCardVo battleScreenCard, bool withAnimation, bool withChildCards, float animationDelay = 0)
		{
			GameObject drawStackOnlyGameObject = null;
			CardMeshVo mainCard = null;

			if (battleScreenCard.drawStackOnlyGameObject != null)
			{
				drawStackOnlyGameObject = battleScreenCard.drawStackOnlyGameObject;
			}
			else
			{
				mainCard = battleScreenCard.mainCardMeshVo;
			}

			if (battleScreenCard.positionType == "OPPONENT_ITEMS" || battleScreenCard.positionType == "OWN_ITEMS" )
			{
				if (battleScreenCard.mainCardMeshVo != null)
				{
					battleScreenCard.mainCardMeshVo.isUnusedItemCard = true;
				}
			}

			MoveBattleCardMeshVoToPosition(mainCard, drawStackOnlyGameObject ,battleScreenCard.positionType, battleScreenCard.slotNumber, -1, withAnimation, animationDelay);
			if (withChildCards)
			{
				// The attachment list must not be null when child cards are moved.
				for (int i = 0; i < battleScreenCard.attachedCardMeshVos.Count; i++)
				{
					MoveBattleCardMeshVoToPosition(battleScreenCard.attachedCardMeshVos[i], null ,battleScreenCard.positionType, battleScreenCard.slotNumber, i, withAnimation, animationDelay);
				}
				
				if (battleScreenCard.flyingAnimationGameObject != null)
				{
					MoveBattleCardMeshVoToPosition(null, battleScreenCard.flyingAnimationGameObject, battleScreenCard.positionType, battleScreenCard.slotNumber, -1, withAnimation, animationDelay);
				}
			}


		}

		/// <summary>
		/// Snaps or tweens one object to the helper's position for a position, slot and attached
		/// index; otherMainMesh replaces the card mesh when given. Running tweens on the object are
		/// killed first, and the skip flag forces a snap.
		/// </summary>
		protected void MoveBattleCardMeshVoToPosition(CardMeshVo currentCardMeshVo, GameObject otherMainMesh , string positionType, int slotNumber, int attachedIndex, bool withAnimation, float animationDelay = 0)
		{
			if (skipAnimationsFlag)
			{
				withAnimation = false;
			}

			float animationTime = DEFAULT_CARD_MOVEMENT_TIME;

			// Flying is looked up from whichever field card holds that slot now, not from the mesh
			// being moved.
			bool isFlying = this.IsFlyingFieldCard(positionType, slotNumber);
			PositionAndRotationVo cardPositionVo =  this.cardCoordinatesHelper.CalcCardPosition(positionType, slotNumber, isFlying, attachedIndex);

			GameObject mainGameObjectToMove;
			if (otherMainMesh == null)
			{
				mainGameObjectToMove = currentCardMeshVo.smallCardGameObject;
			}
			else
			{
				mainGameObjectToMove = otherMainMesh;
			}
			
			// Names the object after its target, for example "OWN_CREATURE 2_1" for the second
			// attachment of creature slot 2.
			if (attachedIndex > -1)
			{
				mainGameObjectToMove.name = positionType + " " + slotNumber + "_" + attachedIndex;
			}
			else
			{
				mainGameObjectToMove.name = positionType + " " + slotNumber;
			}
			
			// Springerproblem beim Move up von HAND nach FIELD (komplett zusammen mit der Animation eines gespielten Spell) 
			// die letzte Bewegung abkillen, damit diese nicht die Animation stört.
			System.Collections.Generic.List<Tweener>  movementTweens = HOTween.GetTweenersByTarget(mainGameObjectToMove.transform, true);
			for (int i = 0; i <  movementTweens.Count; i++)
			{
				movementTweens[i].Kill();
			}
			
			// The snap sets position, rotation and scale together so no part of an older tween is
			// left behind.
			if (!withAnimation)
			{                
				mainGameObjectToMove.transform.localPosition = cardPositionVo.localPosition;
				mainGameObjectToMove.transform.localRotation = cardPositionVo.localRotation;
				mainGameObjectToMove.transform.localScale = cardPositionVo.localeScale;
				
			}
			else
			{
				EaseType easy = EaseType.EaseOutCirc;
				
				// Maximizing uses the shorter time, opponent draws the longer one, and every other
				// move takes DEFAULT_CARD_MOVEMENT_TIME with an EaseOutCirc curve.
				if (positionType == "MAXIMIZED_CARD")
				{
					animationTime = CARD_MAXIMIZE_MOVEMENT_TIME;
				}
				
				if (positionType == "OPPONENT_DRAW_CARD_OUTSIDE_TARGET")
				{
					animationTime = OPPONENT_DRAW_MOVEMENT_TIME;
				}
				
				HOTween.To(mainGameObjectToMove.transform, animationTime, new TweenParms()
				           .Prop("localPosition", cardPositionVo.localPosition)
				           .Prop("localRotation", cardPositionVo.localRotation)
				           .Prop("localScale", cardPositionVo.localeScale)
				           .Ease(easy)
				           .Delay(animationDelay)
				           .AutoKill(true));
			}
		}


		/// <summary>
		/// Undoes a failed play: shows every hand card again, re-seats all of them with animation
		/// and returns to OWN_TURN. If the mode is already OWN_TURN, the mode change returns
		/// without refreshing listeners.
		/// </summary>
		public void ResetHandCardsAfterErrorWithPlayAction ()
		{
			for (int i = 0; i < this.handCards.Count; i++)
			{
				NGUITools.SetActive(this.handCards[i].mainCardMeshVo.smallCardGameObject, true);
			}
			this.ResortHandBattleScreenCards(true);
			this.ChangeGameInteractionMode("OWN_TURN", -1);

		}





		/// <summary>
		/// Gives attached meshes falling depths by index: three attachments get -100, -200 and
		/// -300.
		/// </summary>
		protected void ResortAttactedCardsOnBattleScreenCard(BattleScreenCardVo battleScreenCard)
		{
			for (int i = 0; i < battleScreenCard.attachedCardMeshVos.Count; i++)
			{
				battleScreenCard.attachedCardMeshVos[i].SetDepthValue(- (i + 1) * 100);
			}
		}

		/// <summary>
		/// Sets each hand card's slot to its list index and animates only the cards whose slot
		/// changed, unless forceRessort moves all of them; depth is 1000 + 100 × slot. Example:
		/// removing slot 1 of four moves the old slots 2 and 3 to 1 and 2, with depths 1100 and
		/// 1200.
		/// </summary>
		protected void ResortHandBattleScreenCards(bool forceRessort = false)
		{
			for (int i = 0; i < this.handCards.Count; i++)
			{
				if (this.handCards[i].slotNumber != i || forceRessort)
				{
					this.handCards[i].slotNumber = i;
					this.MoveBattleCardCurrentPosition(this.handCards[i], true, false);
					this.handCards[i].mainCardMeshVo.SetDepthValue(1000 + this.handCards[i].slotNumber * 100);
				}
			}
		}


		/// <summary>
		/// Fail-safe pass that snaps each card and its children to its current slot without
		/// animation.
		/// </summary>
		protected void RearrangeCardsFailSafeIntern(CustomList<BattleScreenCardVo> clientSubCardList, string debugString)
		{
			for (int i = 0; i < clientSubCardList.Count; i++)
			{
				BattleScreenCardVo clientCard = clientSubCardList[i];
				this.MoveBattleCardCurrentPosition(clientCard, false, true);
			}
		}

		/// <summary>
		/// Pairs client card i with server entry i, so both lists must be in the same order and the
		/// client list must have at least as many cards as the server list. Each card is tweened to
		/// its server slot, artifacts get their proc greys from the server's active flag, and
		/// damage, bloodlust and decay are applied at once while health is left unchanged.
		/// </summary>
		protected void RearrangeCardsAndUpdateCountersIntern(CustomList<BattleScreenCardVo> clientSubCardList, ShortCardDataVo[] serverShortCardDataVos, string debugString, bool removeStuns)
		{
			for (int i = 0; i < serverShortCardDataVos.Length; i++)
			{
				BattleScreenCardVo clientCard = clientSubCardList[i];
				
				// Status effects are cleared only for the side whose rearrange this is.
				if (removeStuns)
				{
					clientCard.mainCardMeshVo.RemoveStun();
					clientCard.mainCardMeshVo.RemoveDisabled();
					clientCard.mainCardMeshVo.RemoveDeactivatedProcs();
					clientCard.mainCardMeshVo.RemoveConfuse();
				}
				
				// Both branches move the card with animation; only the slot update differs.
				if (clientCard.slotNumber != serverShortCardDataVos[i].slot)
				{
					clientCard.slotNumber = serverShortCardDataVos[i].slot;
					this.MoveBattleCardCurrentPosition(clientCard,true, true);
				}
				else
				{
					this.MoveBattleCardCurrentPosition(clientCard,true, true);
				}


				if (clientCard.mainCardMeshVo != null && clientCard.mainCardMeshVo.GetItemType() == ItemType.ARTIFACT)
				{
					this.UpdateArtifactGreyProcState(clientCard, serverShortCardDataVos[i].active);
				}
				
				this.UpdateCardValues(clientCard, null, -1, serverShortCardDataVos[i].baseDamage, serverShortCardDataVos[i].bloodlust, serverShortCardDataVos[i].decayCounter, 0f);
			}
		}
		
		/// <summary>
		/// -1 leaves the state unchanged, 1 means flying and any other value means not flying.
		/// Effects are refreshed every time, but the card is moved only when the state actually
		/// changed.
		/// </summary>
		protected void UpdateCardFlyingState(BattleScreenCardVo targetCard, int flyingState)
		{
			if (flyingState != -1)
			{
				bool orgFlyingState = targetCard.flying;
				targetCard.flying = flyingState == 1;
				
				this.UpdateFlyAnimationMeshesForCard(targetCard);
				
				if (orgFlyingState != targetCard.flying)
				{
					this.MoveBattleCardCurrentPosition(targetCard, true, true);
				}
			}
		}

		/// <summary>
		/// Resumes a batch stopped at a tutorial wait event; it does nothing if the timer already
		/// runs or no batch is pending.
		/// </summary>
		public void ContinueAfterTutorialWaitEvent()
		{
			if (this.eventQueueTimer.IsRunning() == false && this.combatEvents != null)
			{
				this.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);
				this.eventQueueTimer.Start();
			}
		}
		
		/// <summary>
		/// Re-enables animators that PauseFlyAnimationsForCard switched off, but only on cards that
		/// still fly.
		/// </summary>
		protected void ContinueFlyAnimationsForAllCards()
		{
			foreach (BattleScreenCardVo targetCard in fieldCards)
			{
				if (targetCard.blockOnlyFlyMovement && targetCard.flying)
				{
					targetCard.blockOnlyFlyMovement = false;

					CardMeshVo mainCardMeshVo;
					// Index -1 stands for the main mesh and 0 upward for attached meshes, so each
					// card is walked main first; this pattern repeats in the fly-animation
					// methods.
					for (int meshIndex = -1; meshIndex < targetCard.attachedCardMeshVos.Count; meshIndex++)
					{
						if (meshIndex == -1)
						{
							mainCardMeshVo = targetCard.mainCardMeshVo;
						}
						else
						{
							mainCardMeshVo = targetCard.attachedCardMeshVos[meshIndex];
						}
						
						Animator animator = mainCardMeshVo.smallCardGameObject.GetComponentInChildren<Animator>();
						animator.enabled = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Freezes the fly shake on the main and attached meshes so a move can run without the
		/// animator fighting the tween; ContinueFlyAnimationsForAllCards undoes it.
		/// </summary>
		protected void PauseFlyAnimationsForCard(BattleScreenCardVo targetCard)
		{
			targetCard.blockOnlyFlyMovement = true;
			
			
			
			CardMeshVo mainCardMeshVo;
			for (int meshIndex = -1; meshIndex < targetCard.attachedCardMeshVos.Count; meshIndex++)
			{
				if (meshIndex == -1)
				{
					mainCardMeshVo = targetCard.mainCardMeshVo;
				}
				else
				{
					mainCardMeshVo = targetCard.attachedCardMeshVos[meshIndex];
				}
				
				Animator animator = mainCardMeshVo.smallCardGameObject.GetComponentInChildren<Animator>();
				animator.enabled = false;
			}
		}

		/// <summary>
		/// Sets the animator speed on the card's meshes: 0 when not flying, otherwise the rounded
		/// speed scale clamped to 1..4. Math.Round rounds halves to even, so 2.5 gives 2 and 3.5
		/// gives 4. It also creates or disposes the flying effect object.
		/// </summary>
		protected void UpdateFlyAnimationMeshesForCard(BattleScreenCardVo targetCard)
		{
			
			int newSpeed;
			
			if (!targetCard.flying)
			{
				newSpeed = 0;
			}
			else
			{
				newSpeed = (int)Math.Round(GlobalAppSettings.animationSpeedScale);
				if (newSpeed > 4)
				{
					newSpeed = 4;
				}
				else if (newSpeed < 1)
				{
					newSpeed = 1;
				}
			}

			// only CREATURES are flying, MOUNT for instance not
			if (targetCard.mainCardMeshVo.GetItemType() != ItemType.CREATURE)
			{
				// The speed is worked out before this check, but only creatures get flying objects
				// or animator changes.
				return;
			}
			
			CardMeshVo mainCardMeshVo;
			bool someMeshChanged = false;
			
			if (targetCard.flying)
			{
				// The effect object is created once and snapped straight to the card; later moves
				// carry it along with the card.
				if (targetCard.flyingAnimationGameObject == null)
				{
					targetCard.flyingAnimationGameObject = NGUITools.AddChild(this.clickAndDragContainerFieldCards.gameObject, this.battleSpecialAnimationsViewBindings.prefabFlying);
					this.MoveBattleCardMeshVoToPosition(null, targetCard.flyingAnimationGameObject, targetCard.positionType, targetCard.slotNumber, -1, false);
					
				}
				AdjustGUIAnimationsWithFixedSpeed(targetCard.flyingAnimationGameObject);
			}
			else
			{
				if (!targetCard.flying && targetCard.flyingAnimationGameObject != null)
				{
					targetCard.DisposeFlyingMeshes();
				}
			}
			
			// dafür sorgen, daß die Animation bei allen Karten mit unterschiedlicher Geschwindigkeit loopt.
			float maxAnimationTime = UnityEngine.Random.Range(0f, 1f);
			
			for (int meshIndex = -1; meshIndex < targetCard.attachedCardMeshVos.Count; meshIndex++)
			{
				if (meshIndex == -1)
				{
					mainCardMeshVo = targetCard.mainCardMeshVo;
				}
				else
				{
					mainCardMeshVo = targetCard.attachedCardMeshVos[meshIndex];
				}
				
				Animator animator = mainCardMeshVo.smallCardGameObject.GetComponentInChildren<Animator>();
				
				int currentSpeed = animator.GetInteger("flySpeed");

				if (currentSpeed != newSpeed)
				{
					animator.SetInteger("flySpeed", newSpeed);
					// A running shake is restarted at a random point in the new speed's state; a
					// card going from or to 0 only gets the parameter.
					if (currentSpeed > 0 && newSpeed > 0)
					{
						animator.Play("ShakeFlyingForSpeed" + newSpeed, 0, maxAnimationTime);
					}
					
					
					// Marks a change on an attached mesh of a flying card, which triggers the
					// resync below.
					if (targetCard.flying && meshIndex >= 0)
					{
						someMeshChanged = true;
					}
					
				}
			}
			
			// Restarts every mesh of the card at time 0 in the same state, so the main card and
			// its attachments shake in step.
			if (someMeshChanged)
			{
				for (int meshIndex = -1; meshIndex < targetCard.attachedCardMeshVos.Count; meshIndex++)
				{
					if (meshIndex == -1)
					{
						mainCardMeshVo = targetCard.mainCardMeshVo;
					}
					else
					{
						mainCardMeshVo = targetCard.attachedCardMeshVos[meshIndex];
					}
					
					Animator animator = mainCardMeshVo.smallCardGameObject.GetComponentInChildren<Animator>();
					animator.SetInteger("flySpeed", newSpeed);
					animator.Play("ShakeFlyingForSpeed" + newSpeed, 0, 0);
				}
				
				
			}
		}

		/// <summary>
		/// All three proc icons follow one flag: an inactive artifact greys all three.
		/// </summary>
		protected void UpdateArtifactGreyProcState(BattleScreenCardVo targetCard, bool activeProcs)
		{
			// Alle Grey-Procs ausmachen : für Ortsunabhängige Prozessoren bisher einfacher so, ansonsten müßte man auch Procs für GUI der Primaris kommunizieren
			// wobei es nicht verkehrt wäre, ARTIFACT schon anhand der ausgespielten Karte auf inaktiv zu setzen.
			if (targetCard.mainCardMeshVo.GetItemType() == ItemType.ARTIFACT)
			{
				targetCard.mainCardMeshVo.greyProcOne = !activeProcs;
				targetCard.mainCardMeshVo.greyProcTwo = !activeProcs;
				targetCard.mainCardMeshVo.greyProcThree = !activeProcs;
			}
			
			
		}

		/// <summary>
		/// Creature procs light up only at full bloodlust. Example: maximum 3 with bloodlust 2
		/// greys all three; bloodlust 3 lights them.
		/// </summary>
		protected void UpdateCreatureGreyProcState(BattleScreenCardVo targetCard)
		{
			if (targetCard.mainCardMeshVo.GetItemType() == ItemType.CREATURE)
			{
				if (targetCard.mainCardMeshVo.bloodLust >= targetCard.mainCardMeshVo.GetMaxBloodLust())
				{
					targetCard.mainCardMeshVo.greyProcOne = false;
					targetCard.mainCardMeshVo.greyProcTwo = false;
					targetCard.mainCardMeshVo.greyProcThree = false;
				}
				else
				{
					targetCard.mainCardMeshVo.greyProcOne = true;
					targetCard.mainCardMeshVo.greyProcTwo = true;
					targetCard.mainCardMeshVo.greyProcThree = true;
				}
			}
		}


		/// <summary>
		/// Applies server values to a card, where -1 means "unchanged". A positive delay hands
		/// health, damage and bloodlust to the mesh's delayed setters so numbers change in sync
		/// with an animation, while decay is always set at once. Reaching full bloodlust also plays
		/// an indicator animation unless animations are skipped.
		/// </summary>
		protected void UpdateCardValues(BattleScreenCardVo targetCard, string targetCardType, int health, int baseDamage, int bloodLust, int decayCounter, float delay)
		{
			if (targetCard == null || (targetCard.mainCardMeshVo.bigCardGameObject == null && targetCard.mainCardMeshVo.bigCardGameObject != null))
			{
				return;
			}
			
			CardMeshVo targetMesh = targetCard.mainCardMeshVo;
			// For MOUNT values the update goes to the attached mesh of that type; with several
			// matches the last one wins.
			if (targetCardType == ItemType.MOUNT)
			{
				for (int i = 0; i < targetCard.attachedCardMeshVos.Count; i++)
				{
					if (targetCard.attachedCardMeshVos[i].GetItemType() == targetCardType)
					{
						targetMesh = targetCard.attachedCardMeshVos[i];
					}
				}
			}
			
			
			// Hack für Animationslogik
			int orgBloodLust = -1;
			
			if (delay <= 0f)
			{
				if (health != -1)
				{
					targetMesh.health = health;
				}
				
				if (baseDamage != -1)
				{
					targetMesh.baseDamage = baseDamage;
				}
				
				if (bloodLust != -1)
				{
					orgBloodLust = targetMesh.bloodLust;
					targetMesh.bloodLust = bloodLust;
					this.UpdateCreatureGreyProcState(targetCard);
				}
				
				if (decayCounter != -1)
				{
					targetMesh.decayCounter = decayCounter;
				}
			}
			else
			{
				if (health != -1)
				{
					targetMesh.UpdateHealthDelayed( health, delay);
				}
				
				if (baseDamage != -1)
				{
					targetMesh.UpdateBaseDamageDelayed( baseDamage, delay);
				}
				
				if (bloodLust != -1)
				{
					orgBloodLust = targetMesh.bloodLust;
					targetMesh.UpdateBloodLustDelayed( bloodLust, delay);
					this.UpdateCreatureGreyProcState(targetCard);
				}
				
				if (decayCounter != -1)
				{
					targetMesh.decayCounter = decayCounter;
				}
				
				
			}
			
			//### Sonderanimationen für einzelne Werteänderungen ###
			
			// Volle Bloodlust-Anzeige
			if (bloodLust != -1 && orgBloodLust != bloodLust && orgBloodLust < targetMesh.GetMaxBloodLust() && bloodLust == targetMesh.GetMaxBloodLust() && skipAnimationsFlag == false)
			{
				// Fires only on reaching the maximum from below. Example: maximum 4, old 3, new 4
				// plays it; old 4, new 4 does not.
				TwoCardAnimationDynamicParameters parameters = this.GetTwoCardAnimationParameters(targetCard.positionType, targetCard.slotNumber, targetCard.positionType, targetCard.slotNumber, false, false);
				ShowTwoCardAnimation(this.battleAnimationListViewBindings.prefabFullBloodlustIndicator.GetComponent<TwoCardAnimationBinding>(), null, parameters);
			}
		}

		/// <summary>
		/// A null name is shown as "???".
		/// </summary>
		protected void UpdateNames(string ownName, string opponentName)
		{
			if (ownName == null)
			{
				ownName = "???";
			}
			
			if (opponentName == null)
			{
				opponentName = "???";
			}

			this.battleScreenViewBinding.labelPlayerName3d.text = ownName;
			this.battleScreenViewBinding.labelOpponentName3d.text = opponentName;
		}

		public void UpdateRoundNumber(int turn)
		{
			// The bindings are null after DestroyGame, and the round label may still be updated
			// then.
			if (this.battleScreenViewBinding != null)
			{
				this.battleScreenViewBinding.labelRoundNumber3d.text = turn.ToString();
			}
		}

		/// <summary>
		/// Moves the active marker to another mesh; the same mesh is ignored, and null just hides
		/// the marker.
		/// </summary>
		protected void MoveCardActiveMarker(CardMeshVo cardContainer, bool handCardMouseOverEffect)
		{
			if (cardContainer == lastActiveCard)
			{
				return;
			}

			HideCardActiveMarker();
			if (cardContainer != null)
			{
				cardContainer.AddActiveMarker(handCardMouseOverEffect);
				this.lastActiveCard = cardContainer;
			}
		}

		protected void HideCardActiveMarker()
		{
			if (this.lastActiveCard != null)
			{
				this.lastActiveCard.RemoveActiveCardMarker();
				this.lastActiveCard = null;
			}
		}

		/// <summary>
		/// Only the flag changes here; proc handling reads it to decide where the active marker may
		/// go.
		/// </summary>
		protected void ShowPlayerAsActive()
		{
			this.playerActiveMarkerFlag = true;
		}

		protected void ShowOpponentAsActive()
		{
			this.playerActiveMarkerFlag = false;
		}

		

		protected void PlaySoundForPlayedCard(int cardId)
		{
			if (this.skipAnimationsFlag)
			{
				return;
			}
			
			CardServerDataVo currentCardServerDataVo = this.coreDataStorageVo.GetCardDefinition(cardId);
			
			if (currentCardServerDataVo != null && currentCardServerDataVo.soundFileUrl != string.Empty)
			{
				return;
			}
		}
		
		/// <summary>
		/// Callback for a loaded sound: plays it at 0.5 volume with no delay; a failed load arrives
		/// as null and is ignored.
		/// </summary>
		protected void OnLoadSoundfileComplete(AudioClip loadedSound, string soundName, string requestIdString, object requestIdObject)
		{
			if (loadedSound != null)
			{
				soundManager.PlayAndUnloadSoundFromBundle(loadedSound, 0.5f, 0f);
			}
		}
		
		
		protected StandaloneGlobalEffectAnimation ShowStandaloneGlobalAnimation(StandAloneGlobalAnimationBinding globalAnimationBinding)
		{
			// zum Beispiel für Orbital-Strike benutzt
			// Paranoia: Durch den Retreat bzw. dichte Karten können die Positionen die reale Mitte der feindlichen Karten verpassen
			PositionAndRotationVo ownPosition = this.cardCoordinatesHelper.CalcCardPosition("OWN_CREATURE", 3, false);
			PositionAndRotationVo opponentPosition = this.cardCoordinatesHelper.CalcCardPosition("OPPONENT_CREATURE", 3, false);
			
			// Slot 3 of both creature rows stands in for the row centres; y is the midpoint
			// between them, while x and z come from the own row.
			ownPosition.y = (ownPosition.y + opponentPosition.y) / 2;
			
			Vector3 origCameraPosition;
			// A shaking animation gets the standard camera position for the current field, so the
			// camera can come to rest there afterwards.
			if (globalAnimationBinding.usedCameraShake)
			{
				origCameraPosition = this.cardCoordinatesHelper.GetCameraStandardPosition(GetMaxFieldCardCountPerLine()).localPosition;
			}
			else
			{
				origCameraPosition = new Vector3(0, 0, 0);
			}
			
			
			StandaloneGlobalEffectAnimation animationContainer = new StandaloneGlobalEffectAnimation(this.clickAndDragContainerFieldCards.gameObject, ownPosition.localPosition, globalAnimationBinding, this.battleScreenViewBinding.camera3d, origCameraPosition, soundVolumeInPercent);
			
			return animationContainer;
		}
		
		protected TwoCardAnimation ShowTwoCardAnimation(TwoCardAnimationBinding mainTwoCardAnimationBinding, ModifierAnimationBinding targetModifierAnimationBinding, TwoCardAnimationDynamicParameters twoCardParameters)
		{
			// sonderfall wenn noch eine Animation überlagert werden soll.
			if (targetModifierAnimationBinding != null)
			{
				twoCardParameters.targetModifierAnimationBinding = targetModifierAnimationBinding;
			}
			
			// Builds the animation under the field container, so it scrolls along with the cards.
			TwoCardAnimation twoCardAnimation = new TwoCardAnimation(clickAndDragContainerFieldCards.gameObject, twoCardParameters, mainTwoCardAnimationBinding, soundVolumeInPercent);
			
			// Started right away; the returned object lets callers read its number-update and
			// completion times.
			twoCardAnimation.StartAnimation();
			return twoCardAnimation;
		}
		
		/// <summary>
		/// Gathers both cards of a proc with their positions and their attached objects and
		/// positions for the animation. A missing source or target card leaves its object null and
		/// its lists empty, but its position is still computed from type and slot.
		/// </summary>
		protected TwoCardAnimationDynamicParameters GetTwoCardAnimationParameters(string sourceType, int sourceSlot, string targetType, int targetSlot, bool reflect, bool firstEventInGroup)
		{
			BattleScreenCardVo sourceCard = this.GetFieldCard(sourceType, sourceSlot);
			BattleScreenCardVo targetCard = this.GetFieldCard(targetType, targetSlot);
			
			// Flying changes the computed position, so it is taken from the card found in that
			// slot.
			bool sourceFlying = sourceCard != null ? sourceCard.flying : false;
			bool targetFlying = targetCard != null ? targetCard.flying : false;
			
			PositionAndRotationVo sourcePosVo = this.cardCoordinatesHelper.CalcCardPosition(sourceType, sourceSlot, sourceFlying);
			PositionAndRotationVo targetPosVo = this.cardCoordinatesHelper.CalcCardPosition(targetType, targetSlot, targetFlying);
			
			int i;
			
			GameObject sourceMainCard = null;
			CustomList<GameObject> sourceAttachedCards = new CustomList<GameObject>();
			CustomList<PositionAndRotationVo> sourceAttachedCardsPosition = new CustomList<PositionAndRotationVo>();
			
			if (sourceCard != null)
			{
				sourceMainCard = sourceCard.mainCardMeshVo.smallCardGameObject;
				
				for (i = 0; i < sourceCard.attachedCardMeshVos.Count; i++)
				{
					sourceAttachedCards.Add(sourceCard.attachedCardMeshVos[i].smallCardGameObject);
					sourceAttachedCardsPosition.Add(this.cardCoordinatesHelper.CalcCardPosition(sourceType, sourceSlot, sourceCard.flying, i));
				}
				
			}
			
			GameObject targetMainCard = null;
			CustomList<GameObject> targetAttachedCards = new CustomList<GameObject>();
			CustomList<PositionAndRotationVo> targetAttachedCardsPosition = new CustomList<PositionAndRotationVo>();
			if (targetCard != null)
			{
				targetMainCard = targetCard.mainCardMeshVo.smallCardGameObject;
				
				for (i = 0; i < targetCard.attachedCardMeshVos.Count; i++)
				{
					targetAttachedCards.Add(targetCard.attachedCardMeshVos[i].smallCardGameObject);
					targetAttachedCardsPosition.Add(this.cardCoordinatesHelper.CalcCardPosition(targetType, targetSlot, targetCard.flying, i));
				}
			}
			
			TwoCardAnimationDynamicParameters parameters = new TwoCardAnimationDynamicParameters(sourcePosVo, sourceCard, sourceMainCard, sourceAttachedCardsPosition, sourceAttachedCards, targetPosVo, targetCard, targetMainCard, targetAttachedCardsPosition, targetAttachedCards, null, reflect, firstEventInGroup);
			return parameters;
		}
		
		
		protected float ShowCardExplosionAnimation(CardMeshVo explodingCard, string positionType, int slotNumber, int attachedIndex, bool oscillation)
		{
			return 0f;
		}

		protected TwoCardAnimationBinding SelectMainAnimationClass(ProcEventDataVo procEventDataVo)
		{
			// BASE_DAMAGE events are matched first by direction alone, ignoring procType; after
			// that procType, and for some types the damage type, selects a prefab. Anything left
			// unmatched gets a generated icon animation.
			GameObject animationBindingObject = null;

			// aus Performancegründen independent von ProcId
			if (procEventDataVo.combatEventType == CombatEventType.BASE_DAMAGE)
			{
				if (procEventDataVo.sourceTargetType == CombatEventTargetType.OWN_CREATURE)
				{
					return this.battleAnimationListViewBindings.prefabBaseUpDirection.GetComponent<TwoCardAnimationBinding>();
				}
				else
				{
					return this.battleAnimationListViewBindings.prefabBaseDownDirection.GetComponent<TwoCardAnimationBinding>();
				}
			}

			// Each case only sets the prefab; turning it into a binding happens once after the
			// switch.
			switch (procEventDataVo.procType) 
			{
			case ProcType.CONSUME_DARK_GIFT:
				if (procEventDataVo.sourceTargetType == CombatEventTargetType.OWN_VAMPIRE_LORD  || procEventDataVo.sourceTargetType == CombatEventTargetType.OPPONENT_VAMPIRE_LORD)
				{
					animationBindingObject = this.battleAnimationListViewBindings.prefabDarkGift;
				}
				else
				{
					animationBindingObject = this.battleAnimationListViewBindings.prefabDisrupt;
				}
				break;
				
			case ProcType.RESET_DARK_GIFT:
				animationBindingObject = this.battleAnimationListViewBindings.prefabAttunement;
				break;
				
				
				
			case ProcType.DAMAGE:
				switch (procEventDataVo.damageType) 
				{
				case DamageType.PHYSICAL:
					animationBindingObject = this.battleAnimationListViewBindings.prefabBerserk;
					break;
				case DamageType.BALLISTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabHailOfBullets;
					break;
				case DamageType.FIRE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabFireball;
					break;
				case DamageType.ICE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIceblast;
					break;
				case DamageType.ELECTRIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabDischarge;
					break;
				case DamageType.SHADOW:
					animationBindingObject = this.battleAnimationListViewBindings.prefabNightfall;
					break;
				case DamageType.TOXIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabEnvenom;
					break;
				case DamageType.MYSTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabNetherbolt;
					break;
				case DamageType.HOLY:
					animationBindingObject = this.battleAnimationListViewBindings.prefabPenance;
					break;
				case DamageType.BACKLASH:
					animationBindingObject = this.battleAnimationListViewBindings.prefabBacklash;
					break;
				case DamageType.PSYCHIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabMindblast;
					break;
				case DamageType.NONE:
					break;
				}
				
				break;
				
			case ProcType.CURSE:

				switch (procEventDataVo.damageType) 
				{
				case DamageType.ANY:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurse;
					break;
				case DamageType.PHYSICAL:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseSlayer;
					break;
				case DamageType.BALLISTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseTrueAim;
					break;
				case DamageType.FIRE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseFireCurse;
					break;
				case DamageType.ICE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseIceCurse;
					break;
				case DamageType.ELECTRIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseStormCurse;
					break;
				case DamageType.SHADOW:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseShadowCurse;
					break;
				case DamageType.TOXIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCursePoisonCurse;
					break;
				case DamageType.MYSTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseManaCurse;
					break;
				case DamageType.HOLY:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseAngelsWrath;
					break;
				case DamageType.PSYCHIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabCurseParanoia;
					break;
				case DamageType.NONE:
					break;
				}
				break;
				
				
				
			case ProcType.INCREASE_BASE_AND_PROC_DAMAGE:
				
				switch (procEventDataVo.damageType) 
				{
				case DamageType.BALLISTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreasePrecision;
					break;
				case DamageType.FIRE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseIgnite;
					break;
				case DamageType.ICE:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseFreeze;
					break;
				case DamageType.ELECTRIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseOverlord;
					break;
				case DamageType.PHYSICAL:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseCruelty;
					break;
				case DamageType.SHADOW:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseDamnation;
					break;
				case DamageType.TOXIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseInfection;
					break;
				case DamageType.MYSTIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseManastorm;
					break;
				case DamageType.HOLY:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseExorcism;
					break;
				case DamageType.PSYCHIC:
					animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseFocusedMind;
					break;
				}
				
				break;
				
			case ProcType.DESTROY_ITEM:
			case ProcType.DESTROY_MOUNT:
				animationBindingObject = this.battleAnimationListViewBindings.prefabShatter;
				break;
				
				
			case ProcType.DESTROY_CREATURE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDeathtouch;
				break;
				
			case ProcType.DIRECT_BASE_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabShadowstep;
				break;
				
			case ProcType.DIRECT_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDiablerie;
				break;
				
			case ProcType.HEAL:
			case ProcType.DIRECT_HEAL:
				
				animationBindingObject = this.battleAnimationListViewBindings.prefabHeal;
				break;
				
			case ProcType.DECREASE_DECAY_COUNTER:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDecompose;
				break;
				
			case ProcType.INCREASE_DECAY_COUNTER:
				animationBindingObject = this.battleAnimationListViewBindings.prefabPreserve;
				break;
				
			case ProcType.INCREASE_BLOODLUST_COUNTER:
				animationBindingObject = this.battleAnimationListViewBindings.prefabIncite;
				break;
				
			case ProcType.DECREASE_BLOODLUST_COUNTER:
				animationBindingObject = this.battleAnimationListViewBindings.prefabJinx;
				break;
				
			case ProcType.PREVENT_HEALING:
				animationBindingObject = this.battleAnimationListViewBindings.prefabNecrosis;
				break;
				
			case ProcType.CANCEL_POWER:
				animationBindingObject = this.battleAnimationListViewBindings.prefabVoid;
				break;
				
			case ProcType.REMOVE_DEBUFF:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDispel;
				break;
				
			case ProcType.DECREASE_BASE_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabWeaken;
				break;
				
			case ProcType.INCREASE_BASE_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabEnrage;
				break;
				
			case ProcType.SUMMON:
			case ProcType.CALL_CREATURE_TYPE:
			case ProcType.CLONE :
			case ProcType.CALL_MOUNT:
			case ProcType.CALL_ITEM:
			case ProcType.CALL_ARTIFACT:
				animationBindingObject = this.battleAnimationListViewBindings.prefabSummon;
				break;
				
			case ProcType.RESURRECTION:
				animationBindingObject = this.battleAnimationListViewBindings.prefabTenacity;
				break;
				
			case ProcType.DISABLE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDisable;
				break;
				
			case ProcType.DEACTIVATE_PROC:
				animationBindingObject = this.battleAnimationListViewBindings.prefabBlackout;
				break;
				
			case ProcType.INCREASE_ABILITY:
				animationBindingObject = this.battleAnimationListViewBindings.prefabViralMutation;
				break;
				
			case ProcType.INCREASE_HEALING:
				animationBindingObject = this.battleAnimationListViewBindings.prefabIncreaseAncientBlood;
				break;
				
			case ProcType.STUN:
				
				// One specific proc id selects its own prefab; every other stun uses the default.
				if (procEventDataVo.procId == 74)
				{
					animationBindingObject =  this.battleAnimationListViewBindings.prefabSeduction;
				}
				else
				{
					animationBindingObject = this.battleAnimationListViewBindings.prefabStun;
				}
				
				break;
				
			case ProcType.CONFUSE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabConfuse;
				break;
				
			case ProcType.MOVE_LEFT:
				// top wäre der Retreat
				animationBindingObject = this.battleAnimationListViewBindings.prefabAdvance;
				break;
			case ProcType.MOVE_RIGHT:
				// bottom wäre der  advance
				animationBindingObject = this.battleAnimationListViewBindings.prefabRetreat;
				break;
			case ProcType.SWITCH_POSITIONS:
				animationBindingObject = this.battleAnimationListViewBindings.prefabReshuffle;
				break;
			case ProcType.LEFT_ADJACENT_BASE_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabCleaveLeft;
				break;
			case ProcType.RIGHT_ADJACENT_BASE_DAMAGE:
				animationBindingObject = this.battleAnimationListViewBindings.prefabCleaveRight;
				break;
				
			case ProcType.CHANGE_HEALTH:
				animationBindingObject = this.battleAnimationListViewBindings.prefabGuard;
				break;
				
			case ProcType.DAMAGE_OVER_TIME:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDOT;
				break;
				
			case ProcType.DAMAGE_OVER_TIME_TICK:
				animationBindingObject = this.battleAnimationListViewBindings.prefabDOTTick;
				break;
		}
		
		TwoCardAnimationBinding mainAnimationBinding; 
		
		// A null prefab means no case matched, or a case such as DamageType.NONE left it empty.
		if (animationBindingObject != null)
		{
			mainAnimationBinding = animationBindingObject.GetComponent<TwoCardAnimationBinding>();
		}
		else
		{
			mainAnimationBinding = this.GeneratedDummyProcAnimationBinding(procEventDataVo.sourceProcImage);
		}
		
		return mainAnimationBinding;
	}


		/// <summary>
		/// Builds a throwaway animation showing the proc icon: ".png" is stripped to get the sprite
		/// name (for example "icon.png" becomes "icon"), and a null name falls back to "void_grey".
		/// The object is parked far away so only the animation's own spawned parts are seen.
		/// </summary>
		protected TwoCardAnimationBinding GeneratedDummyProcAnimationBinding(string procIconUrl)
		{
			GameObject go = NGUITools.AddChild(this.clickAndDragContainerFieldCards.gameObject, this.battleScreenViewBinding.prefabProcIconDummyAnimation);
			
			if (procIconUrl == null)
			{
				procIconUrl = "void_grey";
			}
			else
			{
				procIconUrl = procIconUrl.Replace(".png","");
			}
			
			go.name = "DEFINITION-DUMMY-PROC-ANIMATION" + procIconUrl;
			
			TwoCardAnimationBinding animationBinding = go.GetComponent<TwoCardAnimationBinding>();
			animationBinding.projectilePrefab.GetComponentInChildren<UISprite>().spriteName = procIconUrl;
			animationBinding.targetEffectPrefab.GetComponentInChildren<UISprite>().spriteName = procIconUrl;
			// The target effect is drawn at 0.4 alpha.
			animationBinding.targetEffectPrefab.GetComponentInChildren<UISprite>().alpha = 0.4f;
			go.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
			
			// Destroyed after 8 s, so any animation using it has to be done by then.
			GameObject.Destroy(go, 8f);
			return animationBinding;
		}
		
		
		/// <summary>
		/// Adds a server batch to the render queue. With no batch running it becomes the batch and
		/// the timer starts at the default delay; otherwise it is appended so events keep their
		/// order. Live PvP first adjusts the game speed to the board size.
		/// </summary>
		public void ProcessServerCombatEvents(CustomList<CombatEventDataVo> combatEvents)
		{
			if (this.battleMode == BattleMode.LIVE_PVP_BATTLE)
			{
				UpdateLivePvPGameSpeed();
			}

			// "Flying" sicherstellen, bevor Events verarbeitet werden, da sonst eine killAnimation Hüpfer an Karten weitergibt, die gerade bewegt / animiert werden.
			this.ContinueFlyAnimationsForAllCards();
			
			// Cleared so a new batch is not mistaken for a leftover failure from an earlier tick.
			this.exceptionTestProcessNextCombatEventStarted = false;
			if (this.combatEvents == null)
			{
				this.combatEvents = combatEvents;
				this.currentEventIndex = 0;
				
				this.eventQueueTimer.delayInSeconds = DEFAULT_TIME_PER_EVENT;
				this.eventQueueTimer.Start();
			}
			else
			{
				if (Application.isEditor)
				{
					NGUIDebug.Log("BattlescreenRenderer: STILL ANIMATING OWN TURN EVENTS!!!!!, new combatEvents.length:" + combatEvents.Count + " old this.combatEvents.length = " + this.combatEvents.Count + " this.currentEventIndex:" + this.currentEventIndex);
				}
				
				// The running batch keeps its index, so new events are processed after the old
				// ones.
				this.combatEvents.AddRange(combatEvents);
				
				if (Application.isEditor)
				{
					NGUIDebug.Log("BattlescreenRenderer: new this.combatEvents.length = " + this.combatEvents.Count + " this.currentEventIndex:" + this.currentEventIndex);
				}
			}
		}

		/// <summary>
		/// One tick of the queue. In skip mode it processes everything at once. Otherwise it
		/// reports a failure from the previous tick, processes events until one needs time, arms
		/// the timer with that time, and then either ends the batch or pauses at a tutorial wait
		/// event.
		/// </summary>
		protected void OnEventTimerHandler(Timer timer)
		{
			// Also protects ticks that arrive after DestroyGame has cleared the container.
			if (this.clickAndDragContainerFieldCards == null || this.clickAndDragContainerFieldCards.transform == null)
			{
				// kommt vor, wenn in der Spielemitte zwischengespeichert wurde
				return;
			}


			if (this.skipAnimationsFlag)
			{
				// Runs until the index passes the end; events that run twice, such as a rearrange,
				// advance on their second call, so the loop still ends.
				while (this.combatEvents != null && this.currentEventIndex < this.combatEvents.Count)
				{
					this.ProcessNextCombatEvent();
				}
				this.skipAnimationsFlag = false;
				
				// If the batch ended the game, the end-of-game handler has already stopped the
				// timer and raised its own event, so no finished event is sent.
				if (this.gameRunning)
				{
					this.combatEvents = null;
					this.currentEventIndex = 0;
					this.eventQueueTimer.Stop();

					if (this.onBattleScreenRenderEvent != null)
					{
						this.onBattleScreenRenderEvent(new BattleScreenEvent("ANIMATION_RENDERING_FINISHED", 0, 0, 0));
					}
				}
				
				return;
			}
			
			
			
			// Still set means the previous tick threw before it could clear the flag; the queue
			// stops here for good and the stored exception text is reported.
			if (this.exceptionTestProcessNextCombatEventStarted)
			{
				Debug.Log("EXCEPTION BEI EVENTAUSFÜHRUNG:  Timer gestoppt");
				this.eventQueueTimer.Stop();
				BattleScreenEvent battleScreenEvent = new BattleScreenEvent("EVENT_EXCEPTION", 0, 0, 0);
				battleScreenEvent.textInfo = exceptionTest;
				
				
				if (battleScreenEvent.textInfo == null)
				{
					battleScreenEvent.textInfo = string.Empty;
				}
				
				if (this.onBattleScreenRenderEvent != null)
				{
					this.onBattleScreenRenderEvent(battleScreenEvent);
				}
				return;
			}				
			
			this.exceptionTestProcessNextCombatEventStarted = true;
			
			
			float timerDelayTime = 0;
			bool tutorialWaitEvent = false;

			int tutWaitEventId = -1;

			try
			{
				// Only the first event of this tick is checked for a tutorial wait flag, and its
				// id is kept for the pause event.
				if (this.combatEvents != null && this.currentEventIndex < this.combatEvents.Count)
				{
					if (this.combatEvents[this.currentEventIndex] == null)
					{
						throw new Exception("Combat event was null, index " + this.currentEventIndex);
					}

					tutorialWaitEvent = this.combatEvents[this.currentEventIndex].tutorialWaitEvent;
					tutWaitEventId =	this.combatEvents[this.currentEventIndex].id;

				}

				// Events that return 0 s are chained within one tick. Example: two procs without
				// animation followed by a draw all run now, and the next tick comes 1 s later.
				while (timerDelayTime == 0 && this.currentEventIndex < this.combatEvents.Count)
				{
					timerDelayTime = this.ProcessNextCombatEvent();

					if (tutorialWaitEvent)
					{
						if (timerDelayTime == 0)
						{
							// A tutorial wait event is processed alone and takes at least 0.1 s.
							timerDelayTime = 0.1f;
						}
						break;
					}
				}
				// The next tick waits as long as the animations just started need.
				this.eventQueueTimer.delayInSeconds = timerDelayTime;

			}
			catch(Exception ex)
			{
				// The flag stays set, so the next tick turns this into EVENT_EXCEPTION; the
				// exception is also logged and re-thrown.
				exceptionTest = ex.Message + "\n\n" + ex.StackTrace;
				
				NGUIDebug.Log(exceptionTest);
				throw ex;
			}
			
			this.exceptionTestProcessNextCombatEventStarted = false;


			// The batch is done, or an event cleared it: the timer stops, the queue is reset, and
			// a running game reports that rendering finished.
			if (this.combatEvents == null || this.currentEventIndex >= this.combatEvents.Count)
			{
				this.eventQueueTimer.Stop();
				
				if (this.gameRunning)
				{
					this.combatEvents = null;
					this.currentEventIndex = 0;
					
					if (this.onBattleScreenRenderEvent != null)
					{
						this.onBattleScreenRenderEvent(new BattleScreenEvent("ANIMATION_RENDERING_FINISHED", 0, 0, 0));
					}
				}
				else
				{
					this.combatEvents = null;
					this.currentEventIndex = 0;
				}
			}
			else if (tutorialWaitEvent)
			{
				// Stops at the tutorial wait until ContinueAfterTutorialWaitEvent restarts the
				// timer; the event id goes out in the pause event.
				this.eventQueueTimer.Stop();
				HideCardActiveMarker();
				this.ChangeGameInteractionMode("WAIT_FOR_TUTORIAL_CONTINUE_ANIMATIONS", -1);
				
				if (this.onBattleScreenRenderEvent != null)
				{
					this.onBattleScreenRenderEvent(new BattleScreenEvent("ANIMATION_TUTORIAL_WAIT_EVENT", 0, 0, tutWaitEventId));
				}
			}
		}

		/// <summary>
		/// Collects the run of consecutive events starting at startIndex that are of type T and
		/// share its group id; the first event of another type or group ends the run. Example:
		/// procs at 5, 6 and 7 with group 12 and a proc at 8 with group 13 return three events. A
		/// group id of -1 returns only the start event.
		/// </summary>
		protected CustomList<T> GetProcEventsWithSameGroupIdAndSameType<T>(int startIndex) where T:class
		{
			CustomList<T> typedList = new CustomList<T>();
			T foundProcEvent;

			int groupId = -1;
			// Only proc and remove-card events carry group ids; any other type counts as group -1.
			if (this.combatEvents[startIndex] as ProcEventDataVo != null)
			{
				groupId = ((ProcEventDataVo)this.combatEvents[startIndex]).groupId;
			}
			else if (this.combatEvents[startIndex] as RemoveCardEventDataVo != null)
			{
				groupId = ((RemoveCardEventDataVo)this.combatEvents[startIndex]).groupId;
			}

			// für PROC-Rohdaten ohne Gruppen-ID soll das einzelne Proc-Event dennoch animiert werden.
			if (groupId == -1)
			{
				foundProcEvent = this.combatEvents[startIndex] as T;
				typedList.Add(foundProcEvent);
				return typedList;
			}



			for (int searchIndex = startIndex; searchIndex < this.combatEvents.Count; searchIndex++)
			{
			
				int eventGroupId = -1;
				
				if (this.combatEvents[searchIndex] as ProcEventDataVo != null)
				{
					eventGroupId = ((ProcEventDataVo)this.combatEvents[searchIndex]).groupId;
				}
				else if (this.combatEvents[searchIndex] as RemoveCardEventDataVo != null)
				{
					eventGroupId = ((RemoveCardEventDataVo)this.combatEvents[searchIndex]).groupId;
				}
				
				// A remove-card event next to proc events of the same group ends a proc run, since
				// it is not of type T.
				if (this.combatEvents[searchIndex] as T != null && eventGroupId == groupId)
				{
					
					foundProcEvent = this.combatEvents[searchIndex] as T;
					typedList.Add(foundProcEvent);
				}
				else
				{
					break;
				}
					
			}

			return typedList;

		}

		/// <summary>
		/// Handles the event at currentEventIndex and returns the seconds to wait before the next
		/// one. eventsToSkip says how far to advance: the group size for grouped events, 0 when the
		/// same event must run again next time.
		/// </summary>
		protected float ProcessNextCombatEvent()
		{
			if (this.combatEvents == null || this.currentEventIndex >= this.combatEvents.Count)
			{
				return 0;
			}
			
			int i = 0;
			
			
			CombatEventDataVo combatEvent = this.combatEvents[this.currentEventIndex];
			// By default one event is consumed and DEFAULT_TIME_PER_EVENT is waited.
			int eventsToSkip = 1;
			float runTime = DEFAULT_TIME_PER_EVENT;
			
			if (combatEvent as InitGameEventDataVo != null)
			{
				this.ProcessInitGameEventDataVo(combatEvent as InitGameEventDataVo);
			}
			else if (combatEvent as DiscardCardEventDataVo != null)
			{
				this.ProcessDiscardEventDataVo(combatEvent as DiscardCardEventDataVo);
			}
			else if (combatEvent as DrawCardEventDataVo != null)
			{
				DrawCardEventDataVo drawCardEvent = combatEvent as DrawCardEventDataVo;
				
				// GegnerInnen ziehen haben
				if (Array.IndexOf(drawCardEvent.addedHandCardIds, -1) >= 0)
				{
					// Any -1 id marks a hidden opponent draw; the whole array length is the number
					// of cards that fly off the opponent's stack.
					ProcessOpponentDrawCardEventDataVo(drawCardEvent.addedHandCardIds.Length, true);
					runTime = 0.1f;
				}
				else
				{
					ProcessOwnDrawCardEventDataVo(drawCardEvent);
				}
			}
			else if (combatEvent as PlayCardEventDataVo != null)
			{
				runTime = PLAYED_CARD_FAKED_MOVEMENT_TIME;
				PlayCardEventDataVo playCardEvent = combatEvent as PlayCardEventDataVo;
				
				
				// The own hand card is still flying from the faked play, so this event is not
				// consumed; the wait is the remaining time times the speed scale, for example 0.2
				// s left at scale 2 gives 0.4. The deadline is cleared so the next pass handles
				// the event.
				if (!this.skipAnimationsFlag && playCardEvent.IsOwnPlayCardEvent() && this.timeFakedPlayedCardMovementComplete > DateTime.Now)
				{
					TimeSpan timeTospan = this.timeFakedPlayedCardMovementComplete - DateTime.Now;
					this.timeFakedPlayedCardMovementComplete = DateTime.MinValue;
					
					runTime = (float)timeTospan.TotalSeconds * GlobalAppSettings.animationSpeedScale;
					eventsToSkip = 0;
				}
				else
				{
					ProcessPlayCardEventDataVo(playCardEvent);
				}
			}
			else if (combatEvent as EquipItemEventDataVo != null)
			{
				ProcessEquipItemEventDataVo(combatEvent as EquipItemEventDataVo);
				
			}
			else if (combatEvent as RemoveCardEventDataVo != null)
			{
				CustomList<RemoveCardEventDataVo> groupRemoveEvents = this.GetProcEventsWithSameGroupIdAndSameType<RemoveCardEventDataVo>(this.currentEventIndex);
				
				eventsToSkip = groupRemoveEvents.Count;
				
				for (i = 0; i < groupRemoveEvents.Count; i++)
				{
					this.ProcessRemoveCardEvent(groupRemoveEvents[i], i == 0);
				}
				
			}
			else if (combatEvent as RearrangeCardsEventDataVo != null)
			{
				// Rearranges run twice: the first pass animates positions and counters, marks the
				// event and waits 1 s without advancing; the second snaps every card as a
				// fail-safe and advances after 0.1 s.
				if (((RearrangeCardsEventDataVo)combatEvent).normalProcessingDone == false)
				{
					this.ProcessRearrangeCardsEventDataVo(combatEvent as RearrangeCardsEventDataVo, false);
					((RearrangeCardsEventDataVo)combatEvent).normalProcessingDone = true;
					
					eventsToSkip = 0;
					runTime = DEFAULT_TIME_PER_EVENT;
				}
				else
				{
					this.ProcessRearrangeCardsEventDataVo(combatEvent as RearrangeCardsEventDataVo, true);
					eventsToSkip = 1;
					runTime = 0.1f;
				}
			}
			else if (combatEvent as ProcEventDataVo != null)
			{
				// All procs in a group are handled together; with animations they start at once
				// and the group waits for the longest one.
				CustomList<ProcEventDataVo> groupEvents = this.GetProcEventsWithSameGroupIdAndSameType<ProcEventDataVo>(this.currentEventIndex);
				
				eventsToSkip = groupEvents.Count;
				
				if (this.skipAnimationsFlag)
				{
					for (i = 0; i < groupEvents.Count; i++)
					{
						this.ProcessProcEventDataVoSkipAnimations(groupEvents[i]);
					}
				}
				else
				{
					runTime = this.ProcessProcEventDataVoGroup(groupEvents);
				}
			}
			else if (combatEvent as EndOfGameEventDataVo != null)
			{
				// The timer is stopped here, and gameRunning is now false, so the tick ends
				// without a finished event.
				ProcessEndOfGameEventDataVo(combatEvent as EndOfGameEventDataVo);
				eventQueueTimer.Stop();
			}
			else
			{
				// An unknown event type takes no time, so the next event is handled in the same
				// tick.
				Debug.Log("UNKOWN EVENT " + combatEvent);
				runTime = 0;
			}

			this.currentEventIndex = this.currentEventIndex + eventsToSkip;

			return runTime;
		}

		/// <summary>
		/// Applies a proc's board changes without any animation: swaps for move procs, stack cards
		/// for reshuffles, dark-gift greys, new cards for summons, and status effects and values on
		/// the target, or on the source when the proc was reflected.
		/// </summary>
		protected void ProcessProcEventDataVoSkipAnimations(ProcEventDataVo procEventDataVo)
		{
			if (procEventDataVo.procType == ProcType.MOVE_LEFT || 
			    procEventDataVo.procType == ProcType.MOVE_RIGHT || 
			    procEventDataVo.procType == ProcType.SWITCH_POSITIONS)
			{
				// Afterwards, lookups by targetSlot resolve to the source's slot.
				procEventDataVo.targetSlot = procEventDataVo.sourceSlot;
				
				// Finds the cards now in the two new slots, swaps their list entries, then gives
				// them the new slot numbers, so the two cards trade slots. Example: A in slot 1
				// and B in slot 2 with new slots 1 and 2 end with A in 2 and B in 1.
				int newSourceSlot = GetOnFieldCardIndex(procEventDataVo.sourceTargetType, procEventDataVo.newSourceSlot);
				int newTargetSlot = GetOnFieldCardIndex(procEventDataVo.targetTargetType, procEventDataVo.newTargetSlot);
				
				BattleScreenCardVo tempBattleScreenCardVo = this.fieldCards[newSourceSlot];
				this.fieldCards[newSourceSlot] = this.fieldCards[newTargetSlot];
				this.fieldCards[newTargetSlot] = tempBattleScreenCardVo;
				
				this.fieldCards[newSourceSlot].slotNumber = procEventDataVo.newSourceSlot;
				this.fieldCards[newTargetSlot].slotNumber = procEventDataVo.newTargetSlot;
				
			}
			
			int newStackslot = 0;
			if (procEventDataVo.procType == ProcType.RESHUFFLE_INTO_DECK)
			{
				if (procEventDataVo.targetTargetType.IndexOf("OPPONENT") != -1)
				{
					newStackslot = 0;
					
					if (this.enemyDrawStackCards.Count > 0)
					{
						newStackslot = this.enemyDrawStackCards.Count;
					}
					
					// The new face-down card goes on top of the stack with slot equal to the
					// previous count, using the same position string as at game start.
					this.enemyDrawStackCards.Add(this.CreateNewBattleScreenCard("OPPENENT_DRAW_STACK", newStackslot, -1, false));
					this.MoveBattleCardCurrentPosition(this.enemyDrawStackCards[this.enemyDrawStackCards.Count-1], false, false);
				}
				else
				{
					newStackslot = 0;
					if (this.ownDrawStackCards.Count > 0)
					{
						newStackslot = this.ownDrawStackCards.Count;
					}
					
					this.ownDrawStackCards.Add(this.CreateNewBattleScreenCard("OWN_DRAW_STACK", newStackslot, -1, false));
					this.MoveBattleCardCurrentPosition(this.ownDrawStackCards[this.ownDrawStackCards.Count-1], false, false);
				}
			}
			
			
			
			if (procEventDataVo.procType == ProcType.RESET_DARK_GIFT || procEventDataVo.procType == ProcType.CONSUME_DARK_GIFT)
			{
				bool darkGiftMeshActive = procEventDataVo.procType == ProcType.RESET_DARK_GIFT;
				
				BattleScreenCardVo vampireLordBattleScreenCard;
				if (procEventDataVo.targetTargetType == CombatEventTargetType.OWN_DARK_GIFT)
				{	
					vampireLordBattleScreenCard = GetFieldCard(CombatEventTargetType.OWN_VAMPIRE_LORD);
					this.playerDarkGiftPossible = darkGiftMeshActive;
				}
				else
				{
					vampireLordBattleScreenCard = this.GetFieldCard(CombatEventTargetType.OPPONENT_VAMPIRE_LORD);
				}
				
				// The lord's first proc icon shows whether its dark gift is still available.
				vampireLordBattleScreenCard.mainCardMeshVo.greyProcOne = !darkGiftMeshActive;
				
			}
			
			if (procEventDataVo.procType == ProcType.SUMMON ||
			    procEventDataVo.procType == ProcType.CALL_CREATURE_TYPE ||
			    procEventDataVo.procType == ProcType.CLONE ||
			    procEventDataVo.procType == ProcType.CALL_MOUNT ||
			    procEventDataVo.procType == ProcType.CALL_ITEM ||
			    procEventDataVo.procType == ProcType.CALL_ARTIFACT)
			{
				//### Ersatzkarte  ###
				BattleScreenCardVo newCard =  this.CreateNewBattleScreenCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot, procEventDataVo.targetCardId, false);
				// The new card is snapped to its target slot first; calls for items are then moved
				// on to the item row or attached to a creature.
				this.MoveBattleCardCurrentPosition(newCard, false, false);
				BattleScreenCardVo weapon = null;
				
				if (procEventDataVo.procType == ProcType.CALL_MOUNT || procEventDataVo.procType == ProcType.CALL_ITEM)
				{
					
					// Called items join the unused row of their side at the next slot and slide
					// there.
					if (procEventDataVo.targetTargetType == CombatEventTargetType.OWN_ITEMS)
					{
						newCard.positionType = CombatEventTargetType.OWN_ITEMS;
						newCard.slotNumber = this.ownUnusedItemCards.Count;
						this.ownUnusedItemCards.Add(newCard);
						this.MoveBattleCardCurrentPosition(newCard, true, false);
					}
					else if (procEventDataVo.targetTargetType == CombatEventTargetType.OPPONENT_ITEMS)
					{
						newCard.positionType = CombatEventTargetType.OPPONENT_ITEMS;
						newCard.slotNumber = this.enemyUnusedItemCards.Count;
						this.enemyUnusedItemCards.Add(newCard);
						this.MoveBattleCardCurrentPosition(newCard, true, false);
					}
					else
					{
						if (newCard.mainCardMeshVo.GetItemType() == ItemType.ARMOUR || newCard.mainCardMeshVo.GetItemType() == ItemType.WEAPON)
						{
							newCard.mainCardMeshVo.showSmallNumbers = false;
							this.UpdateCardValues(weapon, null, procEventDataVo.health, procEventDataVo.baseDamage, -1, -1, DEFAULT_CARD_MOVEMENT_TIME);
						}
						
						// The called equipment becomes the next attachment of the creature in the
						// target slot, then its depth is re-sorted and it slides into place.
						weapon = this.GetFieldCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot);
						weapon.attachedCardMeshVos.Add(newCard.mainCardMeshVo);
						this.ResortAttactedCardsOnBattleScreenCard(weapon);
						this.MoveBattleCardMeshVoToPosition(newCard.mainCardMeshVo, null, procEventDataVo.targetTargetType, procEventDataVo.targetSlot, weapon.attachedCardMeshVos.Count - 1, true);
					}
				}
				else
				{
					// Every other summoned card stays where it was snapped and joins the field.
					this.fieldCards.Add(newCard);
				}
				
				
			}
			
			// An evaded, non-reflected proc changes nothing; a reflected proc hits the source card
			// instead.
			if (!procEventDataVo.reflected)
			{
				
				if (!procEventDataVo.evaded)
				{
					// Text: Kommt Karte noch auf Feld mit passenden Zielcoordinaten?
					// Stats aktualisieren
					BattleScreenCardVo battleScreenTargetCard = this.GetFieldCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot);
					if (battleScreenTargetCard != null)
					{
						if (procEventDataVo.procType == ProcType.STUN)
						{
							battleScreenTargetCard.mainCardMeshVo.AddStun(false);
						}
						if (procEventDataVo.procType == ProcType.CONFUSE)
						{
							battleScreenTargetCard.mainCardMeshVo.AddConfuse(false);
						}
						if (procEventDataVo.procType == ProcType.DISABLE)
						{
							battleScreenTargetCard.mainCardMeshVo.AddDisabled(false);
						}
						if (procEventDataVo.procType == ProcType.DEACTIVATE_PROC)
						{
							battleScreenTargetCard.mainCardMeshVo.AddDeactivatedProc(false);
						}
						UpdateCardValues(battleScreenTargetCard, procEventDataVo.targetCardType, procEventDataVo.health, procEventDataVo.baseDamage, procEventDataVo.bloodlust, procEventDataVo.decayCounter, 0f);
					}
					else
					{
						Debug.LogWarning("Karte für " + procEventDataVo.targetTargetType + "   " + procEventDataVo.targetSlot + "  nicht gefunden ");
					}
				}
			}
			else
			{
				// Text: Kommt Karte noch auf Feld mit passenden Zielcoordinaten?
				// Stats aktualisieren
				BattleScreenCardVo battleScreenSourceCard = this.GetFieldCard(procEventDataVo.sourceTargetType, procEventDataVo.sourceSlot);
				if (battleScreenSourceCard != null)
				{
					if (procEventDataVo.procType == ProcType.STUN)
					{
						battleScreenSourceCard.mainCardMeshVo.AddStun(false);
					}
					if (procEventDataVo.procType == ProcType.CONFUSE)
					{
						battleScreenSourceCard.mainCardMeshVo.AddConfuse(false);
					}
					if (procEventDataVo.procType == ProcType.DISABLE)
					{
						battleScreenSourceCard.mainCardMeshVo.AddDisabled(false);
					}
					if (procEventDataVo.procType == ProcType.DEACTIVATE_PROC)
					{
						battleScreenSourceCard.mainCardMeshVo.AddDeactivatedProc(false);
					}
					UpdateCardValues(battleScreenSourceCard, procEventDataVo.targetCardType, procEventDataVo.health, procEventDataVo.baseDamage, procEventDataVo.bloodlust, procEventDataVo.decayCounter, 0f);
				}
			}
			
			
		}

		/// <summary>
		/// Starts the board: shows both names, resets the running and dark-gift flags, snaps both
		/// lords into slot 0 and builds both face-down draw stacks with one card per remaining
		/// stack card, each slot equal to its index.
		/// </summary>
		protected void ProcessInitGameEventDataVo(InitGameEventDataVo initEvent)
		{
			UpdateNames(initEvent.ownName, initEvent.opponentName);
			
			this.gameRunning = true;
			this.playerDarkGiftPossible = true;
			
			// im OWN_LOCATION ist die erste LOCATION reserviert, wird aber erst benutzt, wenn eine location gespielt wird
			
			BattleScreenCardVo tempVampireLord = this.CreateNewBattleScreenCard("OWN_VAMPIRE_LORD", 0, initEvent.ownVampireId, false);
			this.MoveBattleCardCurrentPosition(tempVampireLord, false, false);
			fieldCards.Add(tempVampireLord);
			
			BattleScreenCardVo tempOpponentVampireLord = this.CreateNewBattleScreenCard("OPPONENT_VAMPIRE_LORD", 0, initEvent.opponentVampireId, false);
			this.MoveBattleCardCurrentPosition(tempOpponentVampireLord, false, false);
			fieldCards.Add(tempOpponentVampireLord);			
			
			int i = 0;
			
			// Stack sizes come from the event, so the stacks mirror the server's counts.
			for (i = 0; i < initEvent.numOpponentCardsDrawpile; i++)
			{
				this.enemyDrawStackCards.Add(this.CreateNewBattleScreenCard("OPPENENT_DRAW_STACK", i, -1, false));
				this.MoveBattleCardCurrentPosition(this.enemyDrawStackCards[i], false, false);
			}
			
			for (i = 0; i < initEvent.numOwnCardsDrawpile; i++)
			{
				this.ownDrawStackCards.Add(this.CreateNewBattleScreenCard("OWN_DRAW_STACK", i, -1, false));
				this.MoveBattleCardCurrentPosition(this.ownDrawStackCards[i], false, false);
			}
		}

		/// <summary>
		/// Each hidden opponent draw takes the top stack card, sends it to the outside target with
		/// a stagger of 0.3 s per card and destroys it once its flight ends. Example: three cards
		/// leave at 0, 0.3 and 0.6 s and are destroyed at 1.0, 1.3 and 1.6 s. An empty stack ends
		/// the loop early.
		/// </summary>
		protected void ProcessOpponentDrawCardEventDataVo(int drawCardCount, bool animated)
		{
			
			for (int i = 0; i < drawCardCount; i++)
			{
				if(this.enemyDrawStackCards.Count == 0)
				{
					break;
				}
				
				BattleScreenCardVo newCard = this.enemyDrawStackCards[this.enemyDrawStackCards.Count-1];
				this.enemyDrawStackCards.RemoveAt(this.enemyDrawStackCards.Count-1);
				// The card is in no list after this; only its object remains until it is
				// destroyed.
				newCard.positionType = "OPPONENT_DRAW_CARD_OUTSIDE_TARGET";
				
				// Shadows come back on for the flight.
				newCard.drawStackOnlyGameObject.GetComponent<SmallCardViewBindings>().meshCubeDepthWriter.renderer.castShadows = true;
				this.MoveBattleCardCurrentPosition(newCard, true, true, i * BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME);
				
				// fliegende Karte nach dem Wegflug löschen
				GameObject.Destroy(newCard.drawStackOnlyGameObject, i * BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME + BattleScreenRendererBase.OPPONENT_DRAW_MOVEMENT_TIME);
			}
		}

		/// <summary>
		/// For each drawn card: builds its mesh, snaps it onto the top of the own stack, disposes
		/// the face-down top card, adds it to the hand at the next slot, then tweens it there with
		/// a 0.3 s stagger per card, adds listeners and plays a draw sound with the same delay.
		/// </summary>
		protected void ProcessOwnDrawCardEventDataVo(DrawCardEventDataVo drawCardEvent)
		{
			DebugTools.AddDrawCardEventToLog(this.battleScreenViewBinding.labelRoundNumber3d.text, drawCardEvent.addedHandCardIds, this.handCards.Count);
			
			for (int i = 0; i < drawCardEvent.addedHandCardIds.Length; i++)
			{
				int cardId = drawCardEvent.addedHandCardIds[i];
				
				BattleScreenCardVo newCard;
				
				CardMeshVo mainCardMeshVo = CreateNewCardMeshVoIntern(cardId);
				mainCardMeshVo.handCardMode = true;
				
				// The depth matches what ResortHandBattleScreenCards would give this slot: 1000 +
				// 100 × slot.
				mainCardMeshVo.SetDepthValue(1000 + this.handCards.Count * 100);
				newCard = new BattleScreenCardVo(CardPositionType.OWN_HAND, this.handCards.Count, mainCardMeshVo, null);
				
				// Placed on the top stack card before that card is removed, so the draw starts
				// from the visible back. Example: with 10 stack cards it starts at slot 9 and 9
				// remain afterwards.
				this.MoveBattleCardMeshVoToPosition(newCard.mainCardMeshVo, null, CardPositionType.OWN_DRAW_STACK, this.ownDrawStackCards.Count - 1, -1, false);
				
				//Unsere kartenlose Rückseite feuern, bevor sie verdeckt wird:
				if (this.ownDrawStackCards.Count > 0)
				{	
					this.ownDrawStackCards[this.ownDrawStackCards.Count - 1].DisposeMeshes();
					this.ownDrawStackCards.RemoveAt(this.ownDrawStackCards.Count - 1);
				}
				
				this.handCards.Add(newCard);
				// Runs after each added card, so tutorial greying also covers newly drawn cards.
				this.UpdateTutorialHandCardsRestrictions();
				
				this.MoveBattleCardCurrentPosition(newCard, true, false, i * BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME);
				this.AddHandCardEventListeners(newCard);
				soundManager.PlaySound(SoundName.BATTLE_DRAW_CARD, i * BattleScreenRendererBase.DEFAULT_CARD_MOVEMENT_TIME);
			}
		}

		/// <summary>
		/// Handles three cases. Non-equipment cards leave the field: attachments move to an unused
		/// row, a death animation plays and the card is disposed. Equipment in an item row is found
		/// by id and disposed. Attached equipment is found by id on its creature, disposed, and the
		/// remaining attachments close the gap.
		/// </summary>
		protected void ProcessRemoveCardEvent(RemoveCardEventDataVo removeCardEvent, bool firstEventInGroup)
		{
			
			if (removeCardEvent.cardType != ItemType.WEAPON && removeCardEvent.cardType  != ItemType.ARMOUR && removeCardEvent.cardType  != ItemType.MOUNT)
			{
				
				// A card already missing from the field is ignored.
				int onFieldCardIndex = GetOnFieldCardIndex(removeCardEvent.targetType, removeCardEvent.cardSlot);
				if (onFieldCardIndex == -1)
				{
					return;
				}
				
				BattleScreenCardVo fieldCard = this.fieldCards[onFieldCardIndex];
				CustomList<BattleScreenCardVo> clientSubArrayList;
				string clientSubArrayPosType;
				
				// Attachments of an OWN_CREATURE go to the own unused row; attachments of any
				// other target type go to the opponent's.
				if (removeCardEvent.targetType == CombatEventTargetType.OWN_CREATURE)
				{
					clientSubArrayList = ownUnusedItemCards;
					clientSubArrayPosType = CombatEventTargetType.OWN_ITEMS;
				}
				else
				{
					clientSubArrayList = enemyUnusedItemCards;
					clientSubArrayPosType = CombatEventTargetType.OPPONENT_ITEMS;
				}
				
				for (int i = 0; i < fieldCard.attachedCardMeshVos.Count; i++)
				{
					
					BattleScreenCardVo newCard = new BattleScreenCardVo(clientSubArrayPosType, clientSubArrayList.Count, fieldCard.attachedCardMeshVos[i], null);
					clientSubArrayList.Add(newCard);
					newCard.mainCardMeshVo.showSmallNumbers = true;
					// Each attachment slides to its new row slot after a 2 s delay, leaving the
					// death animation time to play first.
					this.MoveBattleCardCurrentPosition(newCard, true, false, 2f);
				}
				
				TwoCardAnimationDynamicParameters parameters = this.GetTwoCardAnimationParameters(null, -1, removeCardEvent.targetType, removeCardEvent.cardSlot, false, firstEventInGroup);
				ShowTwoCardAnimation(this.battleSpecialAnimationsViewBindings.prefabDeathCard.GetComponent<TwoCardAnimationBinding>(), null, parameters);
				
				
				// The attachment list is cut loose first, since its meshes now belong to the new
				// unused-item cards.
				fieldCard.attachedCardMeshVos = null;
				this.fieldCards.RemoveAt(onFieldCardIndex);
				fieldCard.DisposeMeshes();
			}
			else if (removeCardEvent.targetType == CombatEventTargetType.OWN_ITEMS || removeCardEvent.targetType == CombatEventTargetType.OPPONENT_ITEMS)
			{
				CustomList<BattleScreenCardVo> clientSubArrayList;
				
				if (removeCardEvent.targetType == CombatEventTargetType.OWN_ITEMS)
				{
					clientSubArrayList = ownUnusedItemCards;
				}
				else
				{
					clientSubArrayList = enemyUnusedItemCards;
				}
				
				// Only the first card with a matching id is removed.
				for (int i = 0; i < clientSubArrayList.Count; i++)
				{
					if (clientSubArrayList[i].mainCardMeshVo.GetCardId() == removeCardEvent.cardId)
					{
						BattleScreenCardVo cardToDelete =  clientSubArrayList[i];
						clientSubArrayList.RemoveAt(i);
						cardToDelete.DisposeMeshes();
						break;
					}
				}
			}
			else 
			{
				BattleScreenCardVo fieldCard = this.GetFieldCard(removeCardEvent.targetType, removeCardEvent.cardSlot);
				
				int index = -1;
				for (int i = 0; i < fieldCard.attachedCardMeshVos.Count; i++)
				{
					if (fieldCard.attachedCardMeshVos[i].GetCardId() == removeCardEvent.cardId)
					{
						index = i;
						break;
					}
				}
				// An unknown id on the creature is ignored.
				if (index == -1)
				{
					return;
				}
				CardMeshVo explodingCard = fieldCard.attachedCardMeshVos[index];
				ShowCardExplosionAnimation(explodingCard, removeCardEvent.targetType, removeCardEvent.cardSlot, index, false);
				
				// Remaining attachments are then re-placed by index; for example, removing the
				// first of two moves the second to index 0.
				explodingCard.DisposeMeshes();
				fieldCard.attachedCardMeshVos.RemoveAt(index);
				
				//  wieder neu sortieren
				for (int i = 0; i < fieldCard.attachedCardMeshVos.Count; i++)
				{
					this.MoveBattleCardMeshVoToPosition(fieldCard.attachedCardMeshVos[i], null, fieldCard.positionType, fieldCard.slotNumber, i, true);
				}
			}
		}

		/// <summary>
		/// Puts a played card on the board. An own play takes the card from the hand slot the
		/// server names; an opponent play builds a new mesh at the enemy source spot. Equipment
		/// goes to an item row or onto a creature, other cards join the field, and location plays
		/// also start an animation.
		/// </summary>
		protected void ProcessPlayCardEventDataVo(PlayCardEventDataVo playCardEvent)
		{
			CardServerDataVo defFlag = this.coreDataStorageVo.GetCardDefinition(playCardEvent.cardId);
			if (defFlag != null)
			{
				this.debugPlayedCardsLog.Add(playCardEvent.id + " " + playCardEvent.targetType + " " + playCardEvent.cardId + " " + defFlag.textName + "   ");
			}
			
			// Zero or negative ids skip the played-card sound handling.
			if (playCardEvent.cardId > 0)
			{
				PlaySoundForPlayedCard(playCardEvent.cardId);
			}
			
			if (playCardEvent.targetType == CombatEventTargetType.OWN_DARK_GIFT)
			{
				this.playerDarkGiftPossible = false;
				
				BattleScreenCardVo vampireLordBattleScreenCard = GetFieldCard(CombatEventTargetType.OWN_VAMPIRE_LORD);
				vampireLordBattleScreenCard.mainCardMeshVo.greyProcOne = true;
			}
			
			// A play by either side clears the other side's previous played card from the field.
			if (playCardEvent.targetType.IndexOf("OWN_") == 0)
			{
				RemoveOldSpellCardsFromField(false);
				
			}
			else if (playCardEvent.targetType.IndexOf("OPPONENT_") == 0)
			{
				RemoveOldSpellCardsFromField(true);
			}

			
			if (playCardEvent.targetType == CombatEventTargetType.OWN_ARTIFACT || playCardEvent.targetType == CombatEventTargetType.OWN_CREATURE
			    || playCardEvent.targetType == CombatEventTargetType.OWN_LOCATION || playCardEvent.targetType == CombatEventTargetType.OWN_PLAYED_CARD
			    || playCardEvent.targetType == CombatEventTargetType.OWN_VAMPIRE_LORD || playCardEvent.targetType == CombatEventTargetType.OWN_ITEMS)
			{
				
				// The server's hand slot must still match the client's hand order here.
				BattleScreenCardVo cardToMove = this.handCards[playCardEvent.selectedHandSlot];
				this.handCards.RemoveAt(playCardEvent.selectedHandSlot);
				RemoveAllEventListenersFromCard(cardToMove);
				
				// Closes the gap in the hand before anything else is shown.
				this.ResortHandBattleScreenCards();
				this.RemoveAllBigCardsCard(false);
				
				
				// falllback für evtl. verdeckte Mesh-Masken
				bool faillSave = false;
				// Normally the card is already at its preview spot from the faked play, so
				// faillSave stays false and the later moves snap. If the card was hidden, the
				// other hand cards are hidden and re-seated, and faillSave makes the final moves
				// animate so the card visibly travels.
				if (!cardToMove.mainCardMeshVo.smallCardGameObject.activeSelf)
				{
					Debug.LogWarning("Played handcard is not visible, should not happen");
					NGUITools.SetActive(cardToMove.mainCardMeshVo.smallCardGameObject, true);
					faillSave = true;
					foreach (BattleScreenCardVo battleScreenCardVo in handCards)
					{
						NGUITools.SetActive(battleScreenCardVo.mainCardMeshVo.smallCardGameObject, false);
					}
					
					this.ResortHandBattleScreenCards(true);
				}
				
				
				
				
				BattleScreenCardVo playerBattleScreenCardMeshTarget;
				
				playerBattleScreenCardMeshTarget = cardToMove;  
				// The card leaves hand mode and goes to depth 0 like any field card.
				playerBattleScreenCardMeshTarget.mainCardMeshVo.handCardMode = false;
				playerBattleScreenCardMeshTarget.mainCardMeshVo.SetDepthValue(0);
				NGUITools.SetActive(playerBattleScreenCardMeshTarget.mainCardMeshVo.smallCardGameObject, true);
				
				if (playCardEvent.flying == 1)
				{
					playerBattleScreenCardMeshTarget.flying = true;
					this.UpdateFlyAnimationMeshesForCard(playerBattleScreenCardMeshTarget);
				}
				
				
				if (playCardEvent.cardType == ItemType.ARMOUR || playCardEvent.cardType == ItemType.WEAPON || playCardEvent.cardType == ItemType.MOUNT)
				{
					// Equipment played onto the item row goes to the next row slot.
					if (playCardEvent.targetType == CombatEventTargetType.OWN_ITEMS)
					{
						playerBattleScreenCardMeshTarget.positionType = CombatEventTargetType.OWN_ITEMS;
						playerBattleScreenCardMeshTarget.slotNumber = ownUnusedItemCards.Count;
						ownUnusedItemCards.Add(playerBattleScreenCardMeshTarget);
						this.MoveBattleCardCurrentPosition(playerBattleScreenCardMeshTarget, faillSave, faillSave);
					}
					else
					{
						BattleScreenCardVo weapon = this.GetFieldCard(playCardEvent.targetType, playCardEvent.cardSlot);
						
						
						// The equipment becomes the creature's newest attachment; the creature's
						// flying state and values are updated too, with values delayed by one move
						// time so they change as the card arrives.
						weapon.attachedCardMeshVos.Add(playerBattleScreenCardMeshTarget.mainCardMeshVo);
						this.ResortAttactedCardsOnBattleScreenCard(weapon);
						
						if (playerBattleScreenCardMeshTarget.mainCardMeshVo.GetItemType() == ItemType.ARMOUR || playerBattleScreenCardMeshTarget.mainCardMeshVo.GetItemType() == ItemType.WEAPON)
						{
							playerBattleScreenCardMeshTarget.mainCardMeshVo.showSmallNumbers = false;
						}
						
						this.UpdateCardFlyingState(weapon, playCardEvent.flying);
						
						this.UpdateCardValues(weapon, null ,playCardEvent.health, playCardEvent.baseDamage, -1, -1, DEFAULT_CARD_MOVEMENT_TIME);
						this.MoveBattleCardMeshVoToPosition(playerBattleScreenCardMeshTarget.mainCardMeshVo, null ,playCardEvent.targetType, playCardEvent.cardSlot, weapon.attachedCardMeshVos.Count - 1, faillSave);
					}
				}
				else
				{
					this.fieldCards.Add(playerBattleScreenCardMeshTarget);
					playerBattleScreenCardMeshTarget.positionType = playCardEvent.targetType;
					if (playCardEvent.targetType == CombatEventTargetType.OWN_PLAYED_CARD)
					{
						// A played card sits one past the artifacts of its side. Example: 2
						// artifacts gives slot 3, matching the preview and the proc source-slot
						// fix.
						playerBattleScreenCardMeshTarget.slotNumber = this.GetFieldCardCount(CombatEventTargetType.OWN_ARTIFACT);
						playerBattleScreenCardMeshTarget.slotNumber = playerBattleScreenCardMeshTarget.slotNumber + 1;
					}
					else
					{
						playerBattleScreenCardMeshTarget.slotNumber = playCardEvent.cardSlot;
					}
					
					
					// With faillSave false this is a snap, since the faked flight already brought
					// the card into view.
					this.MoveBattleCardCurrentPosition(playerBattleScreenCardMeshTarget, faillSave, true);
					
					if (playCardEvent.cardType == ItemType.CREATURE)
					{
						UpdateCreatureGreyProcState(playerBattleScreenCardMeshTarget);
					}
					else if (playCardEvent.cardType == ItemType.ARTIFACT)
					{
						UpdateArtifactGreyProcState(playerBattleScreenCardMeshTarget, false);
					}
					
					if (playCardEvent.cardType == ItemType.LOCATION)
					{
						// A location animation uses no card objects, only the location's position.
						TwoCardAnimationDynamicParameters parameters = this.GetTwoCardAnimationParameters(CombatEventTargetType.OWN_LOCATION, 0, CombatEventTargetType.OWN_LOCATION, 0, false, true);
						parameters.sourceCardGameObject = null;
						parameters.targetCardGameObject = null;
						
						if (this.battleAnimationListViewBindings.prefabLocationPlayed != null)
						{
							ShowTwoCardAnimation(this.battleAnimationListViewBindings.prefabLocationPlayed.GetComponent<TwoCardAnimationBinding>(), null , parameters);
						}
					}
					
					// A new card may widen the board; the camera can zoom out but not in.
					this.UpdateDefaultCamera(true, false);
				}
				
				
			}
			
			
			if (playCardEvent.targetType == CombatEventTargetType.OPPONENT_ARTIFACT || playCardEvent.targetType == CombatEventTargetType.OPPONENT_CREATURE
			    || playCardEvent.targetType == CombatEventTargetType.OPPONENT_LOCATION || playCardEvent.targetType == CombatEventTargetType.OPPONENT_PLAYED_CARD
			    || playCardEvent.targetType == CombatEventTargetType.OPPONENT_VAMPIRE_LORD || playCardEvent.targetType == CombatEventTargetType.OPPONENT_ITEMS)
			{
				// gegnerische Mesh erstellen
				BattleScreenCardVo cardToMove = this.CreateNewBattleScreenCard("ENEMY_NEW_CARD_SOURCE", -1, playCardEvent.cardId, false);
				// The new opponent card is snapped to the enemy source spot so the following tween
				// starts from there.
				this.MoveBattleCardCurrentPosition(cardToMove, false, false);
				
				soundManager.PlaySound(SoundName.BATTLE_PLAY_CARD, 0f);
				
				if (playCardEvent.flying == 1)
				{
					cardToMove.flying = true;
					this.UpdateFlyAnimationMeshesForCard(cardToMove);
				}
				
				if (playCardEvent.cardType == ItemType.ARMOUR || playCardEvent.cardType == ItemType.WEAPON || playCardEvent.cardType == ItemType.MOUNT)
				{
					if (playCardEvent.targetType == CombatEventTargetType.OPPONENT_ITEMS)
					{
						cardToMove.positionType = CombatEventTargetType.OPPONENT_ITEMS;
						cardToMove.slotNumber = enemyUnusedItemCards.Count;
						enemyUnusedItemCards.Add(cardToMove);
						this.MoveBattleCardCurrentPosition(cardToMove, true, false);
					}
					else
					{
						BattleScreenCardVo weapon = this.GetFieldCard(playCardEvent.targetType, playCardEvent.cardSlot);
						
						// Moved again without animation before it is attached, so its start stays
						// at the enemy source spot.
						this.MoveBattleCardCurrentPosition(cardToMove, false, false);
						
						weapon.attachedCardMeshVos.Add(cardToMove.mainCardMeshVo);
						this.ResortAttactedCardsOnBattleScreenCard(weapon);
						
						if (cardToMove.mainCardMeshVo.GetItemType() == ItemType.ARMOUR || cardToMove.mainCardMeshVo.GetItemType() == ItemType.WEAPON)
						{
							cardToMove.mainCardMeshVo.showSmallNumbers = false;
						}
						
						this.UpdateCardFlyingState(weapon, playCardEvent.flying);
						
						this.UpdateCardValues(weapon, null ,playCardEvent.health, playCardEvent.baseDamage, -1, -1, DEFAULT_CARD_MOVEMENT_TIME);
						this.MoveBattleCardMeshVoToPosition(cardToMove.mainCardMeshVo, null ,playCardEvent.targetType, playCardEvent.cardSlot, weapon.attachedCardMeshVos.Count - 1, true);
					}
				}
				else
				{
					this.fieldCards.Add(cardToMove);
					cardToMove.positionType = playCardEvent.targetType;
					
					if (playCardEvent.targetType == CombatEventTargetType.OPPONENT_PLAYED_CARD)
					{
						cardToMove.slotNumber = this.GetFieldCardCount(CombatEventTargetType.OPPONENT_ARTIFACT);
						cardToMove.slotNumber = cardToMove.slotNumber + 1;
					}
					else
					{
						cardToMove.slotNumber = playCardEvent.cardSlot;
					}
					
					
					// Unlike own plays, opponent cards always tween from the source spot to their
					// slot.
					this.MoveBattleCardCurrentPosition(cardToMove, true, true);
					
					if (playCardEvent.cardType == ItemType.CREATURE)
					{
						UpdateCreatureGreyProcState(cardToMove);
					}
					else if (playCardEvent.cardType == ItemType.ARTIFACT)
					{
						UpdateArtifactGreyProcState(cardToMove, false);
					}
					
					if (playCardEvent.cardType == ItemType.LOCATION)
					{
						TwoCardAnimationDynamicParameters parameters = GetTwoCardAnimationParameters(CombatEventTargetType.OPPONENT_LOCATION, 0, CombatEventTargetType.OPPONENT_LOCATION, 0, false, true);
						parameters.sourceCardGameObject = null;
						parameters.targetCardGameObject = null;
						
						if (battleAnimationListViewBindings.prefabLocationPlayed != null)
						{
							ShowTwoCardAnimation(battleAnimationListViewBindings.prefabLocationPlayed.GetComponent<TwoCardAnimationBinding>(), null , parameters);
						}
					}
					
					this.UpdateDefaultCamera(true, false);
				}
				
			}
			
			
		}

		/// <summary>
		/// Starts every proc of the group at once and returns the longest run time. Example: 1.2,
		/// 0.8 and 2.0 s give 2.0. Only the first proc is flagged as the first in its group.
		/// </summary>
		protected float ProcessProcEventDataVoGroup(CustomList<ProcEventDataVo> groupEvents)
		{
			
			float returnDelayTime = 0f;
			bool firstEventInGroup = true;
			
			for (int i = 0; i < groupEvents.Count; i++)
			{
				float singleRunTime = this.ProcessSingleProcEventDataVoIntern(groupEvents[i], firstEventInGroup);			
				returnDelayTime = Math.Max(singleRunTime, returnDelayTime);
				firstEventInGroup = false;
			}
			
			
			
			return returnDelayTime;
			
		}

		/// <summary>
		/// Makes the board changes a proc needs before its animation is chosen: slot swaps for move
		/// procs, flying changes, dark-gift greys, new cards for summons and animated status
		/// effects. Returns extra seconds the proc needs.
		/// </summary>
		protected float ProcessSpecialProcEventDataVo(ProcEventDataVo procEventDataVo, TwoCardAnimationDynamicParameters extendedData)
		{
			
			float returnDelayTime = 0;
			// Für aktuelle Karten-Position, für Gruppen-Animtion extra zu ersetzen und zu speichern.
			// Move position muss sein Ziel bereits neu haben.
			BattleScreenCardVo changedBattleScreenCard = null;
			if (procEventDataVo.procType == ProcType.MOVE_LEFT ||
			    procEventDataVo.procType == ProcType.MOVE_RIGHT || 
			    procEventDataVo.procType == ProcType.SWITCH_POSITIONS)
			{
				// The target slot now points at the source's old slot, and the animation target is
				// computed there.
				procEventDataVo.targetSlot = procEventDataVo.sourceSlot;
				
				extendedData.targetPosition =  this.cardCoordinatesHelper.CalcCardPosition(extendedData.sourceCardBattleScreenCard.positionType, procEventDataVo.targetSlot, extendedData.sourceCardBattleScreenCard.flying);
				// Same swap as in the skip path: the two cards trade list entries and slot
				// numbers.
				int newSourceSlot = GetOnFieldCardIndex(procEventDataVo.sourceTargetType, procEventDataVo.newSourceSlot);
				int newTargetSlot = GetOnFieldCardIndex(procEventDataVo.targetTargetType, procEventDataVo.newTargetSlot);
				
				BattleScreenCardVo tempBattleScreenCardVo = this.fieldCards[newSourceSlot];
				this.fieldCards[newSourceSlot] = this.fieldCards[newTargetSlot];
				this.fieldCards[newTargetSlot] = tempBattleScreenCardVo;
				
				this.fieldCards[newSourceSlot].slotNumber = procEventDataVo.newSourceSlot;
				this.fieldCards[newTargetSlot].slotNumber = procEventDataVo.newTargetSlot;
				
				// alle anderen FieldAnimation-Cards dürfen nicht mit animiert werden
				extendedData.sourceCardGameObject = null;
				// The animation moves no card objects for these procs, since the cards have
				// already been swapped.
				extendedData.targetCardGameObject = null;
				extendedData.sourceAttachedCardGameObjects = new CustomList<GameObject>();
				extendedData.targetAttachedCardGameObjects = new CustomList<GameObject>();
			}
			
			// Item destruction can change whether the creature flies; -1 means the state is
			// unchanged.
			if (procEventDataVo.procType == ProcType.DESTROY_ITEM && procEventDataVo.flying != -1)
			{
				changedBattleScreenCard = GetFieldCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot);
				this.UpdateCardFlyingState(changedBattleScreenCard, procEventDataVo.flying);
			}
			
			if (procEventDataVo.procType ==  ProcType.RESET_DARK_GIFT || procEventDataVo.procType ==  ProcType.CONSUME_DARK_GIFT)
			{
				bool darkGiftMeshActive = procEventDataVo.procType ==  ProcType.RESET_DARK_GIFT;
				
				if (procEventDataVo.targetTargetType == CombatEventTargetType.OWN_DARK_GIFT)
				{
					changedBattleScreenCard = GetFieldCard(CombatEventTargetType.OWN_VAMPIRE_LORD);
					this.playerDarkGiftPossible = darkGiftMeshActive;
				}
				else
				{
					changedBattleScreenCard = GetFieldCard(CombatEventTargetType.OPPONENT_VAMPIRE_LORD);
				}
				
				changedBattleScreenCard.mainCardMeshVo.greyProcOne = !darkGiftMeshActive;
				
			}
			
			if (procEventDataVo.procType == ProcType.SUMMON
			    || procEventDataVo.procType == ProcType.CALL_CREATURE_TYPE
			    || procEventDataVo.procType == ProcType.CLONE
			    || procEventDataVo.procType == ProcType.CALL_MOUNT
			    || procEventDataVo.procType == ProcType.CALL_ITEM
			    || procEventDataVo.procType == ProcType.CALL_ARTIFACT)
			{
				//### Ersatzkarte  ###
				BattleScreenCardVo newCard =  this.CreateNewBattleScreenCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot, procEventDataVo.targetCardId, false);
				
				this.MoveBattleCardCurrentPosition(newCard, false, false);
				// The summoned card starts nearly flat and 200 nearer on z, then the tween grows
				// it into place.
				newCard.mainCardMeshVo.smallCardGameObject.transform.localScale = new Vector3(0.01f, 0f, 0.01f);
				Vector3 tempPos =  newCard.mainCardMeshVo.smallCardGameObject.transform.localPosition;
				tempPos.z -= 200;
				newCard.mainCardMeshVo.smallCardGameObject.transform.localPosition = tempPos;
				
				
				if (procEventDataVo.procType == ProcType.CALL_MOUNT ||  procEventDataVo.procType == ProcType.CALL_ITEM )
				{	
					
					if (procEventDataVo.targetTargetType == CombatEventTargetType.OWN_ITEMS)
					{
						newCard.positionType = CombatEventTargetType.OWN_ITEMS;
						newCard.slotNumber = this.ownUnusedItemCards.Count;
						this.ownUnusedItemCards.Add(newCard);
						this.MoveBattleCardCurrentPosition(newCard, true, false);
					}
					else if (procEventDataVo.targetTargetType == CombatEventTargetType.OPPONENT_ITEMS)
					{
						newCard.positionType = CombatEventTargetType.OPPONENT_ITEMS;
						newCard.slotNumber = this.enemyUnusedItemCards.Count;
						this.enemyUnusedItemCards.Add(newCard);
						this.MoveBattleCardCurrentPosition(newCard, true, false);
					}
					else
					{
						
						if (newCard.mainCardMeshVo.GetItemType() == ItemType.ARMOUR || newCard.mainCardMeshVo.GetItemType() == ItemType.WEAPON)
						{
							newCard.mainCardMeshVo.showSmallNumbers = false;
						}
						
						BattleScreenCardVo weaponCard = this.GetFieldCard(procEventDataVo.targetTargetType, procEventDataVo.targetSlot);
						weaponCard.attachedCardMeshVos.Add(newCard.mainCardMeshVo);
						
						this.ResortAttactedCardsOnBattleScreenCard(weaponCard);
						this.MoveBattleCardMeshVoToPosition(newCard.mainCardMeshVo, null ,procEventDataVo.targetTargetType, procEventDataVo.targetSlot, weaponCard.attachedCardMeshVos.Count - 1, true);
					}
				}
				else
				{
					this.fieldCards.Add(newCard);
					// Summoned field cards wait 1.5 s before they grow in, giving the summon
					// animation time to play.
					this.MoveBattleCardCurrentPosition(newCard, true, false, 1.5f);
				}
				
				this.UpdateDefaultCamera(true, false);
			}
			
			if (procEventDataVo.procType == ProcType.RESURRECTION)
			{
				// The delay comes from ShowCardExplosionAnimation and is returned to the caller.
				returnDelayTime = ShowCardExplosionAnimation(extendedData.targetCardBattleScreenCard.mainCardMeshVo, procEventDataVo.targetTargetType, procEventDataVo.targetSlot, -1, true);
			}
			
			// beim Update noch anzeigen
			if (procEventDataVo.procType == ProcType.STUN)
			{
				// Animated status icons follow the same rule as the skip path: the target when not
				// reflected and not evaded, the source when reflected.
				if (!procEventDataVo.reflected)
				{
					if (!procEventDataVo.evaded)
					{
						extendedData.targetCardBattleScreenCard.mainCardMeshVo.AddStun(true);
					}
				}
				else
				{
					extendedData.sourceCardBattleScreenCard.mainCardMeshVo.AddStun(true);
				}
				
				// Widgets are re-sorted so the new stun icon draws in order.
				this.panel3dFightContainer.SortWidgets();
			}
			
			if (procEventDataVo.procType == ProcType.CONFUSE)
			{
				if (!procEventDataVo.reflected)
				{
					if (!procEventDataVo.evaded)
					{
						extendedData.targetCardBattleScreenCard.mainCardMeshVo.AddConfuse(true);
					}
				}
				else
				{
					extendedData.sourceCardBattleScreenCard.mainCardMeshVo.AddConfuse(true);
				}
				this.panel3dFightContainer.SortWidgets();
			}
			
			
			if (procEventDataVo.procType == ProcType.DEACTIVATE_PROC)
			{
				if (!procEventDataVo.reflected)
				{
					if (!procEventDataVo.evaded)
					{
						extendedData.targetCardBattleScreenCard.mainCardMeshVo.AddDeactivatedProc(true);
					}
				}
				else
				{
					extendedData.sourceCardBattleScreenCard.mainCardMeshVo.AddDeactivatedProc(true);
				}
			}
			
			if (procEventDataVo.procType == ProcType.DISABLE)
			{
				if (!procEventDataVo.reflected)
				{
					if (!procEventDataVo.evaded)
					{
						extendedData.targetCardBattleScreenCard.mainCardMeshVo.AddDisabled(true);
					}
				}
				else
				{
					extendedData.sourceCardBattleScreenCard.mainCardMeshVo.AddDisabled(true);
				}
			}
			
			// additionalInfo names which debuff is removed from the target.
			if (procEventDataVo.procType == ProcType.REMOVE_DEBUFF)
			{
				if (procEventDataVo.additionalInfo == ProcType.STUN)
				{
					extendedData.targetCardBattleScreenCard.mainCardMeshVo.RemoveStun();
				}
				
				if (procEventDataVo.additionalInfo == ProcType.CONFUSE)
				{
					extendedData.targetCardBattleScreenCard.mainCardMeshVo.RemoveConfuse();
				}
				
				if (procEventDataVo.additionalInfo == ProcType.DISABLE)
				{
					extendedData.targetCardBattleScreenCard.mainCardMeshVo.RemoveDisabled();
				}
				
				if (procEventDataVo.additionalInfo == ProcType.DEACTIVATE_PROC)
				{
					extendedData.targetCardBattleScreenCard.mainCardMeshVo.RemoveDeactivatedProcs();
				}
			}

			return returnDelayTime;
		}

		/// <summary>
		/// Plays one proc: fixes played-card slots, gathers parameters, applies the special board
		/// changes, gathers parameters again, picks the main animation, global animation and
		/// modifier, updates values in sync with the animation, shows damage or healing numbers and
		/// moves the active marker. Returns the time the proc needs.
		/// </summary>
		protected float ProcessSingleProcEventDataVoIntern(ProcEventDataVo procEventDataVo, bool firstEventInGroup)
		{
			// Destroying an item in an unused row takes no time and shows nothing.
			if (procEventDataVo.procType == ProcType.DESTROY_ITEM)
			{
				if (procEventDataVo.targetTargetType == CombatEventTargetType.OPPONENT_ITEMS || procEventDataVo.targetTargetType == CombatEventTargetType.OWN_ITEMS)
				{
					return 0f;
				}
			}
			
			// Wert muss bereits geändert sein
			if (procEventDataVo.sourceTargetType == CombatEventTargetType.OWN_PLAYED_CARD)
			{
				// Played cards sit one past the artifacts, so the slot is recomputed from the
				// current artifact count. Example: 4 artifacts gives slot 5.
				procEventDataVo.sourceSlot = this.GetFieldCardCount(CombatEventTargetType.OWN_ARTIFACT);
				procEventDataVo.sourceSlot++;
			}
			if (procEventDataVo.sourceTargetType == CombatEventTargetType.OPPONENT_PLAYED_CARD)
			{
				procEventDataVo.sourceSlot = this.GetFieldCardCount(CombatEventTargetType.OPPONENT_ARTIFACT);
				procEventDataVo.sourceSlot++;
			}
			if (procEventDataVo.targetTargetType == CombatEventTargetType.OWN_PLAYED_CARD)
			{
				procEventDataVo.targetSlot = this.GetFieldCardCount(CombatEventTargetType.OWN_ARTIFACT);
				procEventDataVo.targetSlot++;
			}
			if (procEventDataVo.targetTargetType == CombatEventTargetType.OPPONENT_PLAYED_CARD)
			{
				procEventDataVo.targetSlot = this.GetFieldCardCount(CombatEventTargetType.OPPONENT_ARTIFACT);
				procEventDataVo.targetSlot++;
			}
			
			
			TwoCardAnimationDynamicParameters parameters = this.GetTwoCardAnimationParameters(procEventDataVo.sourceTargetType, procEventDataVo.sourceSlot, procEventDataVo.targetTargetType, procEventDataVo.targetSlot, procEventDataVo.reflected, firstEventInGroup);
			
			// The first parameters feed the special handling; they are gathered again afterwards
			// because swaps and summons can change which cards sit in those slots.
			float additionalProcTime  = this.ProcessSpecialProcEventDataVo(procEventDataVo, parameters);
			
			// ggf. neue Targetposition nach Special-Verarbeitung holen
			parameters = this.GetTwoCardAnimationParameters(procEventDataVo.sourceTargetType, procEventDataVo.sourceSlot, procEventDataVo.targetTargetType, procEventDataVo.targetSlot, procEventDataVo.reflected, firstEventInGroup);
			
			float currentUpdateTime = 0;
			float totalComplete = 0;
			 
			PositionAndRotationVo animationPosition;
			BattleScreenCardVo animatedSkipAnimationCard;
			
			// The card and spot that show the effect are the target, or the source when the proc
			// was reflected.
			if (!procEventDataVo.reflected)
			{
				animatedSkipAnimationCard = parameters.targetCardBattleScreenCard;
				animationPosition = parameters.targetPosition;
			}
			else
			{
				animatedSkipAnimationCard = parameters.sourceCardBattleScreenCard;
				animationPosition = parameters.sourcePosition;
			}
			
			
			TwoCardAnimationBinding mainTwoCardAnimationBinding = null; 
			StandAloneGlobalAnimationBinding mainStandaloneGlobAnimationBinding = null; 
			ModifierAnimationBinding targetModifierAnimationBinding = null; 
			
			
			bool animateActiveMarker = true;
			
			if (!IsProcWithoutAnimation(procEventDataVo))
			{
				// For the whole-board destructions a global animation is used, and for all
				// creatures it replaces the two-card animation.
				mainTwoCardAnimationBinding = SelectMainAnimationClass(procEventDataVo);
				
				// für Globalanimationen:
				if (procEventDataVo.procType == ProcType.DESTROY_ALL_CREATURES)
				{
					mainTwoCardAnimationBinding = null;
					mainStandaloneGlobAnimationBinding =  this.battleAnimationListViewBindings.prefabOrbitalStrike.GetComponent<StandAloneGlobalAnimationBinding>();
				} 
				else if (procEventDataVo.procType == ProcType.DESTROY_ALL_ARTIFACTS && this.battleAnimationListViewBindings.prefabEarthQuake != null)
				{
					mainStandaloneGlobAnimationBinding =  this.battleAnimationListViewBindings.prefabEarthQuake.GetComponent<StandAloneGlobalAnimationBinding>();
				}
				
				// Modifier priority is reflect, then evade, then reduced damage (a negative
				// damageDiff).
				if (procEventDataVo.reflected)
				{
					targetModifierAnimationBinding = battleSpecialAnimationsViewBindings.prefabModiferReflect.GetComponent<ModifierAnimationBinding>();
				}
				else if (procEventDataVo.evaded)
				{		
					targetModifierAnimationBinding = battleSpecialAnimationsViewBindings.prefabModifierEvade.GetComponent<ModifierAnimationBinding>();
				}
				else if (procEventDataVo.damageDiff < 0)
				{
					
					targetModifierAnimationBinding = battleSpecialAnimationsViewBindings.prefabModiferToughness.GetComponent<ModifierAnimationBinding>();
				}
			}
			else
			{
				animateActiveMarker = false;
			}
			
			// Without a target position no two-card animation is started.
			if(parameters.targetPosition == null){
				mainTwoCardAnimationBinding = null;
			}
			
		 	if (mainTwoCardAnimationBinding != null)
			{
				TwoCardAnimation twoCardAnimation = this.ShowTwoCardAnimation(mainTwoCardAnimationBinding, targetModifierAnimationBinding, parameters);
				// Values and numbers change at the animation's number-update time, and the queue
				// waits for its full completion time.
				currentUpdateTime = twoCardAnimation.GetNumberUpdateTime();
				totalComplete = twoCardAnimation.GetTotalAnimationCompleteTime();
			
			}
			else if (mainStandaloneGlobAnimationBinding != null)
			{
				StandaloneGlobalEffectAnimation container = this.ShowStandaloneGlobalAnimation( mainStandaloneGlobAnimationBinding);
				totalComplete = container.GetTotalAnimationCompleteTime();
			}
			
			
			// The special handling's delay wins when it is longer than the animation.
			if (additionalProcTime > totalComplete)
			{
				totalComplete = additionalProcTime;
			}
			
			UpdateCardValues(animatedSkipAnimationCard, procEventDataVo.targetCardType, procEventDataVo.health, procEventDataVo.baseDamage, procEventDataVo.bloodlust, procEventDataVo.decayCounter, currentUpdateTime);
			
			
			// Damage is shown when positive; otherwise positive healing; never both.
			if (procEventDataVo.damage > 0)
			{
				ShowMovingNumber(animationPosition, procEventDataVo.damage, "DAMAGE_NUMBER", currentUpdateTime);
			}
			else if (procEventDataVo.healing > 0) 
			{
				ShowMovingNumber(animationPosition, procEventDataVo.healing, "HEALING_NUMBER", currentUpdateTime);
			}
			
			
			bool continueAnimation = true;
			// && binds tighter than ||, so the marker stays put when the proc has no animation or
			// when its source is a creature of the side not shown as acting. Example: with the
			// player shown acting, an OPPONENT_CREATURE source does not get the marker.
			if (!animateActiveMarker || (this.IsPlayerShownAsActive() && procEventDataVo.sourceTargetType == CombatEventTargetType.OPPONENT_CREATURE || !IsPlayerShownAsActive() && procEventDataVo.sourceTargetType == CombatEventTargetType.OWN_CREATURE))
			{
				continueAnimation = false;
			}
			
			if (continueAnimation && parameters.sourceCardBattleScreenCard != null)
			{
				MoveCardActiveMarker(parameters.sourceCardBattleScreenCard.mainCardMeshVo, false);
			}
			
			
			return totalComplete;
		}
		
		/// <summary>
		/// Makes the client board match server state. Field cards are collected per row in list
		/// order; the normal pass pairs them with the server lists, tweening slots and updating
		/// counters and mount bloodlust, then hands the active marker to the other side. The
		/// fail-safe pass only snaps every row card into place.
		/// </summary>
		protected void ProcessRearrangeCardsEventDataVo(RearrangeCardsEventDataVo rearrangeCardsEvent, bool onlyFailSafeMode)
		{
			// alle vorhandenen Karten holen und den ClientCards ihre aktuelle Position servergemäß zuweisen, alle neue und plötzlich verschwundene Clientcards, entfernen und/oder erstellen.
			
			// Aktiven Marker verstecken
			this.HideCardActiveMarker();
			
			CustomList<BattleScreenCardVo> ownCreatureClientCards = new CustomList<BattleScreenCardVo>();
			CustomList<BattleScreenCardVo> ownArtifactsClientCards = new CustomList<BattleScreenCardVo>();
			BattleScreenCardVo ownLordClientCard = null;
			
			CustomList<BattleScreenCardVo> opponentCreatureClientCards = new CustomList<BattleScreenCardVo>();
			CustomList<BattleScreenCardVo> opponentArtifactsClientCards = new CustomList<BattleScreenCardVo>();
			BattleScreenCardVo opponentVampireLordClientCard = null;
			
			// Client-Cards holen
			for (int i = 0; i < fieldCards.Count; i++)
			{
				// Each card is checked against every category; lords are single cards, and the
				// last match wins.
				string positionType = fieldCards[i].positionType;
				
				if (positionType == CombatEventTargetType.OWN_CREATURE)
				{
					ownCreatureClientCards.Add(fieldCards[i]);
				}
				
				if (positionType == CombatEventTargetType.OWN_ARTIFACT)
				{
					ownArtifactsClientCards.Add(fieldCards[i]);
				}
				
				if (positionType == CombatEventTargetType.OWN_VAMPIRE_LORD)
				{
					ownLordClientCard = fieldCards[i];
				}
				
				if (positionType == CombatEventTargetType.OPPONENT_CREATURE)
				{
					opponentCreatureClientCards.Add(fieldCards[i]);
				}
				
				if (positionType == CombatEventTargetType.OPPONENT_ARTIFACT)
				{
					opponentArtifactsClientCards.Add(fieldCards[i]);
				}
				
				if (positionType == CombatEventTargetType.OPPONENT_VAMPIRE_LORD)
				{
					opponentVampireLordClientCard = fieldCards[i];
				}
			}
			
			if(!onlyFailSafeMode)
			{
				bool ownPlayerReferenceCardAnimated = false; 
				bool opponentReferenceCardAnimated = false;
				
				// Only the acting player's creatures lose stun, disable, deactivated procs and
				// confusion; artifacts never do.
				if(rearrangeCardsEvent.playerId == this.ownPlayerId)
				{
					ownPlayerReferenceCardAnimated = true;
				}
				else
				{
					opponentReferenceCardAnimated = true;
				}
				RearrangeCardsAndUpdateCountersIntern(ownCreatureClientCards, rearrangeCardsEvent.ownCreatures, "OWN_CREATURES", ownPlayerReferenceCardAnimated);
				RearrangeCardsAndUpdateCountersIntern(ownArtifactsClientCards, rearrangeCardsEvent.ownArtifacts ,"OWN_ARTIFACTS", false);
				
				RearrangeCardsAndUpdateCountersIntern(opponentCreatureClientCards, rearrangeCardsEvent.opponentCreatures, "OPPENENT_CREATURES", opponentReferenceCardAnimated);
				RearrangeCardsAndUpdateCountersIntern(opponentArtifactsClientCards, rearrangeCardsEvent.opponentArtifacts, "OPPENENT_ARTIFACTS", false);
				
				if (rearrangeCardsEvent.ownMount != null && ownLordClientCard != null)
				{
					this.UpdateCardValues(ownLordClientCard, ItemType.MOUNT, -1, -1, rearrangeCardsEvent.ownMount.bloodlust, -1, 0f);
				}
				
				if (rearrangeCardsEvent.opponentMount != null && opponentVampireLordClientCard != null)
				{
					this.UpdateCardValues(opponentVampireLordClientCard, ItemType.MOUNT, -1, -1, rearrangeCardsEvent.opponentMount.bloodlust, -1, 0f);
				}
				
				
				// After a player's rearrange the other side is shown as acting.
				if(rearrangeCardsEvent.playerId == this.ownPlayerId)
				{
					ShowOpponentAsActive();
				}
				else
				{
					ShowPlayerAsActive();
				}
			}
			else
			{
				RearrangeCardsFailSafeIntern(ownCreatureClientCards, "OWN_CREATURES"); 
				RearrangeCardsFailSafeIntern(ownArtifactsClientCards, "OWN_ARTIFACTS");
				
				RearrangeCardsFailSafeIntern(opponentCreatureClientCards, "OPPENENT_CREATURES"); 
				RearrangeCardsFailSafeIntern(opponentArtifactsClientCards, "OPPENENT_ARTIFACTS");
			}
		}
		
		/// <summary>
		/// Removes hand cards by id, ignoring ids not in the hand, then re-seats the rest so slots
		/// match indices again.
		/// </summary>
		protected void ProcessDiscardEventDataVo(DiscardCardEventDataVo discardCardEvent)
		{
			for (int i = 0; i < discardCardEvent.removedHandCardIds.Length; i++)
			{
				int index = GetHandCardIndexByCardId(discardCardEvent.removedHandCardIds[i]);
				if (index >= 0)
				{
					CardMeshVo discardedCard =  handCards[index].mainCardMeshVo;
					discardedCard.DisposeMeshes();
					handCards.RemoveAt(index);
				}	
			}
			
		
			ResortHandBattleScreenCards();
		}
		
		/// <summary>
		/// Moves an unused item from its side's row onto a creature: the first row card with the id
		/// is taken, the creature's flying state and values are updated, and the item slides to the
		/// next attached index. An id not in the row is ignored.
		/// </summary>
		protected void ProcessEquipItemEventDataVo(EquipItemEventDataVo equipItemEventDataVo)
		{
			
			CustomList<BattleScreenCardVo> subArrayList;
			
			BattleScreenCardVo clientItemToEquip = null;
			// An OWN_CREATURE target uses the own row; any other target uses the opponent's.
			if (equipItemEventDataVo.targetType == CombatEventTargetType.OWN_CREATURE)
			{
				subArrayList = this.ownUnusedItemCards ;
			}
			else
			{
				subArrayList = this.enemyUnusedItemCards;
			}
			
			for (int i = 0; i < subArrayList.Count; i++)
			{
				if (subArrayList[i].mainCardMeshVo.GetCardId() == equipItemEventDataVo.cardId)
				{
					clientItemToEquip = subArrayList[i];
					subArrayList.RemoveAt(i);
					break;
				}
			}
			
			if (clientItemToEquip == null)
			{
				return;
			}
			
			BattleScreenCardVo weaponCard = this.GetFieldCard(equipItemEventDataVo.targetType, equipItemEventDataVo.cardSlot);
			UpdateCardFlyingState(weaponCard, equipItemEventDataVo.flying);
			
			// Once attached the item is no longer marked as unused, and its small numbers are
			// hidden.
			clientItemToEquip.mainCardMeshVo.isUnusedItemCard = false;
			clientItemToEquip.mainCardMeshVo.showSmallNumbers = false;
			weaponCard.attachedCardMeshVos.Add(clientItemToEquip.mainCardMeshVo);
			this.ResortAttactedCardsOnBattleScreenCard(weaponCard);
			// Values change with a delay of one move time, timed to the item's arrival.
			this.UpdateCardValues(weaponCard, null, equipItemEventDataVo.health, equipItemEventDataVo.baseDamage, -1, -1, DEFAULT_CARD_MOVEMENT_TIME);
			
			this.MoveBattleCardMeshVoToPosition(clientItemToEquip.mainCardMeshVo, null ,equipItemEventDataVo.targetType, equipItemEventDataVo.cardSlot, weaponCard.attachedCardMeshVos.Count - 1, true);
		}
		
		
		/// <summary>
		/// Ends the game: no further input is taken, the dark gift is disabled, and GAME_FINISHED
		/// carries the winner's id.
		/// </summary>
		protected void ProcessEndOfGameEventDataVo(EndOfGameEventDataVo endEvent)
		{
			this.gameRunning = false;
			this.playerDarkGiftPossible = false;
			this.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);
			
			if (this.onBattleScreenRenderEvent != null)
			{
				this.onBattleScreenRenderEvent(new BattleScreenEvent("GAME_FINISHED", -1, endEvent.playerIdWinner, 0));
			}
		}

		/// <summary>
		/// Finds the field card whose main or attached mesh owns the clicked object; hand cards and
		/// other objects give null.
		/// </summary>
		protected BattleScreenCardVo GetBattleScreenCardFromClickedOrHoveredGameObject(GameObject sender)
		{
			GameObject tempSender = sender;
			
			for(int i = 0; i < fieldCards.Count; i++)
			{
				for(int j = -1; j < fieldCards[i].attachedCardMeshVos.Count; j++)
				{
					CardMeshVo card = this.GetCardMeshVoFromBattleScreenCard(fieldCards[i], j );
					if (card.GetClickableSubGameObject() == tempSender)
					{
						return fieldCards[i];
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Shows enlarged copies of a clicked field card and its first two attachments at slots 0,
		/// 1 and 2; further attachments are not shown. The card is recorded last, after the
		/// previous enlarged view has been closed.
		/// </summary>
		protected void ShowSelectedFieldCardsAsBigCards(BattleScreenCardVo clickedBattleScreenCard, CardMeshVo clickedCardMeshVo, bool fadingEffektBigCard)
		{
			// Closing the old view first moves the previously maximized card back and disposes its
			// copies.
			RemoveAllBigCardsCard(true);
			this.CreateBigMaximizedCardIntern(clickedCardMeshVo, 0, fadingEffektBigCard);
			
			if (clickedBattleScreenCard.attachedCardMeshVos.Count >= 1)
			{
				this.CreateBigMaximizedCardIntern(clickedBattleScreenCard.attachedCardMeshVos[0], 1, fadingEffektBigCard);
			}
			if (clickedBattleScreenCard.attachedCardMeshVos.Count >= 2)
			{
				this.CreateBigMaximizedCardIntern(clickedBattleScreenCard.attachedCardMeshVos[1], 2, fadingEffektBigCard);
			}
			
			this.clickAndDragContainerFieldCards.horizontalContainerDraggingEnabled = false;
			
			this.UpdateClickAndDragControlForMaxmizedCards();
			
			
			this.currentMaximizedMainFieldCardBattleScreenCard = clickedBattleScreenCard;
		}


		/// <summary>
		/// Drag end is handled the same way as a drag step, so the final position is applied.
		/// </summary>
		protected void OnContainerFieldCardsHorizontalDragComplete(float pos)
		{
			OnContainerFieldCardsHorizontalDragPositionChange(pos);
		}
		/// <summary>
		/// Keeps the blocking collider fixed on screen while the field scrolls by subtracting the
		/// scroll x from the helper's position. Example: helper x 100 and scroll -600 give 700.
		/// Hand cards are then snapped back to their computed spots.
		/// </summary>
		protected void OnContainerFieldCardsHorizontalDragPositionChange(float pos)
		{
			// Hiermit sind die Karten bewegbar, Limits werden im additionalColliderPosition gesetzt
			Vector3 additionalColliderPosition = this.cardCoordinatesHelper.GetHandCardsBlockingColliderPos().localPosition;
			additionalColliderPosition.x = additionalColliderPosition.x - this.battleScreenViewBinding.clickAndDragContainerFieldCards.transform.localPosition.x;
			this.battleScreenViewBinding.spriteHandCardsBlockingCollider.transform.localPosition = additionalColliderPosition;
			this.battleScreenViewBinding.spriteHandCardsBlockingCollider.transform.localScale = this.cardCoordinatesHelper.GetHandCardsBlockingColliderPos().localeScale;
			
			for (int i = 0; i < handCards.Count; i++)
			{
				this.MoveBattleCardCurrentPosition(handCards[i], false, false);
			}
		}
		


		
	}
}
