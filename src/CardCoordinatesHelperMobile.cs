/*
 * Computes where each battle-screen card and the camera should be for the mobile layout, from
 * fixed pose constants plus per-slot offsets. CalcCardPosition maps a position type, slot, flying
 * flag and attached-card index to a pose. Hand and maximized poses are shifted by the field-card
 * container's local x, which UpdateClickAndDragContainerFieldCards sets beforehand. A missing
 * container or an out-of-range hand slot sends a diagnostic report to the server through
 * DebugTools. GetCameraStandardPosition picks a camera pose from the widest card row and the
 * screen ratio.
 */
using System;

using UnityEngine;

namespace Dorrefen {
	public class CardCoordinatesHelperMobile : ICardCoordinatesHelper {

		/// <summary>
		/// Supplies the horizontal offset subtracted from hand and maximized-card x positions.
		/// CalcCardPosition reports to the server when it or its transform is null.
		/// </summary>
		protected ClickAndDragContainer clickAndDragContainerFieldCards;

		/// <summary>
		/// Recorded by GetCameraStandardPosition on each call.
		/// </summary>
		protected int maxCardsPerLine;
		
		protected PositionAndRotationVo OPPONENT_NEW_CARD_SOURCE = new PositionAndRotationVo(800f, 1200f, -1500f, -10f, 0f, 0f);
		protected PositionAndRotationVo OPPONENT_DRAW_CARD_OUTSIDE_TARGET = new PositionAndRotationVo(1200f, 2500f, -400f, 0f, 180f, 270f);

		/// <summary>
		/// Fixed y shift for a card attached to a vampire lord or dark gift, whatever its attached
		/// index.
		/// </summary>
		protected float ATTACHED_CARD_INDEX_LORD_Y_OFFSET = 80f;
		/// <summary>
		/// This and the next value are per-index y and z steps for cards attached to creatures.
		/// They are applied (index+1) times, so even index 0 is offset from the creature.
		/// </summary>
		protected float ATTACHED_CARD_INDEX_Y_OFFSET = 28f;
		protected float ATTACHED_CARD_INDEX_Z_DEPTH_OFFSET = 4f;
		/// <summary>
		/// Horizontal spacing between consecutive artifact, played-card and creature slots.
		/// </summary>
		protected float FIELD_CARD_INDEX_X_OFFSET = 340f;

