/*
 * Turns taps and drags into battle-screen actions. Tapping a hand card on your own turn shows it
 * maximized, and tapping a field card maximizes that card's meshes. Tapping a maximized card, or a
 * click with no sender, closes the maximized view. While cards can be played, a per-frame custom
 * input hook handles the drag. A press on a hand card starts a drag and shows a placement marker,
 * and the card then follows the pointer projected onto the hand plane. On release the card is
 * played if the pointer travelled far enough; otherwise the hand is re-sorted.
 */
using System;
using UnityEngine;

namespace Dorrefen
{
	public class BattleScreenRendererMobile : BattleScreenRendererBase
	{
		/// <summary>
		/// Set by a press on a playable hand card and cleared on release or destroy; while false,
		/// the input hook ignores every frame without a press.
		/// </summary>
		protected bool isDragHandCardMode;

		/// <summary>
		/// Index into handCards of the card being dragged, or -1 when no drag is active.
		/// </summary>
		protected int draggedHandCardIndex = -1;

		/// <summary>
		/// Difference between the card's local position and the pointer point at press time, so the
		/// card keeps its grab point instead of snapping its origin to the pointer.
		/// </summary>
		protected Vector3 dragCardLocalCoordOffset;

		/// <summary>
		/// Touch data from the last frame that was not a release; on the release frame it replaces
		/// the freshly read touch.
		/// </summary>
		protected UICamera.MouseOrTouch backupOldUsedTouchData;

		/// <summary>
		/// Screen position at the press; its distance to the release position decides between
		/// playing and returning the card.
		/// </summary>
		protected Vector2 initialDownTouchPosition;

		public BattleScreenRendererMobile(CachedTextureLoader textureLoader, CoreDataStorageVo coreDataStorageVo, SoundManager soundManager)
			: base(textureLoader, coreDataStorageVo, soundManager)
		{
		}

		public override void ActivateRenderer(BattleScreenViewBindings battleScreenViewBinding, BattleAnimationListViewBindings battleAnimationListViewBindings, BattleSpecialAnimationsViewBindings battleSpecialAnimationsViewBindings, bool useBrightScheme, int soundVolumeInPercent)
		{
			base.ActivateRenderer(battleScreenViewBinding, battleAnimationListViewBindings, battleSpecialAnimationsViewBindings, useBrightScheme, soundVolumeInPercent);
			// Clicks completed on the maximized-card container go to the handler that closes the
			// maximized view.
			this.battleScreenViewBinding.clickAndDragContainer3dMaximizedCards.onObjectClickComplete += OnMaximizedBigCardClickComplete;
		}

		protected override ICardCoordinatesHelper CreateCardCoordinatesHelper()
		{
			return new CardCoordinatesHelperMobile();
		}

		public override void DestroyGame()
		{
			base.DestroyGame();
			// Without this the input hook would keep running after the game is destroyed.
			UICamera.onCustomInput -= OnGlobalCustomInputMobile;
			isDragHandCardMode = false;
		}

		protected override void UpdateClickAndDragControlForMaxmizedCards()
		{
			ClickAndDragContainer clickAndDragContainer3dMaximizedCards = base.battleScreenViewBinding.clickAndDragContainer3dMaximizedCards;
			// With one card there is nothing to scroll. Only counts of 2 and 3 set containerMaxX;
			// other counts keep whatever limit was set before.
			clickAndDragContainer3dMaximizedCards.horizontalContainerDraggingEnabled = currentMaximizedFieldBigCardMeshVos.Count > 1;
			clickAndDragContainer3dMaximizedCards.transform.localPosition = new Vector3(0f, 0f, 0f);
			if (currentMaximizedFieldBigCardMeshVos.Count == 3)
			{
				clickAndDragContainer3dMaximizedCards.containerMaxX = 820f;
			}
			if (currentMaximizedFieldBigCardMeshVos.Count == 2)
			{
				clickAndDragContainer3dMaximizedCards.containerMaxX = 530f;
			}
			HideTutorialTexts();
		}

		protected override void ChangeHandCardInteractionMode(bool playingCardsPossible, int playedHandCardSlot)
		{
			base.ChangeHandCardInteractionMode(playingCardsPossible, playedHandCardSlot);
			// Removing first means the hook is never subscribed twice; removing an absent delegate
			// does nothing.
			UICamera.onCustomInput -= OnGlobalCustomInputMobile;
			if (playingCardsPossible)
			{
				UICamera.onCustomInput += OnGlobalCustomInputMobile;
			}
		}

