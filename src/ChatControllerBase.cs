/*
 * Base controller for the in-game chat, shared by subclasses that supply the layout and message
 * views through abstract methods. ConnectToChatServer opens the socket, OnChatServerEvent logs in
 * on connect, and OnChatServerMessage drives the login result, room data, user joins and leaves,
 * and incoming messages. When a socket login fails, a fresh access token is requested over the
 * game server and the login is retried. Every change of the state property updates the error label
 * and is copied into the player data. Blocked users are kept in one dictionary that filters the
 * user list, the message list and the ids sent with each login.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

namespace Dorrefen
{
	public abstract class ChatControllerBase : BaseController
	{
		protected const bool AUTO_ACTIVE_ON_UNITY_EDITOR = false; // chat only working on android/ios or with left menu maximized

		public const string STATE_CHAT_DISABLED_EDITOR_ONLY 				= "STATE_CHAT_DISABLED_EDITOR_ONLY";
		public const string STATE_DISABLED_BY_USER 							= "STATE_DISABLED_BY_USER";
		public const string STATE_NOT_ACTIVATED_YET 						= "STATE_NOT_ACTIVATED_YET";
		public const string STATE_NO_CONNECTION 							= "STATE_NO_CONNECTION";
		public const string STATE_TRY_TO_LOGIN 								= "STATE_TRY_TO_LOGIN";
		public const string STATE_CHAT_READY 								= "STATE_CHAT_READY";
		public const string STATE_INVALID_LOGIN_FIRST_TRY 					= "STATE_INVALID_LOGIN_FIRST_TRY";
		public const string STATE_INVALID_LOGIN_DATA_CHAT_DISABLED 			= "STATE_INVALID_LOGIN_DATA_CHAT_DISABLED";
		public const string STATE_CHAT_DISABLED								= "STATE_CHAT_DISABLED";
		public const string STATE_BANNED 									= "STATE_BANNED";

		protected const string PREF_CHAT_DISABLED_MODE 						= "CHAT_DISABLED_MODE";

		/// <summary>
		/// Listeners are invoked only when PVP lobby data for this server arrives; the null check
		/// in OnChatServerMessage allows it to have no subscribers.
		/// </summary>
		public GlobalChatEventDelegate onChatEvent;

		protected GlobalBaseChatViewBindings baseViewBindings;
		protected ChatServerCommunicator chatServerCom;

		/// <summary>
		/// When true, user-list and state changes redraw the overlay at once; when false,
		/// UpdateUserList and UpdateLayout are skipped on those events.
		/// </summary>
		protected bool chatOverlay = false;

		protected CustomList<ChatPlayerEntryViewBindings> whisperTargetPlayerEntries;
		/// <summary>
		/// Keyed by blocked user id with the user name as value; its keys are sent with every
		/// LoginSocket call through GetBlockUserIds.
		/// </summary>
		protected CustomDictionary<string,string> blockedUsersDict;
		protected CustomList<ChatMessageVo> chatMessages;

		protected ChatUserVo selectedWhisperTarget;
		/// <summary>
		/// Set by ShowPlayerActionPopup and read by the whisper and block buttons of the player
		/// action popup.
		/// </summary>
		protected ChatUserVo lastClickedPlayer;
		protected ChatRoomVo [] globalRoomData;
		/// <summary>
		/// Stays null until the first localRoomInfo message; the join and leave handlers skip their
		/// work while it is null.
		/// </summary>
		protected ChatRoomVo localRoomData;

		protected bool inPvpLobbyDataChannel 		= false;
		protected string battleOpponentUserId;
		protected string battleOpponentUserName;

		/// <summary>
		/// Set by a loginRequired message and resent once the room info arrives, if that happens
		/// within two seconds of textToRepeatTimestamp.
		/// </summary>
		protected string textToRepeat;
		protected DateTime textToRepeatTimestamp = DateTime.MinValue;
		/// <summary>
		/// Spam protection: a new message is refused while less than 1.5 seconds have passed since
		/// this timestamp.
		/// </summary>
		protected DateTime lastOwnMessageTimestamp = DateTime.MinValue;

		protected Timer pingTimer;
		protected string _state				= STATE_NOT_ACTIVATED_YET;
		/// <summary>
		/// Remembers which radio button was active before battle mode so DisableBattleMode can
		/// restore it.
		/// </summary>
		protected UIToggle lastNonPvpTarget;
		protected bool chatDisabledByUser	= false; // can only be deactivated when not ingame
		/// <summary>
		/// Allows one automatic reconnect after a disconnect; it is set back to true only by a
		/// successful socket login.
		/// </summary>
		protected bool autoConnectAfterDisconnect = true;


		public ChatControllerBase(PlayerDataStorageVo playerDataVo,
			GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper,
			MonoBehaviour parentCoroutineObj) : base(gameServerCommunicator, radialMenuHelper, null, null, null, playerDataVo, null)
		{
			// The view bindings must already be in the scene, because every later UI call goes
			// through them.
			baseViewBindings = UnityEngine.Object.FindObjectOfType<GlobalBaseChatViewBindings>();
			chatServerCom = new ChatServerCommunicator(parentCoroutineObj, "https://chat.server.example:443");

			if (baseViewBindings == null)
			{
				Debug.LogError("ERROR: GUI-ELEMENTS FOR CHAT MUST BE IN THE SCENE. CREATE MENU CONTROLLER BEFORE");
			}
			NGUITools.SetActiveSelf(baseViewBindings.panelChatMaximized.gameObject, false);
			NGUITools.SetActive(baseViewBindings.radioButtonToBattleOpponent.gameObject, false);

			// Created here but started only by ConnectToChatServer, after a connect attempt has
			// begun.
			pingTimer = new Timer(300f, null); // ping every 5 minutes: 300

			// Goes through the state setter, so the error label and
			// playerDataStorageVo.chatCurrentState are set from the start.
			state = STATE_NOT_ACTIVATED_YET;
			activeController = true; 
			blockedUsersDict = new CustomDictionary<string, string>();
			chatMessages = new CustomList<ChatMessageVo>();
			whisperTargetPlayerEntries = new CustomList<ChatPlayerEntryViewBindings>();


			// Must run last, because it hooks handlers onto chatServerCom, pingTimer and the view
			// bindings created above.
			AddSharedEventListeners();
		}


		protected abstract void UpdateLayout();
		protected abstract void ShowChatOverlay();
		protected abstract void HideChatOverlay();
		protected abstract void ResetChatEntrys();
		protected abstract void UpdateChatOverlayMessageEntries();
		protected abstract void UpdateUserList();
		protected abstract void AddChatMessage(string type, string sendingUserId, string entryUserId, string entryUserName, string text);
		protected abstract void AddEventListenersForPlayerEntry(ChatPlayerEntryViewBindings chatPlayerEntry, GameObject usedParent);

		public virtual void ProcessMenuNavigationOpened()
		{
			NGUITools.SetActiveSelf(baseViewBindings.gameObject, false);
		}
		
		public virtual void ProcessMenuNavigationClosed()
		{			
			NGUITools.SetActiveSelf(baseViewBindings.gameObject, true);
		}

		/// <summary>
		/// A stored value of 1 means the user turned chat off; the default 0 keeps it enabled.
		/// ConnectToChatServer reads the resulting flag.
		/// </summary>
		protected virtual void InitSavedSettings()
		{			
			int chatSetting = PlayerPrefs.GetInt(PREF_CHAT_DISABLED_MODE, 0);
			chatDisabledByUser = chatSetting == 1 ? true : false;
		}

		/// <summary>
		/// Subscribes once to server messages, server events, the ping timer and every shared UI
		/// control; the four radio buttons share one handler.
		/// </summary>
		protected void AddSharedEventListeners()
		{
			chatServerCom.onChatServerMessage += OnChatServerMessage;
			chatServerCom.onChatServerEvent += OnChatServerEvent;

			pingTimer.onTimer += OnTimerPingTimer;

			UIEventListener.Get(baseViewBindings.spriteGlassPaneChatBackground.gameObject).onClick 		+= OnClickSpriteGlassPaneBackground;
			UIEventListener.Get(baseViewBindings.buttonChatTryAgain.gameObject).onClick 				+= OnClickButtonChatTryAgain;
			UIEventListener.Get(baseViewBindings.buttonWhisperToPlayer.gameObject).onClick 				+= OnClickButtonWhisperToPlayer;
			UIEventListener.Get(baseViewBindings.buttonBlockPlayer.gameObject).onClick 					+= OnClickButtonBlockPlayer;
			UIEventListener.Get(baseViewBindings.buttonOpenWhisperDropdown.gameObject).onClick 			+= OnClickButtonWhisperTarget;

			UIEventListener.Get(baseViewBindings.radioButtonToRoom.gameObject).onClick 					+= OnClickRadioButton;
			UIEventListener.Get(baseViewBindings.radioButtonToPlayer.gameObject).onClick 				+= OnClickRadioButton;
			UIEventListener.Get(baseViewBindings.radioButtonToBattleOpponent.gameObject).onClick		+= OnClickRadioButton;
			UIEventListener.Get(baseViewBindings.radioButtonToGuild.gameObject).onClick					+= OnClickRadioButton;
			baseViewBindings.inputNewMessages.onSubmit.Add(new EventDelegate(OnSubmitInputNewMessage));

			UIEventListener.Get(baseViewBindings.popupListRooms.gameObject).onClick 					+= OnClickPopupListRooms;
			baseViewBindings.popupListRooms.onChange.Add(new EventDelegate(OnChangePopupListRooms));
		}

		/// <summary>
		/// Has an effect only when already logged in. Both lists are replaced before the new login,
		/// so GetBlockUserIds sends an empty array. The stored chat credentials are reused without
		/// requesting a new token.
		/// </summary>
		public void ChangeChatUserAfterServerSwitch()
		{
			if (state == STATE_CHAT_READY)
			{
				chatMessages = new CustomList<ChatMessageVo>(); // reset chat messages
				blockedUsersDict = new CustomDictionary<string,string>();
				chatServerCom.LogoutUserAndDeleteToken();
				chatServerCom.LoginSocket (playerDataStorageVo.chatUserId, playerDataStorageVo.chatAccessToken, GetBlockUserIds());
			}
		}
		
		/// <summary>
		/// Checks run in order: disabled by the user, already ready, editor with the chat panel not
		/// maximized, then a banned token. Only when none of these applies does it set
		/// STATE_NO_CONNECTION, open the socket and start the ping timer. The login itself follows
		/// later, from the CONNECT_EVENT in OnChatServerEvent.
		/// </summary>
		public virtual void ConnectToChatServer() 
		{
			if (chatDisabledByUser) 
			{
				state = STATE_CHAT_DISABLED;
				return;
			}
			if (state == STATE_CHAT_READY) 
			{
				return; // already connected
			}

			// disable chat validation while in Unity Editor when chat is not maximized... would block iPhone -> weird
			if (((Application.isEditor)) && !baseViewBindings.panelChatMaximized.gameObject.activeSelf)
			{
				state = STATE_CHAT_DISABLED_EDITOR_ONLY;
				return;
			}
			
			if (playerDataStorageVo.chatAccessToken == "BANNED") 
			{ // show red text... user is banned for some time from the chat server
				state = STATE_BANNED;
				return;
			}
			
			state = STATE_NO_CONNECTION;
			chatServerCom.Connect();

			pingTimer.Start();
		}

		/// <summary>
		/// The state is set first, so the label shows the disabled state before the communicator is
		/// shut down.
		/// </summary>
		public void CloseAndDisponse() 
		{
			state = STATE_CHAT_DISABLED;
			chatServerCom.CloseAndDisponse();
		}

		protected override void AddShowExitGameListener()
		{
			// not needed here.. already called from OptionMeneView2D
		}


		/// <summary>
		/// Copies the dictionary keys into an array in enumeration order. With two blocked users it
		/// returns an array of length 2, and with none it returns an empty array.
		/// </summary>
		protected string[] GetBlockUserIds() {
			string[] blockUserIds = new string[blockedUsersDict.Count];
			int count = 0;
			foreach(var userId in blockedUsersDict.Keys) {
				blockUserIds[count] = userId;
				count++;
			}
			return blockUserIds;
		}

		/// <summary>
		/// Coroutine started from the try-again button: it shows the first-try login state, waits
		/// two seconds, then requests a new access token.
		/// </summary>
		protected IEnumerator DelayedLoginTry() 
		{
			state = STATE_INVALID_LOGIN_FIRST_TRY;
			yield return new WaitForSeconds(2);
			CreateNewChatAccessToken();
		}

		/// <summary>
		/// Builds a new list rather than removing items in place. Messages with a null entryUserId,
		/// such as server notices, are always kept. Both message views are then rebuilt from the
		/// filtered list.
		/// </summary>
		protected void FilterBlockedMessages()
		{
			CustomList<ChatMessageVo> filterdList = new CustomList<ChatMessageVo>();

			foreach (ChatMessageVo chatMessageVo in chatMessages) 
			{
				if (chatMessageVo.entryUserId == null || !blockedUsersDict.ContainsKey(chatMessageVo.entryUserId)) { 
					filterdList.Add(chatMessageVo);
				}
			}

			chatMessages = filterdList;
			ResetChatEntrys ();
			UpdateChatOverlayMessageEntries();
		}


		/// <summary>
		/// Replaces the local room's user list with a copy that leaves out every blocked id, then
		/// redraws it.
		/// </summary>
		protected void FilterBlockedUsers()
		{
			CustomList<ChatUserVo> filterdList = new CustomList<ChatUserVo>();
			
			foreach (ChatUserVo chatUserVo in localRoomData.userList) 
			{
				if (!blockedUsersDict.ContainsKey(chatUserVo.userId)) { 
					filterdList.Add(chatUserVo);
				}
			}
			
			localRoomData.userList = filterdList;
			UpdateUserList();
		}


		public void JoinPvpLobbyDataChannel(string serverId, string debugPlayerId) 
		{
			chatServerCom.JoinPvpLobbyDataChannel(serverId, debugPlayerId);
		}

		public void LeavePvpLobbyDataChannel(string serverId, string debugPlayerId) 
		{
			chatServerCom.LeavePvpLobbyDataChannel(serverId, debugPlayerId);
		}


		/// <summary>
		/// Asks the game server for fresh chat credentials; the reply goes to
		/// ProcessCreateNewChatAccessToken.
		/// </summary>
		protected void CreateNewChatAccessToken() 
		{
			string serverFunction = "home/createNewChatAccessToken";
			
			gameServerCommunicator.ResetDoubleClickRequestProtection(); // would be blocked otherwise since menus have been opened shortly after startup
			gameServerCommunicator.ProcessJSONHttpQuery(serverFunction, null, ProcessCreateNewChatAccessToken, true);
		}
		
		
		/// <summary>
		/// On success the new token, chat user id and guild id are stored in the player data before
		/// LoginSocket is called with them. On any response error, chat is marked as disabled
		/// because of invalid login data.
		/// </summary>
		protected void ProcessCreateNewChatAccessToken(Response response) 
		{
			CreateNewChatAccessTokenVo responseCast;
			if (!CheckResponseError<CreateNewChatAccessTokenVo>(response, out responseCast, true)) 
			{
				playerDataStorageVo.chatAccessToken		= responseCast.data.chatAccessToken;
				playerDataStorageVo.chatUserId			= responseCast.data.chatUserId;
				playerDataStorageVo.chatGuildId			= responseCast.data.chatGuildId;
				chatServerCom.LoginSocket(playerDataStorageVo.chatUserId, playerDataStorageVo.chatAccessToken, GetBlockUserIds());
			}
			else // here we should display a message that login to the chat was not possible
			{			
				state = STATE_INVALID_LOGIN_DATA_CHAT_DISABLED;
			}
		}


		/// <summary>
		/// On connect, it logs in with the stored credentials when both are present; otherwise it
		/// first fetches a token. On disconnect, it reconnects at most once until the next
		/// successful login turns autoConnectAfterDisconnect back on.
		/// </summary>
		protected void OnChatServerEvent(string type) 
		{
			switch (type) {
				case "CONNECT_EVENT":
					state = STATE_TRY_TO_LOGIN;
					if (playerDataStorageVo.chatUserId != null && playerDataStorageVo.chatAccessToken != null) {
						chatServerCom.LoginSocket(playerDataStorageVo.chatUserId, playerDataStorageVo.chatAccessToken, GetBlockUserIds());
					}
					else
					{
						CreateNewChatAccessToken();
					}
					break;
				case "DISCONNECT_EVENT":
					state = STATE_NO_CONNECTION;
					if (autoConnectAfterDisconnect) {
						autoConnectAfterDisconnect = false;
						ConnectToChatServer();
					}
					break;
				default:
					break;
			}
		}

		
		protected void OnChatServerMessage(string type, object data) 
		{
			switch (type) {
				// A failed login while in STATE_TRY_TO_LOGIN fetches a new token and moves to
				// STATE_INVALID_LOGIN_FIRST_TRY. A second failure from that state gives up with
				// STATE_INVALID_LOGIN_DATA_CHAT_DISABLED. Success re-arms the automatic reconnect.
				case "loginSocketResponse":
					LoginSocketResponseVo.InnerDataClass dataResponse = (LoginSocketResponseVo.InnerDataClass)data;
					if (!dataResponse.success) 
					{ 
						if (state == STATE_TRY_TO_LOGIN) {
							CreateNewChatAccessToken();
							state = STATE_INVALID_LOGIN_FIRST_TRY;
						} else {
							state = STATE_INVALID_LOGIN_DATA_CHAT_DISABLED;
						}
					} 
					else 
					{
						state = STATE_CHAT_READY;
						autoConnectAfterDisconnect = true;
					}
					break;			
				// Keeps the text that failed to send so it can be resent after the new login puts
				// the user back into a room.
				case "loginRequired":
					LoginRequiredVo.InnerDataClass loginRequiredData = (LoginRequiredVo.InnerDataClass)data;
					textToRepeatTimestamp = DateTime.Now;
					textToRepeat = loginRequiredData.textToRepeat;
					state			= STATE_INVALID_LOGIN_FIRST_TRY;
					CreateNewChatAccessToken();
					break;	
				// Lobby data for another server id is dropped; otherwise its JSON string is passed
				// on inside a ChatEvent.
				case "receivePvpLobbyData":
					ReceivePvpLobbyDataVo.InnerDataClass pvpLobbyDataCast = (ReceivePvpLobbyDataVo.InnerDataClass)data;
					if (pvpLobbyDataCast.targetServerId != GlobalAppSettings.serverId) { 
						return; // not for this server
					}

					ChatEvent chatEvent = new ChatEvent("PVP_LOBBY_DATA_RECEIVED");
					chatEvent.pvpCompleteLobbyDataJSONString = pvpLobbyDataCast.pvpCompleteLobbyDataJSONString;

					if (onChatEvent != null) 
					{
						onChatEvent.Invoke(chatEvent);
					}
					break;
				case "globalRoomInfo":
					globalRoomData = (ChatRoomVo[])data;
					UpdateRoomList();
					break;
				// Sorts the user list on arrival and shows the localized room name in the popup
				// list. It also redraws the user list even when the overlay is off.
				case "localRoomInfo":
					localRoomData = (ChatRoomVo)data;
					localRoomData.InitAndSortUserListFormUserArray();
					string newRoomText = G.GetMessageText("chat.room", localRoomData.displayName);
					baseViewBindings.popupListRooms.value = newRoomText;
					UpdateUserList();
					if (textToRepeat != null) 
					{ // kann aktuell eigentlich nur im Public Room passieren... Wenn sich ein User im Private Room einloggt: Passwort-Dialog und Confirm setzen!
						// Example: with a timestamp of 10:00:00, room info at 10:00:01.5 resends
						// the text, but at 10:00:03 it is dropped. Either way the text is cleared.
						if (textToRepeatTimestamp.AddSeconds(2) > DateTime.Now) { // max 2 Sekunden warten bis es nicht mehr wiederholt wird
							Debug.Log ("nachricht nach erneutem Login wiederholt");
							chatServerCom.SendRoomMessage(textToRepeat);
						}
						textToRepeat = null;
					}
					break;
				case "localRoomUserJoined":
					LocalRoomUserJoinedVo.InnerDataClass localRoomUserVo = (LocalRoomUserJoinedVo.InnerDataClass)data;
					if (localRoomData == null) {
						break; // no room defined yet
					}
					// A joining user who is blocked is never added, so the list stays filtered
					// without calling FilterBlockedUsers.
					if (!blockedUsersDict.ContainsKey(localRoomUserVo.user.userId)) 
					{
						localRoomData.InsertChatUser(localRoomUserVo.user);
						if (chatOverlay) { UpdateUserList(); }
					}
					break;
				case "localRoomUserLeft":
					LocalRoomUserJoinedVo.InnerDataClass localRoomUserLeftVo = (LocalRoomUserJoinedVo.InnerDataClass)data;
					if (localRoomData == null) {
						break; // no room defined yet
					}
					// Removes only the first entry with a matching id. If that user was the
					// whisper target, the target and its button label are cleared too.
					for (int i = 0;i < localRoomData.userList.Count; i++) {
						if (localRoomData.userList[i].userId == localRoomUserLeftVo.user.userId) {
							localRoomData.userList.RemoveAt(i);
							if (selectedWhisperTarget != null && selectedWhisperTarget.userId == localRoomUserLeftVo.user.userId) {
								selectedWhisperTarget = null;
								baseViewBindings.buttonOpenWhisperDropdown.GetComponentInChildren<UILabel>().text = string.Empty;
							}
							break;
						}
					}
					if (chatOverlay) { UpdateUserList(); }
					break;
				case "receiveServerMessage":
					ReceiveServerMessageVo.InnerDataClass messageData = (ReceiveServerMessageVo.InnerDataClass)data;
					// A null targetServer is treated as a message for every server.
					if (messageData.targetServer != null && messageData.targetServer != GlobalAppSettings.serverId) {
						return; // not for this server - send by another room
					}	
					string converted = G.GetMessageText(messageData.text);
					AddChatMessage(type, null, null, null, converted);
					break;				
				case "receiveRoomMessage":
					ReceiveRoomMessageVo.InnerDataClass roomMessageVo = (ReceiveRoomMessageVo.InnerDataClass)data;
					if (!CheckValidTargetServer(roomMessageVo)) {
						return; // not for this server - send by another room
					}				
					// Messages that name a room are dropped when they differ from the current
					// room. Messages without a room, or arriving before any room data, are shown.
					if (roomMessageVo.targetRoom != null && localRoomData != null && localRoomData.roomName != roomMessageVo.targetRoom) {
						return; // not for this room - send by another room
					}				
					AddChatMessage(type, roomMessageVo.user.userId, roomMessageVo.user.userId, roomMessageVo.user.userName, roomMessageVo.text);
					break;
				case "receiveGuildMessage":
					ReceiveRoomMessageVo.InnerDataClass guildMessageVo = (ReceiveRoomMessageVo.InnerDataClass)data;
					// Only messages for the user's own chat guild id are shown.
					if (guildMessageVo.targetGuildId != playerDataStorageVo.chatGuildId ) {
						return; // not for this user <- room
					}	
					AddChatMessage(type, guildMessageVo.user.userId, guildMessageVo.user.userId, guildMessageVo.user.userName, guildMessageVo.text);
					break;
				case "receivePrivateMessage":
				case "receiveBattleMessage":
					ReceiveRoomMessageVo.InnerDataClass whisperMessageVo = (ReceiveRoomMessageVo.InnerDataClass)data;
					AddChatMessage(type, whisperMessageVo.user.userId, whisperMessageVo.user.userId, whisperMessageVo.user.userName, whisperMessageVo.text);
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// On the DEV server id every message passes; elsewhere targetServer must equal this server
		/// id.
		/// </summary>
		private bool CheckValidTargetServer(ReceiveRoomMessageVo.InnerDataClass messageVo) 
		{
			if (GlobalAppSettings.serverId != "DEV"
			&& messageVo.targetServer != GlobalAppSettings.serverId) {
				return false; // not for this server - send by another room
			}
			return true;
		}


		/// <summary>
		/// The setter copies the value into the player data, shows the matching localized error
		/// text, and clears the label for ready, disabled and not-yet-activated states. It hides
		/// the label while chat is disabled by the user, and redraws the layout only when the
		/// overlay is shown.
		/// </summary>
		public string state 
		{
			get { return _state; }
			set
			{
				_state = value;
				playerDataStorageVo.chatCurrentState = value;
				switch(_state) 
				{
					case STATE_CHAT_DISABLED_EDITOR_ONLY:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.disabledInUnityEditor");
						break;
					case STATE_NO_CONNECTION:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.stateNoConnection");
						break;
					case STATE_TRY_TO_LOGIN:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.stateTryToLogin");
						break;
					case STATE_INVALID_LOGIN_FIRST_TRY:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.stateTryToLogin");
						break;
					case STATE_INVALID_LOGIN_DATA_CHAT_DISABLED:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.stateInvalidLogin1");
						break;
					case STATE_BANNED:
						G.Message(baseViewBindings.labelChatErrorMessage, "chat.banned");
						break;
					default:
						baseViewBindings.labelChatErrorMessage.text = string.Empty; // chat ready
						break;
				}
				
				if (chatDisabledByUser) 
				{
					NGUITools.SetActive(baseViewBindings.labelChatErrorMessage.gameObject, false);
				} 
				else 
				{
					NGUITools.SetActive(baseViewBindings.labelChatErrorMessage.gameObject, true);
				}

				if (chatOverlay) {
					UpdateLayout();
				}
			}
		}


		/// <summary>
		/// Records which of player, room or guild was selected. If none of them was,
		/// lastNonPvpTarget keeps its previous value.
		/// </summary>
		public virtual void ActivatePvpBattleMode(string battleOpponentUserId, string battleOpponentUserName) 
		{
			this.battleOpponentUserId 	= battleOpponentUserId;
			this.battleOpponentUserName = battleOpponentUserName;

			if (baseViewBindings.radioButtonToPlayer.value)
			{
				lastNonPvpTarget = baseViewBindings.radioButtonToPlayer;
			}
			else if (baseViewBindings.radioButtonToRoom.value)
			{
				lastNonPvpTarget = baseViewBindings.radioButtonToRoom;
			}
			else if (baseViewBindings.radioButtonToGuild.value)
			{
				lastNonPvpTarget = baseViewBindings.radioButtonToGuild;
			}
		}


		/// <summary>
		/// If the battle radio button was active, the remembered target and its text color are
		/// restored, with the room button as the fallback. The battle button is then turned off and
		/// hidden either way.
		/// </summary>
		public virtual void DisableBattleMode() 
		{
			battleOpponentUserId 	= null;
			battleOpponentUserName 	= null;

			if (baseViewBindings.radioButtonToBattleOpponent.value) 
			{
				if (lastNonPvpTarget != null)
				{
					if (lastNonPvpTarget == baseViewBindings.radioButtonToRoom)
					{
						ChangeTextColorToRoomMessage();
					}
					else if (lastNonPvpTarget == baseViewBindings.radioButtonToGuild)
					{
						ChangeTextColorToGuildMessage();
					}
					else if (lastNonPvpTarget == baseViewBindings.radioButtonToPlayer)
					{
						ChangeTextColorToPrivateMessage();
					}

					lastNonPvpTarget.value = true;
				}
				else
				{
					baseViewBindings.radioButtonToRoom.value = true;
					ChangeTextColorToRoomMessage();
				}
			}

			baseViewBindings.radioButtonToBattleOpponent.value = false;	
			NGUITools.SetActive(baseViewBindings.radioButtonToBattleOpponent.gameObject, false);
		}



		/// <summary>
		/// Each room name is formatted through the localized "chat.room" text;
		/// OnChangePopupListRooms relies on that same format to map a choice back to its room.
		/// </summary>
		protected virtual void UpdateRoomList()
		{
			CustomList<string> roomDisplayNames = new CustomList<string>();
			for (int i = 0; i < globalRoomData.Length; i++) 
			{
				string roomDisplayText = G.GetMessageText("chat.room", globalRoomData[i].displayName);
				roomDisplayNames.Add(roomDisplayText);
			}
			baseViewBindings.popupListRooms.items = roomDisplayNames;
		}

		
		/// <summary>
		/// Clicks on the user's own entry or on a null id are ignored. The name is looked up in the
		/// local room list and stays null if the user is not found. The popup keeps its x position
		/// and takes the y of the clicked entry.
		/// </summary>
		protected void ShowPlayerActionPopup(string userId, float yPosition)
		{
			if (playerDataStorageVo.chatUserId == userId || userId == null)
			{
				return;
			}

			string userName = null;
			foreach (ChatUserVo chatUserVo in localRoomData.userList) 
			{
				if (chatUserVo.userId == userId) {
					userName = chatUserVo.userName;
					break;
				}
			}

			lastClickedPlayer = new ChatUserVo();
			lastClickedPlayer.userName = userName;
			lastClickedPlayer.userId = userId;
			
			baseViewBindings.labelActionPlayerName.text = userName;
			
			ShowBlockingGreyCollider(true);
			NGUITools.SetActiveSelf(baseViewBindings.panelPopupPlayerActions.gameObject, true);
			Vector3 localPos  = baseViewBindings.panelPopupPlayerActions.gameObject.transform.localPosition;
			localPos.y = yPosition;
			baseViewBindings.panelPopupPlayerActions.gameObject.transform.localPosition = localPos;
		}


		/// <summary>
		/// Reuses the entry objects from earlier calls. For example, with 3 entries and 5 users it
		/// adds ChatPlayerEntry3 and ChatPlayerEntry4; with 5 entries and 2 users it destroys the
		/// last 3.
		/// </summary>
		protected virtual void UpdateUserListIntern(CustomList<ChatPlayerEntryViewBindings> usedChatPlayerEntries, GameObject usedParent, int heightEntry)
		{
			//1. ensure that the correct about of entries are attached to the parent
			// add missing
			for (int i = usedChatPlayerEntries.Count;i < localRoomData.userList.Count; i++) 
			{
				GameObject entry 		= NGUITools.AddChild(usedParent.gameObject, baseViewBindings.prefabChatPlayerEntry);
				ChatPlayerEntryViewBindings playerEntryViewBindings = entry.GetComponent<ChatPlayerEntryViewBindings>();
				playerEntryViewBindings.name = "ChatPlayerEntry" + i.ToString();
				usedChatPlayerEntries.Add(playerEntryViewBindings);
				
				AddEventListenersForPlayerEntry(playerEntryViewBindings, usedParent);
			}
			// cut obsolete
			while (usedChatPlayerEntries.Count > localRoomData.userList.Count) 
			{
				ChatPlayerEntryViewBindings entry = usedChatPlayerEntries[usedChatPlayerEntries.Count-1];
				UnityEngine.Object.Destroy(entry.gameObject);
				entry.labelPlayer = null;
				entry.spriteAvatar = null;
				usedChatPlayerEntries.RemoveAt(usedChatPlayerEntries.Count-1);
			}
			
			//2. populate the entries with data (localRoomData.userList)
			for (int i = 0; i < localRoomData.userList.Count;i++) {
				ChatUserVo chatUserVo 				= localRoomData.userList[i];
				ChatPlayerEntryViewBindings entry 	= usedChatPlayerEntries[i];
				// Entries stack downward; with heightEntry 30, the entry at index 2 sits at y -60.
				entry.gameObject.transform.localPosition = new Vector3(0, -i*heightEntry, 0);
				entry.labelPlayer.text 				= chatUserVo.userName;
				entry.userId 						= chatUserVo.userId;
				// Members of the user's own guild get their name wrapped in an NGUI color tag; the
				// check is skipped when the user has no guild id.
				if (playerDataStorageVo.chatGuildId != null && chatUserVo.guildId == playerDataStorageVo.chatGuildId) {
					entry.labelPlayer.text 			= "[33aa33]" + chatUserVo.userName + "[-]";
				}
			}
		}


		/// <summary>
		/// Example: with the room dropdown at depth 10, the pane goes to 9 for the room popup, so
		/// the dropdown stays on top. For the other popups it goes to 11, covering the dropdown.
		/// </summary>
		protected virtual void ShowBlockingGreyCollider(bool roomPopup)
		{
			// show grey panel behind roomList non-modal dialog so that if the user clicks next to it will close it
			if (roomPopup) {
				baseViewBindings.panelPopupChatGlassPane.depth 	= baseViewBindings.panelRoomDropdownBox.depth-1;
			} else {
				baseViewBindings.panelPopupChatGlassPane.depth 	= baseViewBindings.panelRoomDropdownBox.depth+1;
			}
			NGUITools.SetActiveSelf(baseViewBindings.panelPopupChatGlassPane.gameObject, true);
		}


		/// <summary>
		/// Closes every chat popup together with the grey pane, so any popup handler can call it
		/// without knowing which one is open.
		/// </summary>
		protected virtual void HideChatPopups()
		{
			baseViewBindings.popupListRooms.Close();
			NGUITools.SetActiveSelf(baseViewBindings.panelPopupChatGlassPane.gameObject, false);
			
			NGUITools.SetActiveSelf(baseViewBindings.panelWhisperTargetsDropdownBox.gameObject, false);
			NGUITools.SetActiveSelf(baseViewBindings.panelPopupPlayerActions.gameObject, false);
		}


		protected virtual void AdjustRoomPopupListColliders() 
		{
			// adjust collider size of Dropdown List, otherwise it would not react on clicks on its children 
			// which are INSIDE of the padding because the padding is not considered when adjustments are done within NGUIs UIDropDownList.
			// However padding can only be adjusted after the list has been opened + adjusting does only work with debugger 
			// otherwise updates to fast
			
			// find all the colliders in the popup list and resize
			
			GameObject list = GameObject.Find("Drop-down List");
			// Each collider's height grows by the popup's vertical padding, for example a height
			// of 20 with padding 4 becomes 24.
			BoxCollider[] colliders = list.GetComponentsInChildren<BoxCollider>();
			foreach (BoxCollider collider in colliders)
			{
				Vector3 currentSize = collider.size;
				currentSize.y += baseViewBindings.popupListRooms.padding.y;
				collider.size = currentSize;
			}
		}


		/// <summary>
		/// sent a ping to the chat server to check if the player is still online
		/// </summary>
		/// <param name="timer">Timer.</param>
		protected void OnTimerPingTimer(Timer timer) 
		{
			chatServerCom.PingSocket ();
		}
		

		/// <summary>
		/// The visibility of the grey pane decides whether this click opens the room list or closes
		/// all popups.
		/// </summary>
		protected void OnClickPopupListRooms(GameObject sender) 
		{
			if (!baseViewBindings.panelPopupChatGlassPane.gameObject.activeSelf) 
			{
				ShowBlockingGreyCollider(true);
			
				AdjustRoomPopupListColliders();
			}
			else
			{
				HideChatPopups();
			}
		}


		/// <summary>
		/// The chosen display text is matched against each room's formatted name to find the raw
		/// room name. Nothing happens before the first room info has arrived.
		/// </summary>
		protected void OnChangePopupListRooms() 
		{
			HideChatPopups();
				
			if (localRoomData == null) {
				return;
			}
			
			// convert displayName to raw roomName
			string roomName = string.Empty;
			for (int i = 0; i < globalRoomData.Length; i++) {
				
				string roomDisplayText = G.GetMessageText("chat.room", globalRoomData[i].displayName);
				
				if (baseViewBindings.popupListRooms.value == roomDisplayText) {
					roomName = globalRoomData[i].roomName;
					break;
				}
			}
			
			if (roomName != localRoomData.roomName) 
			{ // avoid unnecessary switching to the same room
				chatServerCom.ChangeRoom(roomName);
			}
		}


		/// <summary>
		/// Closes other popups before opening the whisper list, so only one popup is shown at a
		/// time; a second click closes it.
		/// </summary>
		protected virtual void OnClickButtonWhisperTarget(GameObject sender) 
		{			
			if (!baseViewBindings.panelWhisperTargetsDropdownBox.gameObject.activeSelf) 
			{
				HideChatPopups();
				ShowBlockingGreyCollider(false);
				NGUITools.SetActiveSelf(baseViewBindings.panelWhisperTargetsDropdownBox.gameObject, true);
			}
			else
			{
				HideChatPopups();
			}
		}


		/// <summary>
		/// In the editor-only state it simply retries the connection. Otherwise it runs
		/// DelayedLoginTry on the view bindings' MonoBehaviour, which waits two seconds and fetches
		/// a new token.
		/// </summary>
		protected void OnClickButtonChatTryAgain(GameObject sender) 
		{
			if (state == STATE_CHAT_DISABLED_EDITOR_ONLY) 
			{
				ConnectToChatServer();
			} 
			else 
			{
				baseViewBindings.StartCoroutine(DelayedLoginTry());
			}
		}


		protected void OnSubmitInputNewMessage() 
		{		
			bool readyForChat = _state == STATE_CHAT_READY ? true : false;
			// Empty input, a chat that is not ready, or input starting with "#DEBUG" all return
			// without sending anything and without touching the spam timestamp.
			if (baseViewBindings.inputNewMessages.value == string.Empty || !readyForChat)
			{
				return;
			}

			if (baseViewBindings.inputNewMessages.value.StartsWith ("#DEBUG")) {
				return;
			}
			

			// Example: last message sent at 12.0 s and new one at 13.2 s gives a gap of 1.2 s,
			// which is at most 1.5, so it is refused with a local notice. A refused message does
			// not reset the timestamp.
			TimeSpan diffSpamProtection= DateTime.Now - lastOwnMessageTimestamp;
			if ((diffSpamProtection).TotalSeconds <= 1.5) {
				AddChatMessage("receiveServerMessage", null, null, null, G.GetMessageText("chat.spamProtection"));
				return;
			}
			
			lastOwnMessageTimestamp = DateTime.Now;


			// The radio buttons are checked in the order room, guild, battle, player; the first
			// selected one decides where the text goes.
			if (baseViewBindings.radioButtonToRoom.value) // send room message if nothing else is selected as chat target
			{ 				
				chatServerCom.SendRoomMessage(baseViewBindings.inputNewMessages.value);
				baseViewBindings.inputNewMessages.GetComponentInChildren<UILabel>().text = string.Empty;
				baseViewBindings.inputNewMessages.value = string.Empty;
			}
			else if (baseViewBindings.radioButtonToGuild.value) // send guild message
			{ 				
				chatServerCom.SendGuildMessage(baseViewBindings.inputNewMessages.value);
				baseViewBindings.inputNewMessages.GetComponentInChildren<UILabel>().text = string.Empty;
				baseViewBindings.inputNewMessages.value = string.Empty;
			} 
			else if (baseViewBindings.radioButtonToBattleOpponent.value) 
			{ //battle message activated due to pvp event
				chatServerCom.SendBattleMessage(battleOpponentUserId, baseViewBindings.inputNewMessages.value);
				// Battle and private messages are also added to the local list with the user's own
				// id as sender, so they appear in the user's own chat.
				AddChatMessage("receiveBattleMessage", playerDataStorageVo.chatUserId, battleOpponentUserId, battleOpponentUserName, baseViewBindings.inputNewMessages.value);
				baseViewBindings.inputNewMessages.value = string.Empty;
			}
			else if (baseViewBindings.radioButtonToPlayer.value) 
			{
				// With no whisper target, only a local notice is shown and the input text is kept.
				if (selectedWhisperTarget == null) 
				{
					AddChatMessage("receiveServerMessage", null, null, null, G.GetMessageText("chat.noTargetSelected"));
				} 
				else 
				{ // normal whisper message to player
					chatServerCom.SendPrivateMessage(selectedWhisperTarget.userId, baseViewBindings.inputNewMessages.value);
					AddChatMessage("receivePrivateMessage", playerDataStorageVo.chatUserId, selectedWhisperTarget.userId, selectedWhisperTarget.userName, baseViewBindings.inputNewMessages.value);
					baseViewBindings.inputNewMessages.value = string.Empty;
				}
			}
			
			HideChatPopups();
		}


		/// <summary>
		/// Takes the player from the last opened action popup and switches the radio buttons and
		/// text color to private messages by hand.
		/// </summary>
		protected void OnClickButtonWhisperToPlayer(GameObject sender) 
		{
			selectedWhisperTarget = lastClickedPlayer;
			baseViewBindings.buttonOpenWhisperDropdown.GetComponentInChildren<UILabel>().text = selectedWhisperTarget.userName;
			baseViewBindings.radioButtonToPlayer.value = true;
			baseViewBindings.radioButtonToRoom.value = false;
			baseViewBindings.radioButtonToBattleOpponent.value = false;
			baseViewBindings.radioButtonToGuild.value = false;
			ChangeTextColorToPrivateMessage();
			HideChatPopups();
		}
		
		
		/// <summary>
		/// Tells the server first, then adds the id to the local block dictionary only once. It
		/// clears the whisper target if that target was blocked, and filters both the user list and
		/// the messages.
		/// </summary>
		protected void OnClickButtonBlockPlayer(GameObject sender) 
		{
			chatServerCom.BlockUser(lastClickedPlayer.userId);
			if (!blockedUsersDict.ContainsKey(lastClickedPlayer.userId)) {
				blockedUsersDict.Add(lastClickedPlayer.userId, lastClickedPlayer.userName);
			}
			if (selectedWhisperTarget != null && selectedWhisperTarget.userId == lastClickedPlayer.userId) 
			{
				selectedWhisperTarget = null;
				baseViewBindings.buttonOpenWhisperDropdown.GetComponentInChildren<UILabel>().text = string.Empty;
			}
			FilterBlockedUsers();
			FilterBlockedMessages();
			
			HideChatPopups();
		}


		protected void OnClickWhisperTargetEntry(GameObject sender) 
		{			
			// The click comes from a child of the entry, so the bindings are read from the parent.
			ChatPlayerEntryViewBindings entry = sender.transform.parent.GetComponent<ChatPlayerEntryViewBindings>();
			if (playerDataStorageVo.chatUserId == entry.userId) 
			{
				// ignore clicking om your own name
				HideChatPopups();
				return;
			}

			selectedWhisperTarget = new ChatUserVo();
			selectedWhisperTarget.userName = entry.labelPlayer.text;
			selectedWhisperTarget.userId = entry.userId;

			baseViewBindings.buttonOpenWhisperDropdown.GetComponentInChildren<UILabel>().text = selectedWhisperTarget.userName;
			baseViewBindings.radioButtonToPlayer.value = true;
			baseViewBindings.radioButtonToRoom.value = false;
			baseViewBindings.radioButtonToBattleOpponent.value = false;
			baseViewBindings.radioButtonToGuild.value = false;
			ChangeTextColorToPrivateMessage();
			HideChatPopups();
		}


		protected void OnClickSpriteGlassPaneBackground(GameObject sender) 
		{
			HideChatPopups();
		}


		/// <summary>
		/// Sets exactly one radio button to true, the clicked one, then sets the input text color
		/// to match the selection; the room color is the fallback.
		/// </summary>
		protected virtual void OnClickRadioButton(GameObject sender) 
		{
			UIToggle clickedRadio = sender.GetComponent<UIToggle>();
			baseViewBindings.radioButtonToBattleOpponent.value = clickedRadio == baseViewBindings.radioButtonToBattleOpponent ? true : false;
			baseViewBindings.radioButtonToPlayer.value = clickedRadio == baseViewBindings.radioButtonToPlayer ? true : false;
			baseViewBindings.radioButtonToRoom.value = clickedRadio == baseViewBindings.radioButtonToRoom ? true : false;
			baseViewBindings.radioButtonToGuild.value = clickedRadio == baseViewBindings.radioButtonToGuild ? true : false;
			if (baseViewBindings.radioButtonToPlayer.value)
			{
				ChangeTextColorToPrivateMessage();
			}
			else if (baseViewBindings.radioButtonToGuild.value) 
			{
				ChangeTextColorToGuildMessage();
			}
			else if (baseViewBindings.radioButtonToBattleOpponent.value) 
			{
				ChangeTextColorToBattleOpponentMessage();
			}
			else
			{
				ChangeTextColorToRoomMessage();
			}
		}

		
		/// <summary>
		/// Text and caret share one color so the caret matches the selected message type.
		/// </summary>
		private void ChangeTextColorToBattleOpponentMessage()
		{
			baseViewBindings.inputNewMessages.activeTextColor 	= new Color(1.0f, 0.509f, 0.509f);
			baseViewBindings.inputNewMessages.caretColor 		= new Color(1.0f, 0.509f, 0.509f);

		}

		private void ChangeTextColorToGuildMessage()
		{
			baseViewBindings.inputNewMessages.activeTextColor 	= new Color(0.345f, 0.854f, 0.635f);
			baseViewBindings.inputNewMessages.caretColor 		= new Color(0.345f, 0.854f, 0.635f);
		}


		private void ChangeTextColorToPrivateMessage()
		{
			baseViewBindings.inputNewMessages.activeTextColor 	= new Color(1.0f, 0.913f, 0.741f);
			baseViewBindings.inputNewMessages.caretColor 		= new Color(1.0f, 0.913f, 0.741f);
		}


		private void ChangeTextColorToRoomMessage()
		{
			baseViewBindings.inputNewMessages.activeTextColor 	= new Color(0.847f, 0.929f, 1.0f);
			baseViewBindings.inputNewMessages.caretColor 		= new Color(0.847f, 0.929f, 1.0f);
		}

		
		/// <summary>
		/// Signature of onChatEvent listeners; each receives a single ChatEvent.
		/// </summary>
		public delegate void GlobalChatEventDelegate(ChatEvent globalEvent);
	}
}