		protected PositionAndRotationVo OWN_VAMPIRE_LORD_POSITION = new PositionAndRotationVo(-295f, 520f, -35f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OWN_LOCATION_POSITION = new PositionAndRotationVo(420f, 170f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OWN_ARTIFACTS_START_POSITION = new PositionAndRotationVo(760f, 170f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OWN_CREATURES_START_POSITION = new PositionAndRotationVo(300f, 635f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		/// <summary>
		/// Each card in a draw stack is placed 2 units further in x per slot.
		/// </summary>
		protected PositionAndRotationVo OWN_DRAW_STACK_POSITION = new PositionAndRotationVo(-715f, 500f, -200f, 0f, 90f, 270f, 1.3f, 1.3f);
		protected PositionAndRotationVo OWN_UNUSED_ITEM_STACK_POSITION = new PositionAndRotationVo(-280f, 100f, -4f, 0f, 0f, 90f);
		protected PositionAndRotationVo OPPONENT_VAMPIRE_LORD_POSITION = new PositionAndRotationVo(-295f, 1370f, -35f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OPPONENT_LOCATION_POSITION = new PositionAndRotationVo(420f, 1750f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OPPONENT_ARTIFACTS_START_POSITION = new PositionAndRotationVo(760f, 1750f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OPPONENT_CREATURES_START_POSITION = new PositionAndRotationVo(300f, 1240f, 0f, 0f, 0f, 0f, 1.3f, 1.3f);
		protected PositionAndRotationVo OPPONENT_DRAW_STACK_POSITION = new PositionAndRotationVo(-715f, 1400f, -200f, 0f, 90f, 270f, 1.3f, 1.3f);
		protected PositionAndRotationVo OPPONENT_UNUSED_ITEM_STACK_POSITION = new PositionAndRotationVo(-280f, 1800f, -4f, 0f, 0f, 90f);

		/// <summary>
		/// Added to y, not z, for flying creatures.
		/// </summary>
		protected float FLY_CREATURE_Z_OFFSET = 30f;

		protected Rect OUTSIDE_HAND_CARDS_HIT_TEST_ONE_SIZE = new Rect(0f, 0f, 1150f, 1300f);
		protected PositionAndRotationVo OUTSIDE_HAND_CARDS_HIT_TEST_ONE = new PositionAndRotationVo(-450f, 0f, -1100f, 0f, 0f, 0f);

		protected Rect OUTSIDE_HAND_CARDS_HIT_TEST_TWO_SIZE = new Rect(0f, 0f, 750f, 550f);
		protected PositionAndRotationVo OUTSIDE_HAND_CARDS_HIT_TEST_TWO = new PositionAndRotationVo(450f, 300f, -1100f, 0f, 0f, 0f);

		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_MAXIZED_CARD = new PositionAndRotationVo(-150f, 10f, -490f, 0f, 0f, 0f);

		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_ONE = new PositionAndRotationVo(310f, -200f, -1206f, 0f, -26f, 0f, 0.8f, 0.8f);
		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_TWO = new PositionAndRotationVo(400f, -155f, -1204f, 0f, -13f, 0f, 0.8f, 0.8f);
		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_THREE = new PositionAndRotationVo(500f, -130f, -1202f, 0f, 0f, 0f, 0.8f, 0.8f);

		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_ONE_MINIMIZED = new PositionAndRotationVo(615f, -320f, -1206f, 0f, -16f, 0f, 0.3f, 0.3f);
		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_TWO_MINIMIZED = new PositionAndRotationVo(635f, -310f, -1204f, 0f, -8f, 0f, 0.3f, 0.3f);
		protected PositionAndRotationVo CAMERA_CENTER_OFFSET_OWN_HAND_CARD_THREE_MINIMIZED = new PositionAndRotationVo(655f, -305f, -1202f, 0f, 0f, 0f, 0.3f, 0.3f);

		/// <summary>
		/// The desktop subclass overwrites this value and the following spacing, hand poses,
		/// blocking collider and preview marker scale in its constructor.
		/// </summary>
		protected PositionAndRotationVo MAXIMIZED_CARD_POSITION = new PositionAndRotationVo(900f, 960f, -2000f, 0f, 0f, 0f, 2f, 2f);
		protected int MAXMIZED_CARD_DIST_BETWEEN_MORE_CARDS = 500;
		/// <summary>
		/// Hand slots 0 to 4 map to these five poses in order; each sits one unit further along z
		/// than the one before.
		/// </summary>
		protected PositionAndRotationVo HAND_CARD_POS_1 = new PositionAndRotationVo(1790f, 565f, -500f, 0f, 0f, 30f, 1.25f, 1.25f);
		protected PositionAndRotationVo HAND_CARD_POS_2 = new PositionAndRotationVo(1965f, 655f, -501f, 0f, 0f, 20f, 1.25f, 1.25f);
		protected PositionAndRotationVo HAND_CARD_POS_3 = new PositionAndRotationVo(2155f, 715f, -502f, 0f, 0f, 10f, 1.25f, 1.25f);
		protected PositionAndRotationVo HAND_CARD_POS_4 = new PositionAndRotationVo(2350f, 740f, -503f, 0f, 0f, 0f, 1.25f, 1.25f);
		protected PositionAndRotationVo HAND_CARD_POS_5 = new PositionAndRotationVo(2540f, 725f, -504f, 0f, 0f, -10f, 1.25f, 1.25f);
		protected PositionAndRotationVo HAND_CARDS_BLOCKING_COLLIDER_POS = new PositionAndRotationVo(1700f, 1000f, -490f, 0f, 0f, 0f, 1f, 1f);

		protected float PREVIEW_MARKER_SCALE = 1f;
		
		public CardCoordinatesHelperMobile () {
		
		}
		
		public void UpdateClickAndDragContainerFieldCards (ClickAndDragContainer clickAndDragContainerFieldCards) {
			this.clickAndDragContainerFieldCards= clickAndDragContainerFieldCards;
		}

		public int GetMaximizedCardDistBetweenMoreCards () {
			return MAXMIZED_CARD_DIST_BETWEEN_MORE_CARDS;
		}

		public PositionAndRotationVo GetHandCardsBlockingColliderPos () {
			return HAND_CARDS_BLOCKING_COLLIDER_POS;
		}

		public float GetPreviewMarkerScale () {
			return PREVIEW_MARKER_SCALE;
		}

		/// <summary>
		/// Stores maxCardsPerLine and picks a camera pose whose x and distance grow with the widest
		/// row of cards. Screens that GlobalAppSettings reports as taller than 16:9 pull the camera
		/// further back by a ratio-based amount.
		/// </summary>
		public PositionAndRotationVo GetCameraStandardPosition (int maxCardsPerLine) {
			this.maxCardsPerLine = maxCardsPerLine;
			PositionAndRotationVo positionAndRotationVo = null;
			int changeForGound2D9To16 = 0;
			if (GlobalAppSettings.IsHeigherThan16To9ScreenRatio()) {
				// Width over height: 4:3 gives 1.33, below 1.35, so 900; 3:2 gives 1.5, so 500;
				// 16:10 gives 1.6, which is not below 1.6 but is below 1.7, so 250. A ratio of 1.7
				// or more adds nothing.
				float screenRatio = (1f * Screen.width) / Screen.height;
				if (screenRatio<1.35) {
					changeForGound2D9To16 = 900;
				} else if (screenRatio<1.52) {
					changeForGound2D9To16 = 500;
				} else if (screenRatio<1.6) {
					changeForGound2D9To16 = 350;
				} else if (screenRatio<1.7) {
					changeForGound2D9To16 = 250;
				}
			}
			int cameraPosZGroupCounter = 0;
			
			// Up to 8 cards the extra distance is applied once; wider groups scale it by 1 + 0.3
			// per group. For example, 12 cards at ratio 1.5 is group 2, so z = -5000 - 500*1.6 =
			// -5800, while 8 cards give -3426 - 500 = -3926.
			if (maxCardsPerLine<=8) {
				positionAndRotationVo = new PositionAndRotationVo(1136f, 960f, -3426f-changeForGound2D9To16, 0f, 0f, 0f);
			} else if (maxCardsPerLine<=11) {
				cameraPosZGroupCounter = 1;
				positionAndRotationVo = new PositionAndRotationVo(1550f, 960f, -4200f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			} else if (maxCardsPerLine<=14) {
				cameraPosZGroupCounter = 2;
				positionAndRotationVo = new PositionAndRotationVo(2050f, 960f, -5000f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			} else if (maxCardsPerLine<=17) {
				cameraPosZGroupCounter = 3;
				positionAndRotationVo = new PositionAndRotationVo(2570f, 960f, -6000f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			} else if (maxCardsPerLine<=20) {
				cameraPosZGroupCounter = 4;
				positionAndRotationVo = new PositionAndRotationVo(3170f, 960f, -7000f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			} else if (maxCardsPerLine<=23) {
				cameraPosZGroupCounter = 5;
				positionAndRotationVo = new PositionAndRotationVo(3650f, 960f, -7800f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			} else {
				cameraPosZGroupCounter = 6;
				positionAndRotationVo = new PositionAndRotationVo(4150f, 960f, -8700f-changeForGound2D9To16*(1+0.3f*cameraPosZGroupCounter), 0f, 0f, 0f);
			}
			
			return positionAndRotationVo;
		}

		/// <summary>
		/// Builds and sends a diagnostic report naming which part of the field-card container is
		/// missing, or "Other problem" if neither is.
		/// </summary>
		private void DebugProblemMessageToServer(string positionType, int slot, bool flyingCard, int attachedCardIndex=-1) {
			string errorMessage = "Other problem";
			if (this.clickAndDragContainerFieldCards==null) {
				errorMessage = "clickAndDragContainerFieldCards is null";
			} else if (this.clickAndDragContainerFieldCards.transform==null) {
				errorMessage = "clickAndDragContainerFieldCards.transform is null";
			}
			// Replaced so that the ToString call, when the report text is built, gets a non-null
			// string.
			if (positionType==null) {
				positionType = "null";
			}
			try {
				string infoCardPosText = "positionType="+ positionType.ToString()+ " slot="+slot.ToString()+ " flyingCard="+flyingCard.ToString()+ " attachedCardIndex="+attachedCardIndex.ToString();
				infoCardPosText = infoCardPosText+ "   "+DebugTools.battleStartedFrom;
				DebugTools.DebugSendClientExceptionToServer("CardCoordinatesHelperMobile", errorMessage, "CalcCardPosition", string.Empty, infoCardPosText, DebugTools.initGameInformation);
			} catch (Exception exc) {
				Debug.Log(exc.Message);
			}
			// Cleared after every report attempt, so the stored game information is attached only
			// to the first report after it was set.
			DebugTools.initGameInformation = string.Empty;
		}

		/// <summary>
		/// Returns a pose for the given position type, or null for an unrecognised type. slot
		/// selects a hand pose or steps along a row. An attachedCardIndex of -1 means the main
		/// card; larger values offset attached cards from it in y and z.
		/// </summary>
		public PositionAndRotationVo CalcCardPosition (string positionType, int slot, bool flyingCard, int attachedCardIndex=-1) {
			if (this.clickAndDragContainerFieldCards==null || this.clickAndDragContainerFieldCards.transform==null) {
				// send problem-info to server
				this.DebugProblemMessageToServer(positionType, slot, flyingCard, attachedCardIndex);
			}

			PositionAndRotationVo positionAndRotationVo;
			
			// The maximized pose is x-shifted by the container like hand cards. On screens that
			// GlobalAppSettings reports as 4:3, its z is fixed at -2600.
			if (positionType==CardPositionType.MAXIMIZED_CARD) {
				PositionAndRotationVo maxPos = MAXIMIZED_CARD_POSITION.Clone();
				maxPos.x = maxPos.x - this.clickAndDragContainerFieldCards.transform.localPosition.x;
				if (GlobalAppSettings.Is4To3ScreenRatio()) {
					maxPos.z = -2600f;
				}
				return maxPos;
			} else if (positionType==CardPositionType.OPPENENT_NEW_CARD_SOURCE) {
				return OPPONENT_NEW_CARD_SOURCE.Clone();
			} else if (positionType==CardPositionType.OPPONENT_DRAW_CARD_OUTSIDE_TARGET) {
				return OPPONENT_DRAW_CARD_OUTSIDE_TARGET.Clone();
			} else if (positionType==CardPositionType.OWN_HAND || positionType==CardPositionType.OWN_HAND_MINIMIZED) {
				PositionAndRotationVo posSrc = null;
				if (slot==0) {
					posSrc = HAND_CARD_POS_1;
				}
				if (slot==1) {
					posSrc = HAND_CARD_POS_2;
				}
				if (slot==2) {
					posSrc = HAND_CARD_POS_3;
				}
				if (slot==3) {
					posSrc = HAND_CARD_POS_4;
				}
				if (slot==4) {
					posSrc = HAND_CARD_POS_5;
				}
				// A slot outside 0 to 4 matches none of the poses above and triggers a server
				// report.
				if (slot<0 || slot>4) {
					Debug.Log("falscher slot fÃ¼r own-hand card "+slot);
					// send problem-info to server
					this.DebugProblemMessageToServer(positionType, slot, flyingCard, attachedCardIndex);
				}
				PositionAndRotationVo posToReturn = posSrc.Clone();
				// For example, slot 2 with the container at local x 200 gives 2155 - 200 = 1955.
				posToReturn.x = posToReturn.x - this.clickAndDragContainerFieldCards.transform.localPosition.x;
				return posToReturn;
			} else if (positionType==CardPositionType.OWN_VAMPIRE_LORD || positionType==CardPositionType.OWN_DARK_GIFT) {
				positionAndRotationVo = this.OWN_VAMPIRE_LORD_POSITION.Clone();
				// Any attached index, 0 or 5 alike, adds the same 80 to y and 4 to z.
				if (attachedCardIndex>-1) {
					positionAndRotationVo = this.OWN_VAMPIRE_LORD_POSITION.Clone();
					positionAndRotationVo.y += this.ATTACHED_CARD_INDEX_LORD_Y_OFFSET;
					positionAndRotationVo.z += this.ATTACHED_CARD_INDEX_Z_DEPTH_OFFSET;
				}
				return positionAndRotationVo;
			} else if (positionType==CardPositionType.OWN_LOCATION) {
				return this.OWN_LOCATION_POSITION.Clone();
			} else if (positionType==CardPositionType.OWN_ARTIFACT || positionType==CardPositionType.OWN_PLAYED_CARD) {
				positionAndRotationVo = this.OWN_ARTIFACTS_START_POSITION.Clone();
				// For example, slot 2 gives x = 760 + 2*340 = 1440.
				positionAndRotationVo.x += slot*this.FIELD_CARD_INDEX_X_OFFSET;
				return positionAndRotationVo;
			} else if (positionType==CardPositionType.OWN_CREATURE) {
				positionAndRotationVo = this.OWN_CREATURES_START_POSITION.Clone();
				positionAndRotationVo.x += slot*this.FIELD_CARD_INDEX_X_OFFSET;
				// For example, slot 1, flying, attachedCardIndex 1 gives x 300+340 = 640, y
				// 635+30+2*28 = 721, z 0+2*4 = 8.
				if (flyingCard) {
					positionAndRotationVo.y += this.FLY_CREATURE_Z_OFFSET;
				}
				if (attachedCardIndex>-1) {
					positionAndRotationVo.y += (attachedCardIndex+1)*ATTACHED_CARD_INDEX_Y_OFFSET;
					positionAndRotationVo.z += (attachedCardIndex+1)*ATTACHED_CARD_INDEX_Z_DEPTH_OFFSET;
					return positionAndRotationVo;
				} else {
					return positionAndRotationVo;
				}
			} else if (positionType==CardPositionType.OWN_DRAW_STACK) {
				positionAndRotationVo = this.OWN_DRAW_STACK_POSITION.Clone();
				// For example, slot 10 gives x = -715 + 20 = -695.
				positionAndRotationVo.x += slot*2;
				return positionAndRotationVo;
			} else if (positionType==CardPositionType.OWN_ITEMS) {
				return this.OWN_UNUSED_ITEM_STACK_POSITION.Clone();
			} else if (positionType==CardPositionType.OPPONENT_VAMPIRE_LORD || positionType==CardPositionType.OPPONENT_DARK_GIFT) {
				// Mirrors the own-lord branch, using the opponent base pose.
				if (attachedCardIndex>-1) {
					positionAndRotationVo = this.OPPONENT_VAMPIRE_LORD_POSITION.Clone();
					positionAndRotationVo.y += this.ATTACHED_CARD_INDEX_LORD_Y_OFFSET;
					positionAndRotationVo.z += this.ATTACHED_CARD_INDEX_Z_DEPTH_OFFSET;
					return positionAndRotationVo;
				} else {
					return this.OPPONENT_VAMPIRE_LORD_POSITION.Clone();
				}
			} else if (positionType==CardPositionType.OPPONENT_LOCATION) {
				return this.OPPONENT_LOCATION_POSITION.Clone();
			} else if (positionType==CardPositionType.OPPONENT_ARTIFACT || positionType==CardPositionType.OPPONENT_PLAYED_CARD) {
				positionAndRotationVo = this.OPPONENT_ARTIFACTS_START_POSITION.Clone();
				positionAndRotationVo.x += slot*this.FIELD_CARD_INDEX_X_OFFSET;
				return positionAndRotationVo;
			} else if (positionType==CardPositionType.OPPONENT_CREATURE) {
				positionAndRotationVo = this.OPPONENT_CREATURES_START_POSITION.Clone();
				// Same offsets as the own-creature branch, starting from the opponent creature
				// base pose.
				positionAndRotationVo.x += slot*this.FIELD_CARD_INDEX_X_OFFSET;
				if (flyingCard) {
					positionAndRotationVo.y += this.FLY_CREATURE_Z_OFFSET;
				}
				if (attachedCardIndex>-1) {
					positionAndRotationVo.y += (attachedCardIndex+1)*ATTACHED_CARD_INDEX_Y_OFFSET;
					positionAndRotationVo.z += (attachedCardIndex+1)*ATTACHED_CARD_INDEX_Z_DEPTH_OFFSET;
					return positionAndRotationVo;
				} else {
					return positionAndRotationVo;
				}
			} else if (positionType==CardPositionType.OPPENENT_DRAW_STACK) {
				positionAndRotationVo = this.OPPONENT_DRAW_STACK_POSITION.Clone();
				positionAndRotationVo.x += slot*2;
				return positionAndRotationVo;
			} else if (positionType==CardPositionType.OPPONENT_ITEMS) {
				return this.OPPONENT_UNUSED_ITEM_STACK_POSITION.Clone();
			}
			// Unknown position types, including null, fall through to here.
			return null;
		}
	}
}