		protected override void AddHandCardEventListeners(BattleScreenCardVo battleScreenCardVo)
		{
			// Both click handlers are cleared first so repeated calls never stack listeners.
			RemoveAllEventListenersFromCard(battleScreenCardVo);
			UIEventListener.Get(battleScreenCardVo.mainCardMeshVo.GetClickableSubGameObject()).onClick += OnClickHandCardMobile;
		}

		protected override void AddFieldCardEventListeners(BattleScreenCardVo battleScreenCardVo)
		{
			// Index -1 is looked up along with each attached index, giving Count + 1 lookups; with
			// no attached meshes only -1 is visited.
			for (int i = -1; i < battleScreenCardVo.attachedCardMeshVos.Count; i++)
			{
				CardMeshVo cardMeshVoFromBattleScreenCard = GetCardMeshVoFromBattleScreenCard(battleScreenCardVo, i);
				UIEventListener.Get(cardMeshVoFromBattleScreenCard.GetClickableSubGameObject()).onClick += OnClickFieldCardMobile;
			}
		}

		protected override void RemoveAllEventListenersFromCard(BattleScreenCardVo battleScreenCardVo)
		{
			for (int i = -1; i < battleScreenCardVo.attachedCardMeshVos.Count; i++)
			{
				CardMeshVo cardMeshVoFromBattleScreenCard = GetCardMeshVoFromBattleScreenCard(battleScreenCardVo, i);
				if (cardMeshVoFromBattleScreenCard != null && cardMeshVoFromBattleScreenCard.smallCardGameObject != null)
				{
					UIEventListener.Get(cardMeshVoFromBattleScreenCard.GetClickableSubGameObject()).onClick -= OnClickFieldCardMobile;
					UIEventListener.Get(cardMeshVoFromBattleScreenCard.GetClickableSubGameObject()).onClick -= OnClickHandCardMobile;
				}
			}
		}

		public override void SimulateOnHoverOwnLordDesktop(bool mouseInside)
		{
			throw new InvalidOperationException("Not implemented for mobile Version");
		}

		protected void OnClickHandCardMobile(object sender)
		{
			// Taps are ignored in any interaction mode other than OWN_TURN.
			if (!(interactionMode != "OWN_TURN"))
			{
				RemoveAllBigCardsCard(true);
				HideTutorialTexts();
				for (int i = 0; i < handCards.Count; i++)
				{
					// Compares by reference; the first hand card whose clickable object is the
					// sender is shown.
					if ((object)handCards[i].mainCardMeshVo.GetClickableSubGameObject() == sender)
					{
						ShowBigMaximizedHandCard(i);
						break;
					}
				}
			}
		}

