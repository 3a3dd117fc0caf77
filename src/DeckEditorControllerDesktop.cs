/*
 * Desktop variant of the deck editor. It supplies fixed layout numbers and builds the card views
 * when the editor is switched to. It lays out the selected deck as one vampire slot plus rows of
 * 15 other cards, and the owned-card collection as a 19-column grid. Owned cards past the fifth
 * row are created only when scrolling brings them into view, tracked through the index maps and
 * oldVisibleStartIndex. Double-clicks move cards between collection and deck, hovering shows an
 * enlarged card with its description, and mouse-wheel input drives the scrollbars of the
 * owned-card panel and the ability filter list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Dorrefen
{
	public class DeckEditorControllerDesktop : DeckEditorController
	{
		/// <summary>
		/// First visible owned-card index from the last scroll handling. Starting at -1 makes the
		/// first OnScrollbarChanged call always refresh visibility, since a real index is never -1
		/// there.
		/// </summary>
		protected int oldVisibleStartIndex = -1;
		
		public DeckEditorControllerDesktop(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
		}
		
		/// <summary>
		/// Column count of the owned-card grid, used by the position getters, lazy creation (5 rows
		/// = 95 cards) and the scroll checks.
		/// </summary>
		protected static int OWNED_CARDS_PER_ROW = 19;
		
		protected override int GetYValueMiddleTopToBottom()
		{
			return 150;
		}
		
		protected override int GetYValueMiddleBottomToTop()
		{
			return 50;
		}
		
		protected override int GetPanelFilterWidth()
		{
			// Passed to the filter helper when the desktop filter panel is toggled.
			return 546;
		}
		
		protected override int GetXOffsetVampire()
		{
			return 165;
		}
		
		protected override int GetYOffsetVampire()
		{
			return -145;
		}
		
		protected override int GetYOffsetDeck()
		{
			return -38;
		}
		
		protected override int GetXOffsetDeckCard()
		{
			// Horizontal step between deck cards; 15 cards span 30 + 14 * 105 = 1500 units from
			// the first card's left offset.
			return 105;
		}
		
		protected override int GetInitialXOffsetDeckCard()
		{
			return 30;
		}
		
		protected override float GetScaleOwnedCard()
		{
			return 0.33f;
		}
		
		protected override float GetScaleDeckCard()
		{
			return 0.4f;
		}
		
		protected override float GetScaleVampireCard()
		{
			return 0.85f;
		}
		
		protected override int GetYOffsetOwnedCards()
		{
			// Negated by GetYPositionForOwnedCardIndex, so the first owned-card row sits at y =
			// +30.
			return -30;
		}
		
		protected override int GetXOffsetOwnedCards()
		{
			return 0;
		}
		
		protected override int GetElementWidth()
		{
			// Column pitch of the owned-card grid.
			return 90;
		}
		
		protected override int GetElementHeight()
		{
			// Row pitch of the owned-card grid; OnScrollbarChanged also uses it as the tolerance
			// when finding the first visible card.
			return 125;
		}
		
		protected override float GetScaleMaximizedCard()
		{
			return 1.1f;
		}
		
		public override void ActivateController(DeckEditorViewBindings deckEditorViewBindings)
		{
			// Shared setup runs before the bindings are stored; the radial menu is shown with no
			// top bars and no middle button.
			base.ActivateSharedControllerFunctions(deckEditorViewBindings);
			this.deckEditorViewBindings = deckEditorViewBindings;
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
			ShowDeckManager(-1);
		}
		
		public override string[] GetNeededAssetBundles()
		{
			// Atlas bundle names that must be loaded before this controller's view is used.
			return new string[]{"DeckEditorAtlas","DeckEditorBgAtlas","DeckEditorTwoAndShopBgAtlas"};
		}
		
		protected override void SwitchToDeckEditorController()
		{
			// Looks up the desktop bindings by scene object name, so an object with that name must
			// exist when this runs.
			deckEditorViewBindings = GameObject.Find("deckEditorDesktopViewBindings").GetComponent<DeckEditorViewBindings>();
			confirmPopupViewBindings = deckEditorViewBindings.confirmPopup.GetComponentInChildren<ConfirmPopupViewBindings>();
			confirmSaveDeckPopupViewBindings = deckEditorViewBindings.confirmSavePopup.GetComponentInChildren<ConfirmSaveDeckPopupViewBindings>();
			
			// Takes the first filter bindings found, including inactive children.
			deckEditorFilterBindings = deckEditorViewBindings.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true)[0];
			clickAndDragContainerOwnedCards = deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer>();
			
			// The filter helper needs the bindings and deckManagerData gathered above, so it is
			// created before any init step that uses it.
			filterHelper = new DeckEditorFilterHelper(deckEditorFilterBindings, deckEditorViewBindings, deckManagerData, coreDataStorageVo);
			
			InitView();
			
			InitOwnedCards(false);
			
			// Filter widgets are scaled before InitFilters runs.
			ScaleFilters();
			
			filterHelper.InitFilters();
			
			AddMouseWheelListenerToAbilityFilterEntries();
			
			InitDeckCards();
			
			InitDeckList();
			
			// Listeners are attached only after all bindings and containers above are resolved.
			AddEventListener();
			
			AddDeckEditorSpecificListener();
			
			AddBlockingCollidersFromMenu();
			
			// Runs last so the owned-card panel is filled once filters, deck cards and listeners
			// are ready.
			FilterOwnedCards();
		}
		
		public void ScaleFilters()
		{
			// The seven simple filters share scale 0.6; the ability filter list gets 0.8.
			deckEditorFilterBindings.filterCardSets.SetScale(0.6f);
			deckEditorFilterBindings.filterRarity.SetScale(0.6f);
			deckEditorFilterBindings.filterStructurePoints.SetScale(0.6f);
			deckEditorFilterBindings.filterCreatureType.SetScale(0.6f);
			deckEditorFilterBindings.filterDamageType.SetScale(0.6f);
			deckEditorFilterBindings.filterWeaponArmourSlot.SetScale(0.6f);
			deckEditorFilterBindings.filterBloodlust.SetScale(0.6f);
			deckEditorFilterBindings.filterAbility.SetScale(0.8f);
		}
		
		protected void AddMouseWheelListenerToAbilityFilterEntries()
		{
			// Includes inactive entries so ability rows that are hidden still get a wheel
			// listener.
			IconLabelBindings[] abilities = deckEditorFilterBindings.filterAbility.GetComponentsInChildren<IconLabelBindings>(true);
			foreach (IconLabelBindings ability in abilities)
			{
				AddMouseWheelListenerAbility(ability.gameObject);
			}
		}
		
		protected override void AddEventListener()
		{
			base.AddEventListener();
			// Dragging the scrollbar drives OnScrollbarChanged, which creates or hides owned cards
			// for the new visible range.
			EventDelegate.Add(deckEditorViewBindings.verticalScrollbar.onChange, OnScrollbarChanged);
			MouseWheelScrollListener mouseWheelListenerOwnedCards = deckEditorViewBindings.panelMouseWheelEvents.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];
			mouseWheelListenerOwnedCards.onContainerScrollChange += OnMouseWheelChanged;
			
			// The ability list scrolls independently through OnMouseWheelChangedAbilities, which
			// moves its own scrollbar.
			MouseWheelScrollListener mouseWheelListenerAbilities = deckEditorFilterBindings.panelMouseWheelEventsAbilities.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];
			mouseWheelListenerAbilities.onContainerScrollChange += OnMouseWheelChangedAbilities;
			ScrollableList scrollableListAbilities = deckEditorFilterBindings.filterAbility.GetComponentsInChildren<ScrollableList>(true)[0];
			
			AddMouseWheelListenerAbility(scrollableListAbilities.list.gameObject);
		}
		
		private void AddDeckEditorSpecificListener()
		{
			// Owned cards get only vertical drag handlers here; adding them to the deck on desktop
			// goes through the double-click handler set in AddOwnedCardsToPanel.
			clickAndDragContainerOwnedCards.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerOwnedCards.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerOwnedCards.onObjectVerticalDragComplete += OnOwnedCardVerticalDragComplete;
			// Each container keeps a list of colliders in blockingOverlappingColliders; the
			// owned-card container lists the deck list panel.
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.Add(deckEditorViewBindings.panelDecksContent.GetComponent<Collider>());
			
			clickAndDragContainerDeckCards = deckEditorViewBindings.panelDeckCards.GetComponent<ClickAndDragContainer>();
			// Click handlers are attached, but OnCardClickComplete is empty on desktop, so a
			// single click does nothing; removing a card goes through double-click.
			clickAndDragContainerDeckCards.onObjectClickComplete += OnCardClickComplete;
			clickAndDragContainerDeckCards.onObjectClickStart += OnCardClickStart;
			clickAndDragContainerDeckCards.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerDeckCards.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerDeckCards.onObjectVerticalDragComplete += OnDeckCardVerticalDragComplete;
			clickAndDragContainerDeckCards.blockingOverlappingColliders.Add(deckEditorViewBindings.panelVampire.GetComponent<Collider>());
			clickAndDragContainerDeckCards.blockingOverlappingColliders.Add(deckEditorViewBindings.panelDecks.GetComponent<Collider>());
			
			clickAndDragContainerVampire = deckEditorViewBindings.panelVampire.GetComponent<ClickAndDragContainer>();
			clickAndDragContainerVampire.onObjectClickComplete += OnCardClickComplete;
			clickAndDragContainerVampire.onObjectClickStart += OnCardClickStart;
			clickAndDragContainerVampire.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerVampire.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerVampire.onObjectVerticalDragComplete += OnDeckCardVerticalDragComplete;
			
			// The deck list reacts only to horizontal container drags, and lists the drag root and
			// deck card panel in its blocking colliders.
			clickAndDragContainerDecks = deckEditorViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();
			clickAndDragContainerDecks.onContainerHorizontalDragPositionChange += OnDeckContainerHorizontalDragPositionChange;
			clickAndDragContainerDecks.onContainerHorizontalDragComplete += OnDeckContainerHorizontalDragComplete;
			clickAndDragContainerDecks.blockingOverlappingColliders.Add(deckEditorViewBindings.dragAndDropRootPanel.GetComponent<Collider>());
			clickAndDragContainerDecks.blockingOverlappingColliders.Add(deckEditorViewBindings.panelDeckCards.GetComponent<Collider>());
			
			UIEventListener.Get(deckEditorViewBindings.buttonClearDeck.gameObject).onClick += OnClickButtonClearDeck;
			UIEventListener.Get(deckEditorViewBindings.buttonSaveDeck.gameObject).onClick += OnClickButtonSaveDeck;
			UIEventListener.Get(deckEditorViewBindings.buttonShowUnuseable.gameObject).onClick += OnClickShowUnuseable;
			UIEventListener.Get(deckEditorViewBindings.buttonSellMode.gameObject).onClick += OnClickSwitchToRecycleMode;
		}
		
		protected override void InitDeckCards()
		{
			// With no deck card list nothing is created, but the selected slot and the card count
			// label are still updated below.
			if(deckManagerData.data.currentDeck.deckCards != null)
			{
				List<CardServerDataVo> cards = new List<CardServerDataVo>();
				foreach (int cardId in deckManagerData.data.currentDeck.deckCards)
				{
					CardServerDataVo cardDef = coreDataStorageVo.GetCardDefinition(cardId);
					cards.Add(cardDef);
				}
				
				// Sorting here matches RearrangeDeckCards, so the initial layout matches the
				// layout after later edits.
				CardServerDataVo.SortCardServerDataVoList(cards);
				
				foreach (CardServerDataVo card in cards)
				{
					// First pass places VAMPIRE cards on the vampire panel at its own scale and
					// offset, with depth 10.
					if(card.type == "VAMPIRE")
					{
						CardMeshVo ownedCard = CreateNewOwnedCard(card.cardId, deckEditorViewBindings.panelVampire, GetScaleVampireCard(), GetXOffsetVampire(), GetYOffsetVampire());
						UIEventListener.Get(ownedCard.smallCardGameObject).onHover += OnHoverCard;
						UIEventListener.Get(ownedCard.smallCardGameObject).onDoubleClick += OnDoubleClickDeckCard;
						ownedCard.SetDepthValue(10);
					}
				}
				
				int currentXOffset = GetInitialXOffsetDeckCard();
				int yOffsetDeck = GetYOffsetDeck(); 
				
				int cardCounter = 0;
				// Second pass lays out the other cards 15 per row. The counter skips vampires, so
				// the 16th non-vampire card starts a new row at x = 30, y = -38 - 148 = -186; the
				// 17th is at x = 135.
				foreach (CardServerDataVo card in cards)
				{
					if(card.type != "VAMPIRE")
					{
						if(cardCounter == 15)
						{
							currentXOffset = GetInitialXOffsetDeckCard();
							yOffsetDeck = yOffsetDeck - 148;
						}
						CardMeshVo ownedCard = CreateNewOwnedCard(card.cardId, deckEditorViewBindings.panelDeckCards, GetScaleDeckCard(), currentXOffset, yOffsetDeck);
						UIEventListener.Get(ownedCard.smallCardGameObject).onHover += OnHoverCard;
						UIEventListener.Get(ownedCard.smallCardGameObject).onDoubleClick += OnDoubleClickDeckCard;
						currentXOffset += GetXOffsetDeckCard();
						cardCounter++;
					}
				}
			}
			oldSelectedDeckSlot = deckManagerData.data.currentDeck.slot;
			UpdateNumCardsLabel();
		}
		
		protected override void AddOwnedCardToDeck(GameObject ownedCard)
		{
			SmallCardViewBindings smallCard = ownedCard.GetComponent<SmallCardViewBindings>();
			CardServerDataVo newCardDef = coreDataStorageVo.GetCardDefinition(smallCard.cardMeshVo.GetCardId());
			// When IsDeckValid rejects the card, nothing is created and no quantity changes.
			if(!IsDeckValid(smallCard, newCardDef)) return;
			
			if(smallCard.cardMeshVo.GetItemType() == "VAMPIRE")
			{
				// The deck holds one vampire: an existing one gets its usable quantity raised by
				// one and its count display refreshed, then its meshes are disposed before the new
				// vampire is created.
				SmallCardViewBindings oldVampire = deckEditorViewBindings.panelVampire.GetComponentInChildren<SmallCardViewBindings>();
				if(oldVampire != null)
				{
					CardDataVo cvo = cardIdCardDataMap[oldVampire.cardMeshVo.GetCardId()];
					cvo.useableQuantity = cvo.useableQuantity + 1;
					UpdateQuantityOwnedCard(oldVampire);
					oldVampire.cardMeshVo.DisposeMeshes();
				}
				
				CardMeshVo ownedCardVampire = CreateNewOwnedCard(smallCard.cardMeshVo.GetCardId(), deckEditorViewBindings.panelVampire, GetScaleVampireCard(), GetXOffsetVampire(), GetYOffsetVampire());
				UIEventListener.Get(ownedCardVampire.smallCardGameObject).onHover += OnHoverCard;
				UIEventListener.Get(ownedCardVampire.smallCardGameObject).onDoubleClick += OnDoubleClickDeckCard;
				ownedCardVampire.SetDepthValue(10);
			}
			else
			{
				// Counts the deck cards already on the panel to place the new card at the end.
				// RearrangeDeckCards below moves it to its sorted slot anyway.
				int numCardsInDeck = deckEditorViewBindings.panelDeckCards.GetComponentsInChildren<SmallCardViewBindings>().Length;
				
				int xOffset = GetInitialXOffsetDeckCard() + numCardsInDeck * GetXOffsetDeckCard();
				int yOffset = GetYOffsetDeck();
				if(numCardsInDeck > 15)
				{
					yOffset = yOffset-148;
				}
				
				CardMeshVo deckCard = CreateNewOwnedCard(smallCard.cardMeshVo.GetCardId(), deckEditorViewBindings.panelDeckCards, GetScaleDeckCard(), xOffset, yOffset);
				UIEventListener.Get(deckCard.smallCardGameObject).onHover += OnHoverCard;
				UIEventListener.Get(deckCard.smallCardGameObject).onDoubleClick += OnDoubleClickDeckCard;
			}
			// Whichever branch ran, the added card's usable quantity drops by one and dirty is
			// set, marking the deck as changed.
			CardDataVo cardData = cardIdCardDataMap[smallCard.cardMeshVo.GetCardId()];
			cardData.useableQuantity = cardData.useableQuantity-1;
			dirty = true;
			UpdateNumCardsLabel();
			UpdateQuantityOwnedCard(smallCard);
			
			// Vampires have a fixed slot, so only the other deck cards are re-sorted.
			if(smallCard.cardMeshVo.GetItemType() != "VAMPIRE") 
			{
				RearrangeDeckCards();
			}
		}
		
		protected override void AddOwnedCardsToPanel(List<CardDataVo> filteredCards)
		{
			int counter = 0;
			int currentRow = 1;
			foreach(CardDataVo card in filteredCards)
			{
				// Row is 1-based: indices 0-18 are row 1, 19-37 row 2, and so on.
				currentRow = 1 + (int)Math.Floor((counter/(OWNED_CARDS_PER_ROW*1.0f)));
				int currentXOffset = GetXPositionForOwnedCardIndex(counter);
				int currentYOffset = GetYPositionForOwnedCardIndex(counter);
				// Only the first five rows (indices 0-94) plus the last card get objects now. The
				// rest are stored by index in indexUninitializedCardMap and built later by
				// CheckIfCardHasBecomeVisible.
				if(currentRow <= 5 || counter == filteredCards.Count-1)
				{
					CardMeshVo ownedCard = CreateNewOwnedCard(card.cardServerDataVo.cardId, deckEditorViewBindings.panelOwnedCards, GetScaleOwnedCard(), currentXOffset, currentYOffset, card.useableQuantity, card.ownedQuantity, card.locked);
					UIEventListener.Get(ownedCard.smallCardGameObject).onHover += OnHoverCard;
					UIEventListener.Get(ownedCard.smallCardGameObject).onDoubleClick += OnDoubleClickOwnedCard;
					AddMouseWheelListener(ownedCard.smallCardGameObject);
					indexInitializedCardMap.Add(counter, ownedCard.smallCardGameObject);
				}
				else
				{
					indexUninitializedCardMap.Add(counter, card.cardServerDataVo.cardId);
				} 
				// indexAllCardsMap holds every filtered card index, created or not; the scroll
				// handlers use its count as the total.
				indexAllCardsMap.Add(counter, card.cardServerDataVo.cardId);
				counter ++;
			}
			deckEditorViewBindings.panelOwnedCards.SortWidgets();
			// Scroll position returns to the top and the scroll view recomputes its scrollbars for
			// the new content.
			deckEditorViewBindings.verticalScrollbar.value = 0;
			
			
			UIScrollView scrollView = deckEditorViewBindings.panelOwnedCards.GetComponent<UIScrollView>();
			scrollView.UpdateScrollbars();
		}
		
		protected override int GetXPositionForOwnedCardIndex(int index)
		{
			// Column = index minus the cards in the rows above, times 90. Example: index 40 is row
			// 1 + floor(40/19) = 3, so x = (40 - 38) * 90 + 0 = 180.
			int currentRow = 1 + (int)Math.Floor((index/(OWNED_CARDS_PER_ROW*1.0f)));
			int currentXOffset;
			if(currentRow >1)
			{
				currentXOffset = (index-OWNED_CARDS_PER_ROW*(currentRow-1))*GetElementWidth() + GetXOffsetOwnedCards();
			}
			else
			{
				currentXOffset = index*GetElementWidth() + GetXOffsetOwnedCards();
			}
			return currentXOffset;
		}
		
		protected override int GetYPositionForOwnedCardIndex(int index)
		{
			// Each row below the first moves down 125. Example: index 40 (row 3) gives y = -125 *
			// 2 - (-30) = -220, while row 1 gives y = 30.
			int currentRow = 1 + (int)Math.Floor((index/(OWNED_CARDS_PER_ROW*1.0f)));
			int currentYOffset;
			if(currentRow >1)
			{
				currentYOffset = -GetElementHeight()*(currentRow-1)-GetYOffsetOwnedCards(); 
			}
			else
			{
				currentYOffset = -GetYOffsetOwnedCards(); 
			}
			return currentYOffset;
		}
		
		protected override void ResetScrollPositionToStart()
		{
			//Overridden as we dont want it here
		}
		
		protected override void RearrangeDeckCards()
		{
			List<CardServerDataVo> cards = new List<CardServerDataVo>();
			// Gets the deck card views currently active on the panel.
			SmallCardViewBindings[] smallCards = deckEditorViewBindings.panelDeckCards.GetComponentsInChildren<SmallCardViewBindings>();
			List<SmallCardViewBindings> toRearrange = new List<SmallCardViewBindings>();
			toRearrange.AddRange(smallCards);
			foreach (SmallCardViewBindings smallCard in smallCards)
			{
				cards.Add(smallCard.cardMeshVo.GetCardServerDataVo());
			}
			
			// Positions follow the sorted card order, not the child order returned above.
			CardServerDataVo.SortCardServerDataVoList(cards);
			
			int yOffsetDeck = GetYOffsetDeck();
			int currentXOffset = GetInitialXOffsetDeckCard();
			for (int i = 0; i < cards.Count; i++) 
			{
				// After 15 cards the layout wraps to a second row 148 units lower, as in
				// InitDeckCards.
				if(i == 15)
				{
					currentXOffset = GetInitialXOffsetDeckCard();
					yOffsetDeck = yOffsetDeck - 148;
				}
				// Each sorted entry takes the first unplaced view with the same card id. Removing
				// it from toRearrange means two copies of one card get two separate slots instead
				// of both landing on the first.
				foreach (SmallCardViewBindings smallCard in toRearrange)
				{
					if(smallCard.cardMeshVo.GetCardServerDataVo().cardId == cards[i].cardId)
					{
						smallCard.cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3(currentXOffset, yOffsetDeck, 0);
						toRearrange.Remove(smallCard);
						break;
					}
				}
				currentXOffset += GetXOffsetDeckCard();
			}
			
			deckEditorViewBindings.panelDeckCards.SortWidgets();
		}
		
		protected void AddMouseWheelListenerAbility(GameObject ability)
		{
			BoxCollider boundaries = ability.GetComponentsInChildren<BoxCollider>(true)[0];
			// Reuses an existing MouseWheelScrollListener on the first BoxCollider found, or adds
			// one, then attaches the ability scroll handler.
			MouseWheelScrollListener mouseWheelListener = NGUITools.AddMissingComponent<MouseWheelScrollListener>(boundaries.gameObject);
			mouseWheelListener.onContainerScrollChange += OnMouseWheelChangedAbilities;
		}
		
		protected override void CheckIfCardHasBecomeVisible(int index)
		{
			// An already-created card may have been hidden while its usable quantity changed, so
			// it is refreshed from cardIdCardDataMap before being reactivated.
			if(indexInitializedCardMap.ContainsKey(index))
			{
				GameObject ownedCard = indexInitializedCardMap[index];
				SmallCardViewBindings smallCardViewBindings = ownedCard.GetComponent<SmallCardViewBindings>();
				CardDataVo cardDataVo = cardIdCardDataMap[smallCardViewBindings.cardMeshVo.GetCardId()];
				smallCardViewBindings.cardMeshVo.useableQuantity = cardDataVo.useableQuantity;
				NGUITools.SetActive(ownedCard, true);
			}
			else if(indexUninitializedCardMap.ContainsKey(index))
			{
				// A card not yet created is built at its grid position with current quantities and
				// lock state, then moved from the uninitialized map to the initialized map. An
				// index in neither map is ignored.
				int cardId = indexUninitializedCardMap[index];
				CardDataVo cardDataVo = cardIdCardDataMap[cardId];
				CardMeshVo ownedCard = CreateNewOwnedCard(cardId, deckEditorViewBindings.panelOwnedCards, GetScaleOwnedCard(), GetXPositionForOwnedCardIndex(index), GetYPositionForOwnedCardIndex(index), cardDataVo.useableQuantity, cardDataVo.ownedQuantity, cardDataVo.locked);
				UIEventListener.Get(ownedCard.smallCardGameObject).onHover += OnHoverCard;
				UIEventListener.Get(ownedCard.smallCardGameObject).onDoubleClick += OnDoubleClickOwnedCard;
				AddMouseWheelListener(ownedCard.smallCardGameObject);
				indexInitializedCardMap[index] = ownedCard.smallCardGameObject;
				indexUninitializedCardMap.Remove(index);
			}
		}
		
		protected override void RemoveBigMaximizedCard()
		{
			base.RemoveBigMaximizedCard();
			// Also destroys the description label and flavour sprites that OnHoverCard adds next
			// to the enlarged card; only active ones are found.
			UILabel[] bigMaximizedCardLabels = deckEditorViewBindings.panelMaximizedCard.GetComponentsInChildren<UILabel>();
			foreach (UILabel label in bigMaximizedCardLabels)
			{
				NGUITools.Destroy(label.gameObject);
			}
			UISprite[] bigMaximizedCardSprite = deckEditorViewBindings.panelMaximizedCard.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in bigMaximizedCardSprite)
			{
				NGUITools.Destroy(sprite.gameObject);
			}
		}
		
		protected void OnHoverCard(GameObject clickedCard, bool over)
		{
			if(clickedCard == null) return;
			
			SmallCardViewBindings smallCardViewBindings = clickedCard.GetComponent<SmallCardViewBindings>();
			if(smallCardViewBindings != null)
			{
				if(over)
				{
					// Any previous enlarged card is cleared before a new one is built, so only one
					// is shown at a time.
					RemoveBigMaximizedCard();
					
					int cardId = smallCardViewBindings.cardMeshVo.GetCardId();
					float xOffset = 0;
					GameObject parentObject = clickedCard.transform.parent.gameObject;
					// Uses the card's x within its panel plus the panel's own x.
					xOffset = clickedCard.transform.localPosition.x + parentObject.transform.localPosition.x;
					if(deckEditorViewBindings.panelVampire != null && parentObject == deckEditorViewBindings.panelVampire.gameObject)
					{
						xOffset = xOffset+50;
					}
					// Cards left of zero get the enlarged card 350 units to their right; others
					// get it 530 to the left. Example: a card at -200 shows at 150, a card at 400
					// at -130.
					if(xOffset < 0)
					{
						xOffset = xOffset + 350;
					}
					else
					{
						xOffset = xOffset - 530;
					}
					
					CardServerDataVo cardDefinition = coreDataStorageVo.GetCardDefinition(cardId);
					
					bigMaximizedCard = new CardMeshVo(deckEditorViewBindings.panelMaximizedCard.gameObject, textureLoader, cardDefinition, "BIG_CARD_2D_GUI_LAYER", true);
					bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
					bigMaximizedCard.bigCardGameObject.transform.localPosition = new Vector3(xOffset, 0, 0);
					bigMaximizedCard.SetDepthValue(2);
					// The enlarged card's collider is switched off.
					bigMaximizedCard.bigCardGameObject.GetComponent<Collider>().enabled = false;
					
					// Description text goes 280 right of the enlarged card, with flavour sprites
					// at -300 and +470; without a description only the card is shown.
					if(cardDefinition.description != null)
					{					
						AddLabel(deckEditorViewBindings.panelMaximizedCard.gameObject, cardDefinition.description, (int)Math.Floor(xOffset+280), 0, 370, 24, 210, UIWidget.Pivot.Left, null);
						
						AddSprite(deckEditorViewBindings.panelMaximizedCard.gameObject, deckEditorViewBindings.deckEditorAtlas, "flavour_text_left", (int)Math.Floor(xOffset-300), 0, 89, 272);
						AddSprite(deckEditorViewBindings.panelMaximizedCard.gameObject, deckEditorViewBindings.deckEditorAtlas, "flavour_text_right", (int)Math.Floor(xOffset+470), 0, 426, 272);
					}
				}
				else
				{
					RemoveBigMaximizedCard();
				}
			}
		}
		
		protected override void OnCardClickComplete (GameObject clickedCard)
		{
			//Reject the one click on desktop
		}
		
		protected override void OnClickToggleFilter(GameObject button)
		{
			// Clears any enlarged card when the toggle value is false, then lets the filter helper
			// resize the panel using the filter and container widths.
			if(!deckEditorFilterBindings.buttonToggleFilter.value)
			{
				RemoveBigMaximizedCard();
			}
			filterHelper.ToggleFilterDesktop(GetPanelFilterWidth(), containerWidth);
		}
		
		protected void OnDoubleClickOwnedCard(GameObject clickedCard)
		{
			SmallCardViewBindings smallCard = clickedCard.GetComponentInChildren<SmallCardViewBindings>();
			// A card with no usable copies left is ignored, so a card cannot be added more times
			// than the player has usable copies.
			if(smallCard == null || smallCard.cardMeshVo.useableQuantity == 0) return;
			
			AddOwnedCardToDeck(clickedCard);
		}
		
		protected void OnDoubleClickDeckCard(GameObject clickedCard)
		{
			SmallCardViewBindings smallCard = clickedCard.GetComponentInChildren<SmallCardViewBindings>();
			if(smallCard == null) return;
			
			// Removal and returning the copy to the collection are handled by
			// AddDeckCardBackToOwnedCards.
			AddDeckCardBackToOwnedCards(clickedCard, true);
		}
		
		protected override void OnMouseWheelChanged(float delta)
		{
			// Scrolling is ignored below five rows. Example: 76 cards give ceil(76/19) = 4 rows,
			// so the wheel does nothing.
			int currentRow = (int)Math.Ceiling((indexAllCardsMap.Count/(OWNED_CARDS_PER_ROW*1.0f)));
			if(currentRow < 5) return;
			// Half the wheel delta is subtracted, then the value is clamped to the scrollbar range
			// 0 to 1.
			deckEditorViewBindings.verticalScrollbar.value -= delta*0.5f;
			if (deckEditorViewBindings.verticalScrollbar.value < 0f)
			{	
				deckEditorViewBindings.verticalScrollbar.value = 0f;
			}
			if (deckEditorViewBindings.verticalScrollbar.value > 1f)
			{	
				deckEditorViewBindings.verticalScrollbar.value = 1f;
			}
		}
		
		protected void OnMouseWheelChangedAbilities(float delta)
		{
			// Same half-delta step and clamp as the owned-card wheel, with no row-count check.
			deckEditorFilterBindings.verticalScrollbarAbilities.value -= delta*0.5f;
			if (deckEditorFilterBindings.verticalScrollbarAbilities.value < 0f)
			{	
				deckEditorFilterBindings.verticalScrollbarAbilities.value = 0f;
			}
			if (deckEditorFilterBindings.verticalScrollbarAbilities.value > 1f)
			{	
				deckEditorFilterBindings.verticalScrollbarAbilities.value = 1f;
			}
		}
		
		protected void OnScrollbarChanged()
		{
			// Takes the first index whose row y is at or below the panel's vertical clip offset
			// plus one row height.
			int currentPanelOffset = (int)deckEditorViewBindings.panelOwnedCards.clipOffset.y;
			int indexStart = -1;
			int indexEnd = 0;
			foreach(int position in indexAllCardsMap.Keys)
			{
				int currentY = GetYPositionForOwnedCardIndex(position);
				if(indexStart == -1 && currentY <= currentPanelOffset+GetElementHeight()) 
				{
					indexStart = position;
				}
			}
			// The visible window spans five rows (95 cards) from the start index, capped at the
			// last index.
			indexEnd = indexStart+(5*OWNED_CARDS_PER_ROW);
			if(indexEnd > indexAllCardsMap.Count-1)
			{
				indexEnd = indexAllCardsMap.Count-1;
			}
			// Cards are hidden and created only when the first visible index has changed since the
			// last call.
			if(indexStart != oldVisibleStartIndex)
			{
				for(int i=1; i< indexStart; i++)
				{
					HideCard(i);
				}
				
				for(int i=indexEnd; i< indexAllCardsMap.Count-1; i++)
				{
					HideCard(i);
				}
				
				for(int i=indexStart; i< indexEnd; i++)
				{
					CheckIfCardHasBecomeVisible(i);
				}
				oldVisibleStartIndex = indexStart;
			}
		}
	}
}
