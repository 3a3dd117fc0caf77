/*
 * Lets the player destroy owned cards for blood pearls, or lock and unlock them, reusing the deck
 * editor's owned-card grid and filters. Activating with CardDestructionViewBindings sets up the
 * menu and the conversion-rate label, then requests the overview from the server. The response
 * fills deckManagerData, after which SwitchToCardDestructionOverview builds the grid and filters
 * and wires the popup buttons. Clicking a card with a usable copy stores it in selectedCard and
 * selectedCardViewBindings, then opens an unlock popup if it is locked, or a destroy popup with a
 * lock option if not. Each popup button sends one server request, and the response handler then
 * changes whichever card is selected when the response arrives.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


namespace Dorrefen {
	public class CardDestructionController : DeckEditorController, IBaseController, ICardDestructionController {



		/// <summary>
		/// Holds the object passed to ActivateController. SwitchToCardDestructionOverview later
		/// reassigns deckEditorViewBindings from a scene lookup, but this field keeps the
		/// activation object, which supplies the destroy popup and the conversion label.
		/// </summary>
		protected CardDestructionViewBindings cardDestructionViewBindings;

		/// <summary>
		/// Set only in OnCardClickComplete, and only for a card with at least one usable copy. It
		/// stays null until the first such click, and the popup buttons and all three response
		/// handlers read it.
		/// </summary>
		protected CardDataVo selectedCard;
		protected SmallCardViewBindings selectedCardViewBindings;

		/// <summary>
		/// Filled in SwitchToCardDestructionOverview from the children of the destroy popup. It is
		/// null before the overview response has been processed.
		/// </summary>
		protected DestroyCardPopupViewBindings destroyCardPopupViewBindings;

		public CardDestructionController(
			GameServerCommunicator 		gameServerCommunicator,
			RadialMenuHelper 			radialMenuHelper, 
			CachedTextureLoader 		textureLoader,
			SoundManager				soundManager,
			IAchievementManager         achievementManager,
			PlayerDataStorageVo 		playerDataVo,
			CoreDataStorageVo           coreDataStorageVo):
		base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo) {
		}


		/// <summary>
		/// Entry point for this screen. Both binding fields start out as the same object, and the
		/// card view is only built later, when the overview request's response arrives.
		/// </summary>
		public void ActivateController(CardDestructionViewBindings deckEditorViewBindings) {
			this.ActivateSharedControllerFunctions(deckEditorViewBindings);

			this.deckEditorViewBindings = deckEditorViewBindings;
			this.cardDestructionViewBindings = deckEditorViewBindings;

			this.radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			this.cardDestructionViewBindings.labelConversionRate.text = createConversionRateLabel();

			this.ShowCardDestructionOverview();

		}

		/// <summary>
		/// The base signature always throws, so callers must use the CardDestructionViewBindings
		/// overload, which also sets the destruction-specific fields.
		/// </summary>
		public override void ActivateController(DeckEditorViewBindings deckEditorViewBindings) {
			throw new InvalidOperationException("You must call ActivateController(CardDestructionViewBindings) instead ");
		}

		public override string[] GetNeededAssetBundles() {
			return new string[] {"DeckEditorAtlas", "DeckEditorBgAtlas", "DeckEditorTwoAndShopBgAtlas" };
		}


		protected void ShowCardDestructionOverview() {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			//add a random element to the call, so the browser will not cache the request
			System.Random random = new System.Random ();
			parameters.Add ("rand", "" + random.Next (0, 1000));


			String requestString = "deckManager/showCardDestructionOverview";
			// The response comes back through ProcessShowCardDestructionOverviewResponse, which
			// needs this request's data before the view can be built.
			this.gameServerCommunicator.ProcessJSONHttpQuery(requestString, parameters, ProcessShowCardDestructionOverviewResponse, true);

		}



		/// <summary>
		/// deckManagerData is cleared first and then filled through the out parameter of
		/// CheckResponseError. The view is built and the scene-change overlay hidden only when no
		/// error is reported, so on an error the overlay stays up.
		/// </summary>
		protected void ProcessShowCardDestructionOverviewResponse(Response response) {
			this.deckManagerData = null;
			if(!CheckResponseError(response, out this.deckManagerData, true)) {
				this.SwitchToCardDestructionOverview();
				this.HideSceneChangeOverlay();
			}
		}



		/// <summary>
		/// Only the server request is sent here. The local lock flags change in
		/// ProcessLockCardResponse, once the server has accepted the change.
		/// </summary>
		protected void LockCard(int cardId) {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			//add a random element to the call, so the browser will not cache the request
			System.Random random = new System.Random ();
			parameters.Add ("rand", "" + random.Next (0, 1000));

			parameters.Add("itemId", ""+cardId);

			String requestString = "deckManager/lockItem";
			this.gameServerCommunicator.ProcessJSONHttpQuery(requestString, parameters, ProcessLockCardResponse, true);
		}

		protected void ProcessLockCardResponse(Response response) {
			this.deckManagerData = null;

			if(!CheckResponseError(response, out this.deckManagerData, true)) {
				// Both the mesh and the cached card data are flagged, so the grid shows the lock
				// and the next click on this card opens the unlock popup instead of the destroy
				// popup.
				this.selectedCardViewBindings.cardMeshVo.locked = true;
				this.selectedCard.locked = true;

				ShowMessage(this.deckManagerData.data.message);
			}
		}


		protected void UnlockCard(int cardId) {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			//add a random element to the call, so the browser will not cache the request
			System.Random random = new System.Random ();
			parameters.Add ("rand", "" + random.Next (0, 1000));

			parameters.Add("itemId", ""+cardId);

			String requestString = "deckManager/unlockItem";
			this.gameServerCommunicator.ProcessJSONHttpQuery(requestString, parameters, ProcessUnlockCardResponse, true);
		}

		/// <summary>
		/// Undoes the two flags set by ProcessLockCardResponse, so the card can be offered for
		/// destruction again. This happens only after a response without an error.
		/// </summary>
		protected void ProcessUnlockCardResponse(Response response) {
			this.deckManagerData = null;
			if(!CheckResponseError(response, out this.deckManagerData, true)) {
				ShowMessage(this.deckManagerData.data.message);
				this.selectedCardViewBindings.cardMeshVo.locked = false;
				this.selectedCard.locked = false;
			}
		}




		protected void DestroyCard(int cardId) {
			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			//add a random element to the call, so the browser will not cache the request
			System.Random random = new System.Random ();
			parameters.Add ("rand", "" + random.Next (0, 1000));

			parameters.Add("itemId", ""+cardId);

			String requestString = "deckManager/destroyItem";
			this.gameServerCommunicator.ProcessJSONHttpQuery(requestString, parameters, ProcessDestroyCardResponse, true);
		}

		/// <summary>
		/// On success, the returned playerVo refreshes player data and currencies, which is how the
		/// pearls earned appear in the menu bars.
		/// </summary>
		protected void ProcessDestroyCardResponse(Response response) {
			this.deckManagerData = null;

			if(!CheckResponseError(response, out this.deckManagerData, true)) {
				this.UpdatePlayerDataAndMenuBarsAndCurrencies(deckManagerData.data.playerVo);

				//we are sure thate there is at least one of this type
				this.selectedCardViewBindings.cardMeshVo.useableQuantity--;
				// The card stays in the grid when its count reaches zero. For example, with one
				// usable copy the count goes 1 to 0, and from then on OnCardClickComplete ignores
				// clicks on it.
				this.selectedCard.useableQuantity--;

				ShowMessage(this.deckManagerData.data.message);
			}
		}






		/// <summary>
		/// Returns false only when this controller is already active and the incoming event is
		/// MENU_CARD_DESTRUCTION_OVERVIEW. Every other event yields true.
		/// </summary>
		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent) {
			if(this.activeController && comingMenuEvent.type == "MENU_CARD_DESTRUCTION_OVERVIEW") {
				return false;
			}
			return true;
		}



		/// <summary>
		/// Order matters here. The filter helper needs deckManagerData from the overview response,
		/// InitView must clear the maps before InitOwnedCards fills them, and FilterOwnedCards runs
		/// only after the filters are initialised.
		/// </summary>
		private void SwitchToCardDestructionOverview() {
			// Looks up the scene object by name and reads its bindings as the base
			// DeckEditorViewBindings type.
			this.deckEditorViewBindings = GameObject.Find("cardDestructionViewBindings").GetComponent<DeckEditorViewBindings>();

			this.confirmPopupViewBindings =  this.deckEditorViewBindings.confirmPopup.GetComponentInChildren<ConfirmPopupViewBindings>();
			this.destroyCardPopupViewBindings =  this.cardDestructionViewBindings.destroyCardPopup.GetComponentInChildren<DestroyCardPopupViewBindings>();

			this.deckEditorViewBindings.buttonShowUnuseable.value = false;

			// Passing true also searches inactive children, and the first match is taken.
			this.deckEditorFilterBindings = this.deckEditorViewBindings.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true)[0];
			this.clickAndDragContainerOwnedCards = this.deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer>();


			this.filterHelper = new DeckEditorFilterHelper(this.deckEditorFilterBindings, this.deckEditorViewBindings, this.deckManagerData, this.coreDataStorageVo);

			this.InitView();
			this.InitOwnedCards(false);

			this.deckEditorFilterBindings.filterCardSets.SetScale(0.9f);

			this.filterHelper.InitFilters();
			this.AddEventListener();



			// The shared confirm popup is used only as the unlock dialog on this screen, so its OK
			// and Cancel buttons are bound to unlocking.
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick += OnClickButtonUnlockCard;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick += OnClickButtonUnlockCancel;

			UIEventListener.Get(this.destroyCardPopupViewBindings.buttonLock.gameObject).onClick += OnClickButtonLockCard;
			UIEventListener.Get(this.destroyCardPopupViewBindings.buttonDestroy.gameObject).onClick += OnClickButtonDestroyCard;
			UIEventListener.Get(this.destroyCardPopupViewBindings.buttonCancel.gameObject).onClick += OnClickButtonDestroyCancel;

			UIEventListener.Get(this.deckEditorViewBindings.buttonEditDeckMode.gameObject).onClick += OnClickSwitchToDeckEditorMode;

			// Clicks on the glass pane behind an open popup go to OnClickGlassPane.
			UIEventListener.Get(this.globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;



			// Adds the radial menu's global blocking colliders to the owned-card container's
			// blocking list.
			this.AddBlockingCollidersFromMenu();
			this.FilterOwnedCards();



		}

		/// <summary>
		/// Resets the card lookup maps and popups before InitOwnedCards repopulates them. It opens
		/// the filter panel, turns off five filter groups and loads the localised filter labels.
		/// </summary>
		protected override void InitView() {
			this.slotDeckMap.Clear();
			this.indexAllCardsMap.Clear();
			this.slotDeckMap.Clear();

			this.indexInitializedCardMap.Clear();
			this.indexUninitializedCardMap.Clear();

			this.HideConfirmPopup();
			this.HideInformationPopup();

			this.deckEditorFilterBindings.buttonToggleFilter.value = true;
			NGUITools.SetActive(this.deckEditorFilterBindings.filterCreatureType.gameObject, false);
			NGUITools.SetActive(this.deckEditorFilterBindings.filterDamageType.gameObject, false);
			NGUITools.SetActive(this.deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
			NGUITools.SetActive(this.deckEditorFilterBindings.filterBloodlust.gameObject, false);
			NGUITools.SetActive(this.deckEditorFilterBindings.filterStructurePoints.gameObject, false);

			G.Message(this.deckEditorFilterBindings.labelFilterButton, "deckManager.filters");
			G.Message(this.deckEditorFilterBindings.labelCardType, "deckManager.cardGuide.cardType");


			// The localised text is stored in noAbility rather than shown here.
			this.noAbility = G.GetMessageText("deckManager.chooseAbility");


		}




		/// <summary>
		/// Builds one line per rarity, from common to legendary. Each line is prefixed with an NGUI
		/// colour tag such as [D1D1D1] and shows the localised rarity name, the pearl constant for
		/// that rarity and the localised currency name. Every line, including the last, ends with a
		/// newline.
		/// </summary>
		protected string createConversionRateLabel() {
			string conversionRateLabel = string.Empty;

			conversionRateLabel += "[D1D1D1]";
			conversionRateLabel += G.GetMessageText("rarity.common") + ": " + DorrefenConstants.PEARLS_FOR_COMMON_CARD + " " + G.GetMessageText("shop.bloodPearls");
			conversionRateLabel += "\n";

			conversionRateLabel += "[58DAA2]";
			conversionRateLabel += G.GetMessageText("rarity.uncommon") + ": " + DorrefenConstants.PEARLS_FOR_UNCOMMON_CARD + " " + G.GetMessageText("shop.bloodPearls");
			conversionRateLabel += "\n";

			conversionRateLabel += "[7DB8FF]";
			conversionRateLabel += G.GetMessageText("rarity.rare") + ": " + DorrefenConstants.PEARLS_FOR_RARE_CARD + " " + G.GetMessageText("shop.bloodPearls");
			conversionRateLabel += "\n";

			conversionRateLabel += "[CD7DFF]";
			conversionRateLabel += G.GetMessageText("rarity.epic") + ": " + DorrefenConstants.PEARLS_FOR_EPIC_CARD + " " + G.GetMessageText("shop.bloodPearls");
			conversionRateLabel += "\n";

			conversionRateLabel += "[FFB346]";
			conversionRateLabel += G.GetMessageText("rarity.legendary") + ": " + DorrefenConstants.PEARLS_FOR_LEGENDARY_CARD + " " + G.GetMessageText("shop.bloodPearls");
			conversionRateLabel += "\n";

			return conversionRateLabel;
		}


		protected void AddBlockingCollidersFromMenu() {
			// Passes true to GetGlobalBlockingColliders and appends the returned colliders to the
			// container's existing list.
			CustomList<Collider> globalBlockingCollider = radialMenuHelper.GetGlobalBlockingColliders(true);

			this.clickAndDragContainerOwnedCards.blockingOverlappingColliders.AddRange(globalBlockingCollider);
		}


		public override void ClearRessourcesBeforeSceneUnload() {
			// The base cleanup runs first, then the owned-card components created for the grid are
			// removed.
			base.ClearRessourcesBeforeSceneUnload();
			this.RemoveAllOwnedCardComponents();
		}



		/// <summary>
		/// Builds a small card mesh from the stored card definition on the SMALL_CARD_2D_GUI_LAYER
		/// layer, using the usable quantity and the lock flag from the server data, and with the
		/// level display turned on.
		/// </summary>
		protected override CardMeshVo CreateNewOwnedCard(int cardId, UIPanel parentContainer, float scale, int x, int y, int useableQuantity, int ownedQuantity, bool locked) {
			CardServerDataVo cardServerDataVo = this.coreDataStorageVo.GetCardDefinition(cardId);

			CardMeshVo cardMeshVo = new CardMeshVo (parentContainer.gameObject, this.textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true, useableQuantity, 0);
			cardMeshVo.locked = locked;
			this.UpdateCardMeshVoTransform (cardMeshVo, scale, x, y, cardId);

			cardMeshVo.showLevel = true;

			return cardMeshVo;
		}










		/// <summary>
		/// Clears any other popup and shows the glass pane first. It then relabels the shared
		/// confirm popup for unlocking and tweens it in from the top to y = 100.
		/// </summary>
		protected void ShowUnlockCardPopup() {
			this.HideAllPopups();
			this.ShowGlassPane();

			G.Message(this.confirmPopupViewBindings.labelButtonOk, "deckManager.unlockCard");
			G.Message(this.confirmPopupViewBindings.labelTitle, "deckManager.unlockCard");
			G.Message(this.confirmPopupViewBindings.labelText, "deckManager.cardStillLocked");

			Vector3 cardMaximizePosition = new Vector3(0.0f, 100.0f, 0.0f);

			this.TweenInPanelFromTop(this.deckEditorViewBindings.confirmPopup.gameObject, cardMaximizePosition);
		}

		/// <summary>
		/// Extends the base behaviour to also close this screen's confirm, destroy and card-guide
		/// popups and to remove any maximised big card.
		/// </summary>
		public override void HideAllPopups() {
			base.HideAllPopups();
			this.HideConfirmPopup();
			this.HideDestroyCardPopup();
			this.HideCardGuide();
			this.RemoveBigMaximizedCard();
		}


		/// <summary>
		/// The pearl reward comes from the case-sensitive rarity string. For example, "RARE" gives
		/// PEARLS_FOR_RARE_CARD, and an unlisted rarity leaves pearls at 0 in the text.
		/// </summary>
		protected void ShowDestroyCardPopup() {
			this.HideAllPopups();
			this.ShowGlassPane();

			int pearls = 0;
			if("COMMON" == this.selectedCard.cardServerDataVo.rarity) {
				pearls = DorrefenConstants.PEARLS_FOR_COMMON_CARD;
			} else if("UNCOMMON" == this.selectedCard.cardServerDataVo.rarity) {
				pearls = DorrefenConstants.PEARLS_FOR_UNCOMMON_CARD;
			} else if("RARE" == this.selectedCard.cardServerDataVo.rarity) {
				pearls = DorrefenConstants.PEARLS_FOR_RARE_CARD;
			} else if("EPIC" == this.selectedCard.cardServerDataVo.rarity) {
				pearls = DorrefenConstants.PEARLS_FOR_EPIC_CARD;
			} else if("LEGENDARY" == this.selectedCard.cardServerDataVo.rarity) {
				pearls = DorrefenConstants.PEARLS_FOR_LEGENDARY_CARD;
			}

			this.destroyCardPopupViewBindings.labelTitle.text = G.GetMessageText("deckManager.destroyCardAction") + "?";
			// The localised destroy text takes the card's name and the pearl amount as its format
			// arguments.
			G.Message(this.destroyCardPopupViewBindings.labelText, "deckManager.destroyCard", this.selectedCard.cardServerDataVo.textName, pearls);


			Vector3 cardMaximizePosition = new Vector3(0.0f, 100.0f, 0.0f);

			this.TweenInPanelFromTop(this.cardDestructionViewBindings.destroyCardPopup.gameObject, cardMaximizePosition);
		}

		protected void HideDestroyCardPopup() {
			NGUITools.SetActive(this.cardDestructionViewBindings.destroyCardPopup.gameObject, false);
		}




		/// <summary>
		/// Ignores null clicks and objects without SmallCardViewBindings. A card is selected only
		/// if its cached data shows a usable copy, so copies that are all placed in decks cannot be
		/// locked, unlocked or destroyed here.
		/// </summary>
		protected override void OnCardClickComplete(GameObject clickedCard) {
			if (clickedCard == null) {
				return;
			}

			SmallCardViewBindings cardVB = clickedCard.GetComponent<SmallCardViewBindings> ();
			if (cardVB != null) {
				int id = cardVB.cardMeshVo.GetCardId();


				//we can only use cards that are available (because not put into a deck)
				if(this.cardIdCardDataMap[id].useableQuantity > 0) {
					this.selectedCard = this.cardIdCardDataMap[id];
					this.selectedCardViewBindings = cardVB;

					if(this.selectedCard.locked) {
						this.ShowUnlockCardPopup();
					}
					else {
						if(this.selectedCard.useableQuantity > 0) {
							this.ShowDestroyCardPopup();
						}
					}

				}
			}
		}


		/// <summary>
		/// The request is sent before the popups are hidden. selectedCard is not cleared, because
		/// ProcessUnlockCardResponse still needs it.
		/// </summary>
		protected void OnClickButtonUnlockCard(GameObject clickedCard) {
			this.UnlockCard(this.selectedCard.cardServerDataVo.cardId);
			this.HideAllPopups();
		}

		protected void OnClickButtonLockCard(GameObject clickedCard) {
			this.LockCard(this.selectedCard.cardServerDataVo.cardId);
			this.HideAllPopups();
		}
		/// <summary>
		/// The pearl amount shown in the popup is only display text. The server response supplies
		/// the updated player data.
		/// </summary>
		protected void OnClickButtonDestroyCard(GameObject clickedCard) {
			this.DestroyCard(this.selectedCard.cardServerDataVo.cardId);
			this.HideAllPopups();
		}

		protected void OnClickButtonDestroyCancel(GameObject clickedCard) {
			this.HideAllPopups();
		}


		/// <summary>
		/// Leaves this screen through the radial menu's event dispatch rather than by switching
		/// views directly.
		/// </summary>
		protected void OnClickSwitchToDeckEditorMode(GameObject go) {
			this.radialMenuHelper.DispatchEvent("MENU_DECK_EDITOR");
		}
		protected void OnClickButtonUnlockCancel(GameObject clickedCard) {
			this.HideAllPopups();
		}
	}
}
