/*
 * Runs the PvP lobby screen. It joins the lobby over HTTP and over a socket data channel, and
 * keeps three things: the lobby players, the player's own outgoing challenge and the challenges
 * aimed at the player. Once a challenge is accepted and the game session reports it is
 * initialized, it hands over to a live battle. Lobby snapshots come from HTTP responses, from a
 * poll on a 5f timer and from websocket strings, and all of them pass through
 * ProcessGetLobbyCacheDataResponse, which compares them with the stored state and redraws only the
 * changed sections using pooled row objects. A 1f timer counts challenge timers down locally
 * between snapshots and drives the inactivity warning and the automatic return home.
 * ActivateController binds the view the drawing methods use and starts the timers, while
 * LeaveLobbyIntern ends lobby membership once, guarded by the inPvpLobby flag.
 */
using Holoville.HOTween;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	public class PvpLobbyController:BaseController
	{
		/// <summary>
		/// Sprite names for a challenge row's start rule icon, chosen in UpdateChallengeGUIElement
		/// from the challenge's rules value: 0 random, 2 non-challenger, any other value
		/// challenger.
		/// </summary>
		protected static string SPRITE_RANDOM_START = "icon_100x100_random";
		protected static string SPRITE_CHALLENGER_START = "icon_100x100_attacker";
		protected static string SPRITE_NON_CHALLENGER_START = "icon_100x100_defender";
		protected PvpLobbyViewBindings pvpLobbyViewBindings;

		/// <summary>
		/// Session id of the game being started; set from accept and long-poll responses, then
		/// replaced by the id returned once the game reports it is initialized.
		/// </summary>
		protected string gameSessionId;
		/// <summary>
		/// Counts ticks of playerTimeRefreshTimer since StartTimers; the lobby is polled on every
		/// sixth tick.
		/// </summary>
		protected int timerRefreshCounter;
		protected Timer playerTimeRefreshTimer;
		protected Timer guiNumberRefreshTimer;
		/// <summary>
		/// Ticks of guiNumberRefreshTimer since the last left mouse press; reset by
		/// OnGlobalCustomInput and StartTimers, and compared against 120 to warn and then send the
		/// player home.
		/// </summary>
		protected int inactiveUserCounter;

		/// <summary>
		/// Last applied lobby snapshot, in server order; it is both the baseline for comparing the
		/// next snapshot and the data the player rows are drawn from.
		/// </summary>
		protected CustomList<PvpLobbyPlayerVo> lobbyPlayerVos;
		/// <summary>
		/// The challenge whose source is this player on this server, or null; while it is set,
		/// every challenge button in the player rows is disabled.
		/// </summary>
		protected PvpLobbyChallengeVo ownChallengeVo;
		/// <summary>
		/// Incoming challenges targeting this player, sorted by id ascending so that positional
		/// comparison and row order stay stable between snapshots.
		/// </summary>
		protected CustomList<PvpLobbyChallengeVo> challengeVoAgainstMeList;
		/// <summary>
		/// Challenge from the last accept, kept so ActivateController can challenge the same
		/// opponent again; cleared right after that and by LeaveLobbyIntern.
		/// </summary>
		protected PvpLobbyChallengeVo lastAcceptedChallengeVo;
		/// <summary>
		/// Time of the last leave or battle start; throttles repeated leave messages in
		/// UpdatePvpLobbyWithDataFromWebSocket. Reset to DateTime.MinValue on activation so the
		/// first check passes at once.
		/// </summary>
		protected DateTime lastLeaveLobbyTimeStamp;
		
		/// <summary>
		/// Row pools: the used lists hold the rows currently shown, in display order, each with its
		/// Vo set; the notUsed lists hold hidden rows with a null Vo, so rows are recycled instead
		/// of created for every snapshot.
		/// </summary>
		protected CustomList<PvpLobbyPlayerEntryViewBindings> usedPlayerUIComponents = new CustomList<PvpLobbyPlayerEntryViewBindings>();
		protected CustomList<PvpLobbyPlayerEntryViewBindings> notUsedPlayerUIComponents = new CustomList<PvpLobbyPlayerEntryViewBindings>();
		protected CustomList<PvpChallengeEntryViewBindings> usedChallengeUIComponents = new CustomList<PvpChallengeEntryViewBindings>();
		protected CustomList<PvpChallengeEntryViewBindings> notUsedChallengeUIComponents = new CustomList<PvpChallengeEntryViewBindings>();
		
		/// <summary>
		/// Rules value sent with a new challenge, set by OnSelectStartRule; the int default 0
		/// matches the random entry that is selected first.
		/// </summary>
		protected int startRule;
		
		public PvpLobbyController(
			GameServerCommunicator gameServerCommunicator,
			RadialMenuHelper radialMenuHelper,
			CachedTextureLoader textureLoader,
			SoundManager soundManager,
			IAchievementManager achievementManager,
			PlayerDataStorageVo playerDataVo,
			CoreDataStorageVo coreDataStorageVo
		) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
		{
			// Both timers are started in StartTimers and stopped in StopTimers; the 5f one drives
			// polling, the 1f one drives the countdowns and the inactivity check.
			this.playerTimeRefreshTimer = new Timer(5f);
			this.playerTimeRefreshTimer.onTimer = new Timer.TimerEventDelegate (this.OnTimerPlayerTimeRefreshTimer);
			this.guiNumberRefreshTimer = new Timer(1f);
			this.guiNumberRefreshTimer.onTimer += new Timer.TimerEventDelegate (this.OnTimerGuiNumberRefreshTimer);
			
			UIEventListener.Get(globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;
		}
		
		public override SoundName GetMusicName() {
			return SoundName.MUSIC_THEME_ONE;
		}
		
		public override string[] GetNeededAssetBundles ()
		{
			return new string[]{"PvpAtlas","PvpAndRankBgAtlas","DeckEditorAtlas"};
		}
		
		/// <summary>
		/// Order matters: the socket channel join is dispatched, then ClearGUIAndData empties the
		/// stored state so the join response is compared against empty data, then JoinLobby is sent
		/// and the timers start.
		/// </summary>
		public void ActivateController(PvpLobbyViewBindings pvpLobbyViewBindings, bool challengeSamePlayerAgain = false) {
			base.ActivateSharedControllerFunctions (pvpLobbyViewBindings);
			this.pvpLobbyViewBindings = pvpLobbyViewBindings;
			this.lastLeaveLobbyTimeStamp = DateTime.MinValue;
			// LeaveLobbyIntern only acts while this flag is true, so it runs once per activation.
			playerDataStorageVo.inPvpLobby = true;

			//Show Menu Bars
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			// The matching leave event for this data channel is dispatched in LeaveLobbyIntern and
			// UpdatePvpLobbyWithDataFromWebSocket.
			ChatEvent socketEvent = new ChatEvent(ChatEvent.JOIN_PVP_LOBBY_DATA_CHANNEL);
			socketEvent.serverId = GlobalAppSettings.serverId;
			socketEvent.debugPlayerId = GlobalAppSettings.serverId + "_" + playerDataStorageVo.playerServerVo.id;
			
			DispatchGlobalEvent(socketEvent);

			ClearGUIAndData ();
			JoinLobby ();
			StartTimers ();
			
			// Rematch: if this player created the earlier challenge, its target is challenged
			// again, otherwise its source. Rules 1 is sent, which the challenge rows draw with the
			// challenger start icon.
			if (challengeSamePlayerAgain && lastAcceptedChallengeVo != null) {
				int rules = 1;
				if (lastAcceptedChallengeVo.serverIdSource == GlobalAppSettings.serverId && lastAcceptedChallengeVo.playerIdSource == playerDataStorageVo.playerServerVo.id) {
					CreateChallenge (lastAcceptedChallengeVo.serverIdTarget, lastAcceptedChallengeVo.playerIdTarget, lastAcceptedChallengeVo.playerNameTarget, rules);
				} else {
					CreateChallenge (lastAcceptedChallengeVo.serverIdSource, lastAcceptedChallengeVo.playerIdSource, lastAcceptedChallengeVo.playerNameSource, rules);
				}
			}
			
			// Cleared whether or not it was used, so an old opponent is only offered on the
			// activation right after the accept.
			lastAcceptedChallengeVo = null;

            if (PlatformCheckTool.IsDesktop()) {
				this.pvpLobbyViewBindings.startRuleSelection.SetScale(0.7f);
				this.pvpLobbyViewBindings.startRuleSelection.SetOffsetEntries(15, 15);
			}
			
			AddEventListeners ();
			InitStartRuleFilter ();
		}
		
		/// <summary>
		/// Poll for a full lobby snapshot; the response goes through the same comparison path as
		/// the join response.
		/// </summary>
		protected void GetLobbyCacheData() {
			string relativeQueryPath = "pvpLobby/getLobbyCacheData";
			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, null, new GameServerCommunicator.HTTPResponseDelegate(ProcessGetLobbyCacheDataResponse), false);
		}
		
		/// <summary>
		/// When CheckResponseError reports no error it has filled the out parameter with the parsed
		/// response, which is then compared; on error the stored state stays as it is.
		/// </summary>
		protected void ProcessGetLobbyCacheDataResponse(Response response) {
			PvpLobbyDefaultResponse pvpLobbyDefaultResponse = null;
			
			if (CheckResponseError (response, out pvpLobbyDefaultResponse, true) == false) {
				ProcessGetLobbyCacheDataResponse(pvpLobbyDefaultResponse);
			}
		}
		
		/// <summary>
		/// Central update path for every snapshot, whether from HTTP or websocket. It builds the
		/// new lists apart from the stored ones and compares each of the three parts with its
		/// stored counterpart. Only if a part differs are all three replaced and the changed parts
		/// redrawn. When nothing differs the stored objects are kept, including remainingSeconds
		/// values that the 1f timer has counted down locally.
		/// </summary>
		protected void ProcessGetLobbyCacheDataResponse(PvpLobbyDefaultResponse lobbyData) {
			CustomList<PvpLobbyChallengeVo> tmpChallengeVoAgainstMeList = new CustomList<PvpLobbyChallengeVo>();
			PvpLobbyChallengeVo tmpOwnChallengeVo = null;

			CustomList<PvpLobbyPlayerVo> tmpLobbyPlayerVos = new CustomList<PvpLobbyPlayerVo>();
			tmpLobbyPlayerVos.AddRange(lobbyData.data.pvpLobbyPlayerVosList);
			
			String serverId = GlobalAppSettings.serverId;

			//Separiere die ChallengeVos in die, die von mir kommen (Indiv ChallengeVo variable) und die mich herausfordern (als Liste)
			foreach (string key in lobbyData.data.pvpLobbyChallengeVosMap.Keys) {
				PvpLobbyChallengeVo tmpLobbyChallengeVo = lobbyData.data.pvpLobbyChallengeVosMap[key];
				// A source matching this player on both server id and player id makes the
				// challenge the own one; with several, the last one iterated wins. A target
				// matching on both ids makes it incoming unless its state is 1. Challenges between
				// other players are dropped.
				if (tmpLobbyChallengeVo.serverIdSource == serverId && tmpLobbyChallengeVo.playerIdSource == playerDataStorageVo.playerServerVo.id) {
					tmpOwnChallengeVo = tmpLobbyChallengeVo; //Herausforderung von mir
				} else if (tmpLobbyChallengeVo.serverIdTarget == serverId && tmpLobbyChallengeVo.playerIdTarget == playerDataStorageVo.playerServerVo.id &&
				           tmpLobbyChallengeVo.state != 1) {
					tmpChallengeVoAgainstMeList.Add(tmpLobbyChallengeVo); //Herausforderung an mich
				}
			}
			
			//Sortiere die Herausforderungen nach ihrer ID, in der Reihenfolge wie sie eingeganen sind
			tmpChallengeVoAgainstMeList.Sort(delegate(PvpLobbyChallengeVo c1, PvpLobbyChallengeVo c2) { return c1.id.CompareTo(c2.id); });
			
			//Vergleiche die alten GUI-Daten mit den neuen Daten um die GUI nur zu aktualisieren wenn es nötig ist
			bool challengesDifference = CheckChallengesForUpdate (challengeVoAgainstMeList, tmpChallengeVoAgainstMeList);
			bool ownChallengeDifference = CheckOwnChallengeForUpdate (ownChallengeVo, tmpOwnChallengeVo);
			bool lobbyPlayersDifference = CheckLobbyPlayerForUpdate (lobbyPlayerVos, tmpLobbyPlayerVos);
			
			//Wenn ein Update notwendig ist:
			bool updateNecessary = challengesDifference || ownChallengeDifference || lobbyPlayersDifference;
			// All three fields are replaced together even when only one part differs, so each
			// later comparison runs against the latest snapshot for every part.
			if (updateNecessary) {
				this.challengeVoAgainstMeList = tmpChallengeVoAgainstMeList;
				this.ownChallengeVo = tmpOwnChallengeVo;
				this.lobbyPlayerVos = tmpLobbyPlayerVos;

				if (ownChallengeDifference) {
					UpdateOwnChallenge ();
				}

				if (challengesDifference) {
					UpdateChallengesAgainstMe ();
				}

				if (lobbyPlayersDifference) {
					UpdatePlayersInLobby ();
				}
			}
		}
		
		/// <summary>
		/// Registers this player in the lobby; its response carries the first snapshot after
		/// activation.
		/// </summary>
		protected void JoinLobby() {
			string relativeQueryPath = "pvpLobby/joinLobby";
			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, null, new GameServerCommunicator.HTTPResponseDelegate (ProcessJoinLobbyResponse), true);
		}
		
		protected void ProcessJoinLobbyResponse(Response response) {
			// The overlay is hidden before the error check, so it also goes away when the join
			// fails.
			HideSceneChangeOverlay(0f);

			PvpLobbyDefaultResponse pvpLobbyDefaultResponse = null;
			
			if (CheckResponseError (response, out pvpLobbyDefaultResponse, true) == false) {
				UnityEngine.Debug.Log("Intialiae Lobbydaten geladen ---> Deckdarstellung aktualisieren");
				ProcessGetLobbyCacheDataResponse(pvpLobbyDefaultResponse);
			}
		}
		
		/// <summary>
		/// Sent with no response handler, so the outcome is not observed.
		/// </summary>
		public void LeaveLobby() {
			string relativeQueryPath = "pvpLobby/leaveLobby";
			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, null, null, true);
		}
		
		/// <summary>
		/// All values go as strings in the URL variables; rules is the 0, 1 or 2 value set by
		/// OnSelectStartRule or the rematch in ActivateController.
		/// </summary>
		protected void CreateChallenge(string serverIdTarget, int playerIdTarget, string playerNameTarget, int rules) {
			string relativeQueryPath = "pvpLobby/createChallenge";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("serverIdTarget", serverIdTarget);
			urlVariablesMap.Add ("playerIdTarget", playerIdTarget.ToString());
			urlVariablesMap.Add ("playerNameTarget", playerNameTarget);
			urlVariablesMap.Add ("rules", rules.ToString());

			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, urlVariablesMap, new GameServerCommunicator.HTTPResponseDelegate(ProcessCreateChallengeResponse), true);
		}
		
		/// <summary>
		/// After the snapshot is applied, an existing own challenge starts a long poll on its
		/// state, whose response says whether the target accepted or declined.
		/// </summary>
		protected void ProcessCreateChallengeResponse(Response response) {
			PvpLobbyDefaultResponse pvpLobbyDefaultResponse = null;
			
			if (CheckResponseError (response, out pvpLobbyDefaultResponse, true) == false) {
				ProcessGetLobbyCacheDataResponse(pvpLobbyDefaultResponse);

				if (ownChallengeVo != null) {
					UpdateChallengeState (ownChallengeVo.id);
				}
			}
		}
		
		protected void AcceptChallenge(int challengeId) {
			string relativeQueryPath = "pvpLobby/acceptChallenge";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("challengeId", challengeId.ToString());

			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, urlVariablesMap, new GameServerCommunicator.HTTPResponseDelegate(ProcessAcceptChallengeResponse), true);
		}
		
		protected void ProcessAcceptChallengeResponse(Response response) {
			AcceptChallengeVo acceptChallengeVo = null;
			
			// Continues only when the response has accepted set. The accepted challenge is stored
			// for a later rematch, and the game session is then polled until it is initialized.
			if (CheckResponseError (response, out acceptChallengeVo, true) == false && acceptChallengeVo.data.accepted) {
				lastAcceptedChallengeVo = acceptChallengeVo.data.acceptedChallengeVo;

				//Warte auf die Bestätigung der Systems, dass es startklar ist
				gameSessionId = acceptChallengeVo.data.gameSessionId;
				
				CheckIfGameIsInitialized(gameSessionId);
			}
		}
		
		/// <summary>
		/// Uses the decline response handler; both handlers only feed the returned snapshot into
		/// the comparison path.
		/// </summary>
		protected void CancelChallenge(int challengeId) {
			string relativeQueryPath = "pvpLobby/cancelChallenge";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("challengeId", challengeId.ToString());
			
			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, urlVariablesMap, new GameServerCommunicator.HTTPResponseDelegate(ProcessDeclineChallengeResponse), true);
		}
		
		protected void ProcessCancelChallengeResponse(Response response) {
			ProcessGetLobbyCacheDataResponse(response);
		}
		
		protected void DeclineChallenge(int challengeId) {
			string relativeQueryPath = "pvpLobby/declineChallenge";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("challengeId", challengeId.ToString());
			
			gameServerCommunicator.ProcessJSONHttpQuery (relativeQueryPath, urlVariablesMap, new GameServerCommunicator.HTTPResponseDelegate(ProcessDeclineChallengeResponse), true);
		}
		
		protected void ProcessDeclineChallengeResponse(Response response) {
			ProcessGetLobbyCacheDataResponse(response);
		}
		
		protected void UpdateChallengeState(int challengeId) {
			//Eine Herausforderung von mir recognized den State ("canceled", "accepted", "declined", "canceled_afterwards", "declined_afterwards")
			string relativeQueryPath = "pvpLobby/updateChallengeState";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("challengeId", challengeId.ToString());

			gameServerCommunicator.ProcessLongPollingJSONHttpQuery (relativeQueryPath, urlVariablesMap, 65, new GameServerCommunicator.HTTPResponseDelegate(ProcessUpdateChallengeStateResponse));
		}
		
		protected void ProcessUpdateChallengeStateResponse(Response response) {
			UpdateChallengeStateVo updateChallengeStateVo = null;
			
			// A declined challenge first completes any running tween on the declined label so
			// fades do not overlap. It then shows the label at full alpha and fades it to 0 over 2
			// seconds after a 5 second delay, and hides the own challenge panel directly. An
			// accepted challenge follows the same path as accepting one locally.
			if (CheckResponseError (response, out updateChallengeStateVo, false) == false) {
				if (updateChallengeStateVo.data.declined) {
					HOTween.Complete(pvpLobbyViewBindings.labelDeclinedChallenge);
						pvpLobbyViewBindings.labelDeclinedChallenge.alpha = 1f;
						HOTween.To(pvpLobbyViewBindings.labelDeclinedChallenge, 2f, new TweenParms().Prop("alpha", 0f).Delay(5f));

					NGUITools.SetActive(pvpLobbyViewBindings.panelOwnChallenge.gameObject, false);
				} else if (updateChallengeStateVo.data.accepted) {
					lastAcceptedChallengeVo = updateChallengeStateVo.data.acceptedChallengeVo;
					
					//Warte auf die Bestätigung der Systems, dass es startklar ist
					gameSessionId = updateChallengeStateVo.data.gameSessionId;
					
					CheckIfGameIsInitialized(gameSessionId);
				}
			}
		}
		
		/// <summary>
		/// Long poll whose response reports either an aborted initialization or the data needed to
		/// start the battle.
		/// </summary>
		protected void CheckIfGameIsInitialized(string gameSessionId) {
			string relativeQueryPath = "fightLongPolling/checkIfGameIsInitialized";
			
			Dictionary<string, string> urlVariablesMap = new Dictionary<string, string> ();
			urlVariablesMap.Add ("gameSessionId", gameSessionId);
			
			gameServerCommunicator.ProcessLongPollingJSONHttpQuery (relativeQueryPath, urlVariablesMap, 60, new GameServerCommunicator.HTTPResponseDelegate(ProcessCheckIfGameIsInitializedResponse));
		}
		
		protected void ProcessCheckIfGameIsInitializedResponse(Response response) {

			CheckIfGameIsInitializedVo checkIfGameIsInitializedVo = null;
			
			if (CheckResponseError (response, out checkIfGameIsInitializedVo, true) == false) {
				// On abort a message is shown and the lobby is joined again, which also redraws
				// from the fresh snapshot.
				if(checkIfGameIsInitializedVo.data.aborted) {
					ShowMessage(G.GetMessageText("pvp.initFailed"));
					JoinLobby();
					return;
				}

				// Stamped so that, once this controller is inactive, stray websocket snapshots
				// send a leave at most every 30 seconds, counted from the battle start.
				lastLeaveLobbyTimeStamp = DateTime.Now;

				//PvP-GameSession-Daten aktualisieren (weil eventuell nicht-mehr aktuell)
				gameSessionId = checkIfGameIsInitializedVo.data.gameSessionId;
				
				// The battle start event carries the parsed combat events, the raw JSON of this
				// response, the session id and the first turn value.
				GlobalEvent battlePvpStartEvent = new GlobalEvent(GlobalEvent.START_LIVE_PVP_BATTLE);
				battlePvpStartEvent.battlePvpInitServerCombatEventList = CombatEventParseHelper.MapCombatEvents(checkIfGameIsInitializedVo.data.combatEvents);
				battlePvpStartEvent.battlePvpInitGameResponse = response.jsonString;
				battlePvpStartEvent.battlePvpGamesSessionId = gameSessionId;
				battlePvpStartEvent.battlePvpFirstTurn = checkIfGameIsInitializedVo.data.firstTurn;
				DispatchGlobalEvent (battlePvpStartEvent);
			}
		}
		
		/// <summary>
		/// Fills the start rule selector with four entries and selects the first. Ids -1 and 1
		/// carry random icons, 2 attacker icons and 3 defender icons; OnSelectStartRule maps them
		/// to rules 0, 0, 1 and 2.
		/// </summary>
		private void InitStartRuleFilter() {
			ListEntry startRuleRandomEntry = new ListEntry();
			startRuleRandomEntry.id = -1;
			startRuleRandomEntry.iconName = "icon_100x100_random";
			startRuleRandomEntry.selectedIconName = "icon_100x100_random";
			ListEntry startRuleOptionRandomEntry = new ListEntry();
			startRuleOptionRandomEntry.id = 1;
			startRuleOptionRandomEntry.iconName = "icon_75x75_random";
			startRuleOptionRandomEntry.selectedIconName = "icon_100x100_random";
			ListEntry startRuleAttackerEntry = new ListEntry();
			startRuleAttackerEntry.id = 2;
			startRuleAttackerEntry.iconName = "icon_75x75_attacker";
			startRuleAttackerEntry.selectedIconName = "icon_100x100_attacker";
			ListEntry startRuleDefenderEntry = new ListEntry();
			startRuleDefenderEntry.id = 3;
			startRuleDefenderEntry.iconName = "icon_75x75_defender";
			startRuleDefenderEntry.selectedIconName = "icon_100x100_defender";

			this.pvpLobbyViewBindings.startRuleSelection.items.Add(startRuleRandomEntry);
			this.pvpLobbyViewBindings.startRuleSelection.items.Add(startRuleOptionRandomEntry);
			this.pvpLobbyViewBindings.startRuleSelection.items.Add(startRuleAttackerEntry);
			this.pvpLobbyViewBindings.startRuleSelection.items.Add(startRuleDefenderEntry);
			this.pvpLobbyViewBindings.startRuleSelection.value = this.pvpLobbyViewBindings.startRuleSelection.items[0];
		}
		
		/// <summary>
		/// onCustomInput is removed again in LeaveLobbyIntern, and in OnGlobalCustomInput once the
		/// controller is inactive.
		/// </summary>
		protected void AddEventListeners() {
			UICamera.onCustomInput += OnGlobalCustomInput;
			UIEventListener.Get(pvpLobbyViewBindings.buttonTabAutomatch.gameObject).onClick += OnClickButtonTabAutomatch;

			UIEventListener.Get(pvpLobbyViewBindings.buttonCancelChallenge.gameObject).onClick += OnClickButtonCancelChallenge;

			pvpLobbyViewBindings.startRuleSelection.onSelectItemDelegate += OnSelectStartRule;
		}
		
		/// <summary>
		/// Resets the stored state to empty lists with no own challenge, so the next snapshot is
		/// compared against empty data, and starts the row pools afresh. It also hides the
		/// inactivity warning, the declined label and the own challenge popup.
		/// </summary>
		protected void ClearGUIAndData() {
			this.lobbyPlayerVos = new CustomList<PvpLobbyPlayerVo>();
			this.challengeVoAgainstMeList = new CustomList<PvpLobbyChallengeVo>();
			this.ownChallengeVo = null;
			this.usedPlayerUIComponents = new CustomList<PvpLobbyPlayerEntryViewBindings> ();
			this.notUsedPlayerUIComponents = new CustomList<PvpLobbyPlayerEntryViewBindings> ();
			this.usedChallengeUIComponents = new CustomList<PvpChallengeEntryViewBindings> ();
			this.notUsedChallengeUIComponents = new CustomList<PvpChallengeEntryViewBindings> ();

			NGUITools.SetActive(this.pvpLobbyViewBindings.labelInactivityWarning.gameObject, false);
			pvpLobbyViewBindings.labelDeclinedChallenge.alpha = 0f;

			HideChallengePopup ();
		}
		
		/// <summary>
		/// Shows the popup with the target's name and remaining seconds, or hides it when there is
		/// no own challenge. Then every shown player row's challenge button is enabled only while
		/// no own challenge exists, so this screen allows one outgoing challenge at a time.
		/// </summary>
		protected void UpdateOwnChallenge() {
			if (ownChallengeVo == null) {
				HideChallengePopup();
			} else {
				pvpLobbyViewBindings.labelOwnChallengeTimer.text = ownChallengeVo.remainingSeconds.ToString();
				
				G.Message(pvpLobbyViewBindings.labelOwnChallengeText, "pvp.lobby.ownChallengeText", ownChallengeVo.playerNameTarget);
				ShowChallengePopup();
			}
			
			for (int i = 0; i < this.usedPlayerUIComponents.Count; i++) {
 				this.usedPlayerUIComponents[i].buttonChallenge.isEnabled = this.ownChallengeVo == null;
			}
		}
		
		protected void ShowChallengePopup() {
			Vector3 challengePopupShowPosition = new Vector3(-850f, -300f, 0f);
			TweenInPanelFromTop(this.pvpLobbyViewBindings.panelOwnChallenge.gameObject, challengePopupShowPosition);
		}
		
		protected void HideChallengePopup() {
			HideGlassPane();
			NGUITools.SetActive(this.pvpLobbyViewBindings.panelOwnChallenge.gameObject, false);
		}
		
		/// <summary>
		/// Syncs the challenge rows with challengeVoAgainstMeList in three passes. First the source
		/// player ids of all current challenges are collected. Next, any row whose challenge is
		/// null or whose source is no longer among those ids goes back to the pool. Finally row i
		/// is matched to challenge i: missing rows come from the pool, and existing rows are
		/// redrawn when the id or remainingSeconds changed or their index differs.
		/// </summary>
		protected void UpdateChallengesAgainstMe() {
			int i = 0;
			CustomList<int> tmpSourcePlayerPool = new CustomList<int>();
			
			//Befülle SourcePlayerPool mit aktuellen SourcePlayerIds
			for (i = 0; i < this.challengeVoAgainstMeList.Count; i++) {
				tmpSourcePlayerPool.Add(this.challengeVoAgainstMeList[i].playerIdSource);
			}
			
			//Entferne in der Liste nicht mehr benötigte ChallengeVos
			for (i = 0; i < this.usedChallengeUIComponents.Count; i++) {
				//Prüfe ob es bereits einen freien Platz in der der Player-Liste gibt den ich mir ausleihen kann, wenn nicht dann verwende einen neuen
				if (this.usedChallengeUIComponents[i].challengeVo == null || tmpSourcePlayerPool.IndexOf(this.usedChallengeUIComponents[i].challengeVo.playerIdSource) == -1) {
					// Remove shifts the next row into this slot, so the index steps back to check
					// it too.
					RemoveAndCacheChallengeUIComponent(this.usedChallengeUIComponents[i]);
					i--;
				}
			}

			//Füge neue hinzu oder überschreibe alte
			for (i = 0; i < this.challengeVoAgainstMeList.Count; i++) {
				//Muss der Player neu erstellt werden?
				if (i >= this.usedChallengeUIComponents.Count) {
					// Example: with three challenges and one surviving row, row 0 is compared with
					// challenge 0, while rows for challenges 1 and 2 come from the pool or are
					// created, with both data and position drawn.
					PvpChallengeEntryViewBindings playerComponent = CreateOrReuseChallengeUIComponent(this.challengeVoAgainstMeList[i]);
					UpdateChallengeGUIElement(playerComponent, this.challengeVoAgainstMeList[i], i, true, true);
				} else {
					PvpLobbyChallengeVo oldChallengeVo = this.usedChallengeUIComponents[i].challengeVo;
					bool dataUpdateNeeded = oldChallengeVo == null || oldChallengeVo.id != this.challengeVoAgainstMeList[i].id || oldChallengeVo.remainingSeconds != this.challengeVoAgainstMeList[i].remainingSeconds;
					bool posUpdateNeeded = this.usedChallengeUIComponents[i].index != i;
					if(dataUpdateNeeded || posUpdateNeeded) {
						UpdateChallengeGUIElement(this.usedChallengeUIComponents[i], this.challengeVoAgainstMeList[i], i, dataUpdateNeeded, posUpdateNeeded);
					}
				}
			}
		}
		
		/// <summary>
		/// Same three-pass sync as UpdateChallengesAgainstMe, keyed on player id; a row is redrawn
		/// when player id, server id or opponent name changed, or when its stored index differs
		/// from its position.
		/// </summary>
		protected void UpdatePlayersInLobby() {
			int i = 0;
			CustomList<int> tmpPlayerIdPool = new CustomList<int>();
		
			//Befülle SourcePlayerPool mit aktuellen SourcePlayerIds
			for (i = 0; i < this.lobbyPlayerVos.Count; i++) {
				tmpPlayerIdPool.Add(this.lobbyPlayerVos[i].playerId);
			}

			//Entferne in der Liste nicht mehr benötigte ChallengeVos
			for (i = 0; i < this.usedPlayerUIComponents.Count; i++) {
				//Prüfe ob es bereits einen freien Platz in der der Player-Liste gibt den ich mir ausleihen kann, wenn nicht dann verwende einen neuen
				if (this.usedPlayerUIComponents[i].lobbyPlayerVo == null || tmpPlayerIdPool.IndexOf(this.usedPlayerUIComponents[i].lobbyPlayerVo.playerId) == -1) {
					RemoveAndCachePlayerUIComponent(this.usedPlayerUIComponents[i]);
					i--;
				}
			}

			//Füge neue hinzu oder überschreibe alte
			for (i = 0; i < this.lobbyPlayerVos.Count; i++) {
				//Muss der Player neu erstellt werden?
				if (i >= this.usedPlayerUIComponents.Count) {
					PvpLobbyPlayerEntryViewBindings playerComponent = CreateOrReusePlayerUIComponent(this.lobbyPlayerVos[i]);
					UpdatePlayerGUIElement(playerComponent, this.lobbyPlayerVos[i], i, true, true);
				} else {
					PvpLobbyPlayerVo oldPlayerVo = this.usedPlayerUIComponents[i].lobbyPlayerVo;
					bool dataUpdateNeeded = oldPlayerVo == null || 
						oldPlayerVo.playerId != this.lobbyPlayerVos[i].playerId ||
						oldPlayerVo.playerServerId != this.lobbyPlayerVos[i].playerServerId ||
						oldPlayerVo.opponentName != this.lobbyPlayerVos[i].opponentName;
					bool posUpdateNeeded = this.usedPlayerUIComponents[i].index != i;
					if(dataUpdateNeeded || posUpdateNeeded) {
						UpdatePlayerGUIElement(this.usedPlayerUIComponents[i], this.lobbyPlayerVos[i], i, dataUpdateNeeded, posUpdateNeeded);
					}
				}
			}
		}
		
		/// <summary>
		/// Position pass: even indexes get a transparent background and odd ones 0.15 alpha for
		/// striping, and the row moves to y = -60 * index while x and z keep their values; index 3
		/// lands at y = -180 with alpha 0.15. Data pass: stores the Vo and fills the labels.
		/// </summary>
		protected void UpdatePlayerGUIElement(PvpLobbyPlayerEntryViewBindings playerComponent, PvpLobbyPlayerVo lobbyPlayerVo, int newIndex, bool dataUpdate, bool posUpdate) {
			//Reposition GUI element at same index ordered vertically
			if (posUpdate == true) {
				if (newIndex % 2 == 0) {
					playerComponent.spriteBackground.alpha = 0f;
				} else {
					playerComponent.spriteBackground.alpha = 0.15f;
				}

				playerComponent.index = newIndex;
				Vector3 newIndexPosition = playerComponent.gameObject.transform.localPosition;
				newIndexPosition.y = -60 * newIndex;
				playerComponent.gameObject.transform.localPosition = newIndexPosition;
			}

			if (dataUpdate) {
				playerComponent.lobbyPlayerVo = lobbyPlayerVo;
				playerComponent.labelPlayerName.text = lobbyPlayerVo.playerName;
				
				// Only a player with no opponent who is not this player gets the challenge button,
				// enabled while no own challenge exists; the self check compares player id only. A
				// player with an opponent shows the vs label and the opponent's name instead.
				if (lobbyPlayerVo.opponentName == string.Empty && lobbyPlayerVo.playerId != playerDataStorageVo.playerServerVo.id) {
					NGUITools.SetActive(playerComponent.buttonChallenge.gameObject, true);
					playerComponent.buttonChallenge.isEnabled = this.ownChallengeVo == null;
				} else {
					NGUITools.SetActive(playerComponent.buttonChallenge.gameObject, false);
				}
				
				if (lobbyPlayerVo.opponentName == string.Empty) {
					NGUITools.SetActive(playerComponent.labelOpponentName.gameObject, false);
					NGUITools.SetActive(playerComponent.labelVs.gameObject, false);
				} else {
					NGUITools.SetActive(playerComponent.labelOpponentName.gameObject, true);
					NGUITools.SetActive(playerComponent.labelVs.gameObject, true);
					playerComponent.labelOpponentName.text = lobbyPlayerVo.opponentName;
				}
			}

		}
		
		/// <summary>
		/// Hides the row, takes it out of the used list and nulls its Vo before pooling; the null
		/// Vo makes the click handlers ignore a pooled row.
		/// </summary>
		protected void RemoveAndCachePlayerUIComponent(PvpLobbyPlayerEntryViewBindings playerComponent) {
			NGUITools.SetActive(playerComponent.gameObject, false);
			this.usedPlayerUIComponents.Remove(playerComponent);
			playerComponent.lobbyPlayerVo = null;
			this.notUsedPlayerUIComponents.Add(playerComponent);
		}
		
		/// <summary>
		/// Takes the last pooled row, which avoids shifting the list, or instantiates the prefab
		/// under the players panel. The click handler is attached only when a row is created, so
		/// reused rows keep a single handler. The returned row is already in the used list and
		/// active.
		/// </summary>
		protected PvpLobbyPlayerEntryViewBindings CreateOrReusePlayerUIComponent(PvpLobbyPlayerVo lobbyPlayerVo) {
			PvpLobbyPlayerEntryViewBindings playerComponent;
			//Gibt es freie Elemente in die ich die Daten reinstecken kann
			if(this.notUsedPlayerUIComponents.Count > 0) {
				playerComponent = this.notUsedPlayerUIComponents[this.notUsedPlayerUIComponents.Count - 1];
				this.notUsedPlayerUIComponents.RemoveAt(this.notUsedPlayerUIComponents.Count - 1); 
			} else {
				//Erstelle neues LobbyPlayerEntryViewBindung
				GameObject lobbyPlayerEntryGameObject = NGUITools.AddChild(this.pvpLobbyViewBindings.panelPlayers.gameObject, this.pvpLobbyViewBindings.prefabPvpLobbyPlayerEntry);
				playerComponent = lobbyPlayerEntryGameObject.GetComponent<PvpLobbyPlayerEntryViewBindings>();

				UIEventListener.Get(playerComponent.buttonChallenge.gameObject).onClick += OnClickButtonCreateChallenge;

				lobbyPlayerEntryGameObject.name = "PvpLobbyPlayerEntry_" + this.usedPlayerUIComponents.Count;
			}
			
			this.usedPlayerUIComponents.Add(playerComponent); //Used List befüllen
			playerComponent.lobbyPlayerVo = lobbyPlayerVo; //Abschließend die neuen Daten reinstecken
			NGUITools.SetActive(playerComponent.gameObject, true);
			return playerComponent;
		}

		/// <summary>
		/// Same striping and -60 per index layout as the player rows. The data pass sets the source
		/// name, the timer text and the start rule icon: rules 2 shows the non-challenger icon, 0
		/// the random icon, and any other value, including 1, the challenger icon.
		/// </summary>
		protected void UpdateChallengeGUIElement(PvpChallengeEntryViewBindings challengeComponent, PvpLobbyChallengeVo challengeVo, int newIndex, bool dataUpdate, bool posUpdate) {
			//Reposition GUI element at same index ordered vertically
			if (posUpdate == true) {
				if (newIndex % 2 == 0) {
					challengeComponent.spriteBackground.alpha = 0f;
				} else {
					challengeComponent.spriteBackground.alpha = 0.15f;
				}

				Vector3 newIndexPosition = challengeComponent.gameObject.transform.localPosition;
				newIndexPosition.y = -60 * newIndex;
				challengeComponent.gameObject.transform.localPosition = newIndexPosition;
			}

			if (dataUpdate) {
				challengeComponent.labelPlayerName.text = challengeVo.playerNameSource;
				challengeComponent.labelTimer.text = challengeVo.remainingSeconds.ToString();

				if (challengeVo.rules == 2) {
					challengeComponent.spriteStartRule.spriteName = SPRITE_NON_CHALLENGER_START;
				} else if (challengeVo.rules == 0) {
					challengeComponent.spriteStartRule.spriteName = SPRITE_RANDOM_START;
				} else {
					challengeComponent.spriteStartRule.spriteName = SPRITE_CHALLENGER_START;
				}

				challengeComponent.challengeVo = challengeVo;
			}

		}
		
		/// <summary>
		/// Mirrors RemoveAndCachePlayerUIComponent; the null challengeVo keeps the accept and
		/// decline handlers from acting on a pooled row.
		/// </summary>
		protected void RemoveAndCacheChallengeUIComponent(PvpChallengeEntryViewBindings challengeComponent) {
			NGUITools.SetActive(challengeComponent.gameObject, false);
			this.usedChallengeUIComponents.Remove(challengeComponent);
			challengeComponent.challengeVo = null;
			this.notUsedChallengeUIComponents.Add(challengeComponent);
		}
		
		/// <summary>
		/// Pooled challenge rows are reused last in, first out; new ones are made from the
		/// challenge prefab under the challenges panel, with accept and decline handlers attached
		/// only at creation.
		/// </summary>
		protected PvpChallengeEntryViewBindings CreateOrReuseChallengeUIComponent(PvpLobbyChallengeVo lobbyChallengeVo) {
			PvpChallengeEntryViewBindings playerComponent;
			//Gibt es freie Elemente in die ich die Daten reinstecken kann
			if(this.notUsedChallengeUIComponents.Count > 0) {
				playerComponent = this.notUsedChallengeUIComponents[this.notUsedChallengeUIComponents.Count - 1];
				this.notUsedChallengeUIComponents.RemoveAt(this.notUsedChallengeUIComponents.Count - 1); 
			} else {
				//Erstelle neues LobbyPlayerEntryViewBindung
				GameObject lobbyPlayerEntryGameObject = NGUITools.AddChild(this.pvpLobbyViewBindings.panelChallenges.gameObject, this.pvpLobbyViewBindings.prefabPvpChallengeEntry);
				playerComponent = lobbyPlayerEntryGameObject.GetComponent<PvpChallengeEntryViewBindings>();

				UIEventListener.Get(playerComponent.buttonAccept.gameObject).onClick += OnClickButtonAcceptChallenge;
				UIEventListener.Get(playerComponent.buttonDecline.gameObject).onClick += OnClickButtonDeclineChallenge;

				lobbyPlayerEntryGameObject.name = "PvpLobbyChallengeVo_" + this.usedPlayerUIComponents.Count;
			}
			
			this.usedChallengeUIComponents.Add(playerComponent); //Used List befüllen
			playerComponent.challengeVo = lobbyChallengeVo; //Abschließend die neuen Daten reinstecken
			NGUITools.SetActive(playerComponent.gameObject, true);
			return playerComponent;
		}
		
		/// <summary>
		/// Leaves the lobby before a menu scene change while active, and always lets the change
		/// proceed by returning true.
		/// </summary>
		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent) {
			//Wenn ich noch im Spiel bin dann melde mich mal per REST im Pvp-Lobby Manager ab
			if (activeController == true) {
				LeaveLobbyIntern();
			}
			return true;
		}
		
		/// <summary>
		/// On pause, an active controller leaves the lobby and asks for the home menu; the
		/// inPvpLobby check in LeaveLobbyIntern keeps a following scene change from sending a
		/// second leave.
		/// </summary>
		public void ProcessApplicationPause() {
			//Wenn ich noch im Spiel bin dann melde mich mal per REST im Pvp-Lobby Manager ab
			if (activeController == true) {
				//Wenn der Controller nicht mehr für eine Menüänderung abgeschaltet wird dann liegt es wahrscheinlich daran, dass die App zum Hintergrund minimiert wird
				LeaveLobbyIntern(); //Dieser Fall sollte IMMER eintreten, wenn Spieler irgend ein anderes Smartphone-Spiel spielt.
				DispatchGlobalEvent(GlobalEvent.MENU_HOME);
			}
		}
		
		public override void	ClearRessourcesBeforeSceneUnload() {
			base.ClearRessourcesBeforeSceneUnload();
			
			this.pvpLobbyViewBindings.prefabPvpChallengeEntry = null;
			this.pvpLobbyViewBindings.prefabPvpLobbyPlayerEntry = null;
		}
		
		/// <summary>
		/// While active, a websocket snapshot takes the same comparison path as HTTP responses.
		/// While inactive, a leave for the data channel is sent again, at most once per 30 seconds:
		/// with the stamp at time t, snapshots up to t plus 30 seconds are ignored, and the next
		/// one sends a leave and moves the stamp.
		/// </summary>
		public void UpdatePvpLobbyWithDataFromWebSocket(string pvpCompleteLobbyDataJSONString) {
			if (activeController == true) {
				PvpLobbyDefaultResponse lobbyDefaultResponse = JsonMapper.ToObject<PvpLobbyDefaultResponse> (pvpCompleteLobbyDataJSONString);
				ProcessGetLobbyCacheDataResponse (lobbyDefaultResponse);
			} else if (this.lastLeaveLobbyTimeStamp.AddSeconds(30) < DateTime.Now) {
				lastLeaveLobbyTimeStamp = DateTime.Now;
				ChatEvent socketEvent = new ChatEvent(ChatEvent.LEAVE_PVP_LOBBY_DATA_CHANNEL);
				socketEvent.serverId = GlobalAppSettings.serverId;
				socketEvent.debugPlayerId = GlobalAppSettings.serverId + "_" + playerDataStorageVo.playerServerVo.id + "_REPEATED";
 				
 				DispatchGlobalEvent(socketEvent);
			}
		}
		
		/// <summary>
		/// Runs only while inPvpLobby is set and clears it first, so repeated calls from pause,
		/// scene change or the automatch tab send one leave. It drops the rematch challenge, stamps
		/// the leave time, stops listening for input, leaves the socket channel and the HTTP lobby,
		/// and stops both timers.
		/// </summary>
		protected void LeaveLobbyIntern() {
			if (this.playerDataStorageVo.inPvpLobby) {
				this.playerDataStorageVo.inPvpLobby = false;
				this.lastAcceptedChallengeVo = null;
				this.lastLeaveLobbyTimeStamp = DateTime.Now;
				
				UICamera.onCustomInput -= OnGlobalCustomInput;

				ChatEvent socketEvent = new ChatEvent(ChatEvent.LEAVE_PVP_LOBBY_DATA_CHANNEL);
				socketEvent.serverId = GlobalAppSettings.serverId;
				socketEvent.debugPlayerId = GlobalAppSettings.serverId + "_" + playerDataStorageVo.playerServerVo.id + "_REPEATED";
				
				DispatchGlobalEvent(socketEvent);

				LeaveLobby ();
				StopTimers ();
			}
		}
		
		/// <summary>
		/// Counters are reset so that polling and the inactivity countdown start fresh with each
		/// activation.
		/// </summary>
		protected void StartTimers() {
			this.timerRefreshCounter = 0;
			this.inactiveUserCounter = 0;
			this.playerTimeRefreshTimer.Start ();
			this.guiNumberRefreshTimer.Start ();
		}
		
		protected void StopTimers() {
			this.playerTimeRefreshTimer.Stop ();
			this.guiNumberRefreshTimer.Stop ();
		}
		
		/// <summary>
		/// Positional comparison: a null old list, a count change, or a different player id, server
		/// id or opponent name at any index counts as a difference, so a reordered list differs
		/// too. Other fields such as the player name are not compared.
		/// </summary>
		protected bool CheckLobbyPlayerForUpdate(CustomList<PvpLobbyPlayerVo> oldPlayerList, CustomList<PvpLobbyPlayerVo> newPlayerList) {
			if (oldPlayerList == null || oldPlayerList.Count != newPlayerList.Count) {
				return true;
			} else {
				for (int i=0; i< oldPlayerList.Count; i++) {
					PvpLobbyPlayerVo oldPlayerVo = oldPlayerList[i];
					PvpLobbyPlayerVo newPlayerVo = newPlayerList[i];
					
					if (oldPlayerVo.playerId != newPlayerVo.playerId ||
					    oldPlayerVo.playerServerId != newPlayerVo.playerServerId ||
					    oldPlayerVo.opponentName != newPlayerVo.opponentName
					) {
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Positional comparison of incoming challenges by id, state and remainingSeconds. Seconds
		/// count only when they differ by more than 2, because the 1f timer counts them down
		/// locally between snapshots: old 40 and new 38 is no difference, old 40 and new 37 is.
		/// </summary>
		protected bool CheckChallengesForUpdate(CustomList<PvpLobbyChallengeVo> oldChallengeList, CustomList<PvpLobbyChallengeVo> newChallengeList) {
			if (oldChallengeList == null || oldChallengeList.Count != newChallengeList.Count) {
				return true;
			} else {
				for (int i=0; i< oldChallengeList.Count; i++) {
					PvpLobbyChallengeVo oldChallengeVo = oldChallengeList[i];
					PvpLobbyChallengeVo newChallengeVo = newChallengeList[i];
					
					if (oldChallengeVo.id != newChallengeVo.id ||
					    oldChallengeVo.state != newChallengeVo.state ||
					    Math.Abs(oldChallengeVo.remainingSeconds - newChallengeVo.remainingSeconds) > 2) {
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Differs when exactly one side is null, or both exist with different ids; two nulls, or
		/// the same id with other changed fields, count as equal.
		/// </summary>
		protected bool CheckOwnChallengeForUpdate(PvpLobbyChallengeVo oldChallenge, PvpLobbyChallengeVo newChallenge) {
			if((oldChallenge == null && newChallenge != null) ||
			   (oldChallenge != null && newChallenge == null) ) {
				return true;
			}
			
			//Old is not NEw (because previous if clause)
			if(oldChallenge != null && newChallenge != null && oldChallenge.id != newChallenge.id) {
				return true;
			}
			
			return false;
		}
		
		//################
		//## Event Stuff #
		//################
		
		protected void OnClickButtonCreateChallenge(GameObject sender)
		{
			//Wenn man den Startruletick nochmal klickt dann blenden wir die "Herausforderung abgelehnt!"-Nachricht schonmal vor dem Timing aus (ist aber sowieso ein sehr seltener Use-Case)
			HOTween.Complete(pvpLobbyViewBindings.labelDeclinedChallenge.gameObject);
			pvpLobbyViewBindings.labelDeclinedChallenge.alpha = 0f;

			//Rausfinden welcher der Parents, den PvpLobbyPlayerEntryViewBindings hat
			PvpLobbyPlayerEntryViewBindings parentPlayerEntryViewBindung = sender.transform.parent.gameObject.GetComponent<PvpLobbyPlayerEntryViewBindings>();
			
			// The button's direct parent must carry the row bindings; a pooled row has a null Vo
			// and is ignored. The currently selected startRule goes with the challenge.
			if (parentPlayerEntryViewBindung != null && parentPlayerEntryViewBindung.lobbyPlayerVo != null) {
				PvpLobbyPlayerVo lobbyPlayerVo = parentPlayerEntryViewBindung.lobbyPlayerVo;
				
				CreateChallenge(lobbyPlayerVo.playerServerId, lobbyPlayerVo.playerId, lobbyPlayerVo.playerName, startRule);
			}
		}
		
		protected void OnClickButtonCancelChallenge(GameObject sender)
		{
			// The popup is hidden right away, before the server answers the cancel.
			if (this.ownChallengeVo != null) {
				HideChallengePopup ();
				CancelChallenge(this.ownChallengeVo.id);
			}
		}
		
		protected void OnClickButtonAcceptChallenge(GameObject sender)
		{
			//Rausfinden welcher der Parents, den PvpLobbyPlayerEntryViewBindings hat
			PvpChallengeEntryViewBindings challengeEntryViewBindings = sender.transform.parent.gameObject.GetComponent<PvpChallengeEntryViewBindings>();
			
			// Ignored when the row has been pooled, since its challengeVo is then null.
			if (challengeEntryViewBindings != null && challengeEntryViewBindings.challengeVo != null) {
				AcceptChallenge(challengeEntryViewBindings.challengeVo.id);
			}
		}
		
		protected void OnClickButtonDeclineChallenge(GameObject sender)
		{
			//Rausfinden welcher der Parents, den PvpLobbyPlayerEntryViewBindings hat
			PvpChallengeEntryViewBindings challengeEntryViewBindings = sender.transform.parent.gameObject.GetComponent<PvpChallengeEntryViewBindings>();
			
			if (challengeEntryViewBindings != null && challengeEntryViewBindings.challengeVo != null) {
				DeclineChallenge(challengeEntryViewBindings.challengeVo.id);
			}
		}
		
		/// <summary>
		/// Each tick of the 5f timer increments the counter. The lobby is polled on every sixth
		/// tick (6, 12, 18 and so on), or on every tick while the chat state is not
		/// STATE_CHAT_READY. Once the controller is inactive, the next tick stops both timers.
		/// </summary>
		protected void OnTimerPlayerTimeRefreshTimer(Timer e) {
			if (activeController == false) {
				StopTimers ();
			} else {
				this.timerRefreshCounter++;
				if (this.timerRefreshCounter % 6 == 0 || playerDataStorageVo.chatCurrentState != ChatControllerBase.STATE_CHAT_READY) {
					GetLobbyCacheData();
				}
			}
		}

		/// <summary>
		/// On each tick of the 1f timer, the own challenge and every shown incoming challenge count
		/// down by one. The labels show at least 0, while the stored value may go negative until
		/// the next snapshot replaces it. Every used row has a challengeVo, because a row gets one
		/// when it leaves the pool and loses it only after leaving the used list.
		/// </summary>
		protected void OnTimerGuiNumberRefreshTimer(Timer e) {
			if (activeController == false) {
				StopTimers ();
			} else {
				//Timer Herausforderung an mich
				if (this.ownChallengeVo != null) {
					this.ownChallengeVo.remainingSeconds--;
					this.pvpLobbyViewBindings.labelOwnChallengeTimer.text = Math.Max(this.ownChallengeVo.remainingSeconds, 0).ToString();
				}
				
				//Timer Herausforderungen von anderen
				for (int i=0; i < this.usedChallengeUIComponents.Count; i++) {
					this.usedChallengeUIComponents[i].challengeVo.remainingSeconds--;
					this.usedChallengeUIComponents[i].labelTimer.text = Math.Max(this.usedChallengeUIComponents[i].challengeVo.remainingSeconds, 0).ToString();
				}
				
				//Inaktiv-Benachrichtigu.
				inactiveUserCounter++;
				const int MAX_SESSION_INACTIVE_USER_SECONDS = 120;//sec
				// The warning appears once the counter passes half of 120, with the remaining
				// count clamped at 0: counter 61 shows 59, counter 121 shows 0. Past 120 the home
				// menu event is dispatched.
				if (inactiveUserCounter > MAX_SESSION_INACTIVE_USER_SECONDS / 2) {
					NGUITools.SetActive(this.pvpLobbyViewBindings.labelInactivityWarning.gameObject, true);

					int remainingInactivitySeconds = MAX_SESSION_INACTIVE_USER_SECONDS - inactiveUserCounter;
					if (remainingInactivitySeconds < 0) {
						remainingInactivitySeconds = 0;
					}

					G.Message(this.pvpLobbyViewBindings.labelInactivityWarning, "pvp.lobby.leaveWarning", remainingInactivitySeconds);
				} else {
					NGUITools.SetActive(this.pvpLobbyViewBindings.labelInactivityWarning.gameObject, false);
				}
				
				//Inaktiv-Abmeldung.
				if (inactiveUserCounter > MAX_SESSION_INACTIVE_USER_SECONDS) {
					radialMenuHelper.DispatchEvent(new GlobalEvent(GlobalEvent.MENU_HOME));
				}
			}
		}
		
		/// <summary>
		/// Leaves the lobby first; any later LeaveLobbyIntern call, for example from
		/// ProcessMenuSceneChange, then does nothing because inPvpLobby is already false.
		/// </summary>
		protected void OnClickButtonTabAutomatch(GameObject sender) {
				LeaveLobbyIntern ();
				radialMenuHelper.DispatchEvent(GlobalEvent.MENU_RANKED_PVP);
		}
		
		/// <summary>
		/// Input hook for inactivity: a held left mouse button resets the counter; the hook
		/// detaches itself once the controller is inactive.
		/// </summary>
		protected void OnGlobalCustomInput() {
			if (activeController == false) {
				UICamera.onCustomInput -= OnGlobalCustomInput;
				return;
			}
			
			bool mouseDown = Input.GetMouseButton(0);
			
			if (mouseDown == true) {
				inactiveUserCounter = 0;
			}
		}
		
		/// <summary>
		/// Maps selector entry ids to the rules value sent with new challenges: -1 and 1 give 0, 2
		/// gives 1, 3 gives 2; any other id keeps the previous value.
		/// </summary>
		protected void OnSelectStartRule(ListEntry selectedEntry) {
			if (selectedEntry.id == -1 || selectedEntry.id == 1) {
				this.startRule = 0;
			} else if (selectedEntry.id == 2) {
				this.startRule = 1;
			} else if (selectedEntry.id == 3) {
				this.startRule = 2;
			}
		}
	}	
}
