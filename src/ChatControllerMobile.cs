using System;
using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Use this class to show a chat that is only mobile friendly and supports Click&amp;Drag and shows chat messages all at once.
	/// </summary>
	internal class ChatControllerMobile : ChatControllerBase
	{
		protected const int MAX_CHAT_MESSAGE = 50;
		protected GlobalMobileChatViewBindings mobileViewBindings;

		//overlay elements:
		protected CustomList<ChatPlayerEntryViewBindings> playerEntries; //used for ClickAndDrag list of players
		protected CustomList<ChatTextEntryViewBindingsMobile> smallChatMessageEntries;
		protected CustomList<ChatTextEntryViewBindingsMobile> bigChatMessageEntries;
		protected bool showPlayers = true; //should the player list be visible?

		public ChatControllerMobile(PlayerDataStorageVo playerDataVo, GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, MonoBehaviour parentCoroutineObj) : base(playerDataVo, gameServerCommunicator, radialMenuHelper, parentCoroutineObj)
		{
			playerEntries = new CustomList<ChatPlayerEntryViewBindings>();
			smallChatMessageEntries = new CustomList<ChatTextEntryViewBindingsMobile>();
			bigChatMessageEntries = new CustomList<ChatTextEntryViewBindingsMobile>();

			//set blocked colliders:
			CustomList<Collider> blockedColliders = new CustomList<Collider>();
			// The chat background collider is handed to all three drag containers as a blocking
			// overlap.
			blockedColliders.Add(baseViewBindings.spriteGlassPaneChatBackground.collider);
			// Assumes exactly one GlobalMobileChatViewBindings in the scene; the lines below fail
			// if none is found.
			mobileViewBindings = GameObject.FindObjectOfType<GlobalMobileChatViewBindings>();
			mobileViewBindings.clickAndDragBigChatMessages.blockingOverlappingColliders = blockedColliders;
			mobileViewBindings.clickAndDragSmallChatMessages.blockingOverlappingColliders = blockedColliders;
			mobileViewBindings.clickAndDragChatPlayers.blockingOverlappingColliders = blockedColliders;

			mobileViewBindings.labelLastChatText.text = "";
			//add additional event listeners:
			AddMobileSpecificListeners();
		}

		/// <summary>
		/// Adds the mobile specific event listeners.
		/// </summary>
		protected void AddMobileSpecificListeners()
		{
			mobileViewBindings.clickAndDragWhisperTargets.onContainerVerticalDragComplete += this.OnContainerWhisperTargetsVerticalDragComplete;
			UIEventListener.Get(mobileViewBindings.buttonOpenChat.gameObject).onClick += this.OnClickButtonOpenChat;
			UIEventListener.Get(mobileViewBindings.labelLastChatText.gameObject).onClick += this.OnClickLabelLastChatText;
			UIEventListener.Get(mobileViewBindings.buttonCloseChat.gameObject).onClick += this.OnClickButtonCloseChat;
			UIEventListener.Get(mobileViewBindings.buttonToggleHorizontalChatView.gameObject).onClick += this.OnClickButtonToggleHorizontalChatView;
			mobileViewBindings.clickAndDragChatPlayers.onContainerVerticalDragComplete += this.OnContainerChatPlayersVerticalDragComplete;
		}

		/// <summary>
		/// Adds the event listeners for player entry.
		/// </summary>
		/// <param name="chatPlayerEntry">Chat player entry.</param>
		/// <param name="usedParent">in which parent was this entry added.</param>
		protected override void AddEventListenersForPlayerEntry(ChatPlayerEntryViewBindings chatPlayerEntry, GameObject usedParent)
		{
			// Entries are told apart by the parent they were added to: whisper-list entries pick a
			// whisper target, all others open the player action popup.
			if (usedParent == mobileViewBindings.clickAndDragWhisperTargets.gameObject)
			{
				UIEventListener.Get(chatPlayerEntry.labelPlayer.gameObject).onClick += this.OnClickWhisperTargetEntry;
			}
			else
			{
				UIEventListener.Get(chatPlayerEntry.labelPlayer.gameObject).onClick += this.OnClickPlayerListEntry;
			}
		}

		/// <summary>
		/// Updates the UI layout. (e.g. changes visibility)
		/// Used for: base and overlay
		/// </summary>
		protected override void UpdateLayout()
		{
			// Every control below depends on this; in any other state only the error label and,
			// for the two disabled states, the retry button show.
			bool isChatReady = _state == STATE_CHAT_READY;
			HideChatPopups();

			NGUITools.SetActive(baseViewBindings.labelChatErrorMessage.gameObject, !isChatReady);
			NGUITools.SetActive(baseViewBindings.buttonChatTryAgain.gameObject, _state == STATE_INVALID_LOGIN_DATA_CHAT_DISABLED || _state == STATE_CHAT_DISABLED_EDITOR_ONLY);

			NGUITools.SetActive(mobileViewBindings.panelSmallChatMessages.gameObject, isChatReady && showPlayers);
			NGUITools.SetActive(mobileViewBindings.spriteChatPlayersBackground.gameObject, isChatReady && showPlayers);
			NGUITools.SetActive(mobileViewBindings.panelChatPlayers.gameObject, isChatReady && showPlayers);
			NGUITools.SetActive(mobileViewBindings.panelBigChatMessages.gameObject, isChatReady && !showPlayers);
			NGUITools.SetActive(mobileViewBindings.buttonToggleHorizontalChatView.gameObject, isChatReady);

			NGUITools.SetActive(baseViewBindings.buttonOpenWhisperDropdown.gameObject, isChatReady);
			NGUITools.SetActive(baseViewBindings.popupListRooms.gameObject, isChatReady);
			NGUITools.SetActive(baseViewBindings.inputNewMessages.gameObject, isChatReady);
			NGUITools.SetActive(baseViewBindings.radioButtonToBattleOpponent.gameObject, isChatReady && battleOpponentUserId != null);
			NGUITools.SetActive(baseViewBindings.radioButtonToPlayer.gameObject, isChatReady);
			NGUITools.SetActive(baseViewBindings.radioButtonToRoom.gameObject, isChatReady);
			bool hasGuild = isChatReady && playerDataStorageVo.chatGuildId != null;
			NGUITools.SetActive(baseViewBindings.radioButtonToGuild.gameObject, isChatReady && hasGuild);
			// The toggle button moves to match the layout, and the user lists refresh in both
			// views, since the whisper dropdown is available in each.
			if (showPlayers)
			{
				mobileViewBindings.buttonToggleHorizontalChatView.transform.localPosition = new Vector3(552f, 687f, 0);
			}
			else
			{
				mobileViewBindings.buttonToggleHorizontalChatView.transform.localPosition = new Vector3(50f, 687f, 0);
			}
			if (isChatReady)
			{
				UpdateChatOverlayMessageEntries();
				UpdateUserList();
			}
		}

		/// <summary>
		/// Shows the chat overlay.
		/// </summary>
		protected override void ShowChatOverlay()
		{
			chatOverlay = true;
			// Layout is rebuilt after chatOverlay is set, because UpdateUserList returns early
			// while it is false.
			UpdateLayout();
			// Opening the overlay clears the preview, since its messages are now visible in the
			// list.
			mobileViewBindings.labelLastChatText.text = "";

			//show / hide elements:
			NGUITools.SetActive(baseViewBindings.panelChatMaximized.gameObject, true);
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInput.gameObject, true);
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInactive.gameObject, false);
		}

		/// <summary>
		/// Hides the chat overlay.
		/// </summary>
		protected override void HideChatOverlay()
		{
			chatOverlay = false;
			NGUITools.SetActiveSelf(baseViewBindings.panelChatMaximized.gameObject, false);
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInput.gameObject, false);
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInactive.gameObject, true);
			HideChatPopups();
		}

		/// <summary>
		/// Updates the user list.
		/// Used for: overlay
		/// </summary>
		protected override void UpdateUserList()
		{
			// Does nothing while closed; ShowChatOverlay refreshes it on open.
			if (!chatOverlay) return;
			// With no room data or no users the count label is blanked and the lists are left as
			// they are.
			if (localRoomData == null || localRoomData.userList.Count == 0)
			{
				baseViewBindings.labelUserCount.text = string.Empty;
				return;
			}
			UpdateUserListClickAndDrag(playerEntries, mobileViewBindings.clickAndDragChatPlayers);
			UpdateUserListClickAndDrag(whisperTargetPlayerEntries, mobileViewBindings.clickAndDragWhisperTargets);

			UpdateUserListVisibility(playerEntries, mobileViewBindings.clickAndDragChatPlayers.gameObject);
			UpdateUserListVisibility(whisperTargetPlayerEntries, mobileViewBindings.clickAndDragWhisperTargets.gameObject);

			// Count comes from the room's user list, not from the number of active entries.
			baseViewBindings.labelUserCount.text = G.GetMessageText("chat.usersonline", localRoomData.userList.Count.ToString());
		}

		/// <summary>
		/// Is called when the list of uses has to be updated.
		/// makes only those visible, which are on the screen (plus some for buffering)
		/// </summary>
		/// <param name="usedChatPlayerEntries">Used chat player entries.</param>
		/// <param name="usedParent">Used parent game object of all player entries.</param>
		protected virtual void UpdateUserListVisibility(CustomList<ChatPlayerEntryViewBindings> usedChatPlayerEntries, GameObject usedParent)
		{
			// Maps the container's scroll offset to a row index assuming 50 units per row;
			// starting 14 rows back keeps entries above the viewport active as a buffer. Example:
			// y = 1000 gives first index 20 - 14 = 6.
			int indexOfFirstMessageOnScreen = (int)((usedParent.transform.localPosition.y) / 50f) - 14;
			// The window spans MAX_CHAT_MESSAGE - 8 = 42 rows past the first index and the check
			// below is inclusive, so 43 rows stay active; with y = 1000 that is indexes 6 to 48.
			int indexOfPastLastMessageOnScreen = indexOfFirstMessageOnScreen + MAX_CHAT_MESSAGE - 8;
			for (int i = 0; i < usedChatPlayerEntries.Count; i++)
			{
				ChatPlayerEntryViewBindings chatPlayerEntry = usedChatPlayerEntries[i];
				if (i >= indexOfFirstMessageOnScreen && i <= indexOfPastLastMessageOnScreen)
				{
					NGUITools.SetActiveSelf(chatPlayerEntry.gameObject, true);
				}
				else
				{
					NGUITools.SetActiveSelf(chatPlayerEntry.gameObject, false);
				}
			}
		}

		/// <summary>
		/// Updates the user list click and drag.
		/// </summary>
		/// <param name="usedChatPlayerEntries">Used chat player entries.</param>
		/// <param name="usedParent">Used parent.</param>
		protected virtual void UpdateUserListClickAndDrag(CustomList<ChatPlayerEntryViewBindings> usedChatPlayerEntries, ClickAndDragContainer usedParent)
		{
			// Entries are rebuilt before the scroll limit is recomputed, so the limit reflects the
			// current user count.
			UpdateUserListIntern(usedChatPlayerEntries, usedParent.gameObject, MAX_CHAT_MESSAGE);
			float prevMaxYPos = usedParent.containerMaxY;
			// Scroll limit grows by MAX_CHAT_MESSAGE units per user beyond a 650-unit viewport and
			// never goes below 0. Example: 20 users give 20 * 50 - 650 = 350; 13 or fewer give 0.
			usedParent.containerMaxY = Math.Max(0, localRoomData.userList.Count * MAX_CHAT_MESSAGE - 650);
			// Compares the position with the limit saved before it changed; a list resting at its
			// old bottom follows the new bottom, unless the user is dragging it right now.
			if (usedParent.transform.localPosition.y == prevMaxYPos && usedParent.GetState() != "VERTICAL_CONTAINER_DRAG")
			{
				//if this container was at the bottom before the change than keep it at the bottom
				usedParent.transform.localPosition = new Vector3(0, usedParent.containerMaxY);
			}
		}

		/// <summary>
		/// Adds a chat message into the chat list
		/// </summary>
		/// <param name="type">Type of message. (e.g. receiveGuildMessage, receiveRoomMessage, receivePrivateMessage, receiveBattleMessage)</param>
		/// <param name="sendingUserId">Sending user identifier.</param>
		/// <param name="entryUserId">Entry user identifier. (person to right / whisper / battle to)</param>
		/// <param name="entryUserName">Entry user name.</param>
		/// <param name="text">Text.</param>
		protected override void AddChatMessage(string type, string sendingUserId, string entryUserId, string entryUserName, string text)
		{
			// Messages without a sender skip the block check.
			if (sendingUserId != null && blockedUsersDict.ContainsKey(sendingUserId))
			{
				return;	//return if blocked user
			}

			string extraPreText = string.Empty;
			string colorCodeHeader = string.Empty;
			string colorCodeText = string.Empty;
			if (type == "receiveGuildMessage")
			{
				extraPreText = entryUserName + ": ";
				colorCodeHeader = "[33aa33]"; //Green
				colorCodeText = "[58daa2]"; //Mint
			}
			// This is a separate if, not else-if, so a guild message falls through to the chain
			// below and keeps its guild colours because none of the other types match.
			if (type == "receiveRoomMessage")
			{
				extraPreText = entryUserName + ":";
				colorCodeHeader = "[00edff]"; //Teal
				colorCodeText = "[d8edff]"; //Ice Blue
			}
			else if (type == "receivePrivateMessage")
			{
				if (sendingUserId != playerDataStorageVo.chatUserId)
				{
					extraPreText = G.GetMessageText("chat.whispers", entryUserName); //X Whispers:
				}
				else
				{
					extraPreText = G.GetMessageText("chat.toPlayer", entryUserName); //To X:
				}
				colorCodeHeader = ("[ffc95f]"); //Burnt Yellow
				colorCodeText = ("[ffe9bd]"); //Lemon Drop
			}
			else if (type == "receiveBattleMessage")
			{
				if (sendingUserId != playerDataStorageVo.chatUserId)
				{
					extraPreText = entryUserName + ':';
				}
				else
				{
					extraPreText = G.GetMessageText("chat.toPlayer", entryUserName); //To X:
				}
				colorCodeHeader = ("[ff0000]"); //Blood Red
				colorCodeText = ("[ff8282]"); //Candy Pink
			}
			// The preview label only shows while the overlay is closed and only for messages from
			// other users; own messages leave the last preview unchanged.
			if (!chatOverlay && sendingUserId != playerDataStorageVo.chatUserId)
			{
				string messageText = colorCodeHeader + extraPreText + "[-] " + colorCodeText + text + "[-]";
				// The limit counts the colour tags too, so fewer than 70 visible characters may
				// remain; a cut can also split a tag.
				if (messageText.Length > 70)
				{
					messageText = messageText.Substring(0, 70) + "...";
				}
				mobileViewBindings.labelLastChatText.text = messageText;
			}

			//create chat message entry:
			string coloredName = colorCodeHeader + extraPreText + "[-]";
			string coloredText = colorCodeText + text + "[-]";
			chatMessages.Add(new ChatMessageVo(type, entryUserId, coloredName, coloredText));
			// Keeps at most MAX_CHAT_MESSAGE (50) messages, dropping the oldest first; the overlay
			// update then removes the matching UI entry.
			if (chatMessages.Count > MAX_CHAT_MESSAGE)
			{
				chatMessages.RemoveAt(0);
			}
			// While closed, messages only accumulate; their UI entries are built when the overlay
			// opens via UpdateLayout.
			if (chatOverlay)
			{
				UpdateChatOverlayMessageEntries();
			}
		}

		/// <summary>
		/// Resets all chat entrys 
		/// </summary>
		protected override void ResetChatEntrys()
		{
			//reset chat messageEntries:
			while (smallChatMessageEntries.Count > 0)
			{
				// Destroys the UI object before dropping its reference so no entry is left without
				// a handle.
				GameObject.Destroy(smallChatMessageEntries[0].gameObject);
				smallChatMessageEntries.RemoveAt(0);
			}
			while (bigChatMessageEntries.Count > 0)
			{
				GameObject.Destroy(bigChatMessageEntries[0].gameObject);
				bigChatMessageEntries.RemoveAt(0);
			}
		}

		/// <summary>
		/// Update the chat message entries (building UI element for each message)
		/// </summary>
		protected override void UpdateChatOverlayMessageEntries()
		{
			CustomList<ChatTextEntryViewBindingsMobile> usedChatMessages = null;
			GameObject usedPrefab = null;
			ClickAndDragContainer usedParent = null;
			if (showPlayers)
			{
				usedChatMessages = smallChatMessageEntries;
				usedPrefab = mobileViewBindings.prefabChatSmallTextEntry;
				usedParent = mobileViewBindings.clickAndDragSmallChatMessages;
			}
			else
			{
				usedChatMessages = bigChatMessageEntries;
				usedPrefab = mobileViewBindings.prefabChatBigTextEntry;
				usedParent = mobileViewBindings.clickAndDragBigChatMessages;
			}

			//remove X message when they are older
			while (usedChatMessages.Count > 0 && (chatMessages.Count == 0 || usedChatMessages[0].messageId != chatMessages[0].messageId))
			{
				//message is older -> delete
				GameObject.Destroy(usedChatMessages[0].gameObject);
				usedChatMessages.RemoveAt(0);
			}

			//update old ones position:
			int posY = 0;
			// Surviving entries are restacked from the top, since removing older ones above shifts
			// everything up.
			foreach (ChatTextEntryViewBindingsMobile chatTextEntry in usedChatMessages)
			{
				chatTextEntry.transform.localPosition = new Vector3(0, posY);
				posY -= chatTextEntry.GetTotalHeight();
			}

			//add new ones
			for (int i = usedChatMessages.Count; i < chatMessages.Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(usedParent.gameObject, usedPrefab);
				ChatTextEntryViewBindingsMobile chatTextEntry = gameObject.GetComponent<ChatTextEntryViewBindingsMobile>();
				chatTextEntry.UpdateText(chatMessages[i].coloredText);
				chatTextEntry.labelPlayer.text = chatMessages[i].coloredName;
				chatTextEntry.labelTime.text = chatMessages[i].timeStamp.ToShortTimeString();
				chatTextEntry.messageId = chatMessages[i].messageId;
				chatTextEntry.name = "ChatEntry" + chatTextEntry.messageId;
				gameObject.transform.localPosition = new Vector3(0, posY);
				posY -= chatTextEntry.GetTotalHeight();
				usedChatMessages.Add(chatTextEntry);
			}
			float lastMaxYPosition = usedParent.containerMaxY;
			// posY is negative total content height; the scroll limit is whatever exceeds the
			// 650-unit viewport. Example: content 900 high gives 250; content under 650 gives 0.
			usedParent.containerMaxY = Math.Max(0, -posY - 650);
			// Same stick-to-bottom rule as the user list, so new messages stay visible unless the
			// reader has scrolled up or is dragging.
			if (usedParent.transform.localPosition.y == lastMaxYPosition && usedParent.GetState() != "VERTICAL_CONTAINER_DRAG")
			{
				//if this container was at the bottom before the change than keep it at the bottom
				usedParent.transform.localPosition = new Vector3(0, usedParent.containerMaxY);
			}
		}

		/// <summary>
		/// Event handler for <see cref="ClickAndDragContainer.onContainerVerticalDragComplete"/>
		/// </summary>
		/// <param name="newPos">New position.</param>
		protected void OnContainerWhisperTargetsVerticalDragComplete(float newPos)
		{
			UpdateUserListVisibility(whisperTargetPlayerEntries, mobileViewBindings.clickAndDragWhisperTargets.gameObject);
		}

		/// <summary>
		/// Event handler for clicking on the open chat button.
		/// </summary>
		/// <param name="sender">Object which calls this event handler.</param>
		protected void OnClickButtonOpenChat(GameObject sender)
		{
			// Open requests are ignored while the radial navigation is enabled.
			if (radialMenuHelper.IsNaviEnabled() == false)
			{
				ShowChatOverlay();
			}
		}

		/// <summary>
		/// Event handler for clicking on the last chat text label.
		/// </summary>
		/// <param name="sender">Object which calls this event handler.</param>
		protected void OnClickLabelLastChatText(GameObject sender)
		{
			// Tapping the preview only opens the overlay when it is closed.
			if (radialMenuHelper.IsNaviEnabled() == false && !chatOverlay)
			{
				ShowChatOverlay();
			}
		}

		/// <summary>
		/// Event handler for clicking on the close chat button.
		/// </summary>
		/// <param name="sender">Object which calls this event handler.</param>
		protected void OnClickButtonCloseChat(GameObject sender)
		{
			HideChatOverlay();
		}

		/// <summary>
		/// Is called when user pressed the button to toggle the view.
		/// </summary>
		/// <param name="sender">Sender.</param>
		protected void OnClickButtonToggleHorizontalChatView(GameObject sender)
		{
			// Flipping the view rebuilds entries for the newly shown list; the hidden list's
			// entries stay as they were.
			showPlayers = !showPlayers;
			UpdateLayout();
		}

		/// <summary>
		/// Event handler for <see cref="ClickAndDragContainer.onContainerVerticalDragComplete"/>
		/// </summary>
		/// <param name="newPos">New position.</param>
		protected void OnContainerChatPlayersVerticalDragComplete(float newPos)
		{
			UpdateUserListVisibility(playerEntries, mobileViewBindings.clickAndDragChatPlayers.gameObject);
		}

		/// <summary>
		/// Event handler for clicking on player entry.
		/// </summary>
		/// <param name="sender">Object which calls this event handler.</param>
		protected void OnClickPlayerListEntry(GameObject sender)
		{
			ChatPlayerEntryViewBindings chatEntry = sender.transform.parent.GetComponent<ChatPlayerEntryViewBindings>();
			// Places the popup 60 units above the clicked row, shifted by the list's current
			// scroll offset.
			float popupPos = chatEntry.gameObject.transform.localPosition.y + 60 + mobileViewBindings.clickAndDragChatPlayers.transform.localPosition.y;
			ShowPlayerActionPopup(chatEntry.userId, chatEntry.labelPlayer.text, popupPos);
		}

		/// <summary>
		/// Shows the player action popup.
		/// </summary>
		/// <param name="userId">User identifier from clicked CHAT-player (not game player).</param>
		/// <param name="userName">User name.</param>
		/// <param name="yPosition">Y position.</param>
		protected void ShowPlayerActionPopup(string userId, string userName, float yPosition)
		{
			//do not show yourself:
			if (playerDataStorageVo.chatUserId == userId)
			{
				// No action popup for your own chat user.
				return;
			}

			//save clicked user:
			lastClickedPlayer = new ChatUserVo();
			lastClickedPlayer.userName = userName;
			lastClickedPlayer.userId = userId;
			baseViewBindings.labelActionPlayerName.text = userName;
			// The grey blocker is shown before the popup opens.
			ShowBlockingGreyCollider(true);
			NGUITools.SetActiveSelf(baseViewBindings.panelPopupPlayerActions.gameObject, true);
			Vector3 pos = baseViewBindings.panelPopupPlayerActions.gameObject.transform.localPosition;
			pos.y = yPosition;
			baseViewBindings.panelPopupPlayerActions.gameObject.transform.localPosition = pos;
		}
	}
}//end of namespace
