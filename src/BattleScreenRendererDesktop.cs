/*
 * Adapts the battle screen renderer to mouse input. Hovering a hand card shows a placement marker
 * on the field, the active marker and a big preview card. Clicking a hand card raises a play
 * request. Hovering a field card shows its big preview and can pause its fly animation. Each
 * mouse-enter branch hides tutorial texts and shows markers and big cards, and the matching
 * mouse-leave branch undoes this. The placement marker object is created on first hover and kept
 * for reuse.
 */
using System;
using UnityEngine;

namespace Dorrefen {
public class BattleScreenRendererDesktop : BattleScreenRendererBase {
		
public BattleScreenRendererDesktop(CachedTextureLoader textureLoader, CoreDataStorageVo coreDataStorageVo, SoundManager soundManager) : base(textureLoader, coreDataStorageVo, soundManager) {
}

		protected override ICardCoordinatesHelper CreateCardCoordinatesHelper() {
			return new CardCoordinatesHelperDesktop();
		}
		
		protected override void UpdateClickAndDragControlForMaxmizedCards() {
			// On desktop the maximized cards container cannot be dragged sideways and is pinned at
			// its local origin.
			ClickAndDragContainer clickAndDragContainer = battleScreenViewBinding.clickAndDragContainer3dMaximizedCards;
			clickAndDragContainer.horizontalContainerDraggingEnabled = false;
			clickAndDragContainer.transform.localPosition = new Vector3(0, 0, 0);
		}
		
		protected override CardMeshVo CreateBigMaximizedCardIntern(CardMeshVo templateVo, int maximizeSlot, bool fadingAnimation) {
			CardMeshVo cardMeshVo = base.CreateBigMaximizedCardIntern(templateVo, maximizeSlot, fadingAnimation);

			// disable this to support card clicking on desktop
			UnityEngine.Object.Destroy(cardMeshVo.GetClickableSubGameObject().GetComponent<Collider>());
			
			return cardMeshVo;
		}

		protected override void AddHandCardEventListeners(BattleScreenCardVo battleScreenCardVo) {
			// Clearing first means repeated calls for the same card leave one hover and one click
			// handler, not stacked duplicates.
			RemoveAllEventListenersFromCard(battleScreenCardVo);
			
			UIEventListener.Get(battleScreenCardVo.mainCardMeshVo.GetClickableSubGameObject()).onHover += OnHoverHandCardDesktop;
			UIEventListener.Get(battleScreenCardVo.mainCardMeshVo.GetClickableSubGameObject()).onClick += OnClickHandCardDektop;
		}

		protected override void AddFieldCardEventListeners(BattleScreenCardVo battleScreenCardVo) {
			// The index runs from -1 up to the last attached index, so it takes one more step than
			// the attached card count.
			for(var i = -1; i < battleScreenCardVo.attachedCardMeshVos.Count; i++) {
				var cardMeshVo = GetCardMeshVoFromBattleScreenCard(battleScreenCardVo, i);
				UIEventListener.Get(cardMeshVo.GetClickableSubGameObject()).onHover += OnHoverFieldCardDesktop;
			}
		}

		protected override void RemoveAllEventListenersFromCard(BattleScreenCardVo battleScreenCardVo) {
			for(var i = -1; i < battleScreenCardVo.attachedCardMeshVos.Count; i++) {
				var cardMeshVo = GetCardMeshVoFromBattleScreenCard(battleScreenCardVo, i);
				// Entries with no mesh or no small card object are skipped. Removing a handler
				// that was never added leaves the delegate unchanged, so all three removals are
				// harmless on any card.
				if (cardMeshVo != null && cardMeshVo.smallCardGameObject != null) {
					UIEventListener.Get(cardMeshVo.GetClickableSubGameObject()).onHover -= OnHoverFieldCardDesktop;
					UIEventListener.Get(cardMeshVo.GetClickableSubGameObject()).onHover -= OnHoverHandCardDesktop;
					UIEventListener.Get(cardMeshVo.GetClickableSubGameObject()).onClick -= OnClickHandCardDektop;
				}
			}
		}
		