		protected void OnGlobalCustomInputMobile()
		{
			Camera camera3d = base.battleScreenViewBinding.camera3d;
			bool mouseButtonDown = Input.GetMouseButtonDown(0);
			bool mouseButtonUp = Input.GetMouseButtonUp(0);
			UICamera.MouseOrTouch mouseOrTouch = null;
			// The Windows player and the editor read mouse 0; other platforms read touch 0.
			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor)
			{
				mouseOrTouch = UICamera.GetMouse(0);
			}
			else
			{
				mouseOrTouch = UICamera.GetTouch(0);
				if (mouseButtonUp)
				{
					mouseOrTouch = backupOldUsedTouchData;
				}
				else
				{
					backupOldUsedTouchData = mouseOrTouch;
				}
			}
			// Idle frames exit here, so the rest runs only on a press or during a drag, including
			// its release frame.
			if (!isDragHandCardMode && !mouseButtonDown)
			{
				return;
			}
			// The plane passes through the first own-hand slot and faces -z; if the ray misses it,
			// the point stays at the origin.
			PositionAndRotationVo positionAndRotationVo = cardCoordinatesHelper.CalcCardPosition("OWN_HAND", 0, false, -1);
			Vector3 position = clickAndDragContainerFieldCards.transform.TransformPoint(positionAndRotationVo.localPosition);
			Plane plane = new Plane(new Vector3(0f, 0f, -1f), position);
			Vector3 zero = new Vector3();
			Ray ray = camera3d.ScreenPointToRay(mouseOrTouch.pos);
			float enter = 0f;
			if (plane.Raycast(ray, out enter))
			{
				zero = ray.GetPoint(enter);
			}
			Vector3 vector = camera3d.transform.InverseTransformPoint(zero);
			float num = mouseOrTouch.pos.x - initialDownTouchPosition.x;
			float num2 = mouseOrTouch.pos.y - initialDownTouchPosition.y;
			// Straight-line screen distance from the press; a move of (30, 40) pixels gives 50.
			float num3 = Mathf.Sqrt(num * num + num2 * num2);
			if (mouseButtonDown && mouseOrTouch.current != null)
			{
				for (int i = 0; i < handCards.Count; i++)
				{
					// Grey tutorial cards cannot be dragged. The loop does not break, so if
					// several cards matched, the last would win.
					if (handCards[i].mainCardMeshVo.GetClickableSubGameObject() == mouseOrTouch.current && !handCards[i].mainCardMeshVo.isGreyTutorialCard)
					{
						draggedHandCardIndex = i;
						isDragHandCardMode = true;
						PositionAndRotationVo previewFieldPositionForHandCard = GetPreviewFieldPositionForHandCard(handCards[i].mainCardMeshVo.GetCardServerDataVo().type, true);
						if (previewFieldPositionForHandCardMarker == null)
						{
							previewFieldPositionForHandCardMarker = NGUITools.AddChild(clickAndDragContainerFieldCards.gameObject, base.battleSpecialAnimationsViewBindings.prefabCardIndicatorPlacement);
							AdjustGUIAnimationsWithFixedSpeed(previewFieldPositionForHandCardMarker);
						}
						NGUITools.SetActive(previewFieldPositionForHandCardMarker, true);
						previewFieldPositionForHandCardMarker.transform.localPosition = previewFieldPositionForHandCard.localPosition;
						previewFieldPositionForHandCardMarker.transform.localRotation = previewFieldPositionForHandCard.localRotation;
						initialDownTouchPosition = mouseOrTouch.pos;
						// The offset is taken in camera-local space, the same space as vector
						// below.
						dragCardLocalCoordOffset = handCards[draggedHandCardIndex].mainCardMeshVo.smallCardGameObject.transform.localPosition - vector;
					}
				}
			}
			else if (mouseButtonUp)
			{
				isDragHandCardMode = false;
				// The threshold is 10% of screen height; on a 1080-pixel-high screen a release
				// more than 108 pixels from the press plays the card.
				if (num3 > (float)Screen.height * 0.1f)
				{
					// Interaction switches to waiting before PLAY_HAND_CARD is raised with the
					// dragged index.
					ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", draggedHandCardIndex);
					if (onBattleScreenRenderEvent != null)
					{
						onBattleScreenRenderEvent(new BattleScreenEvent("PLAY_HAND_CARD", draggedHandCardIndex, 0, 0));
					}
				}
				else
				{
					// A short drag counts as cancelled and the hand is laid out again.
					ResortHandBattleScreenCards(true);
				}
				draggedHandCardIndex = -1;
				NGUITools.SetActive(previewFieldPositionForHandCardMarker, false);
			}
			else if (isDragHandCardMode)
			{
				// Each frame of the drag moves the card to the pointer plus the stored offset.
				handCards[draggedHandCardIndex].mainCardMeshVo.smallCardGameObject.transform.localPosition = vector + dragCardLocalCoordOffset;
			}
		}

		protected void OnClickFieldCardMobile(GameObject sender)
		{
			BattleScreenCardVo battleScreenCardFromClickedOrHoveredGameObject = GetBattleScreenCardFromClickedOrHoveredGameObject(sender);
			CardMeshVo cardMeshVo = battleScreenCardFromClickedOrHoveredGameObject.mainCardMeshVo;
			// The main mesh is moved to the maximized slot before the big-card view is built from
			// it.
			MoveBattleCardMeshVoToPosition(cardMeshVo, null, "MAXIMIZED_CARD", -1, -1, true, 0f);
			ShowSelectedFieldCardsAsBigCards(battleScreenCardFromClickedOrHoveredGameObject, cardMeshVo, true);
		}

		protected void OnMaximizedBigCardClickComplete(GameObject sender)
		{
			// A null sender counts as a closing click, as does a click on any maximized card.
			bool flag = sender == null;
			for (int i = 0; i < currentMaximizedFieldBigCardMeshVos.Count; i++)
			{
				if (currentMaximizedFieldBigCardMeshVos[i].GetClickableSubGameObject() == sender)
				{
					flag = true;
				}
			}
			if (flag)
			{
				HideCardActiveMarker();
				RemoveAllBigCardsCard(true);
				ShowTutorialTexts();
			}
		}
	}
}
