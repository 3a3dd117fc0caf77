/*
 * Desktop card overview that performs the same server request and view building as the non-desktop
 * overview controller. It adds an achievement check on the owned cards, mouse-wheel handling on
 * the ability filter entries, and a wiki button. ActivateController requests showCardOverview. A
 * successful response first checks card-based achievements, then SwitchToCardOverview builds the
 * cards and filters and applies them. Starting a card click does nothing in this controller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{

    /// <summary>
    /// Controls the Card Overview
    /// Much of its functionality is taken from the Deck Editor, so it inherits from there
    /// </summary>
    public class CardOverviewControllerDesktop : DeckEditorControllerDesktop, IBaseController, ICardOverviewController
    {
        public CardOverviewControllerDesktop(GameServerCommunicator gameServerCommunicator,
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
        
        /// <summary>
        /// Rejects plain deck-editor bindings, so the controller only starts through the
        /// card-overview overload above.
        /// </summary>
        public override void ActivateController(DeckEditorViewBindings deckEditorViewBindings)
        {
            throw new System.InvalidOperationException("You must call ActivateController(CardOverviewViewBindings) instead ");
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

            if (!CheckResponseError<ShowDeckManagerVo>(response, out deckManagerData, true))
            {
               
                // Achievements are checked against the owned cards in the response before the view
                // is built from the same data.
                CheckAllCardBasedAchievements( deckManagerData.data.ownedCards);
                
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



        void SwitchToCardOverview()
        {
            // Looks up cardOverviewDesktopViewBindings in the scene. The steps then run in a fixed
            // order: filter bindings and container, helper, InitView, cards, filter scaling,
            // filters, listeners, colliders, and finally FilterOwnedCards.
            deckEditorViewBindings = GameObject.Find("cardOverviewDesktopViewBindings").GetComponent<DeckEditorViewBindings>();

            deckEditorFilterBindings = deckEditorViewBindings.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true)[0];
            clickAndDragContainerOwnedCards = deckEditorViewBindings.panelOwnedCards.GetComponent<ClickAndDragContainer>();

            //setup helpers
            filterHelper = new DeckEditorFilterHelper(deckEditorFilterBindings, deckEditorViewBindings, deckManagerData, coreDataStorageVo);

            //setup init view
            InitView();

            //init cards
            InitOwnedCards(false);

            //filter card sets
            ScaleFilters();
                        
            //setup and init filters			
            filterHelper.InitFilters();
                        
            //token mouse listener
            AddMouseWheelListenerToAbilityFilterEntries();


            //setup listeners
            AddEventListener();

            AddBlockingCollidersFromMenu();


            //filter
            FilterOwnedCards();
        }


        /// <summary>
        /// Clears the index maps before the cards are rebuilt, collapses the advanced filters, sets
        /// the localized labels and turns the show-unuseable toggle on.
        /// </summary>
        protected override void InitView()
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
            
            deckEditorViewBindings.buttonShowUnuseable.value = true;
            
            noAbility = G.GetMessageText("deckManager.chooseAbility");
        }

        /// <summary>
        /// Base listeners are added first, then the wiki button handler.
        /// </summary>
        protected override void AddEventListener()
        {
            base.AddEventListener();

            UIEventListener.Get(deckEditorViewBindings.buttonWiki.gameObject).onClick += this.OnClickButtonWiki;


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

            RemoveAllOwnedCardComponents();

        }


        /// <summary>
        /// Empty override, so any base handling of a click start is skipped on this screen.
        /// </summary>
        protected override void OnCardClickStart(GameObject clickedCard)
        {
        }



        /// <summary>
        /// Opens the external wiki page through Application.OpenURL.
        /// </summary>
        protected void OnClickButtonWiki(GameObject button)
        {
            Application.OpenURL("http://dorrefen.gamepedia.com/Dorrefen_Wiki");
        }



    }
}
