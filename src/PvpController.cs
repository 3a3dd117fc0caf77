/*
 * Runs the PvP screen and its ranked, passive and friendly entry points. ActivateController binds
 * the view, registers listeners and requests showPvpView; that response fills the reward strip,
 * rank labels and deck list, and can go straight into the ranked queue. The ranked flow is a chain
 * of asynchronous requests: join the queue, long-poll until an opponent is found, long-poll until
 * the game is initialized, then dispatch START_LIVE_PVP_BATTLE with the session data. The
 * waitingInQueue flag is shared across these callbacks. Cancel, scene change, application pause
 * and popup hiding all use it to decide whether the server queue must be left.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System;

//-------------------------------------------------------
namespace Dorrefen {
    public class PvpController : DeckSelectionBaseController
    {
        /// <summary>
        /// Assigned in ActivateController. Almost every UI method here dereferences it, so none of
        /// them may run before activation.
        /// </summary>
        protected PvpViewBindings pvpViewBindings;

        /// <summary>
        /// First set from the opponent-found response, then overwritten by the value in the
        /// game-initialized response. That second value is the one placed on the battle event.
        /// </summary>
        protected string gameSessionId;
        /// <summary>
        /// Set to true only after a successful join and to false only after a successful leave. The
        /// opponent-found handler checks it so that a long-poll answer arriving after a cancel is
        /// ignored.
        /// </summary>
        protected bool waitingInQueue;
        /// <summary>
        /// When true, a successful showPvpView response joins the ranked queue right away.
        /// InitPvpLive clears it so that later view reloads do not join again.
        /// </summary>
        protected bool initPvp;
        protected string currentRankImage;
        protected string nextRankImage;

        /// <summary>
        /// Holds the last showPvpView response. The reward, label and deck methods all read from
        /// it, so SwitchToPvpController must run only after it is filled.
        /// </summary>
        protected ShowPvpViewVo pvpViewData;

        /// <summary>
        /// Found among the children of panelStatusPopup during activation. AddEventListeners uses
        /// its cancel button, so it has to be assigned before that call.
        /// </summary>
        private StatusPopupViewBindings statusViewBindings;

        /// <summary>
        /// Assigned in AddEventListeners. AddBlockingColliders and OnMouseWheelChanged both depend
        /// on it, which fixes their order after that method.
        /// </summary>
        private ClickAndDragContainer containerPvpRewards;

		//-------------------------------------------------------
        public PvpController(GameServerCommunicator gameServerCommunicator,                           
                           RadialMenuHelper radialMenuHelper,
                           CachedTextureLoader textureLoader,
                           SoundManager soundManager,
                           IAchievementManager achievementManager,
                           PlayerDataStorageVo playerDataVo,
                           CoreDataStorageVo coreDataStorageVo)
            : base(gameServerCommunicator,
                     radialMenuHelper,
                     textureLoader,
                     soundManager,
                     achievementManager,
                     playerDataVo,
                     coreDataStorageVo)
        {

        }
	
		//-------------------------------------------------------
        protected override float GetAnimationTimeDecks()
        {
            return 0;
        }
        
		//-------------------------------------------------------
        public virtual void ActivateController(PvpViewBindings pvpViewBindings, bool initPvp = false)
        {
        	// Base setup runs first so that shared elements such as the glass pane already exist
        	// when listeners are attached to them below.
        	base.ActivateSharedControllerFunctions(pvpViewBindings);
        	
            this.pvpViewBindings = pvpViewBindings;
            statusViewBindings = pvpViewBindings.panelStatusPopup.GetComponentInChildren<StatusPopupViewBindings>();
            radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.NONE);

            // The order of these two calls matters: AddEventListeners assigns containerPvpRewards,
            // and AddBlockingColliders then adds colliders to that container.
            AddEventListeners();
            AddBlockingColliders();

            // The flag is stored before the view request is sent, because the response handler
            // reads it to decide whether to join the queue.
            this.initPvp = initPvp;
            ShowPvpView();
        }


        //-------------------------------------------------------
        public override SoundName GetMusicName()
        {
            return SoundName.MUSIC_THEME_ONE;
        }

        //-------------------------------------------------------
        public override string[] GetNeededAssetBundles()
        {
            return new string[] { "PvpAtlas" };
        }

		//-------------------------------------------------------
        protected override void RemoveBigMaximizedCard()
        {
            // Closing the maximized card also restores the PvP top bar, which other views may have
            // replaced.
            radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.NONE);
            base.RemoveBigMaximizedCard();
            
        }

		protected void ShowPvpView()
		{
            // Sends a fresh random value from 0 to 999 (the upper bound of Next is exclusive) as
            // "rand", so consecutive requests usually carry different query strings.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            System.Random rnd = new System.Random();
            parameters.Add("rand", "" + rnd.Next(0, 1000));

            string path = "fightLongPolling/showPvpView";
            gameServerCommunicator.ProcessJSONHttpQuery(path, parameters, ProcessShowPvpViewResponse, true);			
		}       
        
		//-------------------------------------------------------
        protected void ProcessShowPvpViewResponse(Response response)
        {
            // On success the view is filled and the overlay is hidden with a zero argument. On
            // error neither of those happens here.
            pvpViewData = null;
            if (CheckResponseError(response, out pvpViewData) == false)
            {
                SwitchToPvpController();
                HideSceneChangeOverlay(0F);
            }
		}
		//-------------------------------------------------------
        protected void ProcessSetAttackDeckResponse(Response response)
        {
            SetAsAttackDeckVo setAsAttackDeckVo = null;
            if (CheckResponseError(response, out setAsAttackDeckVo) == false)
            {
                // After the server accepts the new attack deck, the active-deck marker is
                // refreshed from the deck images.
                UpdateSelectedDeck();
            }
		}
        //-------------------------------------------------------
        protected void LeavePvpQueue()
        {
            string path = "fightLongPolling/leavePvpQueue";
            gameServerCommunicator.ProcessJSONHttpQuery(path, null, ProcessLeavePvpQueueResponse, true);
		}
        //-------------------------------------------------------
        protected void ProcessLeavePvpQueueResponse(Response response)
        {
        	JoinPvpQueueVo pvpVo = null;
            // On success the local queue state is cleared and the ranked button is enabled again.
            // The response body itself is not used.
            if (CheckResponseError(response, out pvpVo) == false)
            {
                waitingInQueue = false;
                statusViewBindings.labelMessage.text = "";
                HideWaitingImage();
                pvpViewBindings.buttonActivePvp.isEnabled = true;
                HideStatusPopup();
            }
		}


		//-------------------------------------------------------
        protected void CheckPassivePvp()
        {
            // Uses the same random "rand" parameter as ShowPvpView.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            System.Random rnd = new System.Random();
            parameters.Add("rand", "" + rnd.Next(0, 1000));
            
            string path = "fightLongPolling/checkPassivePvp";
            gameServerCommunicator.ProcessJSONHttpQuery(path, parameters, ProcessCheckPassivePvpResponse, true);
        }
		//-------------------------------------------------------
        protected void ProcessCheckPassivePvpResponse(Response response)
        {
            CheckQuestVo checkQuestVo = null;
            if (CheckResponseError(response, out checkQuestVo) == false)
            {			
            	// When the server reports no energy, only a message is shown. Otherwise the
            	// passive battle is started through a global event, and no further data from this
            	// response is passed along.
            	if (checkQuestVo.data.noEnergy == true)
            	{
                	ShowMessage(G.GetMessageText("pvp.notEnoughVengeance"));            	
            	}
            	else
            	{
	                GlobalEvent globalEvent = new GlobalEvent("START_PASSIVE_PVP_BATTLE");
    	            DispatchGlobalEvent(globalEvent);
    	        }
            }
        }

        //-------------------------------------------------------
        protected void JoinPvpQueue()
        {
            string path = "fightLongPolling/joinPvpQueue";
            gameServerCommunicator.ProcessJSONHttpQuery(path, null, ProcessJoinPvpQueueResponse, true);
        }
        //-------------------------------------------------------
        protected void ProcessJoinPvpQueueResponse(Response response)
        {
            JoinPvpQueueVo pvpVo = null;
            if (CheckResponseError(response, out pvpVo) == false)
            {
                // The status popup is shown for every successful join, including the case where
                // the server says the player was already queued.
                waitingInQueue = true;
                G.Message(statusViewBindings.labelMessage, "pvp.searchingForOpponent");
                G.Message(statusViewBindings.labelTitle, "pvp.activePvp");
                statusViewBindings.labelCounter.text = "";
                ShowWaitingImage();
                ShowStatusPopup();                 

                // A new opponent long poll starts only on a fresh join; if alreadyInQueue is true,
                // no second poll is started from here.
                if (pvpVo.data.alreadyInQueue == false)
                {
                    CheckIfOpponentFound();
                }
            }
            else
            {
                // A failed join undoes the button lock set in InitPvpLive so the player can try
                // again.
                pvpViewBindings.buttonActivePvp.isEnabled = true;
            }
        }
        //-------------------------------------------------------
        protected void CheckIfOpponentFound()
        {
            string path = "fightLongPolling/checkIfOpponentFound";
            // Starts the long-poll request with no parameters. The third argument is the value the
            // existing comment warns about for timeout handling.
            gameServerCommunicator.ProcessLongPollingJSONHttpQuery(path,
                                                                    null,
                                                                    125, // this request is really long, careful when checking timeouts                                                                    
                                                                    ProcessCheckIfOpponentFoundResponse);
        }
        //-------------------------------------------------------
        protected void ProcessCheckIfOpponentFoundResponse(Response response)
        {
            CheckIfOpponentFoundVo checkVo = null;
            if (CheckResponseError(response, out checkVo) == false)
            {
                //still waiting in queue?
                if (waitingInQueue == false)
                {					
					return;
                }

                // There are three outcomes. A visible abort closes the popup and reports that no
                // one joined. A silent abort only logs and leaves the popup as it is. No abort
                // stores the session id, shows a starting message and chains the initialization
                // poll.
                if (checkVo.data.aborted == true && checkVo.data.silentAbort == false)
                {
                    HideStatusPopup();
                    HideGlassPane();
                    ShowMessage(G.GetMessageText("pvp.noOneJoined"));
                    pvpViewBindings.buttonActivePvp.isEnabled = true;
                }
                else if (checkVo.data.aborted == true && checkVo.data.silentAbort == true)
                {
                    Debug.Log("Silent abort of PVP_CHECK_OPPONENT_FOUND");
                }
                else if (checkVo.data.aborted == false)
                {
                    gameSessionId = checkVo.data.gameSessionId;          
                    
					
                    G.Message(statusViewBindings.labelMessage, "pvp.starting");          
                    
                    CheckIfGameIsInitialized(gameSessionId);
                }
            }
        }
        //-------------------------------------------------------
        protected void CheckIfGameIsInitialized(string gameSessionId)
        {
            string path = "fightLongPolling/checkIfGameIsInitialized";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The session id from the opponent-found response is the only parameter of the
            // initialization poll.
            parameters.Add("gameSessionId", gameSessionId);
            gameServerCommunicator.ProcessLongPollingJSONHttpQuery( path,
                                                                    parameters,
                                                                    20,
                                                                    ProcessCheckIfGameIsInitializedResponse);
        }
        //-------------------------------------------------------
        protected void ProcessCheckIfGameIsInitializedResponse(Response response)
        {
            CheckIfGameIsInitializedVo checkVo = null;
            if (CheckResponseError(response, out checkVo) == false)
            {
                // An aborted initialization closes the popup and shows a failure message.
                // Otherwise the popup and glass pane are removed before the battle event is
                // dispatched with the parsed combat events, the raw JSON, the session id and the
                // first-turn value.
                if (checkVo.data.aborted == true)
                {
                    HideStatusPopup();
                    HideGlassPane();
                    ShowMessage(G.GetMessageText("pvp.initFailed"));
                    pvpViewBindings.buttonActivePvp.isEnabled = true;
                }
                else
                {                   
                    HideStatusPopup();
                    HideGlassPane();
                    gameSessionId = checkVo.data.gameSessionId;
                                                             
                    GlobalEvent globalEvent = new GlobalEvent("START_LIVE_PVP_BATTLE");
                    globalEvent.battlePvpInitServerCombatEventList = CombatEventParseHelper.MapCombatEvents(checkVo.data.combatEvents);
                    globalEvent.battlePvpInitGameResponse = response.jsonString;                    
                    globalEvent.battlePvpGamesSessionId = gameSessionId;
                    globalEvent.battlePvpFirstTurn = checkVo.data.firstTurn;
                    DispatchGlobalEvent(globalEvent);
                }
            }
        }

		//-------------------------------------------------------
        protected void InitPvpRewards()
        {
            int rewardCounter = 0;

            int BASE_NEW_X_POSITION = 30;
            // Meshes of the reward cards already present are disposed before new ones are added,
            // so reloading the view releases the previous card meshes.
            SmallCardViewBindings[] cards = pvpViewBindings.panelPvpRewards.GetComponentsInChildren<SmallCardViewBindings>();
            foreach (SmallCardViewBindings card in cards)
            {
                card.cardMeshVo.DisposeMeshes();
                card.cardMeshVo = null;
            }

            foreach (PvpRewardVo rewardVo in pvpViewData.data.pvpRewards)
            {
                // Cards are laid out left to right at scale 0.6 and y -85, with x = 30 + index ×
                // 170. For example, the third reward (index 2) sits at x = 370.
                AddPvpRewardCard(rewardVo.cardId, pvpViewBindings.panelPvpRewards, 0.6F, BASE_NEW_X_POSITION + rewardCounter * 170, -85, rewardVo.locked, rewardVo.requiredPvpRating);
                rewardCounter++;
            }
        }

		//-------------------------------------------------------
        protected void InitDeckList()
        {
            DeckDataVo selectedDeckVo = null;

            // The first deck marked as the attack deck is selected and its name is shown. If no
            // deck is marked, selectedDeckVo stays null and the label keeps its previous text.
            foreach (DeckDataVo deckVo in pvpViewData.data.ownedDecks)
            {
                if (deckVo.isAttackDeck == true)
                {
                    selectedDeckVo = deckVo;
                    pvpViewBindings.labelCurrentDeckName.text = deckVo.name;
                    break;
                }
            }

            InitDeckList(pvpViewData.data.ownedDecks, selectedDeckVo, OnClickSelectedDeck, false);
		}        

		//-------------------------------------------------------
        protected void UpdateLabelsAndTexture()
        {
            pvpViewBindings.labelRank.text = pvpViewData.data.currentRankName;

            // Strips the folder prefix and extension to get the sprite name, so a value like
            // "/pvpranks/gold.png" becomes "gold".
            string imagePath = pvpViewData.data.currentRankImage.Replace("/pvpranks/", "").Replace(".png", "");
            pvpViewBindings.rankSprite.spriteName = imagePath;

            G.Message(pvpViewBindings.labelSeason, "pvp.seasonText2", pvpViewData.data.currentPvpSeason);
            pvpViewBindings.labelEloRating.text = "" + pvpViewData.data.playerVo.pvpRating;

            // When the badge count is above zero, both the hour icon and the badge label are
            // shown; when it is zero or below, both are hidden.
            if (pvpViewData.data.passiveBadgesEarned > 0)
            {
                NGUITools.SetActive(pvpViewBindings.hourIcon.gameObject, true);
                G.Message(pvpViewBindings.labelPassiveBadges, "pvp.passiveBadgesEarned", pvpViewData.data.passiveBadgesEarned);
                NGUITools.SetActive(pvpViewBindings.labelPassiveBadges.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(pvpViewBindings.hourIcon.gameObject, false);
                NGUITools.SetActive(pvpViewBindings.labelPassiveBadges.gameObject, false);
            }
        }

		//-------------------------------------------------------
        protected  void AddEventListeners()
        {
            containerPvpRewards = pvpViewBindings.panelPvpRewards.GetComponent<ClickAndDragContainer>();
            
            // The glass pane is a shared global element, so its click handler is attached here
            // alongside the PvP buttons.
            UIEventListener.Get(globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;

            	UIEventListener.Get(pvpViewBindings.buttonFriendlyPvp.gameObject).onClick += OnClickButtonFriendlyPvp;
	            UIEventListener.Get(pvpViewBindings.buttonActivePvp.gameObject).onClick += OnClickButtonPvp;
	            UIEventListener.Get(pvpViewBindings.buttonPassivePvp.gameObject).onClick += OnClickButtonPassivePvp;
	            UIEventListener.Get(statusViewBindings.buttonCancel.gameObject).onClick += OnClickCancelStatusPopup;

	            ClickAndDragContainer panelDecksContainer = pvpViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();
	            panelDecksContainer.onContainerHorizontalDragPositionChange += OnDeckContainerHorizontalDragPositionChange;
	            panelDecksContainer.onContainerHorizontalDragComplete += OnDeckContainerHorizontalDragComplete;

            // The search includes inactive children, and indexing [0] requires at least one
            // listener to exist under panelMouseWheelEvents.
            MouseWheelScrollListener mouseWheelListener = pvpViewBindings.panelMouseWheelEvents.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];
            mouseWheelListener.onContainerScrollChange += OnMouseWheelChanged;
		}

		//-------------------------------------------------------
        protected  void AddBlockingColliders()
        {
            // The reward container gets the global menu colliders plus the left background
            // collider as blockers for overlapping input.
            CustomList<Collider> globalBlockingCollider = radialMenuHelper.GetGlobalBlockingColliders(true);
            containerPvpRewards.blockingOverlappingColliders.AddRange(globalBlockingCollider);
            containerPvpRewards.blockingOverlappingColliders.Add(pvpViewBindings.spriteLeftBackground.collider);
        }

		//-------------------------------------------------------
        public override void ClearRessourcesBeforeSceneUnload()
        {
            base.ClearRessourcesBeforeSceneUnload();
        }

		//-------------------------------------------------------
        public override void HideAllPopups()
        {
            base.HideAllPopups();
            HideStatusPopup();
            // Hiding popups while queued also sends the leave-queue request, then slides the deck
            // panel out with the PvP constants.
            if (waitingInQueue == true)
            {
                LeavePvpQueue();
            }
            HideDecks(ANIMATION_TIME_DECKS, MOVED_PIXELS_X_DECKS_PVP_AND_QUESTS);
		}

		//-------------------------------------------------------		
        protected void UpdateSelectedDeck()
        {
            // Inactive deck images are included, so decks that are currently hidden are also
            // updated.
            DeckImageBindings[] deckImageBindings = pvpViewBindings.panelDecksContent.GetComponentsInChildren<DeckImageBindings>(true);
			UpdateActiveDeck(deckImageBindings);          
		}

        //-------------------------------------------------------
        protected void InitPvpLive()
        {
            // The ranked button stays disabled until a response or HideStatusPopup enables it
            // again, which blocks repeated join requests.
            pvpViewBindings.buttonActivePvp.isEnabled = false;
            JoinPvpQueue();

            initPvp = false;
        }  

		//-------------------------------------------------------
        protected  void SwitchToPvpController()
        {	           
            // Each of these calls reads pvpViewData. Joining the queue, when requested, happens
            // only after the view is filled.
            InitPvpRewards();
            UpdateLabelsAndTexture();
            InitDeckList();
            UpdatePlayerDataAndMenuBars(playerDataStorageVo.playerServerVo, true);            
            
            if (initPvp == true)
            {
                InitPvpLive();
            }
		}

        //-------------------------------------------------------
        protected void LeaveRankedQueueIfRequired()
        {
            // A leave request is sent only when this controller is active and a successful join
            // has not yet been undone.
            if (activeController == true && waitingInQueue == true)
            {
                LeavePvpQueue();
            }
        }

		//-------------------------------------------------------		 
        public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent)
        {
            // While active, a MENU_RANKED_PVP event returns false and keeps any queue entry. Every
            // other event leaves the queue if needed and returns true.
            if (activeController == true && comingMenuEvent.type == "MENU_RANKED_PVP")
            {
                return false;
            }

            if (activeController == true)
            {
            	LeaveRankedQueueIfRequired();
            }

            return true;			
        }
        //-------------------------------------------------------		          
        public void ProcessApplicationPause()
        {
            // An application pause while the controller is active leaves the ranked queue, so a
            // queue entry does not outlive the pause.
            if (activeController == true)
            {
            	LeaveRankedQueueIfRequired();
            }
        }
		//-------------------------------------------------------		          
        protected virtual CardMeshVo AddPvpRewardCard(int cardId, UIPanel parentContainer, float scale, int x, int y, bool locked, int requiredPvpRating)
        {            
            CardServerDataVo cardVo = coreDataStorageVo.GetCardDefinition(cardId);

            CardMeshVo cardMeshVo = new CardMeshVo(parentContainer.gameObject, textureLoader, cardVo, "SMALL_CARD_2D_GUI_LAYER", true);		
            cardMeshVo.showLevel = true;
            
            //The card is actually locked
            if (locked)
            {
            	cardMeshVo.locked = locked;
            	cardMeshVo.required =  "" + requiredPvpRating;            	
            }
            
            UpdateCardMeshVoTransform(cardMeshVo, scale, x, y, cardId);

            AddMouseWheelListener(cardMeshVo.smallCardGameObject);
            AddSmallCardEventListener(cardMeshVo);

            // Only desktop builds get the click handler that opens the PvP shop. Other platforms
            // keep only the wheel and small-card listeners.
            if (PlatformCheckTool.IsDesktop())
            {
                UIEventListener.Get(cardMeshVo.smallCardGameObject).onClick += OnClickRewardCard;
            }

            return cardMeshVo;
		}	

		//-------------------------------------------------------		          
        private void HideStatusPopup()
        {
            // Every path that hides the popup also re-enables the ranked button, including abort
            // and cancel paths that do not clear waitingInQueue.
            statusViewBindings.labelTitle.text = "";
            statusViewBindings.labelMessage.text = "";
            statusViewBindings.labelCounter.text = "";
            pvpViewBindings.buttonActivePvp.isEnabled = true;

            NGUITools.SetActive(pvpViewBindings.panelStatusPopup.gameObject, false);
        }       

		//-------------------------------------------------------			
        private void ShowWaitingImage()
        {
            NGUITools.SetActive(statusViewBindings.waitingImage.gameObject, true);
        }      
  
		//-------------------------------------------------------		          
        private void HideWaitingImage()
        {
            NGUITools.SetActive(statusViewBindings.waitingImage.gameObject, false);
        }

		//-------------------------------------------------------		          
        private void ShowStatusPopup()
        {
            // The information popup and any maximized card are closed first so they do not overlap
            // the status popup, which then slides in from the top to y = 100.
            HideInformationPopup();
			RemoveBigMaximizedCard();
                        
            ShowGlassPane();
            Vector3 end = new Vector3(0.0f, 100.0f, 0.0f);
            TweenInPanelFromTop(pvpViewBindings.panelStatusPopup.gameObject, end);
		}      

		//-------------------------------------------------------
		protected override void ShowDecks(float animationTime, int movedPixelsX)
        {
            base.ShowDecks(animationTime, movedPixelsX);
            ShowGlassPane();
            // While the deck panel is open, the top bars are hidden; HideDecks restores the PvP
            // bar.
            radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
		}      
		//-------------------------------------------------------
        protected override void HideDecks(float animationTime, int movedPixelsX)
        {
            base.HideDecks(animationTime, movedPixelsX);
            
            HideGlassPane();
            radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.NONE);
        }      
        
		//-------------------------------------------------------          
        protected virtual void OnClickRewardCard(GameObject clickedCard)
        {
            radialMenuHelper.DispatchEvent("MENU_SHOW_SHOP_PVP");
		}      
		//-------------------------------------------------------          
        protected void OnClickSelectedDeck(GameObject deck)
        {
            DeckImageBindings imageBindings = deck.GetComponentInChildren<DeckImageBindings>();
            if (imageBindings != null)
            {
				// The slot and label are updated immediately on click, before the server confirms
				// the change in ProcessSetAttackDeckResponse.
				newSelectedDeckSlot = imageBindings.deckDataVo.slot;
                pvpViewBindings.labelCurrentDeckName.text = imageBindings.deckDataVo.name;
                SetActiveDeck(imageBindings.deckDataVo.slot, ProcessSetAttackDeckResponse);
            }
		}      
		//-------------------------------------------------------             
        protected void OnClickButtonPvp(GameObject sender)
        {
            InitPvpLive();            
		}      
		//-------------------------------------------------------          
        protected void OnClickButtonPassivePvp(GameObject sender)
        {        	
            CheckPassivePvp();               
		}      
		//-------------------------------------------------------   
        protected void OnClickCancelStatusPopup(GameObject button)
        {
            // Cancelling leaves the queue only if queued, then closes the popup and the glass
            // pane.
            LeaveRankedQueueIfRequired();
            HideStatusPopup();
            HideGlassPane();
        }      
		//-------------------------------------------------------          
        protected void OnClickButtonFriendlyPvp(GameObject sender)
        {
            // The ranked queue is left before the friendly lobby opens, so the player is not in
            // both at once.
            LeaveRankedQueueIfRequired();
            DispatchGlobalEvent("SHOW_PVP_LOBBY");
		}      
		//-------------------------------------------------------          
        protected override void OnMouseWheelChanged(float delta)
        {
            // Scroll deltas are scaled by 300 and the result is clamped to the container range.
            // For example, x = -100 with delta 0.5 gives 50, which is then limited to
            // containerMaxX if it lies beyond it.
            float newPosition = containerPvpRewards.transform.localPosition.x + delta * 300;

            if (newPosition < containerPvpRewards.containerMinX)
            {
                newPosition = containerPvpRewards.containerMinX;
            }
            if (newPosition > containerPvpRewards.containerMaxX)
            {
                newPosition = containerPvpRewards.containerMaxX;
            }
            containerPvpRewards.transform.localPosition = new Vector2(newPosition, containerPvpRewards.transform.localPosition.y);
        }
    }
}
