/*
 * Lets the desktop player destroy owned cards for pearls and lock or unlock them, reusing the deck
 * editor's owned-card list and filters. ActivateController binds the views, fills the
 * conversion-rate label and asks the server for the destruction overview. The response handler
 * then builds the card list, the filters and the popup button listeners. Clicking a card stores it
 * in selectedCard and opens the unlock popup if it is locked, or the destroy popup if not. The
 * popup buttons send lockItem, unlockItem or destroyItem requests, and their responses update both
 * the stored card data and its small-card view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Card Destruction controller for desktop 
	/// </summary>
	public class CardDestructionControllerDesktop : DeckEditorControllerDesktop, IBaseController, ICardDestructionController
	{	
		
		/// <summary>
		/// The same object passed to ActivateController, kept under its destruction-specific type
		/// for the destroy popup and the conversion-rate label. SwitchToCardDestructionOverview
		/// later replaces deckEditorViewBindings with the scene lookup, but it never changes this
		/// field.
		/// </summary>
		protected CardDestructionViewBindings cardDestructionViewBindings;

		
				
		/// <summary>
		/// Card picked by the last OnCardClickComplete that passed its checks, and null until then.
		/// The popup button handlers send its id, and the lock, unlock and destroy responses change
		/// its locked flag and useableQuantity.
		/// </summary>
		protected CardDataVo selectedCard;
		/// <summary>
		/// Small-card view of selectedCard. Its cardMeshVo is changed together with selectedCard so
		/// that the displayed lock state and quantity match the data.
		/// </summary>
		protected SmallCardViewBindings selectedCardViewBindings;
		/// <summary>
		/// Found under cardDestructionViewBindings.destroyCardPopup while the overview is built;
		/// its lock, destroy and cancel buttons get their click handlers at that point.
		/// </summary>
		protected DestroyCardPopupViewBindings destroyCardPopupViewBindings;


		

		public CardDestructionControllerDesktop (GameServerCommunicator gameServerCommunicator,
		                                         RadialMenuHelper radialMenuHelper, 
		                                         CachedTextureLoader textureLoader, 
		                                         SoundManager soundManager, 
		                                         IAchievementManager achievementManager,
		                                         PlayerDataStorageVo playerDataVo,
		                                         CoreDataStorageVo coreDataStorageVo
		                                         ) : base(gameServerCommunicator,
		                                                  radialMenuHelper, 
		                                                  textureLoader,
		                                                  soundManager,
		                                                  achievementManager,
		                                                  playerDataVo,
		                                                  coreDataStorageVo)
		{
			
		}
		
		
		/// <summary>
		/// This is the only working entry point, because the base-typed overload throws. The
		/// bindings are stored in both fields before the label is written, since that write goes
		/// through cardDestructionViewBindings. The card list is only built later, when the server
		/// answers the overview request.
		/// </summary>
		public  void ActivateController (CardDestructionViewBindings deckEditorViewBindings)
		{			
			base.ActivateSharedControllerFunctions (deckEditorViewBindings);
			
			this.deckEditorViewBindings = deckEditorViewBindings;
			this.cardDestructionViewBindings = deckEditorViewBindings;
			
			
			this.radialMenuHelper.EnableMenu(MenuTopBars.NONE , MenuMiddleButton.NONE);	
			
			this.cardDestructionViewBindings.labelConversionRate.text = this.createConversionRateLabel();
			
			ShowCardDestructionOverview();
			
		}
		
		/// <summary>
		/// Rejects activation with plain deck-editor bindings, so the controller never starts
		/// without its destruction-specific bindings.
		/// </summary>
		public override void ActivateController (DeckEditorViewBindings deckEditorViewBindings)
		{
			throw new InvalidOperationException ("You must call ActivateController(CardDestructionViewBindings) instead " );	
		}
		
		protected void ShowCardDestructionOverview ()
		{
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			
			// random.Next(0, 1000) gives 0 to 999, because the upper bound is exclusive. The value
			// is sent as rand, so repeated identical requests carry differing parameters.
			System.Random random = new System.Random();
			parameters.Add ("rand" , string.Empty + random.Next(0,1000));
			
			string url = "deckManager/showCardDestructionOverview";
			// The result arrives through ProcessShowCardDestructionOverviewResponse, which builds
			// the view from it.
			gameServerCommunicator.ProcessJSONHttpQuery (url, parameters, new GameServerCommunicator.HTTPResponseDelegate (ProcessShowCardDestructionOverviewResponse),true);
					
		}
			
		protected void ProcessShowCardDestructionOverviewResponse (Response response)
		{
			deckManagerData = null;
			
			// The view is built and the scene-change overlay hidden only when CheckResponseError
			// returns false; deckManagerData is filled through its out parameter.
			if (!CheckResponseError<ShowDeckManagerVo> (response, out deckManagerData, true)) {					
				SwitchToCardDestructionOverview ();
				HideSceneChangeOverlay (0);
			}
		}

		protected void LockCard (int cardId)
		{
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			
			System.Random random = new System.Random();
			parameters.Add ("rand" , string.Empty + random.Next(0,1000));
			// The card id is sent as itemId along with the same kind of rand value as the other
			// requests.
			parameters.Add ("itemId" , string.Empty + cardId);
			
			string url = "deckManager/lockItem";
			gameServerCommunicator.ProcessJSONHttpQuery (url, parameters, new GameServerCommunicator.HTTPResponseDelegate (ProcessLockCardResponse),true);
		}
		
		protected void ProcessLockCardResponse (Response response)
		{
			deckManagerData = null;
			
			if (!CheckResponseError<ShowDeckManagerVo> (response, out deckManagerData, true)) {		
			
				// Both the mesh and the card data are marked locked, so the next click on this
				// card opens the unlock popup instead of the destroy popup. This relies on
				// selectedCard and selectedCardViewBindings still pointing at the card whose id
				// was sent.
				this.selectedCardViewBindings.cardMeshVo.locked = true;
				this.selectedCard.locked = true;
				ShowMessage (deckManagerData.data.message);
			}
		}
		
		
		protected void UnlockCard (int cardId)
		{
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			
			System.Random random = new System.Random();
			parameters.Add ("rand" , string.Empty + random.Next(0,1000));
			parameters.Add ("itemId" , string.Empty + cardId);
			
			string url = "deckManager/unlockItem";
			gameServerCommunicator.ProcessJSONHttpQuery (url, parameters, new GameServerCommunicator.HTTPResponseDelegate (ProcessUnlockCardResponse),true);
		}
		
		protected void ProcessUnlockCardResponse (Response response)
		{
			deckManagerData = null;
			
			if (!CheckResponseError<ShowDeckManagerVo> (response, out deckManagerData, true)) {						
				ShowMessage (deckManagerData.data.message);
				
				// Clearing both flags lets the next click on this card open the destroy popup
				// again, as long as its useableQuantity is above zero.
				this.selectedCardViewBindings.cardMeshVo.locked = false;
				this.selectedCard.locked = false;
			}
		}


		protected void DestroyCard (int cardId)
		{
			
			Dictionary<string,string> parameters = new Dictionary<string, string>();
			
			System.Random random = new System.Random();
			parameters.Add ("rand" , string.Empty + random.Next(0,1000));

			parameters.Add ("itemId" , string.Empty + cardId);
			
			
			string url = "deckManager/destroyItem";
			gameServerCommunicator.ProcessJSONHttpQuery (url, parameters, new GameServerCommunicator.HTTPResponseDelegate (ProcessDestroyCardResponse),true);
			
		}
		
		protected void ProcessDestroyCardResponse (Response response)
		{
			deckManagerData = null;
			
			if (!CheckResponseError<ShowDeckManagerVo> (response, out deckManagerData, true)) {						
				// Player data, menu bars and displayed currencies are refreshed from the playerVo
				// returned by the server.
				UpdatePlayerDataAndMenuBarsAndCurrencies (deckManagerData.data.playerVo);
				
				// The decrement is local. For example, a card with useableQuantity 1 drops to 0,
				// and after that OnCardClickComplete ignores clicks on it.
				this.selectedCardViewBindings.cardMeshVo.useableQuantity--;
				this.selectedCard.useableQuantity--;
				
				ShowMessage (deckManagerData.data.message);
			}
		}

		
	
		/// <summary>
		/// Returns false only when this controller is already active and the event is its own
		/// destruction overview menu, so no scene change is requested. Every other case returns
		/// true.
		/// </summary>
		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent)
		{
			if (activeController && comingMenuEvent.type=="MENU_CARD_DESTRUCTION_OVERVIEW") {
				return false;
			} else {
				return true;
			}
		}
			
		 /// <summary>
		 /// Runs only after a successful overview response, so deckManagerData is filled before the
		 /// filter helper is built from it. The order matters: the filter bindings are found before
		 /// InitView uses them, owned cards exist before the filters are initialized, and
		 /// FilterOwnedCards runs last over the finished list.
		 /// </summary>
		 void SwitchToCardDestructionOverview ()
		{
			deckEditorViewBindings = GameObject.Find ("cardDestructionDesktopViewBindings").GetComponent<DeckEditorViewBindings> ();		
			
			// The null checks only send a report to the server; the method carries on either way.
			if( deckEditorViewBindings==null)
            {
                
                DebugTools.DebugSendClientExceptionToServer("CardDestructionControllerDesktop", "deckEditorViewBindings is null", String.Empty);
            }

			if( cardDestructionViewBindings==null)
            {
                
                DebugTools.DebugSendClientExceptionToServer("CardDestructionControllerDesktop", "cardDestructionViewBindings is null", String.Empty);
            }
			
			confirmPopupViewBindings = deckEditorViewBindings.confirmPopup.GetComponentInChildren<ConfirmPopupViewBindings> ();
			destroyCardPopupViewBindings = cardDestructionViewBindings.destroyCardPopup.GetComponentInChildren<DestroyCardPopupViewBindings> ();

            // The show-unuseable toggle starts off here, whereas the card overview controllers
            // turn it on.
            deckEditorViewBindings.buttonShowUnuseable.value = false;
						
			// Takes the first filter bindings found below panelFilter, inactive children included.
			deckEditorFilterBindings = deckEditorViewBindings.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true) [0];		
			clickAndDragContainerOwnedCards = deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer> ();		
			
			//setup helpers
			filterHelper = new DeckEditorFilterHelper (deckEditorFilterBindings,deckEditorViewBindings, deckManagerData, coreDataStorageVo);
						
			//setup init view
			InitView ();
						
			//init cards
			InitOwnedCards (false);
			
			
			
			ScaleFilters();
			
			
			//setup and init filters			
			filterHelper.InitFilters ();
			AddMouseWheelListenerToAbilityFilterEntries();
			
			
			//setup listeners
			AddEventListener ();
			
			// The shared confirm popup serves as the unlock dialog: OK unlocks selectedCard and
			// cancel only closes the popups.
			UIEventListener.Get (confirmPopupViewBindings.buttonOk.gameObject).onClick			+= OnClickButtonUnlockCard;
			UIEventListener.Get (confirmPopupViewBindings.buttonCancel.gameObject).onClick		+= OnClickButtonUnlockCancel;
			
			
			// Destroy popup buttons lock, destroy or cancel for selectedCard.
			UIEventListener.Get (destroyCardPopupViewBindings.buttonLock.gameObject).onClick		+= OnClickButtonLockCard;
			UIEventListener.Get (destroyCardPopupViewBindings.buttonDestroy.gameObject).onClick		+= OnClickButtonDestroyCard;
			UIEventListener.Get (destroyCardPopupViewBindings.buttonCancel.gameObject).onClick		+= OnClickButtonDestroyCancel;
			
			
			UIEventListener.Get (deckEditorViewBindings.buttonEditDeckMode.gameObject).onClick	+= OnClickSwitchToDeckEditorMode;
			
			// Clicks on the glass pane shown behind the popups go to OnClickGlassPane.
			UIEventListener.Get (globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick	+= OnClickGlassPane;
			
		
	
			
			AddBlockingCollidersFromMenu();
			
			//filter
			FilterOwnedCards ();
						
		}


		
		
		/// <summary>
		/// Empties the card index maps before InitOwnedCards refills them, then hides the popups,
		/// collapses the advanced filters and sets the localized filter labels.
		/// deckEditorFilterBindings must already be assigned before this runs.
		/// </summary>
		protected override void InitView ()
		{
			//clean up some data
			slotDeckMap.Clear ();
			indexAllCardsMap.Clear ();		
			slotDeckMap.Clear();
	
			indexInitializedCardMap.Clear ();
			indexUninitializedCardMap.Clear ();
			
			//hide popups
			HideConfirmPopup ();
			HideInformationPopup ();
			
			
			
			//hide advanced filter options
			deckEditorFilterBindings.buttonToggleFilter.value = true;
			NGUITools.SetActive (deckEditorFilterBindings.filterCreatureType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterDamageType.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterBloodlust.gameObject, false);
			NGUITools.SetActive (deckEditorFilterBindings.filterStructurePoints.gameObject, false);
			
			
			//init data
			G.Message(deckEditorFilterBindings.labelFilterButton, "deckManager.filters");
			G.Message(deckEditorFilterBindings.labelCardType, "deckManager.cardGuide.cardType");

			noAbility = G.GetMessageText("deckManager.chooseAbility");
			
		}
		
		
		/// <summary>
		/// Builds one line per rarity, from common to legendary, in the form "&lt;rarity text&gt;:
		/// &lt;pearl constant&gt; &lt;currency text&gt;". Each line is preceded by an NGUI [RRGGBB]
		/// color code and followed by a blank line, except the last, which ends with a single
		/// newline.
		/// </summary>
		private String createConversionRateLabel(){
			
			String label = String.Empty;
			
			label += "[D1D1D1]";
			label += G.GetMessageText("rarity.common") + ": " + DorrefenConstants.PEARLS_FOR_COMMON_CARD + " " + G.GetMessageText("shop.bloodPearls");
			label += "\n\n";
			
			
			label += "[58DAA2]";
			label += G.GetMessageText("rarity.uncommon") + ": " + DorrefenConstants.PEARLS_FOR_UNCOMMON_CARD +" " + G.GetMessageText("shop.bloodPearls");
			label += "\n\n";
			
			
			label += "[7DB8FF]";		
			label += G.GetMessageText("rarity.rare") + ": " + DorrefenConstants.PEARLS_FOR_RARE_CARD + " " + G.GetMessageText("shop.bloodPearls");
			label += "\n\n";
			
			
			label += "[CD7DFF]";
			label += G.GetMessageText("rarity.epic") + ": " + DorrefenConstants.PEARLS_FOR_EPIC_CARD + " " + G.GetMessageText("shop.bloodPearls");
			label += "\n\n";
			
			
			label += "[FFB346]";		
			label += G.GetMessageText("rarity.legendary") + ": " + DorrefenConstants.PEARLS_FOR_LEGENDARY_CARD + " " + G.GetMessageText("shop.bloodPearls");		
			label += "\n";
			
			return label;
			
		}
		
		
		/// <summary>
		/// Add blocking colliders from menu so owned cards container knows when to disable scroll wheel etc
		/// </summary>
		protected  void AddBlockingCollidersFromMenu ()
		{
			CustomList<Collider> blockingColliders = radialMenuHelper.GetGlobalBlockingColliders (true);
			
			clickAndDragContainerOwnedCards.blockingOverlappingColliders.AddRange(blockingColliders);
		}
		
		
		
		
		/// <summary>
		/// Create card and assign to parent
		/// </summary>
		/// <returns>
		/// The created CardMeshVo
		/// </returns>
		/// <param name='cardId'>
		/// Card identifier of card to create
		/// </param>
		/// <param name='parentContainer'>
		/// Parent container
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='x'>
		/// The x coordinate.
		/// </param>
		/// <param name='y'>
		/// The y coordinate.
		/// </param>
		protected override CardMeshVo CreateNewOwnedCard (int cardId, UIPanel parentContainer, float scale, int x, int y, int useableQuantity, int ownedQuantity, bool locked)
		{		

			// The card definition comes from core data by id. The new CardMeshVo is parented to
			// the panel's GameObject and drawn on the small-card GUI layer with the given useable
			// quantity.
			CardServerDataVo cardServerDataVo = coreDataStorageVo.GetCardDefinition (cardId);
			
			//create CardVo
			CardMeshVo cardVo = new CardMeshVo (parentContainer.gameObject, textureLoader, cardServerDataVo, "SMALL_CARD_2D_GUI_LAYER",true,useableQuantity,0);	
			cardVo.locked = locked;
			
			//update transform
			UpdateCardMeshVoTransform (cardVo , scale, x, y,cardId);
			
			//special layout for deck editor
			cardVo.showLevel = true;					
			
			return cardVo;
			
		}



		protected void ShowUnlockCardPopup ()
		{
			// Other popups are closed first so that only the unlock dialog shows over the glass
			// pane. The null checks that follow only report to the server; the confirm popup's
			// texts are set regardless.
			HideAllPopups ();								
			ShowGlassPane ();
			
			if( confirmPopupViewBindings == null)
            {
                
                DebugTools.DebugSendClientExceptionToServer("CardDestructionControllerDesktop", "this.confirmPopupViewBindings is null", String.Empty);
            }
			
			if( deckEditorViewBindings == null)
            {
                
                DebugTools.DebugSendClientExceptionToServer("CardDestructionControllerDesktop", "this.deckEditorViewBindings is null", String.Empty);
            }
	
	
            if(deckEditorViewBindings != null && deckEditorViewBindings.confirmPopup == null)
            {
                
                DebugTools.DebugSendClientExceptionToServer("CardDestructionControllerDesktop", "this.deckEditorViewBindings.confirmPopup is null", String.Empty);
            }
			G.Message(confirmPopupViewBindings.labelButtonOk, "deckManager.unlockCard");
			G.Message(confirmPopupViewBindings.labelTitle, "deckManager.unlockCard");
			G.Message(confirmPopupViewBindings.labelText, "deckManager.cardStillLocked");
									
			
			// Target local position of the popup tween, 100 units above the origin.
			Vector3 localPositionNew = new Vector3 (0.0f, 100.0f, 0.0f);				
			TweenInPanelFromTop (deckEditorViewBindings.confirmPopup.gameObject, localPositionNew);
		}
		
		
		/// <summary>
		/// The base popups are hidden first, then the confirm and destroy popups, the card guide
		/// and any maximized card.
		/// </summary>
		public override void HideAllPopups ()
		{
			base.HideAllPopups();
			
			HideConfirmPopup();
			HideDestroyCardPopup();
			HideCardGuide();
			RemoveBigMaximizedCard();
			
		}


		
		protected void	ShowDestroyCardPopup ()
		{
			
			HideAllPopups ();								
			ShowGlassPane ();
			
			Int32 pearls = 0;
			
			// The pearl amount is chosen by the rarity string. Any rarity other than the five
			// listed leaves it at 0, and the popup text then shows 0.
			if( "COMMON"==selectedCard.cardServerDataVo.rarity){
				pearls = DorrefenConstants.PEARLS_FOR_COMMON_CARD;
			}else if ( "UNCOMMON"==selectedCard.cardServerDataVo.rarity){
				pearls = DorrefenConstants.PEARLS_FOR_UNCOMMON_CARD;
			}else if ( "RARE"==selectedCard.cardServerDataVo.rarity){
				pearls = DorrefenConstants.PEARLS_FOR_RARE_CARD;
			}else if ( "EPIC"==selectedCard.cardServerDataVo.rarity){
				pearls = DorrefenConstants.PEARLS_FOR_EPIC_CARD;
			}else if ( "LEGENDARY"==selectedCard.cardServerDataVo.rarity){
				pearls = DorrefenConstants.PEARLS_FOR_LEGENDARY_CARD;
			}
						
			// The title is the localized action text followed by a question mark; the body text
			// receives the card name and the pearl amount as arguments.
			destroyCardPopupViewBindings.labelTitle.text = G.GetMessageText("deckManager.destroyCardAction") + "?";					
			G.Message(destroyCardPopupViewBindings.labelText, "deckManager.destroyCard" , selectedCard.cardServerDataVo.textName, pearls );
	
						
			Vector3 localPositionNew = new Vector3 (0.0f, 100.0f, 0.0f);				
			TweenInPanelFromTop (cardDestructionViewBindings.destroyCardPopup.gameObject, localPositionNew);
		}
		
		
		
		protected void HideDestroyCardPopup()
		{
			// Only deactivates the popup; nothing is tweened out.
			NGUITools.SetActive (cardDestructionViewBindings.destroyCardPopup.gameObject, false);
		}
	
	

		

		/// <summary>
		/// A new click removes any dragged card and any maximized card.
		/// </summary>
		protected override void OnCardClickStart(GameObject clickedCard)
		{

			//remove maximized card when clicking on small card
			RemoveDraggedCard ();
			RemoveBigMaximizedCard();
		}


		/// <summary>
		/// Cards with no useable copies are ignored, so they can be neither destroyed nor unlocked.
		/// Otherwise the card becomes selectedCard, and a locked card opens the unlock popup while
		/// an unlocked one opens the destroy popup. A card id that is missing from
		/// cardIdCardDataMap makes the indexer throw.
		/// </summary>
		protected override void OnCardClickComplete(GameObject clickedCard)
		{

			//check if user applied for destroy or lock or unlock card					
			if (clickedCard == null) {
				return;
			}
			
			
			
			SmallCardViewBindings smallCardViewBindings = clickedCard.GetComponent<SmallCardViewBindings>();
			
			if (smallCardViewBindings != null) {
				
				int currentCardId = smallCardViewBindings.cardMeshVo.GetCardId();
				
				if( this.cardIdCardDataMap[currentCardId].useableQuantity>0){
									
					this.selectedCard = this.cardIdCardDataMap[currentCardId];
					this.selectedCardViewBindings = smallCardViewBindings;
					
					
					if( this.selectedCard.locked ){
						ShowUnlockCardPopup ();
					}else if( this.selectedCard.useableQuantity>0){
						ShowDestroyCardPopup ();
					}
					
					
				}
			}

		}
		
		
		
		/// <summary>
		/// These handlers send the request for selectedCard and close the popups at once; the card
		/// data only changes when the server response arrives.
		/// </summary>
		protected  void OnClickButtonUnlockCard (GameObject clickedCard)
		{
			UnlockCard (this.selectedCard.cardServerDataVo.cardId);
			
			HideAllPopups ();
		}
		
		
		protected void OnClickButtonLockCard (GameObject clickedCard)
		{
			LockCard (this.selectedCard.cardServerDataVo.cardId);
			
			HideAllPopups ();
		}
		
		
		protected void OnClickButtonDestroyCard (GameObject clickedCard)
		{
			DestroyCard(this.selectedCard.cardServerDataVo.cardId);
			
			HideAllPopups ();
		}
		
		protected void OnClickButtonDestroyCancel (GameObject clickedCard)
		{
			HideAllPopups ();
		}
		
		
		
		
		
		/// <summary>
		/// Leaves destruction mode by dispatching the deck editor menu event through the radial
		/// menu.
		/// </summary>
		protected void OnClickSwitchToDeckEditorMode(GameObject go){
			this.radialMenuHelper.DispatchEvent("MENU_DECK_EDITOR");
		}
        
		protected void OnClickButtonUnlockCancel (GameObject clickedCard)
		{
			HideAllPopups ();
		}



	}
}
