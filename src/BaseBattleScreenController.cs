/*
 * Runs a card battle screen on the client. It loads the scene geometry and animation list, starts
 * quest, raid, offline PvP, live PvP, replay and tutorial battles, sends each move to the game
 * server and passes the returned combat events to the renderer. Each move runs as a loop: a click
 * becomes PLAY_HAND_CARD in ProcessBattleScreenEvent, a request is sent by battleMode, and a
 * Process...Response handler updates turn, rewards and animatedTurns before giving events to
 * battleScreenRender. Handling ANIMATION_RENDERING_FINISHED then re-enables input. Live PvP adds
 * long polling for the opponent, a tick timer that auto-plays or surrenders on timeout, and a
 * client correction step that replays missed turns. UpdateControllerState picks the visible
 * buttons, and ActivateController must run before any Start...Battle method because those read the
 * view bindings it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Abstract base for the battle screen controllers. Subclasses supply the renderer and the
	/// geometry and animation-list prefabs. All battle modes share this one instance, told apart
	/// only by the battleMode string.
	/// </summary>
	public abstract class BaseBattleScreenController : BaseController
	{
		//visible state
		protected bool activationComplete = false;
		/// <summary>
		/// Source of bundle-loaded geometry and animation-list resources. It is polled by name in
		/// IsAssetGeometryLoaded and IsAssetAnimationListLoaded.
		/// </summary>
		protected BaseAtlasAndRessourceManager bundleManager;
		/// <summary>
		/// Scene widgets for this screen. They are set in ActivateController and nulled in
		/// ClearRessourcesBeforeSceneUnload, and UpdateControllerState and UpdateReplayControls
		/// return early while this is null.
		/// </summary>
		protected BattleScreenViewBindings battleScreenViewBindings;
		/// <summary>
		/// Renderer built by the subclass in InitBattleScreenRender during construction. Every
		/// combat event list from the server or a replay goes through its
		/// ProcessServerCombatEvents.
		/// </summary>
		protected BattleScreenRendererBase battleScreenRender;
		/// <summary>
		/// Animation-list instance that ActivateControllerAfterDownloadComplete reads its bindings
		/// from. It is taken from the scene if a prefab reference exists, otherwise from the
		/// downloaded bundle.
		/// </summary>
		protected GameObject gameObjectBattleScreenAnimationList;
		/// <summary>
		/// Raw JSON of each server response and of any inserted marker, in arrival order. A new
		/// battle restarts it through AddCombatEventsToReplayBackupLog(..., true), and
		/// GetReplayString joins it into one array.
		/// </summary>
		protected CustomList<string> replayBackupList = new CustomList<string>();

		
		/// <summary>
		/// Last value passed to UpdateControllerState, one of the BattleScreenControllerState
		/// constants. UpdateReplayControls checks it to decide whether the next replay round may
		/// start.
		/// </summary>
		protected string currentState;
		/// <summary>
		/// One of QUEST_BATTLE, RAID_QUEST_BATTLE, OFFLINE_PVP_BATTLE, LIVE_PVP_BATTLE,
		/// REPLAY_BATTLE or TUTORIAL_BATTLE. Almost every branch in this class compares against
		/// these strings, and the renderer is given the same value.
		/// </summary>
		protected string battleMode = null;
		protected string lastPlayedQuestName;
		protected int lastPlayedQuestId;
		/// <summary>
		/// Caches the button layout last applied by the Show...Mode methods so a repeated request
		/// does nothing. Because it starts as OWN_TURN_POSSIBLE, ShowPlayerTurnButtonMode returns
		/// early until some other mode has been shown first.
		/// </summary>
		protected string handButtonState = "OWN_TURN_POSSIBLE";


		//client back end state
		protected bool battleIsContinued;
		/// <summary>
		/// Combat events of the latest response, mapped into objects. The first element of an init
		/// list is cast to InitGameEventDataVo to read player and card data.
		/// </summary>
		protected CustomList<CombatEventDataVo> currentServerCombatEventList;
		/// <summary>
		/// Reward data kept from the response that ended the fight. It is passed on unchanged in
		/// the SHOW_REWARD event when GAME_FINISHED is handled.
		/// </summary>
		protected FightRewardDataVo fightRewardWinnerDataVo;
		protected FightRewardDataVo fightRewardLoserDataVo;
		/// <summary>
		/// Copied from the ending response and forwarded on the reward event. It is reset to false
		/// at every battle start.
		/// </summary>
		protected bool captchaNeeded = false;
		
		
		//tutorial parameter
		protected bool isTutorialAlreadyCompleted;
		/// <summary>
		/// Prerecorded rounds for replay and tutorial battles, one inner list of combat events per
		/// step. activeReplayIndex points into it.
		/// </summary>
		protected CustomList<CustomList<CombatEventDataVo>> activeReplayList;
		/// <summary>
		/// Replay starts this at -1 so the first OnClickButtonReplayNextRound plays list 0.
		/// Tutorial starts at 0, then the start button plays list 0 and moves it to 1.
		/// </summary>
		protected int activeReplayIndex;
		protected bool showTutorialPopup;
		/// <summary>
		/// Id of the tutorial wait event currently shown. The continue handlers branch on it to
		/// decide which panel to hide next and which restrictions to apply.
		/// </summary>
		protected int currentTutorialEventId;
		/// <summary>
		/// Page counter for tutorial texts that span several panels. It is 1 on the first page, 2
		/// on the second, and -1 once the pages are done so further clicks do nothing.
		/// </summary>
		protected int tutorialSubstep;
		
		
		//pvp related parameter
		protected bool duellMode;
		/// <summary>
		/// Live PvP session sent with every fightLongPolling request. Quest-style battles set it to
		/// null.
		/// </summary>
		protected string gameSessionId;
		/// <summary>
		/// Server turn number. It is sent with moves and polls, raised by 2 after each answered
		/// move, and overwritten by the server's value during client correction.
		/// </summary>
		protected int turn;
		/// <summary>
		/// When false, a live PvP battle starts by waiting for the opponent at turn 1 instead of
		/// enabling the player's own move.
		/// </summary>
		protected bool hasFirstTurn;
		/// <summary>
		/// Set once a response carries the final rewards. It stops further moves, retries and
		/// auto-passes, and selects the finishing branches in client correction.
		/// </summary>
		protected bool combatEnded;
		/// <summary>
		/// Fires OnTimerTickForTurn repeatedly; each callback adds one to ticks. Its delay follows
		/// the animation speed scale.
		/// </summary>
		protected Timer turnTimer;
		/// <summary>
		/// Counts consecutive automatic passes caused by timeouts while cards were still in hand.
		/// At 3, the next timeout surrenders. Playing a card by hand resets it.
		/// </summary>
		protected int numAutoTurns;
		/// <summary>
		/// Turn timer callbacks since the last StartTurnTimer. UpdateTimerRings subtracts it from
		/// the turn limit.
		/// </summary>
		protected int ticks;
		/// <summary>
		/// Clicks on the dark gift button before this time are ignored. Each path that makes the
		/// player's turn possible, and the skip button, pushes it one second ahead.
		/// </summary>
		protected System.DateTime timeDarkGiftLockedUntil = System.DateTime.MinValue;
		/// <summary>
		/// True while the local player may act in live PvP. It guards the auto-pass, the surrender
		/// button and which request a retry repeats.
		/// </summary>
		protected bool ownTurn;
		/// <summary>
		/// Backing field of animatedTurns: the highest server turn whose events have been handed to
		/// the renderer.
		/// </summary>
		protected int _animatedTurns;
		/// <summary>
		/// Consecutive failed game-action requests. Any successful response resets it to 0, and
		/// after 5 failures ProcessErrorAfterGameActionServerCall shows connection lost.
		/// </summary>
		protected int numRetriesConnect = 0;
		/// <summary>
		/// Speed scale the turn timer delay was last synced to. It starts at 1.5 to match the delay
		/// given to the timer in the constructor.
		/// </summary>
		protected float oldSpeedValue = 1.5f;
		/// <summary>
		/// Created on activation and only started for duel battles. Each tick refreshes the lobby
		/// timestamp, and it stops itself once duellMode is false.
		/// </summary>
		protected Timer playerDuellRefreshTimer;


		/// <summary>
		/// Card slot of the move awaiting a server answer. int.MinValue means no move is pending;
		/// this is what PerformClientCorrection checks before resending a move.
		/// </summary>
		protected int selectedCardSlot = int.MinValue;
		protected bool cheatPopupDisabled;
		/// <summary>
		/// Kept apart from the renderer's restrictions because the dark gift button lives in this
		/// controller's bindings. ShowPlayerTurnButtonMode respects it too.
		/// </summary>
		protected  bool tutorialDarkGiftButtonLocked;
		//Methods
		protected abstract GameObject GetPrefabBattleScreenAnimationList();
		protected abstract GameObject GetPrefabForBattleScreenGeometry();
		
		/// <summary>
		/// The base constructor stores the shared services. The turn timer is created here but only
		/// started by StartTurnTimer.
		/// </summary>
		public BaseBattleScreenController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager,BaseAtlasAndRessourceManager bundleManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			:base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo) 
		{
			this.bundleManager = bundleManager;
			// C# runs this virtual call on the subclass override, which runs before the subclass
			// constructor body. The override can therefore rely only on field initializers and the
			// base class state.
			this.InitBattleScreenRender();
			// The initial delay of 1.5 matches oldSpeedValue, so the first tick does not see a
			// speed change unless the global scale already differs.
			turnTimer = new Timer(1.5f, null );
			turnTimer.onTimer += OnTimerTickForTurn;
		}

		/// <summary>
		/// Prepares the screen each time it is shown. It resets the retry count and debug log,
		/// hides every turn-related widget and ornament, then finishes either at once or after the
		/// bundle download coroutine. IsActivationComplete stays false until
		/// ActivateControllerAfterDownloadComplete has run.
		/// </summary>
		public virtual void ActivateController(BattleScreenViewBindings battleScreenViewBindings)
		{
			NGUIDebug.Clear();

			this.battleScreenRender.debugPlayedCardsLog = new CustomList<string>();

			this.numRetriesConnect = 0;
			this.activationComplete = false;
			this.battleScreenViewBindings = battleScreenViewBindings;
			
			this.radialMenuHelper.HideMenu();
			NGUITools.SetActive(this.battleScreenViewBindings.labelErrorMessage.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.labelTurnTimeoutWarning.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonPlayDarkGift.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipAnimations.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonChangeSpeed.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSurrender.gameObject, false);

			NGUITools.SetActive(this.battleScreenViewBindings.spriteThreeButtonOrnament.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSurrenderOrnament.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteWaitForEnemy.gameObject, false);

			// An animation list placed in the scene is used as it is. When the reference is null,
			// the download coroutine later instantiates one from the bundle instead.
			GameObject animationListContainer = this.battleScreenViewBindings.prefabAnimationListReference.GetComponent<BattleScreenAnimationListReferenceBindings>().prefabBattleAnimationList;
			if (animationListContainer != null)
			{
				this.gameObjectBattleScreenAnimationList = CreateAnimationListGameObject(animationListContainer, false);
			}
			
			// When the bundle manager reports this check as disabled, nothing is downloaded and
			// activation finishes in the same call. Otherwise the coroutine runs on the bindings'
			// MonoBehaviour.
			if(!this.bundleManager.IsDisabledWrongStartScene())
			{
				this.battleScreenViewBindings.StartCoroutine(this.WaitForBattleScreenAssetDownload());
			}
			else
			{
				this.ActivateControllerAfterDownloadComplete();
			}
		}




		/// <summary>
		/// Builds one JSON-style array from replayBackupList, putting a {"___round" : i} object
		/// before each stored entry. With entries A and B the result is "[", four newlines, the
		/// round-0 object, ",\n", A, ",", four newlines, the round-1 object, ",\n", B, four
		/// newlines and "]". An empty log gives "[" plus four newlines plus "]".
		/// </summary>
		public string GetReplayString()
		{
			string outputString = "[\n\n\n\n";
			int idx = 0;
			for(idx=0;idx<this.replayBackupList.Count;idx++)
			{
				outputString += "{\"___round\" : "+idx.ToString()+"}";
				outputString += ",\n";
			
				outputString += replayBackupList[idx];
				// The last entry gets no trailing comma, so the closing bracket follows it
				// directly.
				if(idx == this.replayBackupList.Count-1)
				{
					outputString += "\n\n\n\n";
				}
				else
				{
					outputString += ",\n\n\n\n";	
				}
			}
			outputString += "]";
			return outputString;
		}

		/// <summary>
		/// Adds the prefab under the bindings' object. The instance name ends in _HARDCODED or
		/// _DOWNLOAD to show where the data came from.
		/// </summary>
		protected GameObject CreateAnimationListGameObject(GameObject usedAnimationListPrefab, bool fromBundle)
		{
			GameObject newAnimationListObject = NGUITools.AddChild(this.battleScreenViewBindings.gameObject, usedAnimationListPrefab);
			if(fromBundle == false)
			{
				NGUIDebug.Log("Warning: Animation-Data is in scene. Bundlefile and platform selection selection will be ignored.");
				newAnimationListObject.name = usedAnimationListPrefab.name+"_HARDCODED";
			}
			else
			{
				newAnimationListObject.name = usedAnimationListPrefab.name+"_DOWNLOAD";
			}
			return newAnimationListObject;
		}

		/// <summary>
		/// True as soon as any one of the three geometry variants has been loaded.
		/// GetPrefabForBattleScreenGeometry in the subclass decides which one is used.
		/// </summary>
		protected bool IsAssetGeometryLoaded()
		{
			return this.bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryDarkDesktop") != null  || this.bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryDark") != null  || this.bundleManager.GetLoadedSpecialRessources("BattleScreenGeometryBright") != null;
		}
		protected bool IsAssetAnimationListLoaded()
		{
			return 
				this.bundleManager.GetLoadedSpecialRessources("BattleScreenAnimationListBindingsDesktop") != null  || 
					this.bundleManager.GetLoadedSpecialRessources("BattleScreenAnimationListBindings") != null  ;
		}
		
		/// <summary>
		/// Coroutine that waits for whatever the scene lacks and then completes activation. It
		/// checks every 0.05 s, and it keeps waiting as long as needed geometry or a needed
		/// animation list is still not loaded.
		/// </summary>
		protected IEnumerator WaitForBattleScreenAssetDownload()
		{
			GameObject existingGeometryObjectDark = GameObject.Find("BattleScreenGeometryDark");
			GameObject existingGeometryBrightObject = GameObject.Find("BattleScreenGeometryBright");

			GameObject existingGeometryDarkDesktopObject = GameObject.Find("BattleScreenGeometryDarkDesktop");
			bool needsGeometryFromBundle = true;
			
			

			bool needsAnimationListFromBundle = (this.gameObjectBattleScreenAnimationList == null);
			
			
			// If any geometry variant is already in the scene, nothing is taken from the bundle,
			// and color scheme and platform choice are ignored.
			if(existingGeometryObjectDark != null || existingGeometryBrightObject != null || existingGeometryDarkDesktopObject != null)
			{
				NGUIDebug.Log("Warning: Battlescreen-Model in scene. Bundlefile, color scheme and platform selection will be ignored.");
				needsGeometryFromBundle = false;
			}

			while((needsGeometryFromBundle && !this.IsAssetGeometryLoaded()) || (needsAnimationListFromBundle && !this.IsAssetAnimationListLoaded()))
			{
				yield return new WaitForSeconds(0.05f);
			}
			
			if(needsGeometryFromBundle)
			{
				GameObject outerGeomtryContainer = GameObject.Find("BattleScreenOuterContainer");
				GameObject selectedGeometryPrefab = null;
				selectedGeometryPrefab = this.GetPrefabForBattleScreenGeometry();

				// NGUITools.AddChild resets the new child's local transform. The prefab's own
				// position, scale and rotation are copied back right after.
				GameObject newGeometryObject = NGUITools.AddChild(outerGeomtryContainer, selectedGeometryPrefab);
				newGeometryObject.name = selectedGeometryPrefab.name+"-DOWNLOAD";
				newGeometryObject.transform.localPosition = selectedGeometryPrefab.transform.localPosition;
				newGeometryObject.transform.localScale = selectedGeometryPrefab.transform.localScale;
				newGeometryObject.transform.localRotation = selectedGeometryPrefab.transform.localRotation;
			}

			if(needsAnimationListFromBundle)
			{
				
				GameObject selectedAnimationPrefab = this.GetPrefabBattleScreenAnimationList();
				this.gameObjectBattleScreenAnimationList = CreateAnimationListGameObject(selectedAnimationPrefab, true);
			}
			
			//and complete:
			this.ActivateControllerAfterDownloadComplete();
		}
		/// <summary>
		/// Second half of activation, run once the animation list exists, because both binding
		/// components are read from it. It registers the card overlay prefabs, creates the duel
		/// refresh timer, activates the renderer with the player's color scheme and volume, hooks
		/// the buttons, and only then marks activation complete.
		/// </summary>
		protected virtual void ActivateControllerAfterDownloadComplete()
		{
			this.ActivateSharedControllerFunctions(this.battleScreenViewBindings);
			if(this.battleScreenViewBindings.panelCheatPopup != null)
				NGUITools.SetActive(this.battleScreenViewBindings.panelCheatPopup.gameObject, false);

			
			BattleAnimationListViewBindings battleAnimationListBindings =  gameObjectBattleScreenAnimationList.GetComponent(typeof(BattleAnimationListViewBindings)) as BattleAnimationListViewBindings;
			BattleSpecialAnimationsViewBindings battleSpecialAnimationBindings = gameObjectBattleScreenAnimationList.GetComponent(typeof(BattleSpecialAnimationsViewBindings)) as BattleSpecialAnimationsViewBindings;

			// The overlay prefabs are stored statically on CardMeshVo.
			// ClearRessourcesBeforeSceneUnload removes them again, so they must not outlive the
			// scene.
			CardMeshVo.InitPermanentOverlayPrefabsReferences(battleSpecialAnimationBindings.prefabOverlayStun, battleSpecialAnimationBindings.prefabOverlayFadeoutStun, battleSpecialAnimationBindings.prefabOverlayDisabled, battleSpecialAnimationBindings.prefabOverlayBlackout, battleSpecialAnimationBindings.prefabActiveCard, battleSpecialAnimationBindings.prefabOverlayConfuse); 
		
			this.playerDuellRefreshTimer = new Timer( 30 , "playerDuellRefreshTimer");
			playerDuellRefreshTimer.onTimer += OnTimerPlayerDuellRefreshTimer; 

			// Passes true for the bright color scheme only when the player's setting is exactly
			// BRIGHT_BATTLE_SCREEN; any other value gets the dark scheme.
			battleScreenRender.ActivateRenderer(this.battleScreenViewBindings, battleAnimationListBindings, battleSpecialAnimationBindings, this.playerDataStorageVo.playerServerVo.battleScreenColor == "BRIGHT_BATTLE_SCREEN", this.playerDataStorageVo.playerServerVo.soundVolume);
			
			AddEventListeners();

			base.HideSceneChangeOverlay(0f);
			this.activationComplete = true;
		}

		public bool IsActivationComplete()
		{
			return this.activationComplete;
		}
		
		/// <summary>
		/// Runs the base cleanup, then drops the static overlay prefabs and the view bindings.
		/// Later UpdateControllerState calls become no-ops because the bindings are null.
		/// </summary>
		public override void ClearRessourcesBeforeSceneUnload()
		{
			base.ClearRessourcesBeforeSceneUnload();
			CardMeshVo.RemovePermanentOverlayPrefabsReferences();
			battleScreenViewBindings = null;
			this.na = null;
		}

		/// <summary>
		/// Comparison for List.Sort that orders cards by textName using culture-aware string
		/// comparison.
		/// </summary>
		protected int SortCardsByName(CardServerDataVo a, CardServerDataVo b)
		{
			int c = a.textName.CompareTo(b.textName);
			return c;
		}
		/// <summary>
		/// Fills the cheat popup with one "id - name" entry per known card, sorted by name. Ids
		/// with no card definition are skipped. For example, card 17 named Orb becomes "17 - Orb",
		/// and the manipulate handlers later cut the text before " - " to get 17 back.
		/// </summary>
		protected void InitCheatPopup(int [] cardIds)
		{
			NGUITools.SetActive(this.battleScreenViewBindings.panelCheatPopup.gameObject, true);
			// The selection is cleared before the item list is replaced.
			this.battleScreenViewBindings.popupListCheatCards.value = string.Empty;

			CustomList<CardServerDataVo> cardServerDataList = new CustomList<CardServerDataVo>();
			CustomList<string> entryList = new CustomList<string>();
			for(int i=0;i<cardIds.Length;i++)
			{
				CardServerDataVo cardServerDataVo = this.coreDataStorageVo.GetCardDefinition(cardIds[i]);
				if(cardServerDataVo!=null)
					cardServerDataList.Add(cardServerDataVo);
			}

			cardServerDataList.Sort(new System.Comparison<CardServerDataVo>(SortCardsByName));
		  
		    for(int i=0;i<cardServerDataList.Count;i++)
			{
				entryList.Add(cardServerDataList[i].cardId.ToString()+" - "+cardServerDataList[i].textName);
			}
				
			this.battleScreenViewBindings.popupListCheatCards.items = entryList;
		}


		/// <summary>
		/// Every assignment also refreshes the round label through UpdateRoundNumberGUI. Setting it
		/// to 0 at a battle start therefore shows round 1 at once.
		/// </summary>
		protected int animatedTurns
		{
			get
			{
				return _animatedTurns;
			}
			set
			{
				_animatedTurns = value;
				this.UpdateRoundNumberGUI();
			}
		}

		/// <summary>
		/// Converts turns to rounds, two turns per round. The cast applies to animatedTurns, so the
		/// division is in double. The +0.1 keeps Math.Round from taking an exact .5 down to the
		/// even number. Turns 0, 1, 2, 3, 4 give 0.1, 0.6, 1.1, 1.6, 2.1, which round to 0, 1, 1,
		/// 2, 2; the floor of 1 turns the first into 1.
		/// </summary>
		protected int GetRoundNumber()
		{
			int roundNumber =  (int)Math.Round((double)animatedTurns/2+0.1);
			roundNumber = Math.Max(roundNumber,1);
			return roundNumber;
		}

		protected void UpdateRoundNumberGUI()
		{
			this.battleScreenRender.UpdateRoundNumber( this.GetRoundNumber() );
		}

		/// <summary>
		/// Shows the timer widgets with the full turn limit and resets ticks to 0. UpdateTimerRings
		/// runs at once so the rings start full. The timer is stopped before it is started so a
		/// running countdown begins again from zero.
		/// </summary>
		protected void StartTurnTimer()
		{
			NGUITools.SetActive(this.battleScreenViewBindings.spriteTimerTurnBg.gameObject, true);
			NGUITools.SetActive(this.battleScreenViewBindings.labelTimerTurn.gameObject, true);
			this.battleScreenViewBindings.labelTimerTurn.text = DorrefenConstants.SECONDS_FOR_TURN_PVP.ToString();
			ticks = 0;
			
			this.UpdateTimerRings();
			turnTimer.Stop();
			turnTimer.Start();
		}
		
		
		/// <summary>
		/// The timer is always stopped. The widgets are touched only while this controller is
		/// active, so this can be called during teardown.
		/// </summary>
		protected void StopTurnTimer()
		{
			turnTimer.Stop();
			if(!this.activeController)
				return;
		
			this.battleScreenViewBindings.labelTimerTurn.text = string.Empty;
			NGUITools.SetActive(this.battleScreenViewBindings.spriteTimerTurnBg.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.labelTimerTurn.gameObject, false);
		}

		protected void RestartTurnTimer()
		{
			this.StopTurnTimer();
			this.StartTurnTimer();
		}
		
		
		/// <summary>
		/// Client correction for quest-style battles. It sets turn from the server, collects events
		/// of every missed turn above animatedTurns in numeric order, and then either finishes the
		/// game, returns control to the player, or plays the collected events. animatedTurns
		/// becomes the highest collected turn, which updates the round label.
		/// </summary>
		protected void PerformClientCorrectionQuest(Response rawResponse, NextRoundVo e)
		{
			this.turn = e.data.turn;
			
			int finalCorrection = -1;
			CustomList<CombatEventDataVo> newUpdateCombatEventList = new CustomList<CombatEventDataVo>();
			string debugLog = string.Empty;
			CustomDictionary<int, CustomList<CombatEventDataVo>> debugStringDict = new CustomDictionary<int, CustomList<CombatEventDataVo>>();
					
			if(e.data.missedCombatEventsMap != null )
			{
				// The raw response is parsed again as JSON because the missed-events map has turn
				// numbers as keys, which the typed object does not expose.
				var jsondata = this.ExtractResponseErrorAsJsonData(rawResponse);
				IDictionary eventMap = jsondata["data"]["missedCombatEventsMap"] as IDictionary;
				CustomList<int> sortedKeys = new CustomList<int>();
				// Keys that do not parse as integers are dropped. The numbers are sorted so turn
				// 10 comes after turn 2, which text order would not give.
				foreach(string key in eventMap.Keys)
				{
					int keyAsNum = -1;
					if(int.TryParse(key, out keyAsNum))
					{
						sortedKeys.Add(keyAsNum);
					}
				}
				sortedKeys.Sort();

				foreach( int i in sortedKeys)
				{
					CustomList<CombatEventDataVo> translatedCombatEventList = CombatEventParseHelper.TranslateCombatEventList( jsondata["data"]["missedCombatEventsMap"][i.ToString()]) ;
					debugStringDict[i] = translatedCombatEventList;
					// Only turns the renderer has not shown yet are replayed. With animatedTurns 4
					// and keys 3, 5 and 6, the events of 5 then 6 are queued and finalCorrection
					// ends at 6.
					if(i > this.animatedTurns)
					{
						
						finalCorrection = i;
						debugLog +=" "+i;
						newUpdateCombatEventList.AddRange(translatedCombatEventList);
					}
				}
				
			}
			Debug.Log("Nachgeholte Runde "+debugLog);


			// With nothing left to show, a finished combat raises GAME_FINISHED at once. The
			// winner id is -1 when the response has no winner reward.
			if( newUpdateCombatEventList.Count == 0 && this.combatEnded )
			{
				this.ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, (e.data.fightRewardWinner!=null)?e.data.fightRewardWinner.playerId:-1 ,0));
			}
			else if( newUpdateCombatEventList.Count == 0 && !this.combatEnded)
			{
				this.UpdateControllerState(BattleScreenControllerState.OWN_TURN_POSSIBLE);
				this.battleScreenRender.ChangeGameInteractionMode("OWN_TURN",-1);
			}
			else
			{
				// Only the branch that plays events adds the raw response to the replay log.
				this.AddCombatEventsToReplayBackupLog(rawResponse.jsonString);
				this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
				this.battleScreenRender.ProcessServerCombatEvents(newUpdateCombatEventList);
			}
			if(finalCorrection >= 0)
				this.animatedTurns = finalCorrection;
		}
		/// <summary>
		/// Client correction for live PvP. It collects missed turns above animatedTurns like
		/// PerformClientCorrectionQuest, logs a marker and the raw response, and then picks one of
		/// three cases. An ended combat plays the missed events or finishes. updateNecessary plays
		/// them and polls again for the opponent. nextTurnNecessary either resends the pending move
		/// or gives the turn back with the missed events.
		/// </summary>
		protected void PerformClientCorrection(Response rawResponse, UpdateGameStateVo e)
		{
			this.turn = e.data.turn;
			CustomList<CombatEventDataVo> newUpdateCombatEventList = new CustomList<CombatEventDataVo>();
			string debugLog = string.Empty;
			CustomDictionary<int, CustomList<CombatEventDataVo>> debugStringDict = new CustomDictionary<int, CustomList<CombatEventDataVo>>();
			int finalCorrection = -1;
			
			if(e.data.missedCombatEventsMap != null )
			{
				var jsondata = this.ExtractResponseErrorAsJsonData(rawResponse);
				IDictionary eventMap = jsondata["data"]["missedCombatEventsMap"] as IDictionary;
				CustomList<int> sortedKeys = new CustomList<int>();
				foreach(string key in eventMap.Keys)
				{
					int keyAsNum = -1;
					if(int.TryParse(key, out keyAsNum))
					{
						sortedKeys.Add(keyAsNum);
					}
				}
				
				sortedKeys.Sort();
				
				foreach( int i in sortedKeys)
				{
					CustomList<CombatEventDataVo> translatedCombatEventList = CombatEventParseHelper.TranslateCombatEventList( jsondata["data"]["missedCombatEventsMap"][i.ToString()]) ;
					debugStringDict[i] = translatedCombatEventList;
					if(i > this.animatedTurns)
					{
						debugLog +=" "+i;
						
						newUpdateCombatEventList.AddRange(translatedCombatEventList);
						finalCorrection = i;
					}
				}
				
			}
			// Marker string written into the replay log ahead of the corrected response so the
			// correction can be found in GetReplayString output.
			this.AddCombatEventsToReplayBackupLog("/* CLIENT CORRECTION DURCHGEFÃœHRT */");
			this.AddCombatEventsToReplayBackupLog(rawResponse.jsonString);
			Debug.Log("corrected turn "+  " added turns "+debugLog+ "   this.turn="+this.turn);
			// An ended combat takes precedence over the other two flags. Control is taken from the
			// player and the rest is left to the animations or GAME_FINISHED.
			if(this.combatEnded)
			{
				this.ownTurn = false;
				this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY );
				this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);

				if(newUpdateCombatEventList.Count>0)
				{
					this.battleScreenRender.ProcessServerCombatEvents(newUpdateCombatEventList);
				}
				else
				{
					this.ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, e.data.fightRewardWinner.playerId ,0));
				}
			}
			else if(e.data.updateNecessary)
			{
				this.ownTurn = false;
				this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY );
				this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);

				if(newUpdateCombatEventList.Count>0)
				{
					this.battleScreenRender.ProcessServerCombatEvents(newUpdateCombatEventList);
				}
				// Keeps waiting for the opponent with the server's turn, whether or not missed
				// events were found.
				this.UpdateGameState(this.turn, this.gameSessionId);
			}
			else if(e.data.nextTurnNecessary)
			{
				if(newUpdateCombatEventList.Count==0)
				{
					// Resends the move only if one is still pending; int.MinValue means none. The
					// request guard is reset first so the same request can go out again.
					if(this.selectedCardSlot > int.MinValue)
					{
		                this.ownTurn =false;
						this.gameServerCommunicator.ResetDoubleClickRequestProtection();
		                this.FightNextTurn(selectedCardSlot,this.gameSessionId, this.turn);
					}
				}
				else
				{
	                // Missed events exist, so the player gets the turn back after they are
	                // animated instead of the move being resent.
	                this.ownTurn = true;
	                this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
	                this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", -1);
	                this.battleScreenRender.ProcessServerCombatEvents(newUpdateCombatEventList);
				}	
			}
			
			if(finalCorrection >= 0)
				this.animatedTurns = finalCorrection;
		}

		/// <summary>
		/// Handles a failed game action. While the combat runs, it counts the attempt, shows the
		/// retry message with its number and schedules a retry, up to 5 tries. The sixth failure
		/// ends the game with the connection-lost result. Errors after the combat has ended are
		/// ignored.
		/// </summary>
		protected void ProcessErrorAfterGameActionServerCall()
		{
			if(!this.combatEnded)
			{
				if(this.numRetriesConnect < 5)
				{
					this.numRetriesConnect ++;
					G.Message(this.battleScreenViewBindings.labelErrorMessage, "connectionLost.retry", this.numRetriesConnect);
					NGUITools.SetActive(this.battleScreenViewBindings.labelErrorMessage.gameObject, true);
					this.battleScreenViewBindings.StartCoroutine(this.DelayedProcessErrorAfterGameActionServerCall());
				}
				else
				{
					
					this.ShowConnectionLost();
				}
			}
		}

		/// <summary>
		/// Retry coroutine. The first retry runs at once. Later ones wait 2 s times the animation
		/// speed scale, except quest-style battles from the third retry on, which wait 5 s times
		/// that scale. It then repeats the request matching battleMode and whose turn it is.
		/// </summary>
		protected IEnumerator DelayedProcessErrorAfterGameActionServerCall()
		{
			if(this.numRetriesConnect > 1)
			{
				if(numRetriesConnect>2 && (this.battleMode ==  "QUEST_BATTLE" || this.battleMode ==  "RAID_QUEST_BATTLE" 
				   										|| this.battleMode ==  "OFFLINE_PVP_BATTLE"))
				{
					yield return new WaitForSeconds(5f* GlobalAppSettings.animationSpeedScale);
				}
				else
				{
					yield return new WaitForSeconds(2f* GlobalAppSettings.animationSpeedScale);	
				}
			}
			// Clears the communicator's double-click guard so the repeated request is not refused
			// as a repeat of the failed one.
			this.gameServerCommunicator.ResetDoubleClickRequestProtection();
			if(this.battleMode ==  "LIVE_PVP_BATTLE")
			{
				// On the player's own turn the move is sent again; otherwise the wait for the
				// opponent is repeated with the same turn.
				if(this.ownTurn)
				{
					Debug.Log(System.DateTime.Now.ToLongTimeString()+" Widerhole FightNextTurn "+this.numRetriesConnect);
					this.FightNextTurn(selectedCardSlot, this.gameSessionId, this.turn);
				}
				else
				{
					Debug.Log(System.DateTime.Now.ToLongTimeString()+" Widerhole UpdateGameState "+this.numRetriesConnect);
					this.UpdateGameState(this.turn, this.gameSessionId);
				}
			}
			else if(this.battleMode ==  "QUEST_BATTLE" || this.battleMode ==  "RAID_QUEST_BATTLE"
			        || this.battleMode ==  "OFFLINE_PVP_BATTLE")
			{
				Debug.Log(System.DateTime.Now.ToLongTimeString()+" Widerhole NextRound "+this.numRetriesConnect);
				// Quest-style battles repeat the round with the slot still stored, because a
				// failed response never cleared selectedCardSlot.
				this.NextRound(this.selectedCardSlot, this.turn);
			}
			
		}
		
		/// <summary>
		/// Duel heartbeat: each tick refreshes the lobby timestamp while duellMode is set, and the
		/// first tick after it is cleared stops the timer.
		/// </summary>
		protected void OnTimerPlayerDuellRefreshTimer( Timer timer )
		{
			if(!this.duellMode)
			{
				this.playerDuellRefreshTimer.Stop();
			}
			else
			{
				this.UpdateLobbyPlayerTimeStamp();
			}
		}

		/// <summary>
		/// Redraws the countdown and handles timeouts. remainingTime is the turn limit minus ticks,
		/// and the ring fill is that share of the limit. With a limit of 20 and ticks at 5, the
		/// label shows 15 and the rings fill to 0.75. Past the limit the label is cleared and the
		/// rings are emptied.
		/// </summary>
		protected void UpdateTimerRings()
		{
			int remainingTime = DorrefenConstants.SECONDS_FOR_TURN_PVP - ticks;
			float ringRatio = 1f*remainingTime / DorrefenConstants.SECONDS_FOR_TURN_PVP;
			if(remainingTime < 0)
			{
				this.battleScreenViewBindings.labelTimerTurn.text = string.Empty;
				ringRatio = 0;
			}
			else
			{
				this.battleScreenViewBindings.labelTimerTurn.text = remainingTime.ToString();
			}

			//ring change 
			this.battleScreenViewBindings.spriteOverlayTimerRingPlayDarkGift.fillAmount = ringRatio;
			this.battleScreenViewBindings.spriteOverlayTimerRingWaitForEnemy.fillAmount = ringRatio;
			this.battleScreenViewBindings.spriteOverlayTimerRingSkipAnimations.fillAmount = ringRatio;
			
			
			//auto pass on timeout
			if(this.ownTurn)
			{
				// The own turn ends automatically when ticks hit the limit exactly, or from turn 2
				// on when no hand cards are left. Ticks beyond the limit do not trigger it again.
				if(this.ticks == DorrefenConstants.SECONDS_FOR_TURN_PVP || (turn>1 && this.battleScreenRender.HasNoMoreHandCards()))
				{
					StopTurnTimer();
					if(!this.combatEnded)
					{
						// Auto-passes until numAutoTurns reaches 3. The fourth timeout surrenders
						// instead. Only timeouts with cards still in hand count toward the limit.
						if(this.numAutoTurns < 3)
						{
		                    this.ownTurn = false;
		                    this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE);
		                    this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS", 0);
							// With an empty hand, slot -1 is sent when the renderer allows the
							// dark gift; otherwise slot 0 is sent.
							if(this.battleScreenRender.HasNoMoreHandCards() && this.battleScreenRender.IsPlayerDarkGiftPossible())
							{
								this.FightNextTurn(-1, this.gameSessionId, this.turn);
							}
							else
							{
								this.FightNextTurn(0, this.gameSessionId, this.turn);
							}
							
		                    // The timeout warning is shown, and the auto-turn counter rises, only
		                    // when cards were left unplayed.
		                    if(!this.battleScreenRender.HasNoMoreHandCards())
							{
								NGUITools.SetActive(this.battleScreenViewBindings.labelTurnTimeoutWarning.gameObject, true);
								this.numAutoTurns ++;
							}
						}
						else
						{
							this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE);
							this.Surrender(gameSessionId);
						}
					}
				}
			}

		}

		//timers ermoeglichen es, geschwindigkeitsveraenderung zu beruecksichtigen. Eine Endlosschleife,  die dauernd prueft, wie viel Zeit vergangen
		//ist, waere auch moeglich. Dann kaeme man ohne timers aus.
		protected void OnTimerTickForTurn( Timer timer )
		{
			// Keeps the tick delay equal to GlobalAppSettings.animationSpeedScale. A speed change
			// takes effect from the next tick, and only the first tick after a change writes the
			// delay.
			if(this.oldSpeedValue != GlobalAppSettings.animationSpeedScale)
			{
				this.turnTimer.delayInSeconds = GlobalAppSettings.animationSpeedScale;
				oldSpeedValue = GlobalAppSettings.animationSpeedScale;
			}
			ticks ++;
			this.UpdateTimerRings();
		}
		
		
		/// <summary>
		/// Starts a quest or raid battle. It clears tutorial restrictions, resets turn, combat
		/// state, timer, animatedTurns and captcha, and shows the player's speed on the speed
		/// button. It then enables battle mode in chat and requests the battle. Any battleMode
		/// other than QUEST_BATTLE goes to the raid endpoint.
		/// </summary>
		public void StartQuestBattle(int questId, string questName, bool battleIsContinued, string battleMode = "QUEST_BATTLE")
		{
			DebugTools.initGameInformation = DebugTools.initGameInformation + System.DateTime.Now.ToString()+"  StartQuestBattle"+"\n\n";

			//context
			this.SetTutorialRestrictions(false, false, false, false, false, false, false, false);
			this.turn = 0;
			this.combatEnded = false;
			this.battleScreenRender.InitOwnPlayerId( this.playerDataStorageVo.playerServerVo.id);

			//context::GSC
			this.battleMode = battleMode;
			this.battleScreenRender.battleMode = this.battleMode;
			this.lastPlayedQuestName = questName;
			this.lastPlayedQuestId = questId;
			this.gameSessionId = null;
			this.battleIsContinued = battleIsContinued;

			this.StopTurnTimer();
			this.animatedTurns = 0;

			this.captchaNeeded = false;

			(this.battleScreenViewBindings.buttonChangeSpeed.GetComponentsInChildren(typeof(UILabel),true)[0] as UILabel).text = this.playerDataStorageVo.playerServerVo.gameSpeed.ToString() +"x";
			this.battleScreenRender.SetAnimationSpeedAndReAdjustGUIAnimations(this.playerDataStorageVo.playerServerVo.gameSpeed);
			this.InitBattleScreenShared();

			this.DispatchGlobalEvent( new ChatEvent( "ENABLE_BATTLE_MODE" ));

			if( this.battleMode == "QUEST_BATTLE")
			{
				this.DoQuest(questId);
			}
			else
			{
				this.DoRaidQuest(questId);
			}
		}


		/// <summary>
		/// Starts an offline PvP battle the same way as StartQuestBattle, but with the doPassivePvp
		/// request. It also sets the global animation speed scale to the player's saved speed.
		/// </summary>
		public void StartPassivePvpBattle(bool battleIsContinued)
		{
			DebugTools.initGameInformation = DebugTools.initGameInformation + System.DateTime.Now.ToString()+"  StartPassivePvpBattle"+"\n\n";

			GlobalAppSettings.animationSpeedScale = this.playerDataStorageVo.playerServerVo.gameSpeed;
			this.battleMode = "OFFLINE_PVP_BATTLE";
			
			//context
			this.SetTutorialRestrictions(false, false, false, false, false, false, false, false);
			this.turn = 0;
			this.combatEnded = false;
			this.battleScreenRender.InitOwnPlayerId( this.playerDataStorageVo.playerServerVo.id);
			
			//context::GSC
			this.battleScreenRender.battleMode = this.battleMode;
			this.gameSessionId = null;
			this.battleIsContinued = battleIsContinued;
			
			this.StopTurnTimer();
			this.animatedTurns = 0;
			
			this.captchaNeeded = false;
			
			(this.battleScreenViewBindings.buttonChangeSpeed.GetComponentsInChildren(typeof(UILabel),true)[0] as UILabel).text = this.playerDataStorageVo.playerServerVo.gameSpeed.ToString() +"x";
			this.battleScreenRender.SetAnimationSpeedAndReAdjustGUIAnimations(this.playerDataStorageVo.playerServerVo.gameSpeed);
			this.InitBattleScreenShared();
			this.DispatchGlobalEvent( new ChatEvent( "ENABLE_BATTLE_MODE" ));
			
			this.DoPassivePvp();
		}

		/// <summary>
		/// Starts a replay of recorded rounds with no server contact. The own player id comes from
		/// the first event of the first round, which must be an InitGameEventDataVo. The index
		/// starts at -1 so the first OnClickButtonReplayNextRound call plays round 0.
		/// </summary>
		public void StartBattleReplay(CustomList<CustomList<CombatEventDataVo>> activeReplayList)
		{
			NGUIDebug.Clear();
			
			this.combatEnded = false;
			this.battleMode = "REPLAY_BATTLE";
			this.SetTutorialRestrictions(false, false, false, false, false, false, false, false);
			this.battleScreenRender.battleMode = this.battleMode;
			this.activeReplayList = activeReplayList;
			this.InitBattleScreenShared();
			
			this.battleScreenRender.InitOwnPlayerId( (this.activeReplayList[0][0] as InitGameEventDataVo ).ownPlayerId);
			this.activeReplayIndex = -1;
			this.captchaNeeded = false;
			// The state is set before the first round plays, so the replay controls see a defined
			// state.
			this.UpdateControllerState(BattleScreenControllerState.OWN_TURN_POSSIBLE);
			this.OnClickButtonReplayNextRound(null);
		}
		
		/// <summary>
		/// Prepares the tutorial without playing anything yet. It resets turn counters, shows the
		/// tutorial panel and start button, registers the four tutorial button handlers, and fixes
		/// the speed at 1. The own player id is fixed at 1. The first round plays when
		/// OnClickButtonStartTutorialBattle runs.
		/// </summary>
		public void StartTutorialBattle(CustomList<CustomList<CombatEventDataVo>> activeReplayList, bool isTutorialAlreadyCompleted)
		{
			NGUIDebug.Clear();
		
			this.combatEnded = false;
			this.animatedTurns = 0;
			this.captchaNeeded = false;
			this.battleMode = "TUTORIAL_BATTLE";

			
			this.battleScreenRender.battleMode = this.battleMode;
			
			NGUITools.SetActive(this.battleScreenViewBindings.panelTutorial.gameObject, true);
			this.activeReplayList= activeReplayList;
			this.InitBattleScreenShared();
			this.battleScreenRender.InitOwnPlayerId( 1);
			
			this.StopTurnTimer();
			this.activeReplayIndex = 0;
			
			NGUITools.SetActive(this.battleScreenViewBindings.buttonStartTutorial.gameObject 	, true);
			UIEventListener.Get(this.battleScreenViewBindings.buttonStartTutorial.gameObject).onClick 							+= this.OnClickButtonStartTutorialBattle;
			UIEventListener.Get(this.battleScreenViewBindings.buttonContinueTutorial.gameObject).onClick 							+= this.OnClickButtonContinueTutorialBattle;
			UIEventListener.Get(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject).onClick 		+= this.OnClickButtonContinueTutorialBattleWithoutContinuingEvents;
			UIEventListener.Get(this.battleScreenViewBindings.buttonSkipTutorial.gameObject).onClick 						+= this.OnClickButtonSkipTutorialBattle;
			
			this.isTutorialAlreadyCompleted = isTutorialAlreadyCompleted;
			this.battleScreenRender.SetAnimationSpeedAndReAdjustGUIAnimations(1);
			
			this.combatEnded = false;
			this.battleMode = "TUTORIAL_BATTLE";
			this.battleScreenRender.battleMode = "TUTORIAL_BATTLE";
			
			this.isTutorialAlreadyCompleted = isTutorialAlreadyCompleted;
			this.activeReplayList = activeReplayList;
		
			NGUITools.SetActive(this.battleScreenViewBindings.labelSkipTutorial.gameObject 	, true);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipTutorial.gameObject 	, true);

				
		}
		
		/// <summary>
		/// Starts a live PvP battle from an init response already received. It fixes the speed at
		/// 1.5, restarts the replay log with the init JSON, starts the duel heartbeat if needed,
		/// tells chat who the opponent is and renders the init events. It then either waits for the
		/// opponent at turn 1 or gives the player the first move. The timer runs in both cases.
		/// </summary>
		public void StartLivePvpBattle(string gameSessionId, bool duellMode, CustomList<CombatEventDataVo> initGameServerCombatEventList, string initGameResponseJson, bool hasFirstTurn)
		{
			DebugTools.initGameInformation = DebugTools.initGameInformation + System.DateTime.Now.ToString()+"  StartLivePvpBattle"+"\n\n";

			this.combatEnded = false;
			this.battleScreenRender.SetAnimationSpeedAndReAdjustGUIAnimations(1.5f);
			this.battleScreenRender.InitOwnPlayerId( this.playerDataStorageVo.playerServerVo.id);
			this.SetTutorialRestrictions(false, false, false, false, false, false, false, false);
			this.battleMode = "LIVE_PVP_BATTLE";
			this.battleScreenRender.battleMode = "LIVE_PVP_BATTLE";
			this.battleScreenRender.UpdateLivePvPGameSpeed();
			this.gameSessionId = gameSessionId;
			this.animatedTurns = 0;
			this.captchaNeeded = false;
			this.turn = 0;
			this.numAutoTurns = 0;
			this.hasFirstTurn = hasFirstTurn;
			this.currentServerCombatEventList  = initGameServerCombatEventList;
			this.AddCombatEventsToReplayBackupLog(initGameResponseJson, true);
			this.duellMode = duellMode;
			if(this.duellMode)
			{
				this.playerDuellRefreshTimer.Start();
			}
		
			// The first init event must be an InitGameEventDataVo. The chat user id joins server
			// id and player id with an underscore, for example 3 and 44 give "3_44".
			InitGameEventDataVo iGED = this.currentServerCombatEventList[0] as InitGameEventDataVo;
			ChatEvent chatEvent = new ChatEvent("ENABLE_BATTLE_MODE_WITH_HUMAN_PLAYER");
			chatEvent.battleOpponentUserId = iGED.opponentServerId+"_"+iGED.opponentPlayerId;
			chatEvent.battleOpponentUserName = iGED.opponentName;
			chatEvent.debugPlayerId = iGED.opponentServerId;
			this.DispatchGlobalEvent( chatEvent );
			
			this.battleScreenRender.ProcessServerCombatEvents(this.currentServerCombatEventList);
			this.battleScreenViewBindings.buttonPlayDarkGift.isEnabled =  true;

			if(this.battleMode == "LIVE_PVP_BATTLE"	)
			{
				if(!this.hasFirstTurn) //Wait For Opponent
				{
					// The second player starts polling at turn 1 for the opponent's opening move.
					this.turn = 1;
					this.UpdateGameState(this.turn, this.gameSessionId);
					this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY );
					this.battleScreenRender.ChangeGameInteractionMode("WAIT_FOR_ENEMY",-1);
					this.ownTurn = false;
					this.StartTurnTimer();
				}
				else //Own First Turn
				{
					this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
					this.ownTurn = true;
					this.StartTurnTimer();
				}
			}
		}
		
		protected void InitBattleScreenShared()
		{
		}
		

		/// <summary>
		/// Subclasses must assign battleScreenRender here; it is called from the constructor.
		/// </summary>
		protected abstract void InitBattleScreenRender ();
		
		/// <summary>
		/// Central handler for screen events. Each if is checked on its own, not as else-if, so one
		/// event can run several blocks. PLAY_HAND_CARD sends the move for the current mode.
		/// GAME_FINISHED tears the game down and raises the follow-up global event.
		/// ANIMATION_RENDERING_FINISHED hands control back to the player or to the wait-for-enemy
		/// state.
		/// </summary>
		protected void ProcessBattleScreenEvent(BattleScreenEvent e)
		{
			if(e.type == "ANIMATION_TUTORIAL_WAIT_EVENT")
			{
				this.ProcessTutorialAnimationWaitEvent(e);
			}
			if(e.type == "EVENT_EXCEPTION")
			{
			}
			// Replays cannot accept a move, so a played card is put back into the hand.
			if(e.type == "PLAY_HAND_CARD" && this.battleMode == "REPLAY_BATTLE")
			{
				this.battleScreenRender.ResetHandCardsAfterErrorWithPlayAction();
			}
			if(e.type == "PLAY_HAND_CARD" && this.battleMode != "REPLAY_BATTLE")
			{
	            this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE);
				// The slot is kept so a retry or client correction can resend the same move.
				this.selectedCardSlot = e.selectedCardSlot;

				if(this.battleMode == "QUEST_BATTLE" || this.battleMode == "RAID_QUEST_BATTLE" 
						     || this.battleMode == "OFFLINE_PVP_BATTLE" )
				{
					this.NextRound(e.selectedCardSlot, turn);
				}
				else if(this.battleMode == "LIVE_PVP_BATTLE")
				{
					// A move outside the own turn is ignored. On the own turn, the timer stops and
					// the turn is given up before the request is sent.
					if(this.ownTurn)
					{
	                    this.StopTurnTimer();
	                    this.ownTurn = false;
						
						//trotzdem nach hause telefonieren, weil der zug im backend sofort der naechste sein koennte (obwohl man selbst schon gehandelt hat, deshalb combatEnded), wg. cards hand management
	                    if(!this.combatEnded)
	                    {	
							// A move made by hand clears the auto-turn streak and its warning.
							this.numAutoTurns = 0;
							NGUITools.SetActive(this.battleScreenViewBindings.labelTurnTimeoutWarning.gameObject, false);
							this.FightNextTurn(e.selectedCardSlot, this.gameSessionId, this.turn);
	                    }
	                }
				}
				else if(this.battleMode == "TUTORIAL_BATTLE")
				{
					// Each tutorial move plays the next recorded round if one is left.
					// animatedTurns rises by 2, one round. For example, from 0 to 2 gives round 1,
					// which hides panel step 3, the prompt for the first card.
					if(this.activeReplayIndex < this.activeReplayList.Count)
	                {
						this.battleScreenRender.ProcessServerCombatEvents(this.activeReplayList[this.activeReplayIndex]);
		                this.activeReplayIndex ++;
					}
					this.animatedTurns +=2;
					this.UpdateReplayControls();
					this.UpdateRoundNumberGUI();
					this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
					int round = this.GetRoundNumber();
					this.battleScreenRender.ShowTutorialTexts();
					if(round == 1)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep3.gameObject, false);
					}
					else if(round == 2)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep7.gameObject, false);
					}
					else if(round == 3)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep12.gameObject, false);
					}
					else if(round == 4)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep17.gameObject, false);
					}
					else if(round == 5)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep21.gameObject, false);
					}
					else if(round == 6)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep23.gameObject, false);
					}
					else if(round == 7)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep26.gameObject, false);
					}
					else if(round == 8)
					{
						NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep29.gameObject, false);
					}
				}
			}
			// DestroyGame runs first so timers and renderer state are gone before the next screen
			// is requested. Tutorials go to start deck selection the first time, and to the PvE
			// surrender event once completed. Every other mode raises SHOW_REWARD with the stored
			// rewards.
			if(e.type == "GAME_FINISHED")
			{
				this.DestroyGame();
				if(this.battleMode == "TUTORIAL_BATTLE")
	            {
	                if(this.isTutorialAlreadyCompleted)
					{
						this.DispatchGlobalEvent( new GlobalEvent("BATTLE_PVE_SURRENDER",null)); 
	                }
	                else
					{
	                    GlobalEvent figthWonEvent = new GlobalEvent("SHOW_STARTDECK_SELECTION",null);
	                    this.DispatchGlobalEvent(figthWonEvent);
	                }
				}
				else
				{	
	                RewardEvent battleResultEvent = new RewardEvent("SHOW_REWARD",  battleMode, e.playerIdWinner, this.fightRewardWinnerDataVo,this.fightRewardLoserDataVo);
					battleResultEvent.captchaNeeded = this.captchaNeeded;
					// Quest name, id and tutorial popup flag are added only for quest and raid
					// battles.
					if(this.battleMode == "QUEST_BATTLE" ||this.battleMode == "RAID_QUEST_BATTLE")
					{
						battleResultEvent.lastPlayedQuestId = this.lastPlayedQuestId;
						battleResultEvent.lastPlayedQuestName = this.lastPlayedQuestName;
						battleResultEvent.showTutorialPopup = this.showTutorialPopup;
					}
	              	this.DispatchGlobalEvent( battleResultEvent);
				}
			}
			// Once all animations have played, live PvP uses ownTurn to pick the player's turn or
			// waiting for the enemy. Other modes always return to the player. Whenever the
			// player's turn opens, the dark gift is locked for one second.
			if(e.type == "ANIMATION_RENDERING_FINISHED")
			{
				if(this.battleMode == "LIVE_PVP_BATTLE")
				{
					if(this.ownTurn)
					{
                        this.UpdateControllerState(BattleScreenControllerState.OWN_TURN_POSSIBLE);				
						this.battleScreenRender.ChangeGameInteractionMode("OWN_TURN",-1);
						this.timeDarkGiftLockedUntil = System.DateTime.Now.AddSeconds(1);
					}
					else
					{
						this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_ENEMY);
						this.battleScreenRender.ChangeGameInteractionMode("WAIT_FOR_ENEMY",-1);
					}
				}
				else
				{
					this.timeDarkGiftLockedUntil = System.DateTime.Now.AddSeconds(1);
                    this.UpdateControllerState(BattleScreenControllerState.OWN_TURN_POSSIBLE);
					this.battleScreenRender.ChangeGameInteractionMode("OWN_TURN",-1);
				}

			}
		}

		/// <summary>
		/// Ends the running battle: it resets the global speed scale to 1, clears the renderer,
		/// stops the turn timer and the duel heartbeat, and clears the activation flag.
		/// </summary>
		public void DestroyGame()
		{
			GlobalAppSettings.animationSpeedScale = 1;
			this.battleScreenRender.DestroyGame();

			this.StopTurnTimer();
			if(this.duellMode)
			{
				this.playerDuellRefreshTimer.Stop();
			}
			this.activationComplete = false; //to facilitate init of animationList through client
		}

		public void RemoveActivationCompleteMarker()
		{
			this.activationComplete = false;
		}
		
		/// <summary>
		/// Stores the new state, refreshes the replay controls and applies the matching button
		/// layout. Skip animations shows greyed out in live PvP and tutorial but usable elsewhere.
		/// Replays always hide the dark gift button. It does nothing once the bindings have been
		/// cleared.
		/// </summary>
		public void UpdateControllerState(string  newState)
		{
			if(this.battleScreenViewBindings == null)
				return;

			this.currentState = newState;
			this.UpdateReplayControls();
			
			if(this.currentState ==  BattleScreenControllerState.OWN_TURN_POSSIBLE)
			{
				this.ShowPlayerTurnButtonMode();
			}
			if(this.currentState == BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE)
			{
				this.ShowNoButtonsMode();
			}
			if(this.currentState == BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE )
			{
				if(this.battleMode == "LIVE_PVP_BATTLE" || this.battleMode == "TUTORIAL_BATTLE" )
				{
					this.ShowGreySkipAnimationButtonMode();
				}
				else
				{
					this.ShowSkipAnimationButtonMode();
				}
			}
			if(this.currentState == BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY )
			{
				this.ShowSkipAnimationButtonMode();
			}
			if(this.currentState == BattleScreenControllerState.WAITING_FOR_ENEMY  )
			{
				this.ShowWaitForEnemyButtonMode();
			}
			
			if(this.battleMode == "REPLAY_BATTLE")
			{
				NGUITools.SetActive(this.battleScreenViewBindings.buttonPlayDarkGift.gameObject, false);
			}
			
		}

		/// <summary>
		/// Shows the replay panel, next button and counter only in replay mode. The next button is
		/// enabled only in OWN_TURN_POSSIBLE with a round left. The counter shows index + 1 over
		/// the count, for example index 0 of 5 gives "1/5". With auto replay ticked, an enabled
		/// next button is pressed at once.
		/// </summary>
		protected void UpdateReplayControls()
		{
			if(!this.activeController || this.battleScreenViewBindings == null)
				return;
			
			bool isReplayMode = this.battleMode ==  "REPLAY_BATTLE";
			NGUITools.SetActive(this.battleScreenViewBindings.panelReplayControls.gameObject, isReplayMode);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonReplayNextRound.gameObject, isReplayMode);
			
			if(isReplayMode)
			{
				this.battleScreenViewBindings.buttonReplayNextRound.isEnabled = (this.currentState == BattleScreenControllerState.OWN_TURN_POSSIBLE && this.activeReplayIndex + 1 < this.activeReplayList.Count );
				this.battleScreenViewBindings.labelReplay.text = (this.activeReplayIndex +1).ToString()+"/"+this.activeReplayList.Count;
			}
			NGUITools.SetActive(this.battleScreenViewBindings.labelReplay.gameObject, isReplayMode);
			
			// This recursion stops because the next round switches the state to
			// SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE, which disables the button. Auto replay only
			// continues after ANIMATION_RENDERING_FINISHED sets OWN_TURN_POSSIBLE again.
			if(this.battleScreenViewBindings.checkBoxAutoReplay.value && this.battleScreenViewBindings.buttonReplayNextRound.isEnabled)
			{
				this.OnClickButtonReplayNextRound(null);
			}
			
		}
		protected void ShowPlayerTurnButtonMode()
		{
			bool enabled = true;

			if(this.handButtonState == "OWN_TURN_POSSIBLE")
				return;
			
			handButtonState = "OWN_TURN_POSSIBLE";
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, true);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteThreeButtonOrnament.gameObject, this.battleMode !=  "LIVE_PVP_BATTLE");

			// Surrender is never offered in the tutorial. In live PvP it is offered only once turn
			// is above 5; in all other modes it is always offered.
			bool showSurrender = (this.battleMode != "TUTORIAL_BATTLE"  && (this.battleMode != "LIVE_PVP_BATTLE" || this.turn>5) );
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSurrenderOrnament.gameObject, showSurrender);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSurrender.gameObject, showSurrender);

			NGUITools.SetActive(this.battleScreenViewBindings.spriteWaitForEnemy.gameObject, false);
			
			NGUITools.SetActive(this.battleScreenViewBindings.buttonPlayDarkGift.gameObject, true);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipAnimations.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonChangeSpeed.gameObject, this.battleMode !=  "LIVE_PVP_BATTLE");
			
			// The dark gift button and its icon require both that no tutorial lock is set and that
			// the renderer allows a dark gift.
			this.battleScreenViewBindings.buttonPlayDarkGift.isEnabled = (!tutorialDarkGiftButtonLocked && this.battleScreenRender.IsPlayerDarkGiftPossible() == enabled);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteOverlayDarkGiftIcon.gameObject, !tutorialDarkGiftButtonLocked && this.battleScreenRender.IsPlayerDarkGiftPossible() == enabled);
			if(this.battleMode == "REPLAY_BATTLE")
			{
				this.UpdateReplayControls();
			}
		}
		/// <summary>
		/// Hides every turn button and ornament. The other Show...Mode methods call it first so
		/// only their own widgets remain visible.
		/// </summary>
		protected void HideAllButtonElementsIntern()
		{
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteThreeButtonOrnament.gameObject,false);
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSurrenderOrnament.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSurrender.gameObject, false);
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteWaitForEnemy.gameObject, false);
			
			NGUITools.SetActive(this.battleScreenViewBindings.buttonPlayDarkGift.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipAnimations.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonChangeSpeed.gameObject, false);
			
		}
		protected void ShowNoButtonsMode()
		{
			if(this.handButtonState == "NO_BUTTONS")
				return;	
			
			this.handButtonState = "NO_BUTTONS";
			this.HideAllButtonElementsIntern();
		}
		/// <summary>
		/// Shows the skip button disabled and without its icon. This is used while animations play
		/// before the player's own turn in live PvP and tutorial.
		/// </summary>
		protected void ShowGreySkipAnimationButtonMode()
		{
			if(this.handButtonState == "SKIP_ANIMATIONS_GREY")
				return;
			
			this.handButtonState = "SKIP_ANIMATIONS_GREY";
			this.HideAllButtonElementsIntern();
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, true);
			
			this.battleScreenViewBindings.buttonSkipAnimations.isEnabled = false;
			NGUITools.SetActive(this.battleScreenViewBindings.spriteOverlaySkipIcon.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipAnimations.gameObject, true);
		}
		protected void ShowSkipAnimationButtonMode()
		{
			if(this.handButtonState == "SKIP_ANIMATION")
				return;
			this.handButtonState = "SKIP_ANIMATION";
			this.HideAllButtonElementsIntern();
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, true);
			
			this.battleScreenViewBindings.buttonSkipAnimations.isEnabled = true;
			NGUITools.SetActive(this.battleScreenViewBindings.spriteOverlaySkipIcon.gameObject, true);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipAnimations.gameObject, true);
		} 
		protected void ShowWaitForEnemyButtonMode()
		{
			if(this.handButtonState == "WAIT_FOR_ENEMY")
				return;
			this.handButtonState = "WAIT_FOR_ENEMY";
			this.HideAllButtonElementsIntern();
			
			NGUITools.SetActive(this.battleScreenViewBindings.spriteSwirlOrnament.gameObject, true);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteWaitForEnemy.gameObject, true);
		}
		
		/// <summary>
		/// The three endings below stop the timer and finish the game with a special winner
		/// constant instead of a player id. The constant lets the reward screen tell session loss,
		/// server error and connection loss apart.
		/// </summary>
		protected void ShowSessionLost()
		{
			this.StopTurnTimer();
			this.ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, DorrefenConstants.BATTLE_SESSION_TIMEOUT_NO_WINNER ,0));
		}
		
		protected void ShowServerError()
		{
			this.StopTurnTimer();
			this.ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, DorrefenConstants.BATTLE_SERVER_EXCEPTION_NO_WINNER ,0));
		}
		
		private void ShowConnectionLost()
		{
			this.StopTurnTimer();
			this.ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, DorrefenConstants.BATTLE_CONNECTION_LOST ,0));
		}
		

		
		/// <summary>
		/// Appends one raw entry to the replay log. With startNewList the previous log is dropped
		/// first, which is how each battle start begins a fresh log.
		/// </summary>
		protected void AddCombatEventsToReplayBackupLog(string combatServerEvent, bool startNewList = false)
		{
			if(startNewList)
				this.replayBackupList = new CustomList<string>();
			this.replayBackupList.Add(combatServerEvent);
		}
		/// <summary>
		/// Applies tutorial locks. The five hand card flags and the camera flag go to the renderer.
		/// The dark gift lock is kept here and applied to the button together with the renderer's
		/// check. otherButtonsLocked disables skip and speed. Calling it with all false clears
		/// every restriction, as each non-tutorial start does.
		/// </summary>
		public  void SetTutorialRestrictions(bool handCardOneBlocked, bool handCardTwoBlocked, bool handCardThreeBlocked, bool handCardFourBlocked, bool handCardFiveBlocked, bool darkGiftButtonLocked, bool otherButtonsLocked, bool cameraLocked)
		{
			if(this.battleScreenRender == null)
			{
				DebugTools.DebugSendClientExceptionToServer("BaseBattleScreenController", "this.battleScreenRender should not be null", "BaseBattleScreenController.SetTutorialRestrictions");
			}
			this.battleScreenRender.SetTutorialRestrictions( handCardOneBlocked,  handCardTwoBlocked,  handCardThreeBlocked,  handCardFourBlocked,  handCardFiveBlocked, cameraLocked);			
			
			this.tutorialDarkGiftButtonLocked = darkGiftButtonLocked;
			this.battleScreenViewBindings.buttonPlayDarkGift.isEnabled = (!this.tutorialDarkGiftButtonLocked && this.battleScreenRender.IsPlayerDarkGiftPossible() == true);
			NGUITools.SetActive(this.battleScreenViewBindings.spriteOverlayDarkGiftIcon.gameObject, !this.tutorialDarkGiftButtonLocked && this.battleScreenRender.IsPlayerDarkGiftPossible() == true );
			this.battleScreenViewBindings.buttonSkipAnimations.isEnabled = !otherButtonsLocked;
			this.battleScreenViewBindings.buttonChangeSpeed.isEnabled =  !otherButtonsLocked;
		}
		
		/// <summary>
		/// doPassivePvp, doQuest and doRaidQuest all answer with the same init data, so they share
		/// ProcessDoQuestResponse.
		/// </summary>
		protected void DoPassivePvp()
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			string url =  "fightLongPolling/doPassivePvp";
			
			this.gameServerCommunicator.ProcessJSONHttpQuery(  url,  serviceParameter, this.ProcessDoQuestResponse,true);
		}
		
		protected void DoQuest(int questId)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("questId", questId.ToString());
			
			string url =  "quests/doQuest";
			
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessDoQuestResponse,true);
		}
		
		protected void DoRaidQuest(int questId)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("questId", questId.ToString());
			
			string url =  "raid/doRaidQuest";
			
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessDoQuestResponse,true);
		}
		
		
		/// <summary>
		/// Handles the battle start response; CheckResponseError returns false when the response is
		/// usable. For a continued battle, the animations are skipped and animatedTurns jumps to
		/// the server turn so the round label matches. The events are mapped, the replay log
		/// restarted, the cheat popup opened if enabled, and the events rendered.
		/// </summary>
		protected void ProcessDoQuestResponse(Response response)
		{
			DoQuestVo respDoQuestVo = null;
			
			if(!this.CheckResponseError<DoQuestVo>(response, out respDoQuestVo, true))
			{
				this.animatedTurns = 0;
				
				if( this.battleIsContinued )
				{
					 this.battleScreenRender.SkipAnimationsForThisRound();
					this.animatedTurns = respDoQuestVo.data.turn;
				}
		       this.currentServerCombatEventList  = CombatEventParseHelper.MapCombatEvents(respDoQuestVo.data.combatEvents);

				this.AddCombatEventsToReplayBackupLog(response.jsonString, true);
			
				// The first mapped event is the init event. Its gameCardIds fill the cheat popup.
				InitGameEventDataVo iGED = this.currentServerCombatEventList[0] as InitGameEventDataVo;
			if(this.playerDataStorageVo.testFunctionHandCardCheat)
				if(!cheatPopupDisabled)
					this.InitCheatPopup(iGED.gameCardIds);
			
				this.battleScreenRender.ProcessServerCombatEvents(this.currentServerCombatEventList);
		
				this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
			}
		}
		
		/// <summary>
		/// Sends the chosen slot and turn for quest-style battles; autoPlay is always false here.
		/// The answer goes to ProcessNextRoundResponse, and a failure leads to the retry path.
		/// </summary>
		public void NextRound(int selectedCardSlot, int turn)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("selectedCardSlot", selectedCardSlot.ToString());
			serviceParameter.Add("autoPlay", false.ToString());
			serviceParameter.Add("turn", turn.ToString());
			string url =  "quests/nextRound";
			
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessNextRoundResponse, true);
		}
		
		/// <summary>
		/// Handles a quest-style round. Success clears the pending slot, the retry count and the
		/// error label. A lost session or server exception ends the game at once. Otherwise new
		/// events are logged, rewards mark the end, and the events are either corrected or played
		/// with turn raised by 2 and animatedTurns set to the server turn.
		/// </summary>
		protected void ProcessNextRoundResponse(Response response)
		{
			NextRoundVo nextRoundVo = null;
			
			if(!this.CheckResponseError<NextRoundVo>(response, out nextRoundVo, false))
			{
				this.selectedCardSlot = int.MinValue;
				this.numRetriesConnect = 0;
				NGUITools.SetActive(this.battleScreenViewBindings.labelErrorMessage.gameObject, false);
				
				if(nextRoundVo.data.sessionLost)
				{
					this.ShowSessionLost();
					return;
				}
				if(nextRoundVo.data.exception)
				{
					this.ShowServerError();
					return;
				}
				
				
				
				if(nextRoundVo.data.combatEvents!=null)
				{
					this.currentServerCombatEventList = CombatEventParseHelper.MapCombatEvents(nextRoundVo.data.combatEvents);
					this.AddCombatEventsToReplayBackupLog(response.jsonString);
				}
				
				// Either reward marks the combat as ended. Outside replay and tutorial, only one
				// of the two is stored, preferring the winner's. The player data and menu bars are
				// also refreshed.
				if(nextRoundVo.data.fightRewardWinner != null ||  nextRoundVo.data.fightRewardLoser != null)
				{
					this.combatEnded = true;
					this.captchaNeeded = nextRoundVo.data.captchaNeeded;
					if(this.battleMode != "REPLAY_BATTLE" && this.battleMode != "TUTORIAL_BATTLE")
					{
						if(nextRoundVo.data.fightRewardWinner != null)
						{
							this.fightRewardWinnerDataVo = nextRoundVo.data.fightRewardWinner;
						}
						else
						{
							this.fightRewardLoserDataVo = nextRoundVo.data.fightRewardLoser;
						}
							
						this.showTutorialPopup = nextRoundVo.data.showTutorialPopup;
						this.UpdatePlayerDataAndMenuBars(nextRoundVo.data.playerVo, true);
					}
					// In replays both rewards are stored when present, and player data is left
					// untouched.
					if(this.battleMode == "REPLAY_BATTLE")
					{
						if( nextRoundVo.data.fightRewardWinner != null)
						{
							this.fightRewardWinnerDataVo = nextRoundVo.data.fightRewardWinner;
						}
						if( nextRoundVo.data.fightRewardLoser != null)
						{
							this.fightRewardLoserDataVo = nextRoundVo.data.fightRewardLoser;
						}
						
					}
				}
				
				if(nextRoundVo.data.clientCorrectionNecessary )
				{
					this.PerformClientCorrectionQuest(response, nextRoundVo);
				}
				else
				{
					this.turn += 2;
					this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
					this.battleScreenRender.ProcessServerCombatEvents(this.currentServerCombatEventList);
					this.animatedTurns = nextRoundVo.data.turn;
				}
			}
			else
			{

				this.ProcessErrorAfterGameActionServerCall();
			}
		}

		
		/// <summary>
		/// Quest surrender has no parameters and finishes through ProcessSurrenderQuestResponse.
		/// </summary>
		protected void SurrenderQuest()
		{
			string url =  "quests/surrender";
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  null, this.ProcessSurrenderQuestResponse, true);
		}
		protected void ProcessSurrenderQuestResponse(Response response)
		{
			SurrenderVo surrenderVo ;
		
			if(!this.CheckResponseError<SurrenderVo>(response, out surrenderVo, true))
			{
				if(surrenderVo.data.sessionLost)
				{
					this.ShowSessionLost();
					return;
				}					
				  
				// Only a loser reward ends the game. A response without one changes nothing.
				// GAME_FINISHED is raised through the renderer's event with the server's winner
				// id.
				if(surrenderVo.data.fightRewardLoser != null) //custom fight doesnt has winner or loser
				{
					this.combatEnded = true;
					this.fightRewardLoserDataVo = surrenderVo.data.fightRewardLoser;
					this.captchaNeeded = surrenderVo.data.captchaNeeded;
					this.UpdatePlayerDataAndMenuBars(surrenderVo.data.playerVo, true);
					StopTurnTimer();
					battleScreenRender.onBattleScreenRenderEvent( new BattleScreenEvent("GAME_FINISHED", -1, surrenderVo.data.playerIdWinner,0 ) );
				}
			}
		}
		
		protected void Surrender(string gameSessionId)
		{
			string url =  "fightLongPolling/surrender";
			
			
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("gameSessionId", gameSessionId);
			
			
			this.gameServerCommunicator.ProcessJSONHttpQuery(  url,  serviceParameter, this.ProcessSurrenderResponse,true);
		}
		/// <summary>
		/// Live PvP surrender ends the game only when the response carries both rewards. In that
		/// case it stores them, refreshes the player data, stops the timer and raises GAME_FINISHED
		/// through the renderer's event.
		/// </summary>
		protected void ProcessSurrenderResponse(Response response)
		{
			SurrenderVo surrenderVo ;
		
			if(!this.CheckResponseError<SurrenderVo>(response, out surrenderVo, true))
			{
			
				if(surrenderVo.data.fightRewardLoser != null && surrenderVo.data.fightRewardWinner != null) //custom fight doesnt has winner or loser
				{
					this.combatEnded = true;
					this.fightRewardWinnerDataVo = surrenderVo.data.fightRewardWinner;
					this.fightRewardLoserDataVo = surrenderVo.data.fightRewardLoser;
					this.UpdatePlayerDataAndMenuBars(surrenderVo.data.playerVo, true);
					StopTurnTimer();
					battleScreenRender.onBattleScreenRenderEvent( new BattleScreenEvent("GAME_FINISHED", -1, surrenderVo.data.playerIdWinner,0 ) );
				}
			}
		}
		
		
		/// <summary>
		/// Long poll that waits for the opponent's move at the given turn. The poll time passed on
		/// is the turn limit plus 15 for turn 0, and plus 20 for every other turn.
		/// </summary>
		protected void UpdateGameState(int turn, string gameSessionId)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("turn", turn.ToString());
			serviceParameter.Add("gameSessionId", gameSessionId);
			
			string url =  "fightLongPolling/updateGameState";
			
			int extraSeconds = (turn == 0)?15:20;
			//Warten darauf, dass der gegner gezogen hat
			this.gameServerCommunicator.ProcessLongPollingJSONHttpQuery( url, serviceParameter , DorrefenConstants.SECONDS_FOR_TURN_PVP+ extraSeconds, this.ProcessUpdateGameStateResponse);
		}
		
		/// <summary>
		/// Handles the long-poll answer. Success resets the retry state and restarts the turn
		/// timer. When both rewards are present the combat ends, and an aborted or surrendered
		/// fight is marked and finished at once. The rest either goes through client correction or
		/// gives the player the turn and plays the opponent's events.
		/// </summary>
		protected void ProcessUpdateGameStateResponse(Response response)
		{
			UpdateGameStateVo updateGameStateVo = null;
			
			if(!this.CheckResponseError<UpdateGameStateVo>(response, out updateGameStateVo, false))
			{
				this.numRetriesConnect = 0;
				NGUITools.SetActive(this.battleScreenViewBindings.labelErrorMessage.gameObject, false);
				
				if(updateGameStateVo.data.sessionLost)
				{
					this.ShowSessionLost();
					return;
				}
				if(updateGameStateVo.data.exception)
				{
					this.ShowServerError();
					return;
				}
				
				this.RestartTurnTimer();
				
				//Type WinnerOrLoser
				if(updateGameStateVo.data.fightRewardWinner != null && updateGameStateVo.data.fightRewardLoser != null)
				{
					this.combatEnded = true;
					this.fightRewardWinnerDataVo = updateGameStateVo.data.fightRewardWinner;
					this.fightRewardLoserDataVo = updateGameStateVo.data.fightRewardLoser;
					this.UpdatePlayerDataAndMenuBars(updateGameStateVo.data.playerVo, true);
					
					if(updateGameStateVo.data.aborted)
					{
						this.StopTurnTimer();
						
						Debug.Log("fight aborted");
						this.fightRewardWinnerDataVo.aborted = true;
						ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, this.fightRewardWinnerDataVo.playerId,0 ) );
					}
					if(updateGameStateVo.data.surrendered)
					{
						this.StopTurnTimer();
						Debug.Log("fight surrendered");
						this.fightRewardWinnerDataVo.surrendered = true;
						ProcessBattleScreenEvent( new BattleScreenEvent("GAME_FINISHED", -1, this.fightRewardWinnerDataVo.playerId,0 ) );
					}
				}
				
				
				if(updateGameStateVo.data.clientCorrectionNecessary )
				{
					this.PerformClientCorrection(response, updateGameStateVo);
				}
				else
				{
					// Input stays blocked until the events have animated. ownTurn is set now so
					// ANIMATION_RENDERING_FINISHED opens the player's turn.
					if(!this.combatEnded)
					{
						this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS",-1);
						this.ownTurn = true;
					}
					if(updateGameStateVo.data.combatEvents!=null )
					{
						// Events are rendered only for a turn newer than animatedTurns. An answer
						// to a repeated poll for a turn already shown is logged and skipped.
						// animatedTurns still takes the server value afterwards.
						if(updateGameStateVo.data.turn > this.animatedTurns)
						{
							this.currentServerCombatEventList = CombatEventParseHelper.MapCombatEvents(updateGameStateVo.data.combatEvents);
							this.AddCombatEventsToReplayBackupLog(response.jsonString);
							this.battleScreenRender.ProcessServerCombatEvents(this.currentServerCombatEventList);
						}
						else
						{
							Debug.Log("skipping animation (updateGameState): animatedTurns:"+this.animatedTurns+", turn in response: "+updateGameStateVo.data.turn);
						}
						
					}
					this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
					this.animatedTurns = updateGameStateVo.data.turn;
				}
			}
			else
			{
				Debug.Log("Fehler bei Long polling "+response.messageLowLevel);
				this.ProcessErrorAfterGameActionServerCall();
			}
		}

		
		/// <summary>
		/// Sends the player's move for live PvP. The answer goes to ProcessFightNextTurnResponse,
		/// and a failure leads to the retry path.
		/// </summary>
		protected void FightNextTurn(int selectedCardSlot, string gameSessionId, int turn)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("turn", turn.ToString());
			serviceParameter.Add("gameSessionId", gameSessionId);
			serviceParameter.Add("selectedCardSlot", selectedCardSlot.ToString());
			
			string url =  "fightLongPolling/nextTurn";
			
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessFightNextTurnResponse, true);
		}
		
		/// <summary>
		/// Handles the answer to the player's own move. It clears the pending slot and retry state,
		/// ends the game on session loss or exception, and raises turn by 2. It also restarts the
		/// timer and shows skip animations while waiting for the enemy. Unless the combat ended or
		/// a correction is needed, it polls for the opponent and renders events newer than
		/// animatedTurns.
		/// </summary>
		protected void ProcessFightNextTurnResponse(Response response)
		{
			UpdateGameStateVo updateGameStateVo = null;
			
			if(!this.CheckResponseError<UpdateGameStateVo>(response, out updateGameStateVo, false))
			{
				this.selectedCardSlot = int.MinValue;
				this.numRetriesConnect = 0;
				NGUITools.SetActive(this.battleScreenViewBindings.labelErrorMessage.gameObject, false);
				
				if(updateGameStateVo.data.sessionLost)
				{
					this.ShowSessionLost();
					return;
				}
				if(updateGameStateVo.data.exception)
				{
					this.ShowServerError();
					return;
				}
				
				// This raises the field, not a parameter. For example, a move sent at turn 0 leads
				// to turn 2 being polled for the opponent.
				turn += 2;
				this.RestartTurnTimer();
				// From turn 4 on, any tutorial restrictions are cleared.
				if(turn>=4)
				{
					SetTutorialRestrictions(false, false, false, false, false, false, false, false);
				}
				this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_WAITING_FOR_ENEMY );
				
				//Type WinnerOrLoser
				if(updateGameStateVo.data.fightRewardWinner != null && updateGameStateVo.data.fightRewardLoser != null)
				{
					this.combatEnded = true;
					this.fightRewardWinnerDataVo = updateGameStateVo.data.fightRewardWinner;
					this.fightRewardLoserDataVo = updateGameStateVo.data.fightRewardLoser;
					this.UpdatePlayerDataAndMenuBars(updateGameStateVo.data.playerVo, true);
					this.StopTurnTimer();
				}
				
				if(updateGameStateVo.data.clientCorrectionNecessary )
				{
					this.PerformClientCorrection(response, updateGameStateVo);
				}
				else
				{
					if(!this.combatEnded)
					{
						// The poll for the opponent starts before this move's events are rendered,
						// so waiting and animation overlap.
						this.UpdateGameState(turn, this.gameSessionId);
					}
					if( updateGameStateVo.data.turn > this.animatedTurns) 
					{
						this.currentServerCombatEventList = CombatEventParseHelper.MapCombatEvents(updateGameStateVo.data.combatEvents);
						this.AddCombatEventsToReplayBackupLog(response.jsonString);
						this.battleScreenRender.ProcessServerCombatEvents(this.currentServerCombatEventList);
					}
					else
					{
						Debug.LogWarning("skipping animation (nextTurn): animatedTurns:"+this.animatedTurns+", turn in response: "+updateGameStateVo.data.turn);
					}
					
					this.animatedTurns = updateGameStateVo.data.turn;
				}
			}
			else
			{
				this.ProcessErrorAfterGameActionServerCall();
			}
		}
		
		/// <summary>
		/// Duel heartbeat request sent by the refresh timer. Its answer is only logged.
		/// </summary>
		protected void UpdateLobbyPlayerTimeStamp()
		{
			string url =  "pvpLobby/updateLobbyPlayerTimeStamp";
			this.gameServerCommunicator.ProcessJSONHttpQuery(   url, null, this.ProcessUpdateLobbyPlayerTimeStamp, true );
		}
		
		protected void ProcessUpdateLobbyPlayerTimeStamp(Response response)
		{
			Debug.Log("ProcessUpdateLobbyPlayerTimeStamp ");
		}
		
		/// <summary>
		/// Saves all player settings on the server in one request. The speed button sends the
		/// current values with only gameSpeed changed.
		/// </summary>
		protected void ChangeMobileSettings(bool soundEnabled, bool musicEnabled, int soundVolume, int musicVolume, string battleScreenColor, int gameSpeed)
		{
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("soundEnabled", soundEnabled.ToString());
			serviceParameter.Add("musicEnabled", musicEnabled.ToString());
			serviceParameter.Add("soundVolume", soundVolume.ToString());
			serviceParameter.Add("musicVolume", musicVolume.ToString());
			serviceParameter.Add("battleScreenColor", battleScreenColor.ToString());
			serviceParameter.Add("gameSpeed", gameSpeed.ToString());
			
			string url =  "mobileAccount/changeMobileSettings";
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessChangeMobileSettings, true);
		}
		
		protected void ProcessChangeMobileSettings(Response response)
		{
			ResponseWithoutDataVo responseWithoutDataVo = null;
			if(!this.CheckResponseError<ResponseWithoutDataVo>(response, out responseWithoutDataVo, true))
			{
				
			}   
		}


		/// <summary>
		/// Asks the server to change a hand card for testing. The popup handlers pass the card id
		/// they parsed. The answer replaces the own hand card in the renderer only when
		/// ownHandCardChanged is set.
		/// </summary>
		public void CheatManipulateCard(bool ownHandCardChanged, int cardId, string gameSessionId, int playerId)
		{
			
			Dictionary<string,string> serviceParameter = new Dictionary<string, string>();
			serviceParameter.Add("ownHandCardChanged", ownHandCardChanged.ToString());
			serviceParameter.Add("cardId", cardId.ToString());
			serviceParameter.Add("gameSessionId", gameSessionId);
			serviceParameter.Add("playerId", playerId.ToString());
			
			string url =  "quests/cheatManipulateCard";
			
			this.gameServerCommunicator.ProcessJSONHttpQuery( url,  serviceParameter, this.ProcessCheatManipulateCardResponse, true);
		}
		
		protected void ProcessCheatManipulateCardResponse(Response response)
		{
			CheatManipulateCardVo checatManipulateCardVo;
			if(!this.CheckResponseError<CheatManipulateCardVo>(response, out checatManipulateCardVo, true))
			{
				if(checatManipulateCardVo.data.ownHandCardChanged)
				{
					this.battleScreenRender.CheatReplaceOwnHandCard(checatManipulateCardVo.data.cardId);
				}
			}  
			
		}

		
		/// <summary>
		/// Registers the battle button handlers. The replay next button is hooked only when a
		/// replay panel exists. The three test buttons are looked up by name and hooked only if
		/// present in the scene.
		/// </summary>
		protected virtual void AddEventListeners()
		{
			UIEventListener.Get(this.battleScreenViewBindings.buttonPlayDarkGift.gameObject).onClick 		+= this.OnClickButtonPlayDarkGift;
			UIEventListener.Get(this.battleScreenViewBindings.buttonSkipAnimations.gameObject).onClick 	+= this.OnClickButtonSkipAnimations;
			UIEventListener.Get(this.battleScreenViewBindings.buttonSurrender.gameObject).onClick 		+= this.OnClickButtonSurrender;
			UIEventListener.Get(this.battleScreenViewBindings.buttonChangeSpeed.gameObject).onClick 	+= this.OnClickButtonChangeSpeed;
			UIEventListener.Get(this.battleScreenViewBindings.buttonManipulateOwnHands.gameObject).onClick 				+= this.OnClickButtonManipulateOwnHands;
			UIEventListener.Get(this.battleScreenViewBindings.buttonManipulateEnemyHands.gameObject).onClick 				+= this.OnClickButtonManipulateEnemyHands;
			UIEventListener.Get(this.battleScreenViewBindings.buttonHideCheat.gameObject).onClick 				+= this.OnClickButtonHideCheat;
			if(this.battleScreenViewBindings.panelReplayControls != null)

			{
				UIEventListener.Get(this.battleScreenViewBindings.buttonReplayNextRound.gameObject).onClick 	+= this.OnClickButtonReplayNextRound;
			}
			
			
			GameObject buttonTestCallUpdateGameState = GameObject.Find("buttonTestCallUpdateGameState");
			GameObject buttonTestCallNextTurn = GameObject.Find("buttonTestCallNextTurn");
			GameObject buttonTestGetTurn = GameObject.Find("buttonTestGetTurn");
			if(buttonTestCallUpdateGameState != null)
			{
				UIEventListener.Get(buttonTestCallUpdateGameState.gameObject).onClick += OnClickButtonTestCallUpdateGameState;
			}
			if(buttonTestCallNextTurn != null)
			{
				UIEventListener.Get(buttonTestCallNextTurn.gameObject).onClick += OnClickButtonTestCallNextTurn;
			}
			if(buttonTestGetTurn != null)
			{
				UIEventListener.Get(buttonTestGetTurn.gameObject).onClick += OnClickButtonTestGetTurn;
			}
		}
		
		
		/// <summary>
		/// Starts the tutorial: it hides the start button and first panel, plays recorded round 0,
		/// and moves the index to 1 for the next move.
		/// </summary>
		protected void OnClickButtonStartTutorialBattle(GameObject sender)
		{
			NGUITools.SetActive(this.battleScreenViewBindings.buttonStartTutorial.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep1.gameObject, false);
			this.battleScreenRender.ProcessServerCombatEvents(this.activeReplayList[0]);
			this.activeReplayIndex = 1;
			this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
			NGUITools.SetActive(this.battleScreenViewBindings.labelSkipTutorial.gameObject 	, true);
		}
		
		/// <summary>
		/// Moves to the next recorded round, plays it, and sets
		/// SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE. That state keeps the next button disabled until
		/// the animations finish.
		/// </summary>
		protected void OnClickButtonReplayNextRound(GameObject sender)
		{
			this.activeReplayIndex ++;
			this.battleScreenRender.ProcessServerCombatEvents(this.activeReplayList[this.activeReplayIndex]);	
			this.battleScreenRender.ChangeGameInteractionMode("OWN_TURN",-1);
			this.UpdateControllerState(BattleScreenControllerState.SHOW_ANIMATIONS_NEXT_OWN_TURN_POSSIBLE);
		}
		
		/// <summary>
		/// Called when the renderer pauses at a tutorial step. It stores the event id and shows its
		/// panel with the continue button. For ids 9, 20, 36 and 47 the text has several pages, so
		/// the page button replaces the continue button and tutorialSubstep is set to 1.
		/// </summary>
		protected void ProcessTutorialAnimationWaitEvent(BattleScreenEvent e)
		{
			this.currentTutorialEventId = e.eventId;

			NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, true);
			
			
			if(this.currentTutorialEventId == 1)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep2.gameObject, true);
			}
			else if(this.currentTutorialEventId == 3)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep4.gameObject, true);
				
			}
			else if(this.currentTutorialEventId == 5)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep5.gameObject, true);
				
			}
			else if(this.currentTutorialEventId == 6)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep6.gameObject, true);
				
			}
			else if(this.currentTutorialEventId == 9)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep8.gameObject, true);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, true);
				this.tutorialSubstep = 1;
			}
			else if(this.currentTutorialEventId == 15)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep10.gameObject, true);
			}
			else if(this.currentTutorialEventId == 17)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep11.gameObject, true);
			}
			else if(this.currentTutorialEventId == 20)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep13.gameObject, true);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, true);
				this.tutorialSubstep = 1;
			}
			else if(this.currentTutorialEventId == 25)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep14.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep15.gameObject, true);
			}
			else if(this.currentTutorialEventId == 27)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep15.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep16.gameObject, true);
			}
			else if(this.currentTutorialEventId == 34)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep18.gameObject, true);
			}
			else if(this.currentTutorialEventId == 36)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep19.gameObject, true);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, true);
				this.tutorialSubstep = 1;
			}
			else if(this.currentTutorialEventId == 42)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep22.gameObject, true);
			}
			else if(this.currentTutorialEventId == 47)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep24.gameObject, true);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, true);
				this.tutorialSubstep = 1;
			}
			else if(this.currentTutorialEventId == 58)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep27.gameObject, true);
			}
			else if(this.currentTutorialEventId == 64)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep28.gameObject, true);
			}
			else if(this.currentTutorialEventId == 81)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorial.gameObject, true);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep30.gameObject, true);
			}
			
		}
		
		/// <summary>
		/// Resumes the renderer after a tutorial pause, hides the current panel and, where the next
		/// step needs one, shows the next prompt and sets the locks for it. After id 1, only hand
		/// card one stays playable, with the dark gift, the other buttons and the camera locked.
		/// After id 64, all cards are blocked and only the dark gift is free.
		/// </summary>
		protected void OnClickButtonContinueTutorialBattle(GameObject sender)
		{
			NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
			this.battleScreenRender.ContinueAfterTutorialWaitEvent();
			if(this.currentTutorialEventId == 1)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep2.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep3.gameObject, true);
				this.SetTutorialRestrictions(false, true, true, true, true, true, true, true);
				
				
			}
			else if(this.currentTutorialEventId == 3)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep4.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 5)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep5.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 6)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep6.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep7.gameObject, true);
				this.SetTutorialRestrictions(true, true, true, true, false, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 9)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep9.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 15)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep10.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 17)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep11.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep12.gameObject, true);
				this.SetTutorialRestrictions(true, false, true, true, true, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 25)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep15.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 27)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep16.gameObject, false);
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep17.gameObject, true);
				this.SetTutorialRestrictions(true, true, true, true, false, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 34)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep18.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 36)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep20.gameObject, false);
				// Some prompts wait for the animation that follows. The coroutine runs on the
				// tutorial panel and shows panel 21 after 2.5 s.
				this.battleScreenViewBindings.panelTutorial.StartCoroutine(this.ShowTutorialPanelWithDelay(21,2.5f));
				this.SetTutorialRestrictions(true, true, false, true, true, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 42)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep22.gameObject, false);
				this.battleScreenViewBindings.panelTutorial.StartCoroutine(this.ShowTutorialPanelWithDelay(23,2.5f));
				this.SetTutorialRestrictions(true, true, true, false, true, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 47)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep25.gameObject, false);
				this.battleScreenViewBindings.panelTutorial.StartCoroutine(this.ShowTutorialPanelWithDelay(26,5.5f));
				this.SetTutorialRestrictions(true, false, true, true, true, true, true, true);
				
			}
			else if(this.currentTutorialEventId == 58)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep27.gameObject, false);
				
			}
			else if(this.currentTutorialEventId == 64)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep28.gameObject, false);
				this.battleScreenViewBindings.panelTutorial.StartCoroutine(this.ShowTutorialPanelWithDelay(29,3.5f));
				this.SetTutorialRestrictions(true, true, true, true, true, false, true, true);
				
			}
		}
		
		/// <summary>
		/// Shows tutorial panel 21, 23, 26 or 29 after the delay. Any other id does nothing.
		/// </summary>
		protected IEnumerator ShowTutorialPanelWithDelay(int panelId, float delay)
		{
			yield return new WaitForSeconds(delay);
			if(panelId == 21)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep21.gameObject, true);
			}
			else if(panelId == 23)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep23.gameObject, true);
			}
			else if(panelId == 26)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep26.gameObject, true);
			}
			else if(panelId == 29)
			{
				NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep29.gameObject, true);
			}
			
		}
		//weitere seiten, ohne das braeunliche tutorial-framework
		//da ist es egal, dass mehrfach aufgerufen wird, wen mans gar nicht braucht
		
		protected void OnClickButtonContinueTutorialBattleWithoutContinuingEvents(GameObject sender)
		{
			// Pages through a multi-page text without resuming the renderer. For id 9: page 1 goes
			// to step 8_2, page 2 goes to step 9 and brings back the continue button. Each chain
			// ends at -1, so extra clicks do nothing.
			if(this.currentTutorialEventId == 9)
			{
				if(this.tutorialSubstep == 1)
				{
					this.tutorialSubstep = 2;
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep8.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep8_2.gameObject, true);
				}
				else if(this.tutorialSubstep == 2)
				{
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep8_2.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep9.gameObject, true);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, true);
					this.tutorialSubstep = -1;
				}

			}
			else if(this.currentTutorialEventId == 20)
			{
				if(this.tutorialSubstep == 1)
				{
					this.tutorialSubstep = -1;
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep13.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep14.gameObject, true);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, true);
				}
				
			}
			else if(this.currentTutorialEventId == 36)
			{
				if(this.tutorialSubstep == 1)
				{
					this.tutorialSubstep = -1;
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep19.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep20.gameObject, true);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, true);
				}
			}
			else if(this.currentTutorialEventId == 47)
			{
				if(this.tutorialSubstep == 1)
				{
					this.tutorialSubstep = 2;
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep24.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.panelTutorialStep25.gameObject, true);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorialWithoutEvent.gameObject, false);
					NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, true);
					this.tutorialSubstep = -1;
				}
			}
		}
		/// <summary>
		/// Leaves the tutorial at once and raises the same follow-up event as finishing it.
		/// </summary>
		protected void OnClickButtonSkipTutorialBattle(GameObject sender)
		{
			NGUITools.SetActive(this.battleScreenViewBindings.buttonContinueTutorial.gameObject, false);
			NGUITools.SetActive(this.battleScreenViewBindings.buttonSkipTutorial.gameObject, false);
			this.DestroyGame();
			if(this.isTutorialAlreadyCompleted)
			{
				this.DispatchGlobalEvent( new GlobalEvent("BATTLE_PVE_SURRENDER",null)); 
			}
			else
			{
				GlobalEvent figthWonEvent = new GlobalEvent("SHOW_STARTDECK_SELECTION",null);
				this.DispatchGlobalEvent(figthWonEvent);
			}
			
		}
		
		/// <summary>
		/// A dark gift is played only when the button component is enabled, the renderer is in
		/// OWN_TURN, a dark gift is possible and the one-second lock has passed. Input is blocked
		/// first, then the move goes through the normal PLAY_HAND_CARD path.
		/// </summary>
		public void OnClickButtonPlayDarkGift(GameObject sender)
		{
			if(!this.battleScreenViewBindings.buttonPlayDarkGift.enabled)
			{
				return;
			}
			if(this.battleScreenRender.GetInteractionMode() =="OWN_TURN" && this.battleScreenRender.IsPlayerDarkGiftPossible())
			{
				if(System.DateTime.Now < this.timeDarkGiftLockedUntil)
				{
					return;//fast lucky clicks protection
				}
				this.battleScreenRender.ChangeGameInteractionMode("WAITING_FOR_ANIMATIONS",-1);
				this.ProcessBattleScreenEvent( new BattleScreenEvent("PLAY_HAND_CARD",-1,0,0) );
			}
		}
		protected void OnClickButtonSurrender(GameObject sender)
		{
			// In live PvP with no running game in the renderer, this runs the surrender response
			// handler directly, passing null as the response.
			if(this.battleMode == "LIVE_PVP_BATTLE" && !this.battleScreenRender.IsGameRunning())
			{
				this.ProcessSurrenderResponse(null);
			}
			
			// In live PvP, surrender works only on the player's own turn. All other cases hide the
			// buttons and route by mode: replay and tutorial end locally, quest-style battles use
			// quest surrender, and anything else uses the live session surrender.
			if(this.battleMode == "LIVE_PVP_BATTLE" && !this.ownTurn)
			{
				return;
			}
			this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE);
			if(this.battleMode == "REPLAY_BATTLE" ||  this.battleMode == "TUTORIAL_BATTLE")
			{
				NGUITools.SetActive(this.battleScreenViewBindings.labelSkipTutorial.gameObject 	, false);
				this.UpdateControllerState(BattleScreenControllerState.WAITING_FOR_OWN_TURN_RESPONSE);
				this.StopTurnTimer();
				this.DestroyGame();
				if(this.battleMode == "TUTORIAL_BATTLE")
				{
					if(this.isTutorialAlreadyCompleted)
					{
						this.DispatchGlobalEvent( new GlobalEvent("BATTLE_PVE_SURRENDER",null)); 
					}
					else
					{
						GlobalEvent figthWonEvent = new GlobalEvent("SHOW_STARTDECK_SELECTION",null);
						this.DispatchGlobalEvent(figthWonEvent);
					}
				}
				else
				{	
					this.DispatchGlobalEvent( new GlobalEvent("BATTLE_PVE_SURRENDER",null) ); 
				}
			}
			else if(this.battleMode == "QUEST_BATTLE" ||this.battleMode == "RAID_QUEST_BATTLE"
			        || this.battleMode == "OFFLINE_PVP_BATTLE")
			{
				this.SurrenderQuest();
			}
			else
			{
				this.Surrender(this.gameSessionId);
			}
			//now let the backend decide what actually  happens
		}
		/// <summary>
		/// Cycles the speed 1, 2, 3, 4 and back to 1, ignoring live PvP where the speed is fixed. A
		/// value outside 1 to 4 is left as it is. The new speed updates the label and renderer and
		/// is saved on the server with all other settings.
		/// </summary>
		protected void OnClickButtonChangeSpeed(GameObject sender)
		{
			if(this.battleMode ==  "LIVE_PVP_BATTLE")
			{
				return;
			}
			if(this.playerDataStorageVo.playerServerVo.gameSpeed == 1)
			{
				this.playerDataStorageVo.playerServerVo.gameSpeed = 2;
			}
			else if(this.playerDataStorageVo.playerServerVo.gameSpeed == 2)
			{
				this.playerDataStorageVo.playerServerVo.gameSpeed = 3;
			}
			else if(this.playerDataStorageVo.playerServerVo.gameSpeed == 3)
			{
				this.playerDataStorageVo.playerServerVo.gameSpeed = 4;
			}
			else if(this.playerDataStorageVo.playerServerVo.gameSpeed == 4)
			{
				this.playerDataStorageVo.playerServerVo.gameSpeed = 1;
			}
			
			(this.battleScreenViewBindings.buttonChangeSpeed.GetComponentInChildren(typeof(UILabel)) as UILabel).text = this.playerDataStorageVo.playerServerVo.gameSpeed.ToString() +"x";
			this.battleScreenRender.SetAnimationSpeedAndReAdjustGUIAnimations(this.playerDataStorageVo.playerServerVo.gameSpeed);
			
			this.ChangeMobileSettings(this.playerDataStorageVo.playerServerVo.soundEnabled,
			                          this.playerDataStorageVo.playerServerVo.musicEnabled,
			                          this.playerDataStorageVo.playerServerVo.soundVolume,
			                          this.playerDataStorageVo.playerServerVo.musicVolume,
			                          this.playerDataStorageVo.playerServerVo.battleScreenColor,
			                          this.playerDataStorageVo.playerServerVo.gameSpeed);
		}
		
		protected void OnClickButtonSkipAnimations(GameObject sender)
		{
			// The dark gift stays locked for one second so a click meant for skipping does not
			// land on the button that replaces it.
			this.timeDarkGiftLockedUntil = System.DateTime.Now.AddSeconds(1);

			this.battleScreenRender.SkipAnimationsForThisRound();
		}
		
		
		/// <summary>
		/// Reads the card id from the selected "id - name" entry, for example "17 - Orb" gives 17,
		/// and asks the server to put that card into the own hand.
		/// </summary>
		protected void OnClickButtonManipulateOwnHands(GameObject sender)
		{
			string cardSelected = this.battleScreenViewBindings.popupListCheatCards.value;
			
			int splitSign = cardSelected.IndexOf(" - ");
			
			string cardIdString = cardSelected.Substring(0,splitSign);
			
			CheatManipulateCard(true, int.Parse(cardIdString), this.gameSessionId,  this.playerDataStorageVo.playerServerVo.id);
		}
		protected void OnClickButtonManipulateEnemyHands(GameObject sender)
		{
			string cardSelected = this.battleScreenViewBindings.popupListCheatCards.value;
			
			int splitSign = cardSelected.IndexOf(" - ");
			
			string cardIdString = cardSelected.Substring(0,splitSign);
			
			CheatManipulateCard(false, int.Parse(cardIdString), this.gameSessionId,  this.playerDataStorageVo.playerServerVo.id);
		}
		protected void OnClickButtonHideCheat(GameObject sender)
		{
			this.cheatPopupDisabled = true;
			NGUITools.SetActive(this.battleScreenViewBindings.panelCheatPopup.gameObject, false);
		}

		protected void OnClickButtonTestGetTurn(GameObject sender)
		{
			// Test helper that shows the current turn in the test popup. The two handlers below
			// send a move or a poll for the turn entered there.
			GameObject.Find("popupTestCallRoundNumber").GetComponent<UIPopupList>().value = this.turn.ToString();
		}
		
		protected void OnClickButtonTestCallNextTurn(GameObject sender)
		{
			string turnValueString = GameObject.Find("popupTestCallRoundNumber").GetComponent<UIPopupList>().value;
			int turnValue = int.Parse(turnValueString);
			FightNextTurn(-1000, this.gameSessionId, turnValue);
		}
		protected void OnClickButtonTestCallUpdateGameState(GameObject sender)
		{
			string turnValueString = GameObject.Find("popupTestCallRoundNumber").GetComponent<UIPopupList>().value;
			int turnValue = int.Parse(turnValueString);
			UpdateGameState(turnValue, this.gameSessionId);
		}
	}
}
