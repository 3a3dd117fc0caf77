/*
 * Runs the deck editor screen: it asks the server for the player's deck data, builds the view from
 * the response, and keeps a per-card usable count in cardIdCardDataMap in step with what the
 * player drags between the owned-cards panel and the deck and vampire panels. ActivateController
 * only sends the request. The callback ProcessShowDeckManagerResponse then calls
 * SwitchToDeckEditorController, whose steps must run in order because each one reads fields set by
 * the ones before it. Owned cards are laid out in two rows, and only the cards inside the first
 * panel width get meshes at once; the rest wait in indexUninitializedCardMap until a horizontal
 * scroll ends and OnContainerHorizontalDragComplete creates or shows them. Any change to the deck
 * sets dirty, which makes ProcessMenuSceneChange stop a screen change and ask about saving first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using App = Dorrefen;

namespace Dorrefen
{
	
	public class DeckEditorController: DeckManagementBaseController
	{
	
		/// <summary>
		/// Number of owned cards in the top row, set to ceil(count / 2) by AddOwnedCardsToPanel;
		/// any 1-based index above it lies in the bottom row. For example, 7 filtered cards give 4,
		/// so indexes 1-4 form the top row and 5-7 the bottom row.
		/// </summary>
		protected int elementsPerRow;

		new protected static bool alreadyCreated = false;

		//arbitrary values for differnt circumstances, seems to work !!!
		protected virtual int GetYValueMiddleTopToBottom(){
						// A dragged deck or vampire card dropped below this Y is returned to the
						// owned cards (see OnDeckCardVerticalDragComplete).
						return 50;		
				}

		/// <summary>
		/// A dragged owned card dropped above this Y is added to the deck (see
		/// OnOwnedCardVerticalDragComplete).
		/// </summary>
		protected virtual int GetYValueMiddleBottomToTop(){
			return 50;
		}

		/// <summary>
		/// Column spacing of the owned-card grid; it also drives the container width and which
		/// columns get meshes straight away.
		/// </summary>
		protected virtual int GetElementWidth(){
			return 170;
		}

		protected virtual int GetElementHeight(){
			return 220;
		}

		/// <summary>
		/// When buttonToggleFilter is off, the owned-cards panel is moved right by this width and
		/// its scroll limit is reduced by the same amount.
		/// </summary>
		protected virtual int GetPanelFilterWidth(){
			return 885;
		}
		
		protected virtual int GetXOffsetVampire(){
			return 190;
		}
		
		protected virtual int GetYOffsetVampire(){
			return -170;
		}
		
		protected virtual int GetYOffsetDeck(){
			return -85;
		}
		
		/// <summary>
		/// Step between deck cards along x. With the initial offset below, the third deck card (i =
		/// 2) sits at 160 + 2 * 100 = 360.
		/// </summary>
		protected virtual int GetXOffsetDeckCard(){
			return 100;
		}

		protected virtual int GetInitialXOffsetDeckCard(){
			return 160;
		}

		protected virtual float GetScaleOwnedCard(){
			return 0.65f;
		}

		protected virtual float GetScaleDeckCard(){
			return 0.8f;
		}

		protected virtual float GetScaleVampireCard(){
			return 1.1f;
		}

		protected virtual int GetYOffsetOwnedCards(){
			return 115;
		}

		/// <summary>
		/// X of a card's centre in the first column of either row: 25 + 170 / 2 = 110.
		/// </summary>
		protected virtual int GetXOffsetOwnedCards(){
			return 25+(GetElementWidth()/2);
		}

		/// <summary>
		/// Live card state keyed by card id; useableQuantity here is raised and lowered as cards
		/// move in and out of the deck. InitOwnedCards overwrites entries by id, and both filtering
		/// and lazy creation read from this map.
		/// </summary>
		protected Dictionary<int, CardDataVo> cardIdCardDataMap = new Dictionary<int, CardDataVo>();
		//maps the index of the owned card sorted by its id (needed for scroll) to the card id, does NOT include placeholder cards
		protected Dictionary<int, int> indexAllCardsMap = new Dictionary<int, int>();

		//maps the index of the owned card sorted by its id (needed for scroll) to the card GameObject
		protected Dictionary<int, GameObject> indexInitializedCardMap = new Dictionary<int, GameObject>();

		/// <summary>
		/// Index to card id for filtered owned cards whose meshes have not been created yet.
		/// CheckIfCardHasBecomeVisible moves an entry from here into indexInitializedCardMap when
		/// it creates the card.
		/// </summary>
		protected Dictionary<int, int> indexUninitializedCardMap = new Dictionary<int, int>();

		protected string noAbility = string.Empty;
		/// <summary>
		/// Visible width of the owned-cards area in pixels: it is the minimum container width and
		/// the limit for creating cards at once.
		/// </summary>
		protected int panelWidth=1840;

		protected DeckEditorController deckEditorController;

		protected string lastMessage;
		/// <summary>
		/// elementsPerRow * element width, but never less than panelWidth; used for the scroll
		/// limit and passed to the filter toggle.
		/// </summary>
		protected int containerWidth;

		/// <summary>
		/// Floating copy of the card that follows the pointer during a vertical drag;
		/// RemoveDraggedCard disposes it on click start and on drag completion.
		/// </summary>
		protected CardMeshVo draggedCard;
		
		protected ClickAndDragContainer clickAndDragContainerOwnedCards;
		
		protected ClickAndDragContainer clickAndDragContainerDeckCards;
		protected ClickAndDragContainer clickAndDragContainerVampire;

		//New Variables
		protected DeckEditorFilterBindings deckEditorFilterBindings;
		/// <summary>
		/// Created in SwitchToDeckEditorController with the deckManagerData of the first response.
		/// </summary>
		protected DeckEditorFilterHelper filterHelper;

		//Constructor

		public DeckEditorController (GameServerCommunicator gameServerCommunicator,RadialMenuHelper radialMenuHelper,CachedTextureLoader textureLoader,SoundManager soundManager,IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
				:base (gameServerCommunicator,radialMenuHelper,textureLoader,soundManager,achievementManager, playerDataVo, coreDataStorageVo)
		{
		}

		/// <summary>
		/// Stores the bindings, turns off the radial menu bars and sends the data request; the view
		/// itself is built only when the response arrives.
		/// </summary>
		public virtual void ActivateController (App.DeckEditorViewBindings deckEditorViewBindings)
		{		
			base.ActivateSharedControllerFunctions (deckEditorViewBindings);
			this.deckEditorViewBindings = deckEditorViewBindings;	

			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			// -1 leaves the slot argument out of the request.
			ShowDeckManager (-1);
		}
		
		public override string[] GetNeededAssetBundles ()
		{
			return new string[] {"DeckEditorAtlas","DeckEditorBgAtlas", "DeckEditorTwoAndShopBgAtlas"};
		}		

		protected void ShowDeckManager(int slot){			
			
			Dictionary<String, String> queryArgs = new Dictionary<String, String>();				
			System.Random rnd = new System.Random();
			// Each request carries a random "rand" value from 0 to 999, so consecutive requests
			// differ in their query string.
			queryArgs.Add ("rand",string.Empty+rnd.Next (0,1000));			
			if (slot != -1) {
				queryArgs.Add("slot",string.Empty+slot);
			}
			string methodPath = "deckManager/showDeckManager";
			// Asynchronous; the result arrives in ProcessShowDeckManagerResponse.
			gameServerCommunicator.ProcessJSONHttpQuery (methodPath, queryArgs, ProcessShowDeckManagerResponse);
			
		}
	
		protected void ProcessShowDeckManagerResponse (Response response)
		{
			
			// Cleared first so that a failed response leaves no data from an earlier load behind.
			deckManagerData = null;
			// The block runs only when CheckResponseError returns false, with deckManagerData
			// filled from the response.
			if (!CheckResponseError<ShowDeckManagerVo> (response, out deckManagerData)) {

				oldSelectedDeckSlot = deckManagerData.data.currentDeck.slot;
				CheckAllCardBasedAchievements (deckManagerData.data.ownedCards);
				// Builds the whole view from deckManagerData before the scene-change overlay is
				// hidden.
				SwitchToDeckEditorController ();
				HideSceneChangeOverlay(0.0f);
			}
			
		}

		protected override void LoadSelectedDeck ()
		{
			// Disposes the meshes of the current deck and owned cards before the base class loads
			// another deck.
			RemoveAllDeckCards ();
			RemoveAllOwnedCardComponents ();
			base.LoadSelectedDeck ();
		}

		/// <summary>
		/// On success: clears dirty, scrolls the deck cards back to the start, rebuilds the deck
		/// cards, overwrites the card quantities from the server and redraws the filtered owned
		/// cards.
		/// </summary>
		protected override void ProcessLoadDeckResponse (Response response)
		{		
		
			deckManagerData = null;
			if (!CheckResponseError<ShowDeckManagerVo>(response, out deckManagerData)) {		
				
				oldSelectedDeckSlot = deckManagerData.data.currentDeck.slot;
				// A freshly loaded deck has no unsaved changes.
				dirty = false;

				ResetScrollPositionToStart();
				InitDeckCards();
				InitOwnedCards();
				
				UpdateNumCardsLabel();
				
				FilterOwnedCards();
			}
		}

		/// <summary>
		/// Returning true lets the screen change go ahead; returning false holds it. A request for
		/// this same screen while it is active is refused, and unsaved changes bring up the confirm
		/// popup with save and skip handlers.
		/// </summary>
		public override bool ProcessMenuSceneChange (GlobalEvent comingMenuEvent)
		{
			if (this.activeController) {			
				if (comingMenuEvent.type == "MENU_DECK_EDITOR") {
					return false;
				}
			}
		
			if (dirty) {

				confirmPopupViewBindings.labelTitle.text = string.Empty;

				G.Message (confirmPopupViewBindings.labelText, "deckManager.unsavedChanges");
				G.Message (confirmPopupViewBindings.labelButtonOk, "save");

				UIEventListener.Get(confirmPopupViewBindings.buttonOk.gameObject).onClick += ShowSavePopupForChangedDeck;
				UIEventListener.Get(confirmPopupViewBindings.buttonCancel.gameObject).onClick += SkipSaveAndChangeScreen;

				// Moves the confirm popup to its place on this screen before showing it.
				deckEditorViewBindings.confirmPopup.cachedTransform.localPosition = new Vector3(0, 100, 0);

				ShowConfirmPopup();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Order matters: filterHelper must exist before InitView calls HideSpecificFilters;
		/// InitOwnedCards must fill cardIdCardDataMap before FilterOwnedCards reads it; and
		/// AddSpecificEventListener assigns the deck, vampire and deck-list containers that
		/// AddBlockingCollidersFromMenu then uses.
		/// </summary>
		protected virtual void SwitchToDeckEditorController(){

			deckEditorViewBindings = GameObject.Find ("deckEditorViewBindings").GetComponent<DeckEditorViewBindings>();
			
			confirmPopupViewBindings = (ConfirmPopupViewBindings)deckEditorViewBindings.confirmPopup.GetComponentInChildren (typeof(ConfirmPopupViewBindings));		
			confirmSaveDeckPopupViewBindings = (ConfirmSaveDeckPopupViewBindings)deckEditorViewBindings.confirmSavePopup.GetComponentInChildren (typeof(ConfirmSaveDeckPopupViewBindings));						
			// Inactive children are included in the search, so the filter bindings are found even
			// while the filter panel is hidden; indexing [0] throws if there are none.
			deckEditorFilterBindings = (DeckEditorFilterBindings)deckEditorViewBindings.panelFilter.GetComponentsInChildren (typeof(DeckEditorFilterBindings), true) [0];
		
			clickAndDragContainerOwnedCards = deckEditorViewBindings.panelOwnedCards.GetComponent <ClickAndDragContainer> ();		

			filterHelper = new DeckEditorFilterHelper (deckEditorFilterBindings, deckEditorViewBindings, deckManagerData, coreDataStorageVo);
					
			InitView ();
			InitOwnedCards ();

			deckEditorFilterBindings.filterCardSets.SetScale (0.9f);
			filterHelper.InitFilters();

			InitDeckCards ();
			InitDeckList ();

			AddEventListener ();
			AddSpecificEventListener ();
			AddBlockingCollidersFromMenu ();

			FilterOwnedCards ();
		}

		protected void AddBlockingCollidersFromMenu(){
			// The same menu colliders are appended to the blocking list of each of the four
			// containers.
			CustomList<Collider> globalBlockingColliders = radialMenuHelper.GetGlobalBlockingColliders (true);
			clickAndDragContainerDeckCards.blockingOverlappingColliders.AddRange (globalBlockingColliders);
			clickAndDragContainerDecks.blockingOverlappingColliders.AddRange (globalBlockingColliders);
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.AddRange (globalBlockingColliders);
			clickAndDragContainerVampire.blockingOverlappingColliders.AddRange (globalBlockingColliders);
		}

		protected virtual void AddEventListener(){
			clickAndDragContainerOwnedCards.onObjectClickComplete += OnCardClickComplete;
			clickAndDragContainerOwnedCards.onObjectClickStart += OnCardClickStart;
			// A finished horizontal scroll starts the lazy creation and hiding of owned cards.
			clickAndDragContainerOwnedCards.onContainerHorizontalDragComplete += OnContainerHorizontalDragComplete;
			
			//Block filter and left scroll-button
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.Add (deckEditorViewBindings.panelFilter.GetComponent <Collider> ());
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.Add (deckEditorFilterBindings.buttonToggleFilter.GetComponent <Collider> ());

			// The toggle button goes to OnClickToggleFilter, and every filter change redraws the
			// owned cards.
			filterHelper.AddFilterEventListener (OnClickToggleFilter, FilterOwnedCards);
			UIEventListener.Get (globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
			UIEventListener.Get (deckEditorViewBindings.buttonCardGuide.gameObject).onClick += OnClickButtonShowCardGuide;
			UIEventListener.Get (deckEditorViewBindings.buttonBackFromCardGuide.gameObject).onClick += OnClickButtonBackFromCardGuide;
		}
		
		/// <summary>
		/// Owned-card drops go to OnOwnedCardVerticalDragComplete (add to deck), while deck-card
		/// and vampire drops share OnDeckCardVerticalDragComplete (return to owned cards).
		/// </summary>
		override protected void AddSpecificEventListener(){
			base.AddSpecificEventListener ();

			clickAndDragContainerOwnedCards.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerOwnedCards.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerOwnedCards.onObjectVerticalDragComplete += OnOwnedCardVerticalDragComplete;
			//Block deck-sticker;
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.Add (deckEditorViewBindings.panelDecksContent.GetComponent <Collider> ());

			// These containers are assigned here, so this method must run before anything that
			// uses them, such as AddBlockingCollidersFromMenu and ResetScrollPositionToStart.
			clickAndDragContainerDeckCards = deckEditorViewBindings.panelDeckCards.GetComponent <ClickAndDragContainer> ();			
			clickAndDragContainerDeckCards.onObjectClickComplete += OnCardClickComplete;
			clickAndDragContainerDeckCards.onObjectClickStart += OnCardClickStart;
			clickAndDragContainerDeckCards.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerDeckCards.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerDeckCards.onObjectVerticalDragComplete += OnDeckCardVerticalDragComplete;
			//block Vampiere and Decklist panel
			clickAndDragContainerDeckCards.blockingOverlappingColliders.Add (deckEditorViewBindings.panelVampire.GetComponent <Collider> ());
			clickAndDragContainerDeckCards.blockingOverlappingColliders.Add (deckEditorViewBindings.panelDecks.GetComponent <Collider> ());

			clickAndDragContainerVampire = deckEditorViewBindings.panelVampire.GetComponent <ClickAndDragContainer> ();			
			clickAndDragContainerVampire.onObjectClickComplete += OnCardClickComplete;
			clickAndDragContainerVampire.onObjectClickStart += OnCardClickStart;
			clickAndDragContainerVampire.onObjectVerticalDragStart += OnCardVerticalDragStart;
			clickAndDragContainerVampire.onObjectVerticalDragPositionChange += OnCardVerticalDragPositionChange;
			clickAndDragContainerVampire.onObjectVerticalDragComplete += OnDeckCardVerticalDragComplete;

			clickAndDragContainerDecks = deckEditorViewBindings.panelDecksContent.GetComponent <ClickAndDragContainer> ();
			//block draganddrop root panel and deck cards panel
			clickAndDragContainerDecks.blockingOverlappingColliders.Add (deckEditorViewBindings.dragAndDropRootPanel.GetComponent <Collider> ());
			clickAndDragContainerDecks.blockingOverlappingColliders.Add (deckEditorViewBindings.panelDeckCards.GetComponent <Collider> ());

			UIEventListener.Get (deckEditorViewBindings.buttonClearDeck.gameObject).onClick += OnClickButtonClearDeck;
			UIEventListener.Get (deckEditorViewBindings.buttonSaveDeck.gameObject).onClick += OnClickButtonSaveDeck;
			UIEventListener.Get (deckEditorViewBindings.buttonShowUnuseable.gameObject).onClick += OnClickShowUnuseable;
			
			UIEventListener.Get (deckEditorViewBindings.buttonSellMode.gameObject).onClick += OnClickSwitchToRecycleMode;
		}

		protected virtual void InitView(){
			
			slotDeckMap.Clear ();
			
			indexAllCardsMap.Clear ();
			slotDeckMap.Clear ();
			indexInitializedCardMap.Clear ();
			indexUninitializedCardMap.Clear ();
		
			HideConfirmPopup ();			
			HideInformationPopup ();			
			HideConfirmSavePopup ();

			// With the toggle on, AddOwnedCardsToPanel uses the unshifted panel position at x =
			// -870.
			deckEditorFilterBindings.buttonToggleFilter.value=true;
			filterHelper.HideSpecificFilters();

			noAbility = G.GetMessageText ("deckManager.chooseAbility");
		}

		/// <summary>
		/// Builds one CardDataVo per owned entry from the server quantities and the card
		/// definition; an id already in the map is replaced and other entries are kept.
		/// </summary>
		protected void InitOwnedCards(bool addLockedInfo = false){			
			foreach (DeckManagerCardDataVo item in deckManagerData.data.ownedCards) {
				
				CardServerDataVo cardServerData = coreDataStorageVo.GetCardDefinition (item.itemId);
				
				CardDataVo cardDataVo = new CardDataVo ();
				cardDataVo.cardServerDataVo = cardServerData;
				cardDataVo.ownedQuantity = item.ownedQuantity;
				cardDataVo.useableQuantity = item.useableQuantity;
				cardDataVo.locked = item.locked;
				
				//need to store CardServerDataVo, ownedQuantity, useableQuantity
				cardIdCardDataMap [item.itemId] = cardDataVo;				
			}		
		}
		
		/// <summary>
		/// Sorts the deck's card definitions and places them. Vampires go to the fixed vampire spot
		/// at depth 10; the other cards run left to right from x = 160 in steps of 100 with depth i
		/// * 100. For example, three cards land at x 160, 260, 360 with depths 0, 100, 200. If
		/// deckCards is null, only the label is updated.
		/// </summary>
		protected virtual void InitDeckCards(){
			if (deckManagerData.data.currentDeck.deckCards != null) {
				
				List<CardServerDataVo> deckCardsServerDataVo = new List<CardServerDataVo> ();
				
				//collect card data
				foreach (int item in deckManagerData.data.currentDeck.deckCards) {
					CardServerDataVo cardServerData = coreDataStorageVo.GetCardDefinition (item);					
					deckCardsServerDataVo.Add (cardServerData);	
				}
				
				//sort card data
				CardServerDataVo.SortCardServerDataVoList (deckCardsServerDataVo);
				
				//add all cards
				int xOffset = GetInitialXOffsetDeckCard ();
				int i = 0;
				
				foreach (CardServerDataVo item in deckCardsServerDataVo) {									
					
					if (item.type == "VAMPIRE") {
						CardMeshVo cardMeshVo = CreateNewOwnedCard (item.cardId, deckEditorViewBindings.panelVampire, GetScaleVampireCard (), GetXOffsetVampire (), GetYOffsetVampire ());
						cardMeshVo.SetDepthValue (10);
					}else{
						CardMeshVo cardMeshVo = CreateNewOwnedCard (item.cardId, deckEditorViewBindings.panelDeckCards, GetScaleDeckCard (), xOffset, GetYOffsetDeck());
						xOffset+=GetXOffsetDeckCard ();
						
						cardMeshVo.SetDepthValue ((i*100));
						i++;
					}
				}	
			}
			
			UpdateNumCardsLabel ();
		}

		/// <summary>
		/// Runs after the base cleanup, disposes the deck and owned meshes and drops the prefab
		/// references held by the bindings.
		/// </summary>
		override public void ClearRessourcesBeforeSceneUnload(){
			base.ClearRessourcesBeforeSceneUnload ();
			RemoveAllDeckCards ();
			RemoveAllOwnedCardComponents ();
			deckEditorViewBindings.deckImagePrefab = null;
			deckEditorViewBindings.cardBacksidePrefab = null;
		}
		
		/// <summary>
		/// Runs only while the achievement manager is active. cardSets counts, for each set, the
		/// distinct owned card ids rather than copies. For example, 3 copies of card 5 and 1 of
		/// card 6, both in set 2, give cardSets[2] = 2 and ids [5, 6].
		/// </summary>
		new protected void CheckAllCardBasedAchievements(DeckManagerCardDataVo[] ownedCards)
		{
			if(achievementManager.IsActive()){			
				Dictionary<int,int> cardSets = new Dictionary<int, int>(); 
				List<int> cardsIds = new List<int>();
				foreach (DeckManagerCardDataVo item in ownedCards) {
					if(item.ownedQuantity>0){
						cardsIds.Add(item.itemId);
						int setId = coreDataStorageVo.GetCardDefinition(item.itemId).setId;
						if(cardSets.ContainsKey(setId)){
							cardSets[setId]+=1;
						}else{
							cardSets[setId]=1;
						}
					}					
				}
				
				achievementManager.CheckCompleteSetAchievements (cardSets);
				achievementManager.CheckCardReceivedAchievements (cardsIds);
			}
		}
		
		virtual protected void ResetScrollPositionToStart()
		{
			// Puts the deck-cards container at its containerMaxX and keeps y; the Vector2 widens
			// to a Vector3 with z = 0.
			clickAndDragContainerDeckCards.gameObject.transform.localPosition = new Vector2 (clickAndDragContainerDeckCards.containerMaxX, clickAndDragContainerDeckCards.gameObject.transform.localPosition.y);
		}

		/// <summary>
		/// A card that already exists gets its useableQuantity refreshed from the map, since the
		/// count may have changed while it was hidden, and is then activated. A card not yet
		/// created is built at its grid slot and its entry moved to indexInitializedCardMap. An
		/// index in neither map, such as one past the last card, does nothing.
		/// </summary>
		virtual protected void CheckIfCardHasBecomeVisible(int index){
			if (indexInitializedCardMap.ContainsKey (index)) {
				GameObject cardGameObject = indexInitializedCardMap [index];
				SmallCardViewBindings cardViewBindings = cardGameObject.GetComponent<SmallCardViewBindings>();
				
				CardDataVo cardDataVo = cardIdCardDataMap[cardViewBindings.cardMeshVo.GetCardId()];
				cardViewBindings.cardMeshVo.useableQuantity = cardDataVo.useableQuantity;
				
				NGUITools.SetActive(cardGameObject, true);
				
			} else if(indexUninitializedCardMap.ContainsKey(index)){
				
				int cardId = indexUninitializedCardMap[index];
				CardDataVo cardDataVo = cardIdCardDataMap[cardId];
				CardMeshVo card = CreateNewOwnedCard (cardId, deckEditorViewBindings.panelOwnedCards, GetScaleOwnedCard(), GetXPositionForOwnedCardIndex(index), GetYPositionForOwnedCardIndex(index), cardDataVo.useableQuantity, cardDataVo.ownedQuantity, cardDataVo.locked);											
				
				indexInitializedCardMap[index] = card.smallCardGameObject;	
				indexUninitializedCardMap.Remove(index);
			}	
		}
		
		/// <summary>
		/// Only deactivates cards that already exist; indexes without a mesh are ignored.
		/// </summary>
		protected void HideCard(int i){
			if (indexInitializedCardMap.ContainsKey (i)) {				
				GameObject cardGameObject = indexInitializedCardMap [i];
				NGUITools.SetActive(cardGameObject, false);
			}
		}

		/// <summary>
		/// Stops if IsDeckValid rejects the card. A vampire replaces any vampire already placed,
		/// and the replaced one gets its usable count back. Any other card is appended after the
		/// current deck cards. The source card's usable count then drops by one, dirty is set, and
		/// non-vampire cards are re-sorted by RearrangeDeckCards.
		/// </summary>
		virtual protected void AddOwnedCardToDeck(GameObject ownedCard)
		{
			SmallCardViewBindings ownedCardBindings = ownedCard.GetComponent<SmallCardViewBindings>();						
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition(ownedCardBindings.cardMeshVo.GetCardId());

			if (!IsDeckValid (ownedCardBindings, cardServerDataVo)) {
				return;
			}
			
			if (ownedCardBindings.cardMeshVo.GetItemType () == "VAMPIRE") {
				//if a vampire card is already placed in the deck, remove it first
				SmallCardViewBindings vampireCard = deckEditorViewBindings.panelVampire.GetComponentInChildren <SmallCardViewBindings> ();
				if(vampireCard!=null){
					CardDataVo vampireCardData = cardIdCardDataMap[vampireCard.cardMeshVo.GetCardId()];
					vampireCardData.useableQuantity+=1;
					// The owned tile is matched by card id, so passing the deck's vampire card
					// updates the owned tile of that same card.
					UpdateQuantityOwnedCard(vampireCard);
					vampireCard.cardMeshVo.DisposeMeshes();
				}				
				
				CardMeshVo card = CreateNewOwnedCard (ownedCardBindings.cardMeshVo.GetCardId (), deckEditorViewBindings.panelVampire, GetScaleVampireCard (), GetXOffsetVampire(), GetYOffsetVampire());
				card.SetDepthValue (10);
			} else {
				// Counted before the new card is created. With 4 cards already in the deck, the
				// new one goes to x = 160 + 4 * 100 = 560 with depth 500.
				int numCurrentDeckItems = deckEditorViewBindings.panelDeckCards.GetComponentsInChildren <SmallCardViewBindings> ().Length;
				int xOffset = GetInitialXOffsetDeckCard () + (numCurrentDeckItems * GetXOffsetDeckCard ());
				
				CardMeshVo card = CreateNewOwnedCard (ownedCardBindings.cardMeshVo.GetCardId (), deckEditorViewBindings.panelDeckCards, GetScaleDeckCard (), xOffset, GetYOffsetDeck());
				card.SetDepthValue ((numCurrentDeckItems * 100) + 100);
			}			
			
			CardDataVo dataVo = cardIdCardDataMap [ownedCardBindings.cardMeshVo.GetCardId ()];
			dataVo.useableQuantity = dataVo.useableQuantity - 1;
			dirty = true;
			
			UpdateNumCardsLabel ();
			
			UpdateQuantityOwnedCard (ownedCardBindings);

			if(ownedCardBindings.cardMeshVo.GetItemType()!="VAMPIRE"){
				RearrangeDeckCards();
			}
		}

		/// <summary>
		/// Copies the map's useableQuantity into the first active owned tile with the same card id.
		/// Tiles not created yet or hidden are skipped here; CheckIfCardHasBecomeVisible copies the
		/// value when they appear.
		/// </summary>
		protected void UpdateQuantityOwnedCard (SmallCardViewBindings addedCard)
		{
			//map all playercards without group-by - subcards
			foreach (SmallCardViewBindings smallcardViewBindingsInOwnedCardsPanel in deckEditorViewBindings.panelOwnedCards.GetComponentsInChildren<SmallCardViewBindings>()) {
				//update the removed card
				if (smallcardViewBindingsInOwnedCardsPanel.cardMeshVo.GetCardId () == addedCard.cardMeshVo.GetCardId ()) {
					smallcardViewBindingsInOwnedCardsPanel.cardMeshVo.useableQuantity = cardIdCardDataMap [smallcardViewBindingsInOwnedCardsPanel.cardMeshVo.GetCardId ()].useableQuantity;
					break;
				}
			}
		}

		/// <summary>
		/// Does nothing if the object has no SmallCardViewBindings. Otherwise it gives the usable
		/// count back, marks the deck dirty, updates the owned tile and disposes the deck card. The
		/// remaining deck cards are re-sorted only when checkIfRearranged is true and the card is
		/// not a vampire.
		/// </summary>
		public void AddDeckCardBackToOwnedCards (GameObject deckCard, bool checkIfRearranged = true)
		{
			SmallCardViewBindings deckCardBindings = deckCard.GetComponent<SmallCardViewBindings> ();
						
			if (deckCardBindings != null) {				
				//get the correct card-data from the cardIdCardDataMap
				CardDataVo dataVo = cardIdCardDataMap [deckCardBindings.cardMeshVo.GetCardId ()];
				
				//update useableQuantity
				dataVo.useableQuantity += 1;
				dirty = true;

				UpdateQuantityOwnedCard (deckCardBindings);
				
				if (checkIfRearranged) {				
					bool rearrange=false;

					// The vampire check is made before DisposeMeshes, while the card mesh is still
					// in place.
					if(deckCardBindings.cardMeshVo.GetItemType()!="VAMPIRE"){
						rearrange=true;
					}

					deckCardBindings.cardMeshVo.DisposeMeshes ();

					if(rearrange){
						RearrangeDeckCards ();
					}
				} else {
					deckCardBindings.cardMeshVo.DisposeMeshes ();
				}
				
				UpdateNumCardsLabel ();
			}
		}
		
		protected void UpdateNumCardsLabel()
		{
			// The two counts are added before the string is joined, because + is evaluated left to
			// right. One vampire and 14 deck cards read "15 / " followed by the deck limit.
			deckEditorViewBindings.labelNumDeckCards.text = deckEditorViewBindings.panelVampire.GetComponentsInChildren <SmallCardViewBindings> ().Length + deckEditorViewBindings.panelDeckCards.GetComponentsInChildren <SmallCardViewBindings> ().Length + " / " + DorrefenConstants.MAX_NUM_CARDS_IN_DECK;
		}

		protected void RemoveAllOwnedCardComponents ()
		{
			// The index maps are replaced with new empty ones rather than cleared.
			indexInitializedCardMap = new Dictionary<int, GameObject>();
			indexUninitializedCardMap =  new Dictionary<int, int>();
			indexAllCardsMap =  new Dictionary<int, int>();
			foreach (SmallCardViewBindings cardViewBinding in deckEditorViewBindings.panelOwnedCards.GetComponentsInChildren <SmallCardViewBindings> ()) {
				cardViewBinding.cardMeshVo.DisposeMeshes();
				cardViewBinding.cardMeshVo = null;
			}
			
			RemovePlaceholderCards ();
		}
		
		protected void RemoveAllDeckCards ()
		{				
			// Does nothing unless both panels exist. The vampire panel is expected to hold at most
			// one card, so only the first one found is disposed.
			if (deckEditorViewBindings.panelVampire != null && deckEditorViewBindings.panelDeckCards != null) { 
				SmallCardViewBindings vampireCard = deckEditorViewBindings.panelVampire.GetComponentInChildren <SmallCardViewBindings> ();
				
				if (vampireCard != null) {
					vampireCard.cardMeshVo.DisposeMeshes ();
				}
				
				foreach (SmallCardViewBindings deckCard in deckEditorViewBindings.panelDeckCards.GetComponentsInChildren <SmallCardViewBindings> ()) {
					deckCard.cardMeshVo.DisposeMeshes();
					deckCard.cardMeshVo = null;
				}
				
				ReleaseInactive ();
			}
		}
		
		/// <summary>
		/// The deck cards are collected into an array first, so disposing them does not change what
		/// the loop visits. They are returned without re-sorting, because the deck ends up empty
		/// anyway.
		/// </summary>
		protected void MoveAllDeckCardsToOwnedCards ()
		{
			SmallCardViewBindings vampireCard = deckEditorViewBindings.panelVampire.GetComponentInChildren <SmallCardViewBindings> ();
			
			if (vampireCard != null) {
				AddDeckCardBackToOwnedCards (vampireCard.gameObject);
			}
			
			SmallCardViewBindings[] deckCards = deckEditorViewBindings.panelDeckCards.GetComponentsInChildren <SmallCardViewBindings> ();

			
			for (int i=0; i<deckCards.Length; i++) {
				AddDeckCardBackToOwnedCards(deckCards[i].gameObject,false);
			}		
		}

		/// <summary>
		/// Full redraw: clears the owned panel, applies the filters together with the
		/// show-unuseable toggle, updates the optional total label, sorts, then lays the cards out.
		/// </summary>
		protected void FilterOwnedCards(){

			RemoveAllOwnedCardComponents ();	

			List<CardDataVo> filteredCards = filterHelper.FilterOwnedCards (cardIdCardDataMap,deckEditorViewBindings.buttonShowUnuseable.value);

			if (deckEditorViewBindings.labelTotalOwnedCards != null) {
				ShowTotalNumberOwnedFilteredCards(filteredCards);
			}
			
			CardDataVo.SortCardDataVoList (filteredCards);

			this.AddOwnedCardsToPanel(filteredCards);	
		
		}
		
		/// <summary>
		/// Example with width 170 and panel 1840: 25 cards give 13 per row and containerWidth 2210,
		/// while 10 cards give 5 per row, 850, raised to 1840. A card gets a mesh only if the left
		/// edge of its column, (column - 1) * 170, is below 1840, so columns 1-11 of each row are
		/// created and the rest go to indexUninitializedCardMap.
		/// </summary>
		virtual protected void AddOwnedCardsToPanel(List<CardDataVo> filteredCards){

			//only 2 rows!
			elementsPerRow = (int)Math.Ceiling(filteredCards.Count/2f);

			containerWidth = elementsPerRow*GetElementWidth();
			if(containerWidth<panelWidth){
				containerWidth=panelWidth;
			}

			if(!deckEditorFilterBindings.buttonToggleFilter.value){
				deckEditorViewBindings.panelOwnedCards.transform.localPosition = new Vector3(-870+GetPanelFilterWidth(), 60, 0);
				clickAndDragContainerOwnedCards.containerMinX = -(containerWidth+clickAndDragContainerOwnedCards.containerMaxX - GetPanelFilterWidth());
			}else{
				//make sure that the panel is it the right position
				deckEditorViewBindings.panelOwnedCards.transform.localPosition = new Vector3(-870, 60, 0);
				clickAndDragContainerOwnedCards.containerMinX = -(containerWidth+clickAndDragContainerOwnedCards.containerMaxX);
			}

			int index = 1;		
			foreach (CardDataVo item in filteredCards) {
	
				int tmpIndex;
		
				int x = GetXPositionForOwnedCardIndex(index);
				int y = GetYPositionForOwnedCardIndex(index);
				
				if(index > elementsPerRow){
					// For a bottom-row card this is (index - elementsPerRow) * width, the right
					// edge of its column, just as for the top row.
					tmpIndex = index * GetElementWidth() - (elementsPerRow*GetElementWidth());
				}else{
					tmpIndex = index * GetElementWidth();
				}

				if(tmpIndex-GetElementWidth() < panelWidth){
					CardMeshVo card = CreateNewOwnedCard (item.cardServerDataVo.cardId, deckEditorViewBindings.panelOwnedCards, GetScaleOwnedCard(), x, y, item.useableQuantity, item.ownedQuantity, item.locked);
					indexInitializedCardMap.Add(index, card.smallCardGameObject);
				}else{
					indexUninitializedCardMap.Add(index, item.cardServerDataVo.cardId);					
				}
				indexAllCardsMap.Add(index, item.cardServerDataVo.cardId);				
				
							
				index++;						
			}			
			
			// 1840 / 170 is integer division, giving 10 before the cast, so numElements is 10.
			int numElements = (int)Math.Ceiling((float) (panelWidth / GetElementWidth())*1f);
			//adding placeholder cards until scrollbar is activated
			if(filteredCards.Count/2>numElements){
				GameObject placeHolder = NGUITools.AddChild(deckEditorViewBindings.panelOwnedCards.gameObject, deckEditorViewBindings.cardBacksidePrefab);
				placeHolder.transform.localPosition = new Vector3(GetXPositionForOwnedCardIndex(numElements+2)-90, GetYPositionForOwnedCardIndex(numElements+2)+97, 0);
			}
			
			deckEditorViewBindings.panelOwnedCards.SortWidgets();
		}
		
		/// <summary>
		/// Shows how many of the filtered cards are owned against how many passed the filter, for
		/// example "12 / 30".
		/// </summary>
		protected void ShowTotalNumberOwnedFilteredCards (List<CardDataVo> filteredCards)
		{
			int numAllFilteredCards = 0;
			int numOwnedFilteredCards = 0;
			foreach (CardDataVo card in filteredCards) {
				numAllFilteredCards++;
				if(card.ownedQuantity > 0){
					numOwnedFilteredCards++;
				}
			}
			deckEditorViewBindings.labelTotalOwnedCards.text = numOwnedFilteredCards+" / "+numAllFilteredCards;
		}

		/// <summary>
		/// The column within a row, minus one, times the width, plus the first-column offset. With
		/// elementsPerRow 13, index 15 lies in the bottom row: (15 - 13 - 1) * 170 + 110 = 280.
		/// </summary>
		virtual protected int GetXPositionForOwnedCardIndex(int index){
			int x;
			if (index > elementsPerRow) {
				x = ((index-elementsPerRow-1) * GetElementWidth() + GetXOffsetOwnedCards());
			} else {
				x = ((index-1) * GetElementWidth() + GetXOffsetOwnedCards());
			}
			return x;
		}

		/// <summary>
		/// With the default values the top row sits at y = -115 and the bottom row at -220 - 115 -
		/// 30 = -365.
		/// </summary>
		virtual protected int GetYPositionForOwnedCardIndex(int index){
			int y;
			//-220 - 30 or -220+30 to get the spacing
			if (index > elementsPerRow) {
				y = -GetElementHeight() - GetYOffsetOwnedCards()-30;
			} else {
				y = -GetYOffsetOwnedCards();
			}
			return y;
		}

		/// <summary>
		/// Builds the card mesh under the given panel with the quantities to display, then sets its
		/// scale and position through UpdateCardMeshVoTransform.
		/// </summary>
		virtual protected CardMeshVo CreateNewOwnedCard (int cardId, UIPanel parentContainer, float scale, int x, int y, int useableQuantity, int ownedQuantity, bool locked)
		{
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition (cardId);
			CardMeshVo card = new CardMeshVo (parentContainer.gameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true,useableQuantity, ownedQuantity);
			
			//set card setting
			UpdateCardMeshVoTransform (card,scale,x,y,cardId);
			
			card.showLevel = true;
			card.locked = false;			
			return card;

		}
		
		/// <summary>
		/// Overload without quantities, used for deck and vampire cards.
		/// </summary>
		protected CardMeshVo CreateNewOwnedCard (int cardId, UIPanel parentContainer, float scale, int x, int y)
		{
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition (cardId);
			CardMeshVo card = new CardMeshVo (parentContainer.gameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true);
			
			//set card setting
			UpdateCardMeshVoTransform (card,scale,x,y,cardId);
			
			card.showLevel = true;

			return card;
		}

		protected void RemoveDraggedCard(){

			if (draggedCard != null) {
				// The click handler is removed before the meshes are disposed; the method does
				// nothing when no drag copy exists.
				UIEventListener.Get (draggedCard.smallCardGameObject).onClick -= OnMaximizedBigCardClick;
				draggedCard.DisposeMeshes ();
				draggedCard = null;
			}
		}
		
		protected void ShowCardGuide ()
		{
			radialMenuHelper.MakeGlassPaneMoreOpaque ();
			ShowGlassPane ();

			Vector3 tweenPosition = new Vector3 (0, 0, 0);
			TweenInPanelFromRight (deckEditorViewBindings.panelCardGuide.gameObject, tweenPosition, 0.5f);
		}
		
		protected void HideCardGuide ()
		{			
			radialMenuHelper.MakeGlassPaneLessOpaque ();
			HideGlassPane ();
			
			// Hidden by moving the panel to (1000, -1200) and deactivating it; ShowCardGuide
			// tweens it back to the origin.
			deckEditorViewBindings.panelCardGuide.gameObject.transform.localPosition = new Vector2 (1000, -1200);			
			NGUITools.SetActive(deckEditorViewBindings.panelCardGuide.gameObject, false);			
		}
		
		/// <summary>
		/// Places the deck cards in sorted order at x = 160 + i * 100 with depth (i + 1) * 100. A
		/// card is removed from rearrangedCards once placed, so duplicates get separate slots: two
		/// copies of card 7 sorted to positions 2 and 3 go to x = 360 and 460.
		/// </summary>
		protected virtual void RearrangeDeckCards ()
		{
			List<CardServerDataVo> cardServerDataVoList = new List<CardServerDataVo> ();
			
			SmallCardViewBindings[] deckCards = deckEditorViewBindings.panelDeckCards.GetComponentsInChildren <SmallCardViewBindings> ();
			
			List<SmallCardViewBindings> rearrangedCards = new List<SmallCardViewBindings> ();
			rearrangedCards.AddRange (deckCards);
			//collect data
			foreach (SmallCardViewBindings item in deckCards) {
				cardServerDataVoList.Add (item.cardMeshVo.GetCardServerDataVo ());
			}
			//sort data
			CardServerDataVo.SortCardServerDataVoList (cardServerDataVoList);
			
			for (int i=0; i<cardServerDataVoList.Count; i++) {
				foreach (SmallCardViewBindings item in rearrangedCards) {
					if (item.cardMeshVo.GetCardServerDataVo ().cardId == cardServerDataVoList [i].cardId) {
						item.cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3 (GetInitialXOffsetDeckCard () + (i * GetXOffsetDeckCard ()), GetYOffsetDeck(), 0);
						item.cardMeshVo.SetDepthValue ((i + 1) * 100);
						rearrangedCards.Remove (item);
						// The break is needed because removing from the list while its foreach
						// continues would throw.
						break;
					}
				}			
			}
			
			deckEditorViewBindings.panelDeckCards.SortWidgets ();
		}

		protected void ReleaseInactive ()
		{
			UIDrawCall.ReleaseInactive ();
		}
		
		protected void RemovePlaceholderCards ()
		{			
			// Destroys every active object under the owned panel that carries a CardData
			// component.
			CardData[] placeholderCards = deckEditorViewBindings.panelOwnedCards.GetComponentsInChildren <CardData> ();
			for (int i=0; i<placeholderCards.Length; i++) {
				NGUITools.Destroy (placeholderCards [i].gameObject);
			}
			
		}

		/// <summary>
		/// Calls the base version first, then hides this screen's popups, the card guide and the
		/// maximized card.
		/// </summary>
		public override void HideAllPopups ()
		{
			base.HideAllPopups ();
			HideConfirmPopup ();
			HideCardGuide ();
			HideConfirmSavePopup ();
			RemoveBigMaximizedCard ();
		}
		
		public void HideAllPopupsAndGlassPane ()
		{
			HideAllPopups ();
			HideGlassPane ();
		}

		/// <summary>
		/// The cards are returned and the owned panel is redrawn before the base handler runs, so
		/// the restored counts are shown.
		/// </summary>
		override protected void OnClickConfirmClearDeck (GameObject button)
		{
			MoveAllDeckCardsToOwnedCards ();
			
			UpdateNumCardsLabel ();
			
			FilterOwnedCards ();
			base.OnClickConfirmClearDeck (button);
		}	

		/// <summary>
		/// The unusable-cards toggle feeds into the filter, so the list is rebuilt.
		/// </summary>
		protected void OnClickShowUnuseable (GameObject button)
		{
			FilterOwnedCards ();
		}

		protected void OnClickClearAll (GameObject go)
		{
			RemoveAllDeckCards ();
			RemoveAllOwnedCardComponents ();
			ReleaseInactive ();
		}

		public delegate void StringDelegate(object sender, string text);
		
		protected void OnClickSwitchToRecycleMode (GameObject go)
		{
			// Raises the MENU_CARD_DESTRUCTION_OVERVIEW menu event through the radial menu helper.
			radialMenuHelper.DispatchEvent("MENU_CARD_DESTRUCTION_OVERVIEW");
		}
		
		protected void OnPressFilterCards (GameObject checkbox, bool pressed)
		{
			FilterOwnedCards ();
		}
		
		/// <summary>
		/// Finds, among the card indexes, the first one whose x reaches xValToCheck - panelWidth
		/// (from) and the first whose x reaches xValToCheck (till); 0 means not found, because
		/// indexes start at 1. It then hides cards outside from..till + 11 in both rows, adds a
		/// backside placeholder when cards remain to the right, and creates or shows the cards
		/// inside the range.
		/// </summary>
		protected void OnContainerHorizontalDragComplete (float xOffseT)
		{			
			RemovePlaceholderCards ();
			int xValToCheck = (int)(-xOffseT+clickAndDragContainerOwnedCards.containerMaxX);
			int cardIndexToCheckFrom = 0;
			int cardIndexToCheckTill = 0;
			int numIntervalsTillActivate=0;

			foreach (var item in indexAllCardsMap.Keys) {				
				int itemXPosition = GetXPositionForOwnedCardIndex(item);
				if(cardIndexToCheckFrom==0 && itemXPosition >= xValToCheck-panelWidth){
					cardIndexToCheckFrom = item;					
				}
				if(cardIndexToCheckTill==0 &&  itemXPosition >= xValToCheck){
					cardIndexToCheckTill = item;
				}			
			}		
			
			// With width 170 and panel 1840 this is till + 11. Example with 30 cards per row,
			// xValToCheck 2500, and keys visited in ascending order: from = 5 (x 790), till = 16
			// (x 2660), giving 27.
			numIntervalsTillActivate = cardIndexToCheckTill + panelWidth / GetElementWidth() + 1;
			
			//should the cards in the first Intervall be shown?
			bool isFirstElements = true;
			// Once xValToCheck is past containerWidth - panelWidth, the cards before "from" are
			// left as they are.
			if (xValToCheck>(containerWidth - panelWidth )) {
				isFirstElements=false;
			}
			
			if (isFirstElements) {
				// Continuing the example: top-row indexes 2-4 and bottom-row indexes 31-34 are
				// hidden.
				for (int i = 2; i < cardIndexToCheckFrom; i++) {
					HideCard(i);
				}

				for (int i = elementsPerRow+1; i < cardIndexToCheckFrom+elementsPerRow; i++) {
					HideCard(i);
				}
			}
			
			// Continuing the example: top-row indexes 27-29 and bottom-row indexes 57-60 are
			// hidden; the loops below then show 5-27 and 35-57, so 57 ends up visible.
			for (int i = numIntervalsTillActivate; i < elementsPerRow; i++) {
				HideCard(i);
			}
			for (int i = elementsPerRow+numIntervalsTillActivate; i <= elementsPerRow*2; i++) {
				HideCard(i);
			}
			
			// Example: 27 < 29, so a backside goes at the slot of index 28.
			if(numIntervalsTillActivate<(elementsPerRow-1)){
				GameObject placeHolder = NGUITools.AddChild(deckEditorViewBindings.panelOwnedCards.gameObject, deckEditorViewBindings.cardBacksidePrefab);					
				placeHolder.transform.localPosition = new Vector3(GetXPositionForOwnedCardIndex(numIntervalsTillActivate+1)-90, GetYPositionForOwnedCardIndex(numIntervalsTillActivate+1)+97, 0);
			}
			
			for (int i = cardIndexToCheckFrom; i <= numIntervalsTillActivate; i++) {
				CheckIfCardHasBecomeVisible(i);				
			}
			
			for (int i = cardIndexToCheckFrom+elementsPerRow; i <= numIntervalsTillActivate+elementsPerRow; i++) {
				CheckIfCardHasBecomeVisible(i);				
			}	
			

		}

		/// <summary>
		/// Closes the deck list when its toggle is off, then creates the floating copy at 0.75
		/// scale. Subtracting the root panel's local position turns the pointer position into panel
		/// coordinates: a drag at (300, 120) with the panel at (100, 20) puts the copy at (200,
		/// 100).
		/// </summary>
		protected void OnCardVerticalDragStart (GameObject sourceCard, Vector2 dragPosition)
		{
			if (!deckEditorViewBindings.buttonToggleDecks.value) {
				HideDecks (ANIMATION_TIME_DECKS, MOVED_PIXELS_X_DECKS_DECKEDITOR);
			}

			SmallCardViewBindings cardViewBinding = sourceCard.GetComponent<SmallCardViewBindings> ();

			if (cardViewBinding == null) {
				return;
			}

			int cardId = cardViewBinding.cardMeshVo.GetCardId();
			//if cardId (vampires) are clicked in the vampire field
			//the cardmodel will be not there because it is disposed

			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition (cardId);	
			if (cardServerDataVo == null) {
				return;
			}

			CardMeshVo cardMeshVo = new CardMeshVo (deckEditorViewBindings.dragAndDropRootPanel.gameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER", true);
			//2 times proved correct
			cardMeshVo.smallCardGameObject.transform.localPosition = new Vector3 (dragPosition.x-deckEditorViewBindings.dragAndDropRootPanel.transform.localPosition.x, dragPosition.y-deckEditorViewBindings.dragAndDropRootPanel.transform.localPosition.y, 0);
			cardMeshVo.smallCardGameObject.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);

				
			draggedCard = cardMeshVo;
		}

		protected void OnCardVerticalDragPositionChange (GameObject clickedCard, Vector2 dragPosition)
		{						
			if (draggedCard != null) {
				// Same conversion to panel coordinates as in OnCardVerticalDragStart.
				draggedCard.smallCardGameObject.transform.localPosition = new Vector3 (dragPosition.x-deckEditorViewBindings.dragAndDropRootPanel.transform.localPosition.x, dragPosition.y-deckEditorViewBindings.dragAndDropRootPanel.transform.localPosition.y, 0);
			}
		}

		/// <summary>
		/// The floating copy is always removed. The card is added only for a drop above y 50 (80
		/// adds, 50 does not), on a real card tile with a usable count other than zero.
		/// </summary>
		protected void OnOwnedCardVerticalDragComplete (GameObject clickedCard, Vector2 dragPosition)
		{			
			soundManager.PlaySound(SoundName.DECK_EDITOR_FINISH_DRAG);
			RemoveDraggedCard ();
		
			if (dragPosition.y > GetYValueMiddleBottomToTop()) {
				
				SmallCardViewBindings cardMeshVo = clickedCard.GetComponentInChildren <SmallCardViewBindings> ();
				//ignore placeholder cards
				if (cardMeshVo == null || cardMeshVo.cardMeshVo.useableQuantity==0) {
					return;
				}

				AddOwnedCardToDeck (clickedCard);
			}
		}
		
		/// <summary>
		/// Used by both the deck and the vampire containers. A drop below y 50 returns the card,
		/// while a drop at exactly 50 leaves it in the deck.
		/// </summary>
		protected void OnDeckCardVerticalDragComplete (GameObject clickedCard, Vector2 dragPosition)
		{			
			soundManager.PlaySound(SoundName.DECK_EDITOR_FINISH_DRAG);
			
			RemoveDraggedCard ();
			if (dragPosition.y < GetYValueMiddleTopToBottom()) {
				
				SmallCardViewBindings cardMeshVo = clickedCard.GetComponentInChildren <SmallCardViewBindings> ();
				//ignore placeholder cards
				if (cardMeshVo == null) {
					return;
				}

				AddDeckCardBackToOwnedCards (clickedCard);
			}
		}

		virtual protected void OnCardClickStart (GameObject clickedCard)
		{
			soundManager.PlaySound(SoundName.DECK_EDITOR_START_DRAG);
			RemoveDraggedCard ();
			// A new click clears any floating copy and maximized card left from the previous
			// interaction.
			RemoveBigMaximizedCard ();
		}
		
		/// <summary>
		/// Shows the clicked card large at the centre of the maximized-card panel, scaled 1.42 at
		/// depth 2. Clicking it calls OnMaximizedBigCardClick.
		/// </summary>
		virtual protected void OnCardClickComplete (GameObject clickedCard)
		{
			
			if (clickedCard == null) {
				return;
			}
			
			SmallCardViewBindings smallCardViewBindings = clickedCard.GetComponent<SmallCardViewBindings> ();
			
			if (smallCardViewBindings != null) {										
				int cardId = smallCardViewBindings.cardMeshVo.GetCardId ();
				
				bigMaximizedCard = new CardMeshVo (deckEditorViewBindings.panelMaximizedCard.gameObject, textureLoader, coreDataStorageVo.GetCardDefinition (cardId), "BIG_CARD_2D_GUI_LAYER", true);
				bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3 (1.42f, 1.42f, 1.42f);
				
				bigMaximizedCard.bigCardGameObject.transform.localPosition = new Vector3 (0, 0, 0);
				bigMaximizedCard.SetDepthValue (2);
				
				//don't accept any horizintal drags while card is maximized
				clickAndDragContainerOwnedCards.blockingOverlappingColliders.Add (bigMaximizedCard.bigCardGameObject.GetComponent<Collider> ());
				UIEventListener.Get (bigMaximizedCard.bigCardGameObject).onClick += OnMaximizedBigCardClick;
			}	
		}

		/// <summary>
		/// When the toggle reads off, the maximized card is removed before the filter helper moves
		/// the panel using the filter width and the current containerWidth.
		/// </summary>
		virtual protected void OnClickToggleFilter (GameObject button)
		{
			if(!deckEditorFilterBindings.buttonToggleFilter.value){
				RemoveBigMaximizedCard();
			}
			filterHelper.ToggleFilter(GetPanelFilterWidth(), containerWidth);
		}
		
		protected void OnClickButtonShowCardGuide (GameObject sender)
		{
			ShowCardGuide ();
		}
		
		protected void OnClickButtonBackFromCardGuide (GameObject sender)
		{
			HideCardGuide ();
		}
	}
}
