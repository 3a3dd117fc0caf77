/*
 * Shows the player's owned-card collection with the deck editor's filters, reusing the deck
 * editor's controller. ActivateController binds the views and asks the server for
 * showCardOverview. When the response reports no error, SwitchToCardOverview finds the scene
 * bindings, builds the owned cards and filters, and applies the filter. The base-typed activation
 * throws, so the typed overload is the only entry point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{

    /// <summary>
    /// Controls the Card Overview
    /// Much of its functionality is taken from the Deck Editor, so it inherits from there
    /// </summary>
    public class CardOverviewController : DeckEditorController, IBaseController, ICardOverviewController
    {
        public CardOverviewController(GameServerCommunicator gameServerCommunicator,
                                                 RadialMenuHelper radialMenuHelper,
                                                 CachedTextureLoader textureLoader,
                                                 SoundManager soundManager,
                                                 IAchievementManager achievementManager,
                                                 PlayerDataStorageVo playerDataVo,
                                                 CoreDataStorageVo coreDataStorageVo
            )
            : base(gameServerCommunicator,
                   radialMenuHelper,
                   textureLoader,
                   soundManager,
                   achievementManager,
                   playerDataVo,
                   coreDataStorageVo)
        {

        }
        
        /// <summary>
        /// Rejects plain deck-editor bindings, so the controller only starts through the
        /// card-overview overload.
        /// </summary>
        public override void ActivateController(DeckEditorViewBindings deckEditorViewBindings)
        {
            throw new InvalidOperationException("You must call ActivateController(CardOverviewViewBindings) instead ");
        }
        public void ActivateController(CardOverviewViewBindings deckEditorViewBindings)
        {
            //activate stuff shared between desktop and mobile
            base.ActivateSharedControllerFunctions(deckEditorViewBindings);

            //cast
            this.deckEditorViewBindings = deckEditorViewBindings;

            //set menu
            this.radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

            //get player data
            ShowCardOverview();
        }


        protected void ShowCardOverview()
        {
            //forumlate get parameters
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            //cache beater
            System.Random random = new System.Random();
            // The value lies in 0 to 999, because the upper bound of Next is exclusive.
            parameters.Add("rand", string.Empty + random.Next(0, 1000));

            //formulate url
            string url = "deckManager/showCardOverview";

            //execute query
            gameServerCommunicator.ProcessJSONHttpQuery(url, parameters, new GameServerCommunicator.HTTPResponseDelegate(ProcessShowCardOverviewResponse), true);

        }

        protected void ProcessShowCardOverviewResponse(Response response)
        {
            //reset old deck manager data
            deckManagerData = null;

            // deckManagerData, filled through the out parameter, is used only when no error is
            // reported. On error the view stays unbuilt and the overlay is not hidden here.
            if (!CheckResponseError<ShowDeckManagerVo>(response, out deckManagerData, true))
            {
                //switch to deck view bindings -> 				
                SwitchToCardOverview();

                //hide the the scene change fader
                HideSceneChangeOverlay(0);
            }
        }

        /// <summary>
        /// Returns false only when this controller is already active and the event is the card
        /// overview menu.
        /// </summary>
        public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent)
        {
            if (activeController && comingMenuEvent.type == "MENU_CARD_OVERVIEW")
            {
                //no need to change scene, jump straight to next menu function
                return false;
            }
            else
            {
                return true;
            }

        }



        /// <summary>
        /// Bindings are looked up in the loaded scene by the name cardOverviewViewBindings,
        /// replacing the ones given at activation. The filter bindings and click container must be
        /// set before initView and the filter helper use them, and FilterOwnedCards runs only after
        /// the cards and filters exist.
        /// </summary>
        void SwitchToCardOverview()
        {
            deckEditorViewBindings = GameObject.Find("cardOverviewViewBindings").GetComponent<DeckEditorViewBindings>();

            deckEditorFilterBindings = deckEditorViewBindings.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true)[0];
            clickAndDragContainerOwnedCards = deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer>();

            //setup helpers
            filterHelper = new DeckEditorFilterHelper(deckEditorFilterBindings, deckEditorViewBindings, deckManagerData, coreDataStorageVo);

            //setup init view
            initView();

            //init cards
            InitOwnedCards(false);


            // The card-set filter is scaled to 0.9 in this layout; the desktop variant calls
            // ScaleFilters instead.
            deckEditorFilterBindings.filterCardSets.SetScale(0.9f);

            //setup and init filters			
            filterHelper.InitFilters();

            //setup listeners
            AddEventListener();

            AddBlockingCollidersFromMenu();

            //filter
            FilterOwnedCards();
        }

        /// <summary>
        /// Empties the card index maps so InitOwnedCards starts from nothing, collapses the
        /// advanced filters and sets the localized labels.
        /// </summary>
        private void initView()
        {
            //clean up some data
            slotDeckMap.Clear();
            indexAllCardsMap.Clear();
            slotDeckMap.Clear();

            indexInitializedCardMap.Clear();
            indexUninitializedCardMap.Clear();
            
            //hide advanced filter options
            deckEditorFilterBindings.buttonToggleFilter.value = true;
            NGUITools.SetActive(deckEditorFilterBindings.filterCreatureType.gameObject, false);
            NGUITools.SetActive(deckEditorFilterBindings.filterDamageType.gameObject, false);
            NGUITools.SetActive(deckEditorFilterBindings.filterWeaponArmourSlot.gameObject, false);
            NGUITools.SetActive(deckEditorFilterBindings.filterBloodlust.gameObject, false);
            NGUITools.SetActive(deckEditorFilterBindings.filterStructurePoints.gameObject, false);


            //data init
            G.Message(deckEditorFilterBindings.labelFilterButton, "deckManager.filters");
            G.Message(deckEditorFilterBindings.labelCardType, "deckManager.cardGuide.cardType");
            
            // The show-unuseable toggle starts on here, whereas the card destruction screen turns
            // it off.
            deckEditorViewBindings.buttonShowUnuseable.value = true;
            
            noAbility = G.GetMessageText("deckManager.chooseAbility");
        }
        
        
        /// <summary>
        /// Add blocking colliders from menu so owned cards container knows when to disable scroll wheel etc
        /// </summary>
        protected void AddBlockingCollidersFromMenu()
        {
            CustomList<Collider> blockingColliders = radialMenuHelper.GetGlobalBlockingColliders(true);

            clickAndDragContainerOwnedCards.blockingOverlappingColliders.AddRange(blockingColliders);
        }



        

        /// <summary>
        /// The base cleanup runs first, then the owned-card components built for this overview are
        /// removed.
        /// </summary>
        public override void ClearRessourcesBeforeSceneUnload()
        {
            //call the rest of the cleanup
            base.ClearRessourcesBeforeSceneUnload();

            this.RemoveAllOwnedCardComponents();

        }


        /// <summary>
        /// Starting a click clears the dragged card and the maximized card, without calling the
        /// base handler.
        /// </summary>
        protected override void OnCardClickStart(GameObject clickedCard)
        {

            RemoveDraggedCard();
            RemoveBigMaximizedCard();
        }


    }
}
