/*
 * Serves deck editing screens. It checks each card added against the deck rules, turns the edited
 * deck into a save request, and refreshes the deck list rows after the server replies. Picking
 * another deck goes from OnClickSelectedDeck to CheckIfDeckWasChanged. That loads the new slot at
 * once, or asks first through the shared confirm popup when the dirty flag is set. Popup buttons
 * get handlers with += just before a popup opens, and the button handlers remove them with -=, so
 * the set of handlers on a button depends on which flow opened the popup. oldSelectedDeckSlot is
 * the slot being edited and saved, and newSelectedDeckSlot is the slot to load next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorrefen
{
	using UnityEngine;
	
	public class DeckManagementBaseController : DeckSelectionBaseController, IBaseController
	{
		protected DeckEditorViewBindings deckEditorViewBindings;
		protected ConfirmSaveDeckPopupViewBindings confirmSaveDeckPopupViewBindings;
		protected ConfirmPopupViewBindings confirmPopupViewBindings;

		/// <summary>
		/// Deck manager data from the server. currentDeck supplies the name and the attack and
		/// defensive flags for the save popup, and is updated in place after a successful popup
		/// save.
		/// </summary>
		protected ShowDeckManagerVo deckManagerData;
		
		/// <summary>
		/// Sent as the slot of every save and used to find the deck list row to refresh.
		/// OnClickSelectedDeck compares it with the clicked slot, so clicking the deck already open
		/// does nothing.
		/// </summary>
		protected int oldSelectedDeckSlot;
		/// <summary>
		/// Set when a clear is confirmed. Cleared after a successful save or when leaving the
		/// screen without saving. While true, switching decks asks whether to save first.
		/// </summary>
		protected bool dirty;
		
		public DeckManagementBaseController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataStorageVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataStorageVo, coreDataStorageVo)
		{
		}
		
		/// <summary>
		/// Hides the deck list and asks the server for the deck manager data of
		/// newSelectedDeckSlot. The reply goes to ProcessLoadDeckResponse, which is empty here and
		/// overridden by subclasses.
		/// </summary>
		protected virtual void LoadSelectedDeck()
		{
			this.HideDecks(ANIMATION_TIME_DECKS, MOVED_PIXELS_X_DECKS_DECKEDITOR);
			
			int querySlot = this.newSelectedDeckSlot;
			
			Dictionary<string, string> queryData = new Dictionary<string, string>();
			System.Random r = new System.Random();
			// Random.Next excludes its upper bound, so rand is a value from 0 to 999.
			queryData.Add("rand", "" + r.Next(0, 1000));
			// A slot of -1 leaves the slot parameter out of the query.
			if (querySlot != -1)
			{
				queryData.Add("slot", "" + querySlot);
			}

			string url = "deckManager/showDeckManager";
			this.gameServerCommunicator.ProcessJSONHttpQuery(url, queryData, this.ProcessLoadDeckResponse, true);
		}
		
		protected virtual void ProcessLoadDeckResponse(Response response)
		{
		}
		
		/// <summary>
		/// With usePopupData true, the name and flags come from the save popup and the reply goes
		/// to ProcessSaveDeckResponse. With false, the stored current deck name is reused, no flags
		/// are sent, and the reply goes to ProcessSaveUnsavedDeckResponse.
		/// </summary>
		protected void SaveDeck(bool usePopupData = true)
		{
			Dictionary<string, string> queryData = new Dictionary<string, string>();
			
			System.Random r = new System.Random();
			queryData.Add("rand", "" + r.Next(0, 1000));
			
			if (usePopupData)
			{
				string deckName = this.confirmSaveDeckPopupViewBindings.deckName.value;
				queryData.Add("deckName", deckName);
				
				// When the deck is already the attack deck, OnClickButtonSaveDeck hides this
				// checkbox and shows a fixed checked image, and the activeDeck flag is left out of
				// the query.
				if (!this.deckManagerData.data.currentDeck.isAttackDeck)
				{
					bool isActiveDeck = this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.value;
					queryData.Add("activeDeck", isActiveDeck.ToString());
				}
				
				if (!this.deckManagerData.data.currentDeck.isDefensiveDeck)
				{
					bool isPvpDeck = this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.value;
					queryData.Add("defensiveDeck", isPvpDeck.ToString());
				}
			}
			else
			{
				queryData.Add("deckName", this.deckManagerData.data.currentDeck.name);
			}
			
			int slot = this.oldSelectedDeckSlot;
			queryData.Add("slot", slot.ToString());
			
			// Counts copies per card id. The card in the vampire panel is counted first, so a deck
			// card with the same id would raise that count to 2.
			Dictionary<int, int> quantitiesByCardId = new Dictionary<int, int>();
			
			// GetComponentInChildren returns the first match or null, so an empty vampire panel
			// adds nothing.
			SmallCardViewBindings vampireSmallCardViewBindings = this.deckEditorViewBindings.panelVampire.GetComponentInChildren<SmallCardViewBindings>();
			if (vampireSmallCardViewBindings != null)
			{
				quantitiesByCardId[vampireSmallCardViewBindings.cardMeshVo.GetCardId()] = 1;
			}
			
			SmallCardViewBindings[] smallCardsInDeck = this.deckEditorViewBindings.panelDeckCards.GetComponentsInChildren<SmallCardViewBindings>();
			
			for (int i = 0; i < smallCardsInDeck.Length; i++)
			{
				if (quantitiesByCardId.ContainsKey(smallCardsInDeck[i].cardMeshVo.GetCardId()))
				{
					quantitiesByCardId[smallCardsInDeck[i].cardMeshVo.GetCardId()]++;
				}
				else
				{
					quantitiesByCardId[smallCardsInDeck[i].cardMeshVo.GetCardId()] = 1;
				}
			}
			
			List<string> idsList = new List<string>();
			List<string> quantitiesList = new List<string>();
			
			// Both lists are filled in the same pass, so position n in cardIds matches position n
			// in quantities. For example, deck cards 12, 12, 40 give cardIds "12,40" and
			// quantities "2,1".
			foreach (int cardId in quantitiesByCardId.Keys)
			{
				idsList.Add(cardId.ToString());
				quantitiesList.Add(quantitiesByCardId[cardId].ToString());
			}
			
			queryData.Add("cardIds", string.Join(",", idsList.ToArray()));
			queryData.Add("quantities", string.Join(",", quantitiesList.ToArray()));
			
			string url = "deckManager/saveDeck";
			if (usePopupData)
			{
				this.gameServerCommunicator.ProcessJSONHttpQuery(url, queryData, this.ProcessSaveDeckResponse, true);
			}
			else
			{
				this.gameServerCommunicator.ProcessJSONHttpQuery(url, queryData, this.ProcessSaveUnsavedDeckResponse, true);
			}
		}
		
		/// <summary>
		/// When CheckResponseError returns false, dirty is cleared. The deck list row and
		/// currentDeck are refreshed only when the reply carries a message.
		/// </summary>
		protected void ProcessSaveDeckResponse(Response response)
		{
			SaveDeckVo vo;
			if (!this.CheckResponseError(response, out vo, true))
			{
				this.dirty = false;
				
				if (vo.data.message != null)
				{
					this.ShowMessage(vo.data.message);
					this.UpdateDecksDataAfterSave();
				}
			}
		}
		
		/// <summary>
		/// Same handling as ProcessSaveDeckResponse, but the refresh touches only the card count of
		/// the saved row, since this save sent no name or flag changes.
		/// </summary>
		protected void ProcessSaveUnsavedDeckResponse(Response response)
		{
			SaveDeckVo vo;
			if (!this.CheckResponseError(response, out vo, true))
			{
				this.dirty = false;
				
				if (vo.data.message != null)
				{
					this.ShowMessage(vo.data.message);
					this.UpdateDecksDataAfterUnsavedChangesSave();
				}
			}
		}
		
		protected void HideConfirmSavePopup()
		{
			if (this.deckEditorViewBindings.confirmSavePopup != null)
			{
				NGUITools.SetActive(this.deckEditorViewBindings.confirmSavePopup.gameObject, false);
			}
		}
		
		/// <summary>
		/// Decides whether the given card may join the deck panel. On the first rule broken it
		/// shows a message and returns false. The rules are: the panel is full at 29 cards, at most
		/// one legendary, unique cards once, and other cards up to four copies. Null bindings are
		/// reported to the server with the names of the null parts.
		/// </summary>
		protected bool IsDeckValid(SmallCardViewBindings smallCardViewBindings, CardServerDataVo smallCardServerData)
		{
			if (this.deckEditorViewBindings == null || this.deckEditorViewBindings.panelDeckCards == null)
			{
				string exceptionInfo = "";
				if (this.deckEditorViewBindings == null)
				{
					exceptionInfo += "deckEditorViewBindings is null";
				}
				
				if (this.deckEditorViewBindings != null && this.deckEditorViewBindings.panelDeckCards == null)
				{
					exceptionInfo += ", this.deckEditorViewBindings.panelDeckCards is null";
				}

				DebugTools.DebugSendClientExceptionToServer("DeckManagementBaseController", exceptionInfo, "");
			}
			
			// Passing true includes inactive children, unlike the count in
			// GetNumCardsInCurrentDeck.
			SmallCardViewBindings[] cardsInDeck = this.deckEditorViewBindings.panelDeckCards.GetComponentsInChildren<SmallCardViewBindings>(true);
			
			if (cardsInDeck == null || smallCardServerData == null || smallCardViewBindings == null || smallCardViewBindings.cardMeshVo == null)
			{
				string exceptionInfo = "";
				
				if (cardsInDeck == null)
				{
					exceptionInfo += "cardsInDeck is null";
				}
				
				if (smallCardServerData == null)
				{
					exceptionInfo += ", smallCardServerData is null";
				}
				
				if (smallCardViewBindings == null)
				{
					exceptionInfo += ", smallCardViewBindings is null";
				}
				
				if (smallCardViewBindings != null && smallCardViewBindings.cardMeshVo == null)
				{
					exceptionInfo += ", smallCardViewBindings.cardMeshVo is null";
				}

				DebugTools.DebugSendClientExceptionToServer("DeckManagementBaseController", exceptionInfo, "");
			}
			
			int numCardsInDeck = cardsInDeck.Length;
			
			// Vampire cards skip the size check because they sit in their own panel. With 29 panel
			// cards plus a vampire, GetNumCardsInCurrentDeck gives 30.
			if (smallCardViewBindings.cardMeshVo.GetItemType() != "VAMPIRE" && numCardsInDeck == 29)
			{
				this.ShowMessage(G.GetMessageText("deckManager.deckFull"));
				return false;
			}
			
			var numOfLegendaries = 0;
			var numberOfCopies = 0;
			foreach (var alreadyAddedCard in cardsInDeck)
			{
				if (alreadyAddedCard == null || alreadyAddedCard.cardMeshVo == null)
				{
					string exceptionInfo = "";
					if (alreadyAddedCard == null)
					{
						exceptionInfo += "alreadyAddedCard is null";
					}
					else if (alreadyAddedCard.cardMeshVo == null)
					{
						exceptionInfo += "alreadyAddedCard.cardMeshVo is null";
					}

					DebugTools.DebugSendClientExceptionToServer("DeckManagementBaseController", exceptionInfo, "");
				}
				
				// A card counts as a copy when the ids are equal, when its id is the new card's
				// base id, or when its base id is the new card's id. For example, adding card 7
				// with base 3 counts cards with id 7, cards with id 3, and cards whose base is 7.
				if (alreadyAddedCard.cardMeshVo.GetCardId() == smallCardViewBindings.cardMeshVo.GetCardId() || 
				    alreadyAddedCard.cardMeshVo.GetCardId() == smallCardServerData.baseCardId ||
				    alreadyAddedCard.cardMeshVo.GetCardServerDataVo().baseCardId == smallCardServerData.cardId)
				{
					numberOfCopies++;
				}

				
				// Legendaries are counted across the whole deck panel, whatever their id.
				if (alreadyAddedCard.cardMeshVo.GetCardServerDataVo().rarity == "LEGENDARY")
				{
					numOfLegendaries++;
				}
			}
			
			// Any second legendary is refused, even a different card.
			if(numOfLegendaries >= 1 && smallCardServerData.rarity == "LEGENDARY")
			{
				this.ShowMessage(G.GetMessageText("deckManager.oneLegendary"));
				return false;
			}
			
			// numberOfCopies counts only cards already in the panel. A unique card is refused once
			// one copy is there, and other cards once four are there, which blocks a fifth.
			if (smallCardViewBindings.cardMeshVo.isUnique())
			{
				if (numberOfCopies >= 1)
				{
					this.ShowMessage(G.GetMessageText("deckManager.cardUnique"));
					return false;
				}
			}
			else
			{
				if (numberOfCopies >= 4)
				{
					this.ShowMessage(G.GetMessageText("deckManager.cardAlreadyFourTimesIncluded"));
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Builds the deck list from the owned decks and the current deck, with OnClickSelectedDeck
		/// as the click handler for each deck.
		/// </summary>
		protected void InitDeckList()
		{
			this.InitDeckList(this.deckManagerData.data.ownedDecks, this.deckManagerData.data.currentDeck, this.OnClickSelectedDeck, true);
		}
		
		protected void HideConfirmPopup()
		{
			if (this.deckEditorViewBindings.confirmPopup != null)
			{
				NGUITools.SetActive(this.deckEditorViewBindings.confirmPopup.gameObject, false);
			}
		}
		
		/// <summary>
		/// Closes the other popups and any enlarged card, then shows the glass pane before the
		/// tween. Callers set the popup's local position first, and that position is what is passed
		/// to TweenInPanelFromTop.
		/// </summary>
		protected virtual void ShowConfirmPopup()
		{
			this.HideInformationPopup();
			this.HideConfirmSavePopup();
			
			this.RemoveBigMaximizedCard();
			this.ShowGlassPane();
			
			this.TweenInPanelFromTop(this.deckEditorViewBindings.confirmPopup.gameObject, this.deckEditorViewBindings.confirmPopup.transform.localPosition);
		}
		
		/// <summary>
		/// Mirror of ShowConfirmPopup for the save popup. It hides the confirm popup instead of the
		/// save popup.
		/// </summary>
		protected void ShowConfirmSavePopup()
		{
			this.HideInformationPopup();
			this.HideConfirmPopup();
			
			this.RemoveBigMaximizedCard();
			this.ShowGlassPane();
			
			this.TweenInPanelFromTop(this.deckEditorViewBindings.confirmSavePopup.gameObject, this.deckEditorViewBindings.confirmSavePopup.transform.localPosition);
		}
		
		/// <summary>
		/// Totals the vampire panel and the deck panel. Without the true argument, Unity's
		/// GetComponentsInChildren counts only active children.
		/// </summary>
		protected int GetNumCardsInCurrentDeck()
		{
			SmallCardViewBindings[] vampireSmallCardViewBindingsArray = this.deckEditorViewBindings.panelVampire.GetComponentsInChildren<SmallCardViewBindings>();
			SmallCardViewBindings[] smallCardViewBindings = this.deckEditorViewBindings.panelDeckCards.GetComponentsInChildren<SmallCardViewBindings>();
			return vampireSmallCardViewBindingsArray.Length + smallCardViewBindings.Length;
		}
		
		/// <summary>
		/// Only the card count label of the saved slot changes, because an unsaved-changes save
		/// keeps the stored name and sends no flags.
		/// </summary>
		protected void UpdateDecksDataAfterUnsavedChangesSave()
		{
			DeckImageBindings[] decks = this.deckEditorViewBindings.panelDecksContent.GetComponentsInChildren<DeckImageBindings>(true);

			foreach (var deck in decks)
			{
				if (deck.deckDataVo.slot == this.oldSelectedDeckSlot)
				{
					int numCards = this.GetNumCardsInCurrentDeck();
					deck.labelQuantityCards.text = "" + numCards;
				}
			}
		}
		
		/// <summary>
		/// Copies the save popup's name and checkbox values onto the saved slot's row and into
		/// currentDeck. When the saved deck became the attack or defensive deck, that marker is
		/// cleared on every other row, so one row shows each marker.
		/// </summary>
		protected void UpdateDecksDataAfterSave()
		{
			DeckImageBindings[] decks = this.deckEditorViewBindings.panelDecksContent.GetComponentsInChildren<DeckImageBindings>(true);
			
			bool changedAttackDeck = false;
			bool changedDefensiveDeck = false;
			
			foreach (var deck in decks)
			{
				if (deck.deckDataVo.slot == this.oldSelectedDeckSlot)
				{
					deck.labelDeckName.text = this.confirmSaveDeckPopupViewBindings.deckName.value;
					
					if (this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.value)
					{
						deck.labelActiveDeck.text = G.GetMessageText("deckManager.setAsAttackDeck");
						NGUITools.SetActive(deck.activeDeckImage.gameObject, true);
						changedAttackDeck = true;
					}
					else
					{
						deck.labelActiveDeck.text = string.Empty;
						NGUITools.SetActive(deck.activeDeckImage.gameObject, false);
					}
					
					if (this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.value)
					{
						deck.labelDefensiveDeck.text = G.GetMessageText("deckManager.setAsPvpDeck");
						NGUITools.SetActive(deck.defensiveDeckImage.gameObject, true);
						changedDefensiveDeck = true;
					}
					else
					{
						deck.labelDefensiveDeck.text = string.Empty;
						NGUITools.SetActive(deck.defensiveDeckImage.gameObject, false);
					}
					
					int numCards = this.GetNumCardsInCurrentDeck();
					deck.labelQuantityCards.text = "" + numCards;

					// The loop stops here, so only rows visited before the saved slot reach the
					// sprite check below.
					break;
				}
				
				// Those earlier rows show the full sprite if they hold currentDeck's slot and the
				// empty sprite otherwise.
				if (this.deckManagerData.data.currentDeck.slot == deck.deckDataVo.slot)
				{
					deck.deckImage.spriteName = "deck_full";
				}
				else
				{
					deck.deckImage.spriteName = "deck_empty";
				}
			}
			
			// A second pass over all rows is needed because rows after the saved slot were not
			// visited above.
			if (changedAttackDeck)
			{
				foreach (var deck in decks)
				{
					if (deck.deckDataVo.slot != this.oldSelectedDeckSlot)
					{
						deck.labelActiveDeck.text = string.Empty;
						NGUITools.SetActive(deck.activeDeckImage.gameObject, false);
					}
				}
			}
			
			if (changedDefensiveDeck)
			{
				foreach (var deck in decks)
				{
					if (deck.deckDataVo.slot != this.oldSelectedDeckSlot)
					{
						deck.labelDefensiveDeck.text = string.Empty;
						NGUITools.SetActive(deck.defensiveDeckImage.gameObject, false);
					}
				}
			}
			
			// Keeps currentDeck in step with the popup so a later save or unsaved-changes save
			// starts from the new name and flags.
			this.deckManagerData.data.currentDeck.name = this.confirmSaveDeckPopupViewBindings.deckName.value;
			this.deckManagerData.data.currentDeck.isAttackDeck = this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.value;
			this.deckManagerData.data.currentDeck.isDefensiveDeck = this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.value;
		}
		
		/// <summary>
		/// Marks the row of newSelectedDeckSlot with the full sprite and all other active rows as
		/// empty.
		/// </summary>
		protected void UpdateSelectedDeck()
		{
			DeckImageBindings[] decks = this.deckEditorViewBindings.panelDecksContent.GetComponentsInChildren<DeckImageBindings>();
			
			foreach (var deck in decks)
			{
				if (this.newSelectedDeckSlot == deck.deckDataVo.slot)
				{
					deck.deckImage.spriteName = "deck_full";
				}
				else
				{
					deck.deckImage.spriteName = "deck_empty";
				}
			}
		}
		
		/// <summary>
		/// When dirty, the confirm popup asks about unsaved changes: OK saves the old deck through
		/// SaveUnsavedDeck, and Cancel drops the changes and loads the new slot. Otherwise the new
		/// slot is marked and loaded at once.
		/// </summary>
		protected void CheckIfDeckWasChanged()
		{
			if (this.dirty)
			{
				this.confirmPopupViewBindings.labelTitle.text = string.Empty;
				G.Message(this.confirmPopupViewBindings.labelText, "deckManager.unsavedChanges");
				
				UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick += this.SaveUnsavedDeck;
				UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick += this.SkipSaveAndLoadDeck;
				
				// Sets the popup's position 100 units above the centre before it tweens in.
				this.deckEditorViewBindings.confirmPopup.cachedTransform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
				this.ShowConfirmPopup();
			}
			else
			{
				this.UpdateSelectedDeck();
				this.LoadSelectedDeck();
			}
		}
		
		/// <summary>
		/// Drops the unsaved changes, removes the handlers added by CheckIfDeckWasChanged, then
		/// marks and loads newSelectedDeckSlot.
		/// </summary>
		protected void SkipSaveAndLoadDeck(GameObject button)
		{
			this.HideAllPopups();
			
			// In C#, removing a delegate that was never added leaves the event unchanged. So this
			// removes whichever OK handler the flow attached.
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.ShowSavePopupForChangedDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.SaveUnsavedDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.SkipSaveAndLoadDeck;
			
			this.UpdateSelectedDeck();
			this.LoadSelectedDeck();
		}
		
		/// <summary>
		/// Closes the confirm popup, removes its handlers, and opens the save popup with the
		/// current deck's values.
		/// </summary>
		protected void ShowSavePopupForChangedDeck(GameObject button)
		{
			this.HideAllPopups();
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.ShowSavePopupForChangedDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.SkipSaveAndLoadDeck;
			
			this.OnClickButtonSaveDeck(button);
		}
		
		/// <summary>
		/// Clears dirty before asking radialMenuHelper to dispatch its last event again. A repeated
		/// dirty check then finds no changes and lets the navigation go through.
		/// </summary>
		protected void SkipSaveAndChangeScreen(GameObject button)
		{
			this.dirty = false;
			this.HideAllPopups();
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.SaveUnsavedDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.SkipSaveAndChangeScreen;
			
			this.radialMenuHelper.DispatchLastEventAgain();
		}
		
		/// <summary>
		/// Removes the handlers added by CheckIfDeckWasChanged and saves the old deck under its
		/// stored name, without the save popup.
		/// </summary>
		protected void SaveUnsavedDeck(GameObject button)
		{
			this.HideAllPopups();
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.SaveUnsavedDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.SkipSaveAndLoadDeck;
			
			this.SaveDeck(false);
		}
		
		/// <summary>
		/// Marks the deck as changed and removes the clear-deck handlers. It is virtual, so
		/// subclasses can add the clearing itself.
		/// </summary>
		protected virtual void OnClickConfirmClearDeck(GameObject button)
		{
			this.dirty = true;
			this.HideAllPopups();
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.OnClickConfirmClearDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.OnClickCancelClearDeck;
		}
		
		/// <summary>
		/// Closes the popup and removes both clear-deck handlers, leaving dirty as it was.
		/// </summary>
		protected virtual void OnClickCancelClearDeck(GameObject button)
		{
			this.HideAllPopups();
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick -= this.OnClickConfirmClearDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick -= this.OnClickCancelClearDeck;
		}
		
		/// <summary>
		/// Reuses the shared confirm popup for clearing. It sets its own title, text and OK label,
		/// and attaches the clear-deck handlers that its two button handlers remove again.
		/// </summary>
		public void OnClickButtonClearDeck(GameObject button)
		{
			G.Message(this.confirmPopupViewBindings.labelTitle, "deckManager.clearAllTooltip");
			G.Message(this.confirmPopupViewBindings.labelText, "deckManager.clearConfirm");
			G.Message(this.confirmPopupViewBindings.labelButtonOk, "deckManager.clearAll");
			
			UIEventListener.Get(this.confirmPopupViewBindings.buttonOk.gameObject).onClick += this.OnClickConfirmClearDeck;
			UIEventListener.Get(this.confirmPopupViewBindings.buttonCancel.gameObject).onClick += this.OnClickCancelClearDeck;
			
			this.deckEditorViewBindings.confirmPopup.cachedTransform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
			this.ShowConfirmPopup();
		}

		/// <summary>
		/// Fills the save popup from currentDeck. A deck that is already the attack or defensive
		/// deck gets a fixed checked image in place of its checkbox, so that flag can't be unset
		/// from the popup.
		/// </summary>
		protected void OnClickButtonSaveDeck(GameObject button)
		{
			this.confirmSaveDeckPopupViewBindings.deckName.value = this.deckManagerData.data.currentDeck.name;
			
			if (this.deckManagerData.data.currentDeck.isAttackDeck)
			{
				this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.value = true;

				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.gameObject, false);
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkedImage.gameObject, true);
			}
			else
			{
				this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.value = false;
				
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkBoxActiveDeck.gameObject, true);
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkedImage.gameObject, false);
			}
			
			if (this.deckManagerData.data.currentDeck.isDefensiveDeck)
			{	
				this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.value = true;
				
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.gameObject, false);
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.defensiveCheckedImage.gameObject, true);
			}
			else
			{
				this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.value = false;
				
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.checkBoxDefensiveDeck.gameObject, true);
				NGUITools.SetActive(this.confirmSaveDeckPopupViewBindings.defensiveCheckedImage.gameObject, false);
			}
			
			string saveTitle = G.GetMessageText("save");
			this.confirmSaveDeckPopupViewBindings.labelTitle.text = saveTitle + "?";
			
			// Both save popup handlers remove these again, so opening the popup repeatedly does
			// not stack handlers.
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonOk.gameObject).onClick += this.OnClickConfirmSaveDeck;
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonCancel.gameObject).onClick += this.OnClickCancelSaveDeck;
			
			this.deckEditorViewBindings.confirmSavePopup.cachedTransform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
			this.ShowConfirmSavePopup();
		}
		
		/// <summary>
		/// Removes both save popup handlers before saving with the popup's values.
		/// </summary>
		protected void OnClickConfirmSaveDeck(GameObject button)
		{
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonOk.gameObject).onClick -= this.OnClickConfirmSaveDeck;
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonCancel.gameObject).onClick -= this.OnClickCancelSaveDeck;
			
			this.HideAllPopups();
			
			this.SaveDeck();
		}
		
		/// <summary>
		/// Removes both save popup handlers and closes the popup without saving.
		/// </summary>
		protected void OnClickCancelSaveDeck(GameObject button)
		{
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonOk.gameObject).onClick -= this.OnClickConfirmSaveDeck;
			UIEventListener.Get(this.confirmSaveDeckPopupViewBindings.buttonCancel.gameObject).onClick -= this.OnClickCancelSaveDeck;
			
			this.HideAllPopups();
		}
		
		/// <summary>
		/// Reads the slot from the clicked deck's DeckImageBindings. Only a slot different from the
		/// one being edited starts the switch.
		/// </summary>
		protected void OnClickSelectedDeck(GameObject deck)
		{
			DeckImageBindings deckImageData = deck.GetComponentInChildren<DeckImageBindings>();
			
			if (this.oldSelectedDeckSlot != deckImageData.deckDataVo.slot)
			{
				this.newSelectedDeckSlot = deckImageData.deckDataVo.slot;
				this.CheckIfDeckWasChanged();
			}
		}
	}   
}