		public override void SimulateOnHoverOwnLordDesktop (bool mouseInside) {
			// Lets a caller drive the field hover for this card without a real mouse event. If no
			// such field card exists, nothing happens.
			BattleScreenCardVo battleScreenCardVo = GetFieldCard("OWN_VAMPIRE_LORD", 0);
			if (battleScreenCardVo == null) {
				return;
			}
			OnHoverFieldCardDesktop(battleScreenCardVo.mainCardMeshVo.GetClickableSubGameObject(), mouseInside);
		}

		protected void OnHoverHandCardDesktop(GameObject sender, bool mouseInside) {
			// Finds the hovered hand card by matching the sender against each card's clickable
			// object, and stops at the first match.
			for(int i = 0; i < handCards.Count; i++) {
				if (handCards[i].mainCardMeshVo.GetClickableSubGameObject() == sender) {
					
					if (mouseInside) {
						
						var previewFieldPositionForCard = GetPreviewFieldPositionForHandCard(handCards[i].mainCardMeshVo.GetCardServerDataVo().type, true);
						// Created once as a child of the field cards container, then reused. Mouse
						// leave only deactivates it.
						if (previewFieldPositionForHandCardMarker == null) {
							previewFieldPositionForHandCardMarker = NGUITools.AddChild(clickAndDragContainerFieldCards.gameObject, battleSpecialAnimationsViewBindings.prefabCardIndicatorPlacement);
							AdjustGUIAnimationsWithFixedSpeed(previewFieldPositionForHandCardMarker);
						}
						
						NGUITools.SetActive(previewFieldPositionForHandCardMarker, true);
						previewFieldPositionForHandCardMarker.transform.localPosition = previewFieldPositionForCard.localPosition;
						previewFieldPositionForHandCardMarker.transform.localRotation = previewFieldPositionForCard.localRotation;
						
						MoveCardActiveMarker(handCards[i].mainCardMeshVo, true);
						ShowBigMaximizedHandCard(i);
						HideTutorialTexts();
					} else {
						if (previewFieldPositionForHandCardMarker != null) {
							NGUITools.SetActive(previewFieldPositionForHandCardMarker, false);
						}
						HideCardActiveMarker();
						RemoveAllBigCardsCard(false);
						ShowTutorialTexts();
					}
					break;
				}
			}
		}

		protected void OnClickHandCardDektop(GameObject sender) {
			for(int i = 0; i < handCards.Count; i++) {
				// Grey tutorial cards ignore clicks. A matching click first enters the
				// WAITING_FOR_ANIMATIONS mode and then raises PLAY_HAND_CARD with the hand index,
				// but only if a listener is attached.
				if (handCards[i].mainCardMeshVo.GetClickableSubGameObject() == sender && !handCards[i].mainCardMeshVo.isGreyTutorialCard) {
					if (previewFieldPositionForHandCardMarker != null) {
						NGUITools.SetActive(previewFieldPositionForHandCardMarker, false);
					}
					HideCardActiveMarker();
					
					ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", i);
					
					if (onBattleScreenRenderEvent != null) {
						onBattleScreenRenderEvent(new BattleScreenEvent("PLAY_HAND_CARD", i, 0, 0));
					}
				}
			}
			// Runs after every click, even when no hand card matched.
			ShowTutorialTexts();
		}

		protected void OnHoverFieldCardDesktop(GameObject sender, bool mouseInside) {
			if (mouseInside) {
				BattleScreenCardVo battleScreenCardVo = GetBattleScreenCardFromClickedOrHoveredGameObject(sender);
				var cardMeshVo = battleScreenCardVo.mainCardMeshVo;
				MoveCardActiveMarker(cardMeshVo, true);
				ShowSelectedFieldCardsAsBigCards(battleScreenCardVo, cardMeshVo, false);
				
				// A flying card pauses its fly animation on hover only if blockOnlyFlyMovement is
				// false.
				if (battleScreenCardVo.flying && !battleScreenCardVo.blockOnlyFlyMovement) {
					PauseFlyAnimationsForCard(battleScreenCardVo);
				}
				
				HideTutorialTexts();
			} else {
				HideCardActiveMarker();
				RemoveAllBigCardsCard(false);
				ShowTutorialTexts();
			}
		}
	}
}
