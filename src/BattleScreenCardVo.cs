/*
 * Holds the view state of one battle-screen card: its main mesh, the meshes of cards attached to
 * it, an optional draw-stack object, a flying-animation object, and its position type and slot.
 * DisposeMeshes tears all of these down. The two slot checks decide whether a creature can still
 * take a weapon or armour card.
 */
using System;


using UnityEngine;

namespace Dorrefen {
	public class BattleScreenCardVo {
		public CardMeshVo mainCardMeshVo;
		public CustomList<CardMeshVo> attachedCardMeshVos;
		public GameObject drawStackOnlyGameObject;
		public GameObject flyingAnimationGameObject;
		public string positionType;
		public int slotNumber;
		public bool flying;
		public bool blockOnlyFlyMovement;

		public BattleScreenCardVo (string positionType, int slotNumber, CardMeshVo mainCardMeshVo, GameObject drawStackOnlyGameObject) {
			this.positionType = positionType;
			this.slotNumber = slotNumber;
			this.mainCardMeshVo = mainCardMeshVo;
			this.drawStackOnlyGameObject = drawStackOnlyGameObject;
			this.attachedCardMeshVos = new CustomList<CardMeshVo>();
		}

		public void DisposeMeshes () {
			if (mainCardMeshVo!=null) {
				mainCardMeshVo.DisposeMeshes();
			}
			if (this.drawStackOnlyGameObject!=null) {
				UnityEngine.Object.Destroy(this.drawStackOnlyGameObject);
			}
			if (this.attachedCardMeshVos!=null) {
				foreach (CardMeshVo attachedCardMeshVo in this.attachedCardMeshVos) {
					attachedCardMeshVo.DisposeMeshes();
				}
			}
			// The list is nulled after disposal, so later slot checks skip the attachment loop.
			this.attachedCardMeshVos = null;
			this.DisposeFlyingMeshes();
		}

		public void DisposeFlyingMeshes () {
			if (this.flyingAnimationGameObject!=null) {
				UnityEngine.Object.Destroy(this.flyingAnimationGameObject);
			}
		}

		/// <summary>
		/// Returns true only for own or opponent creatures whose server data grants a weapon slot
		/// and that have no attached card of item type WEAPON. For example, a creature holding only
		/// an ARMOUR card still reports a free weapon slot.
		/// </summary>
		public bool HasFreeWeaponSlot () {
			if (positionType!=CardPositionType.OWN_CREATURE && positionType!=CardPositionType.OPPONENT_CREATURE) {
				return false;
			}
			if (mainCardMeshVo.GetCardServerDataVo().hasWeaponSlot==false) {
				return false;
			}
			if (this.attachedCardMeshVos!=null) {
				foreach (CardMeshVo attachedCardMeshVo in this.attachedCardMeshVos) {
					if (attachedCardMeshVo.GetItemType()=="WEAPON") {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same rule as HasFreeWeaponSlot, keyed on hasArmourSlot and item type ARMOUR.
		/// </summary>
		public bool HasFreeArmourSlot () {
			if (positionType!=CardPositionType.OWN_CREATURE && positionType!=CardPositionType.OPPONENT_CREATURE) {
				return false;
			}
			if (mainCardMeshVo.GetCardServerDataVo().hasArmourSlot==false) {
				return false;
			}
			if (this.attachedCardMeshVos!=null) {
				foreach (CardMeshVo attachedCardMeshVo in this.attachedCardMeshVos) {
					if (attachedCardMeshVo.GetItemType()=="ARMOUR") {
						return false;
					}
				}
			}
			return true;
		}

	}

}
