/*
 * Drives the desktop chat window on top of the shared chat controller, switching between a closed
 * footer that shows the last three messages and an open overlay with a scrolling message panel,
 * room list, user count and whisper targets. The overlay opens on a click of the footer collider
 * or after the pointer hovers over it for half a second. While it is open, a global input callback
 * closes it through the close colliders. Incoming messages are colored with NGUI color codes,
 * trimmed to a cap, and mirrored into reusable entry objects by an incremental list sync. A big or
 * small layout is kept in PlayerPrefs, a coordinate helper supplies its sizes and positions, and
 * UpdateLayout is the central refresh run after every state change.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace Dorrefen
{
	public class ChatControllerDesktop : ChatControllerBase
	{
		#region fields and properties

		/// <summary>
		/// Message cap applied while the overlay is closed: the oldest messages are removed until
		/// at most 300 remain.
		/// </summary>
		protected const int MAX_MESSAGE_NORMAL = 300;

		/// <summary>
		/// While the overlay is open, trimming starts only once this count is exceeded, and then
		/// removes OVERLAY_DELETE_STEP messages at once. For example, 1201 messages drop to 900.
		/// </summary>
		protected const int MAX_MESSAGE_OVERLAY_MODUS = 1200;

		protected const int OVERLAY_DELETE_STEP = 300;

		protected const string PREF_CHAT_BIG_LAYOUT_MODE = "CHAT_BIG_LAYOUT_MODE";

		/// <summary>
		/// Identity token for the pending hover-open. Each hover-in stores a new object, and
		/// DelayedShowChat opens the overlay only if the same instance is still stored after its
		/// delay. A click or hover-out sets it to null, which cancels the pending open.
		/// </summary>
		protected object delayedShowMarker;

		/// <summary>
		/// Set when a radial menu event arrives while the pointer is on the footer collider. It
		/// suppresses hover-opening until the pointer leaves the collider.
		/// </summary>
		protected bool ignoreNextHoverEvent;

		protected GlobalDesktopChatViewBindings desktopViewBinding;

		protected CustomList<ChatTextEntryViewBindingsDesktop> chatMessageEntries;

		protected CustomList<ChatTextEntryViewBindingsDesktop> footerChatMessageEntries;

		/// <summary>
		/// False after a hover-open, so merely touching a close collider closes the overlay. Once
		/// the user clicks, or opens by click, only a fresh click on a close collider closes it.
		/// </summary>
		protected bool clickedMode;

		protected bool bigLayout;

		protected ChatOverlayMode overlayMode;

		/// <summary>
		/// Supplies layout sizes and positions. A ChatCoordHelperSmallDesktop is also stored here,
		/// so it is assignable to this type.
		/// </summary>
		protected ChatCoordHelperBigDesktop coordHelper;

		/// <summary>
		/// Enlarged view rect recorded at the last visibility pass. Scrollbar changes compare
		/// against it to decide whether entries need re-evaluating.
		/// </summary>
		protected Rect lastBigScrollRect = default(Rect);

		#endregion



		#region instantiation and initialization

		public ChatControllerDesktop(PlayerDataStorageVo playerDataVo, GameServerCommunicator gameServerCommunicator,
			RadialMenuHelper radialMenuHelper, MonoBehaviour parentCoroutineObj) : base(playerDataVo, gameServerCommunicator,
			radialMenuHelper, parentCoroutineObj)
		{
			// The entry lists must exist before HideChatOverlay below, because that method
			// rebuilds the footer entries.
			chatMessageEntries = new CustomList<ChatTextEntryViewBindingsDesktop>();
			footerChatMessageEntries = new CustomList<ChatTextEntryViewBindingsDesktop>();
			var additionalCloseColliders = new CustomList<Collider>();
			additionalCloseColliders.Add(baseViewBindings.spriteGlassPaneChatBackground.collider);
			// Looked up before the calls below, all of which read desktop bindings.
			desktopViewBinding = UnityEngine.Object.FindObjectOfType<GlobalDesktopChatViewBindings>();
			// Sets bigLayout and coordHelper, which UpdateLayout needs. The controller starts with
			// the overlay closed.
			InitSavedSettings();
			HideChatOverlay();
			UpdateLayout();
			AddDesktopSpecificListeners();
		}



		public override void ConnectToChatServer()
		{
			// The state is captured before the base call so that a relayout happens only on the
			// transition out of STATE_NOT_ACTIVATED_YET, not on every reconnect.
			var formerState = state;
			base.ConnectToChatServer();
			if (formerState == STATE_NOT_ACTIVATED_YET && state != STATE_NOT_ACTIVATED_YET)
			{
				UpdateLayout();
			}
		}



		protected override void InitSavedSettings()
		{
			base.InitSavedSettings();
			// A missing key reads as 0, and any value other than 1 selects the small layout.
			var bigLayoutMode = PlayerPrefs.GetInt(PREF_CHAT_BIG_LAYOUT_MODE, 0);
			bigLayout = bigLayoutMode == 1 ? true : false;
			coordHelper = bigLayout ? new ChatCoordHelperBigDesktop() : new ChatCoordHelperSmallDesktop();
		}



		protected void AddDesktopSpecificListeners()
		{
			// Radial menu events only set ignoreNextHoverEvent, and only when the pointer is over
			// the footer collider.
			radialMenuHelper.onGlobalEvent += ProcessRadialMenuControllerEvents;
			UIEventListener.Get(desktopViewBinding.spriteFooterOpenCollider.gameObject).onHover +=
				OnHoverSpriteFooterOpenCollider;
			UIEventListener.Get(desktopViewBinding.spriteFooterOpenCollider.gameObject).onClick +=
				OnClickSpriteFooterOpenCollider;
			UIEventListener.Get(desktopViewBinding.buttonEnableChat.gameObject).onClick += OnClickButtonEnableChat;
			UIEventListener.Get(desktopViewBinding.buttonDisableChat.gameObject).onClick += OnClickButtonDisableChat;
			UIEventListener.Get(desktopViewBinding.buttonToBigLayout.gameObject).onClick += OnClickButtonToBigLayout;
			UIEventListener.Get(desktopViewBinding.buttonToSmallLayout.gameObject).onClick += OnClickButtonToSmallLayout;
			EventDelegate.Add(desktopViewBinding.scrollbarChatMessage.onChange, OnChangeScrollbarChatMessage);
		}



		protected void AddGlobalMouseListener()
		{
			// Registered while the overlay is shown and removed on hide, or by OnGlobalCustomInput
			// itself once the overlay is closed.
			UICamera.onCustomInput += OnGlobalCustomInput;
		}



		protected void RemoveGlobalMouseListener()
		{
			UICamera.onCustomInput -= OnGlobalCustomInput;
		}



		protected override void AddEventListenersForPlayerEntry(ChatPlayerEntryViewBindings chatPlayerEntry,
			GameObject usedParent)
		{
			UIEventListener.Get(chatPlayerEntry.labelPlayer.gameObject).onClick += OnClickWhisperTargetEntry;
		}

		#endregion



		#region general getter and setter

		/// <summary>
		/// Casts a ray from the primary mouse position through the current UI camera, as long as
		/// the camera's clip depth and restricted to its culling mask. It returns true if any hit
		/// along the ray is the given collider, not only the nearest one. A NullReferenceException
		/// during the lookup is treated as a miss.
		/// </summary>
		private bool IsColliderHit(Collider currentCollider)
		{
			try
			{
				var mouse = UICamera.GetMouse(0);
				var ray = UICamera.currentCamera.ScreenPointToRay(new Vector3(mouse.pos.x, mouse.pos.y, 0f));
				var maxDistance = UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;
				var layerMask = UICamera.currentCamera.cullingMask;
				var hits = Physics.RaycastAll(ray, maxDistance, layerMask);
				var hit = false;
				foreach (var raycastHit in hits)
				{
					if (raycastHit.collider == currentCollider)
					{
						hit = true;
					}
				}
				return hit;
			}
			catch (NullReferenceException)
			{
			}
			return false;
		}



		protected bool IsCloseColliderHit()
		{
			var hitSprite = IsColliderHit(desktopViewBinding.spriteCloseCollider.collider);
			// The additional close collider only counts in the small layout, matching
			// UpdateLayout, which activates it only when not bigLayout.
			var hitAdditionalSprite = !bigLayout &&
								   IsColliderHit(desktopViewBinding.spriteAdditionalCloseCollider.collider);
			return hitSprite || hitAdditionalSprite;
		}



		protected bool IsFooterOpenColliderHit()
		{
			return IsColliderHit(desktopViewBinding.spriteFooterOpenCollider.collider);
		}

		#endregion



		#region general methods

		public override void ActivatePvpBattleMode(string battleOpponentUserId, string battleOpponentUserName)
		{
			base.ActivatePvpBattleMode(battleOpponentUserId, battleOpponentUserName);
			// The footer entries are rebuilt after the base class changes the battle state.
			UpdateChatFooterMessageEntries();
		}



		public override void DisableBattleMode()
		{
			base.DisableBattleMode();
			UpdateChatFooterMessageEntries();
		}



		protected override void UpdateLayout()
		{
			// Every widget's visibility is derived from the current state, chatOverlay,
			// chatDisabledByUser and bigLayout, so this can be called repeatedly after any change.
			// The input row shows only with an open overlay on a ready chat, while the inactive
			// footer shows only when the chat is activated, not disabled by the user and the
			// overlay is closed.
			var showChat = _state == STATE_CHAT_READY;
			HideChatPopups();
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInput.gameObject, chatOverlay && showChat);
			var showClosedChat = !chatDisabledByUser && !chatOverlay && state != STATE_NOT_ACTIVATED_YET;
			NGUITools.SetActiveSelf(baseViewBindings.containerFooterInactive.gameObject, showClosedChat);
			var showClosedChatClickable = !chatDisabledByUser && !chatOverlay && state != STATE_NOT_ACTIVATED_YET;
			NGUITools.SetActive(desktopViewBinding.spriteFooterOpenCollider.gameObject, showClosedChatClickable);
			NGUITools.SetActive(desktopViewBinding.buttonEnableChat.gameObject, chatDisabledByUser && state != STATE_NOT_ACTIVATED_YET);
			NGUITools.SetActive(desktopViewBinding.buttonDisableChat.gameObject, !chatDisabledByUser && state != STATE_NOT_ACTIVATED_YET);
			NGUITools.SetActive(baseViewBindings.labelChatErrorMessage.gameObject, !showChat && !chatDisabledByUser);
			// The retry button appears only for the two states that disable chat, not for other
			// errors.
			NGUITools.SetActive(baseViewBindings.buttonChatTryAgain.gameObject,
				_state == STATE_INVALID_LOGIN_DATA_CHAT_DISABLED || _state == STATE_CHAT_DISABLED_EDITOR_ONLY);
			NGUITools.SetActive(desktopViewBinding.panelChatMessages.gameObject, showChat);
			NGUITools.SetActive(desktopViewBinding.buttonToBigLayout.gameObject, !bigLayout);
			NGUITools.SetActive(desktopViewBinding.buttonToSmallLayout.gameObject, bigLayout);
			NGUITools.SetActive(baseViewBindings.popupListRooms.gameObject, showChat);
			NGUITools.SetActive(baseViewBindings.labelUserCount.gameObject, showChat);
			NGUITools.SetActiveSelf(baseViewBindings.panelChatMaximized.gameObject, chatOverlay);
			NGUITools.SetActive(desktopViewBinding.spriteCloseCollider.gameObject, chatOverlay);
			NGUITools.SetActive(desktopViewBinding.spriteAdditionalCloseCollider.gameObject, chatOverlay && !bigLayout);

			if (showChat)
			{
				var roomDropDownBoxY = coordHelper.PANEL_ROOM_DROPDOWN_BOX_Y;
				var userDetailsY = coordHelper.LABEL_USER_COUNT_Y;
				var tempLocalPos = desktopViewBinding.panelRoomDropdownBox.transform.localPosition;
				tempLocalPos.y = roomDropDownBoxY;
				desktopViewBinding.panelRoomDropdownBox.transform.localPosition = tempLocalPos;
				tempLocalPos = desktopViewBinding.labelUserCount.transform.localPosition;
				tempLocalPos.y = userDetailsY;
				desktopViewBinding.labelUserCount.transform.localPosition = tempLocalPos;
			}

			NGUITools.SetActive(desktopViewBinding.scrollbarChatMessage.gameObject, showChat);
			NGUITools.SetActive(baseViewBindings.buttonOpenWhisperDropdown.gameObject, showChat);
			NGUITools.SetActive(baseViewBindings.inputNewMessages.gameObject, showChat);
			var showBattleOpponentToggle = showChat && battleOpponentUserId != null;
			NGUITools.SetActive(baseViewBindings.radioButtonToBattleOpponent.gameObject, showBattleOpponentToggle);
			NGUITools.SetActive(baseViewBindings.radioButtonToPlayer.gameObject, showChat);
			NGUITools.SetActive(baseViewBindings.radioButtonToRoom.gameObject, showChat);
			var showGuildToggle = showChat && playerDataStorageVo.chatGuildId != null;
			NGUITools.SetActive(baseViewBindings.radioButtonToGuild.gameObject, showChat && showGuildToggle);
			// If the guild toggle is hidden while it is selected, the selection moves to the room
			// so that no hidden target stays active.
			if (!showGuildToggle && baseViewBindings.radioButtonToGuild.value)
			{
				baseViewBindings.radioButtonToRoom.value = true;
				baseViewBindings.radioButtonToGuild.value = false;
			}

			desktopViewBinding.spriteChatBackground.SetDimensions((int) coordHelper.BACKGROUND_SIZE.x,
				(int) coordHelper.BACKGROUND_SIZE.y);
			desktopViewBinding.spriteGlassPaneChatBackground.SetDimensions((int) coordHelper.BACKGROUND_SIZE.x,
				(int) coordHelper.BACKGROUND_SIZE.y);
			// Panel, scrollbar and clip region are repositioned only when the clip region differs
			// from the current helper's. This happens after a layout switch, when a new
			// coordHelper is set.
			if (desktopViewBinding.panelChatMessages.baseClipRegion != coordHelper.PANEL_MESSAGE_CLIP_SIZE)
			{
				desktopViewBinding.scrollbarChatMessage.transform.localPosition = coordHelper.SCROLLBAR_MESSAGE_POS;
				var scrollbarSprite = desktopViewBinding.scrollbarChatMessage.GetComponent<UISprite>();
				scrollbarSprite.transform.localPosition = coordHelper.SCROLLBAR_MESSAGE_POS;
				scrollbarSprite.SetDimensions((int) coordHelper.SCROLLBAR_MESSAGE_SIZE.x,
					(int) coordHelper.SCROLLBAR_MESSAGE_SIZE.y);
				desktopViewBinding.panelChatMessages.clipOffset = new Vector2(0f, 0f);
				desktopViewBinding.panelChatMessages.transform.localPosition = coordHelper.PANEL_MESSAGE_POS;
				desktopViewBinding.panelChatMessages.baseClipRegion = coordHelper.PANEL_MESSAGE_CLIP_SIZE;
				// (this is important, otherwise the chat overlay will have problems with using the complete space!)
				desktopViewBinding.panelChatMessages.GetComponent<UIScrollView>().UpdatePosition();
				desktopViewBinding.panelChatMessages.GetComponent<UIScrollView>().UpdatePosition();
			}

			// Entry rebuilding runs last, after the panel clip region and positions above are
			// final, because entry placement and visibility read them.
			if (showChat)
			{
				UpdateChatOverlayMessageEntries();
				UpdateChatFooterMessageEntries();
			}
		}



		protected override void ShowChatOverlay()
		{
			// The order matters: chatOverlay must be true before UpdateUserList, which returns
			// early otherwise, and before UpdateLayout, which shows the overlay widgets based on
			// it.
			AddGlobalMouseListener();
			chatOverlay = true;
			UpdateUserList();
			UpdateLayout();
			baseViewBindings.StartCoroutine(ScrollDownMessagesDelayed());
			// The enlarged rect is recorded before the delayed scroll runs, so the first scrollbar
			// change is compared against this starting view.
			lastBigScrollRect = GetMessageViewRect(true);
			baseViewBindings.inputNewMessages.label.text = G.GetMessageText("chat.messageInfo");
		}



		protected IEnumerator ScrollDownMessagesDelayed()
		{
			// Waits until the end of the frame so the layout and entries set this frame are in
			// place before the scrollbar is moved to its end value of 1.
			yield return new WaitForEndOfFrame();
			desktopViewBinding.scrollbarChatMessage.value = 1f;
			desktopViewBinding.panelChatMessages.GetComponent<UIScrollView>().UpdatePosition();
		}



		protected override void HideChatOverlay()
		{
			RemoveGlobalMouseListener();
			chatOverlay = false;
			// clickedMode is reset so the next opening starts in hover mode. The footer is rebuilt
			// after chatOverlay is false so that it receives the last messages again.
			clickedMode = false;
			UpdateChatFooterMessageEntries();
			UpdateLayout();
		}



		protected override void UpdateUserList()
		{
			if (!chatOverlay)
			{
				return;
			}

			// With no room data or an empty user list, the count label is cleared and the whisper
			// target list is left unchanged.
			if (localRoomData == null || localRoomData.userList.Count == 0)
			{
				baseViewBindings.labelUserCount.text = String.Empty;
				return;
			}

			UpdateUserListIntern(whisperTargetPlayerEntries,
				desktopViewBinding.panelWhisperTargetsScrollContent.gameObject, coordHelper.PLAYER_ENTRY_HEIGHT);
			// update user count
			baseViewBindings.labelUserCount.text =
				G.GetMessageText("chat.usersonline", new[]
				{
					localRoomData.userList.Count.ToString()
				});
		}



		protected override void AddChatMessage(string type, string sendingUserId, string entryUserId, string entryUserName,
			string text)
		{
			// Messages from blocked senders are dropped before storage. A null sender id skips the
			// block check.
			if (sendingUserId != null && blockedUsersDict.ContainsKey(sendingUserId))
			{
				return;
			}
			var newMessage = CreateChatMessageVo(type, sendingUserId, entryUserId, entryUserName, text);
			chatMessages.Add(newMessage);
			// Trimming runs before the rebuild so the entry sync sees the trimmed list. The footer
			// is always refreshed, but while the overlay is open it receives an empty list.
			DeleteOldOverlayMessages();
			if (chatOverlay)
			{
				UpdateChatOverlayMessageEntries();
			}
			UpdateChatFooterMessageEntries();
		}



		protected ChatMessageVo CreateChatMessageVo(string type, string sendingUserId, string entryUserId,
			string entryUserName, string text)
		{
			// Guild and server types use separate ifs, and room, private and battle form one
			// chain, so an unknown type keeps the empty prefix and empty color codes. For example,
			// room message "hi" from X yields name "[00edff]X: [-]" and text "[d8edff]hi[-]";
			// "[-]" ends an NGUI color.
			var resultNamePrefix = String.Empty;
			var namePrefixStartColorCode = String.Empty;
			var textPrefixStartColorCode = String.Empty;
			if (type == "receiveGuildMessage")
			{
				resultNamePrefix = entryUserName + ": ";
				namePrefixStartColorCode = "[33aa33]";
				textPrefixStartColorCode = "[58daa2]";
			}

			if (type == "receiveServerMessage")
			{
				resultNamePrefix = String.Empty;
				namePrefixStartColorCode = "[d800ff]";
				textPrefixStartColorCode = "[d800ff]";
			}

			if (type == "receiveRoomMessage")
			{
				resultNamePrefix = entryUserName + ": ";
				namePrefixStartColorCode = "[00edff]";
				textPrefixStartColorCode = "[d8edff]";
			}
			else if (type == "receivePrivateMessage")
			{
				// A private message sent by someone else is shown as a whisper from that user. The
				// local user's own message is shown as addressed to entryUserName.
				if (sendingUserId != playerDataStorageVo.chatUserId)
				{
					resultNamePrefix = G.GetMessageText("chat.whispers", new[]
					{
						entryUserName
					});
				}
				else
				{
					resultNamePrefix = G.GetMessageText("chat.toPlayer", new[]
					{
						entryUserName
					});
				}
				namePrefixStartColorCode = "[ffc95f]";
				textPrefixStartColorCode = "[ffe9bd]";
			}
			else if (type == "receiveBattleMessage")
			{
				// In battle chat, other senders get a plain "name: " prefix, and only the local
				// user's own messages use the addressed form.
				if (sendingUserId != playerDataStorageVo.chatUserId)
				{
					resultNamePrefix = entryUserName + ": ";
				}
				else
				{
					resultNamePrefix = G.GetMessageText("chat.toPlayer", new[]
					{
						entryUserName
					});
				}
				namePrefixStartColorCode = "[ff0000]";
				textPrefixStartColorCode = "[ff8282]";
			}
			var coloredName = namePrefixStartColorCode + resultNamePrefix + "[-]";
			var coloredText = textPrefixStartColorCode + text + "[-]";
			return new ChatMessageVo(type, entryUserId, coloredName, coloredText);
		}



		/// <summary>
		/// Always removes from index 0, the oldest message. With the overlay open, trimming happens
		/// in batches so entries are destroyed less often than once per message.
		/// </summary>
		protected void DeleteOldOverlayMessages()
		{
			if (!chatOverlay)
			{
				while (chatMessages.Count > MAX_MESSAGE_NORMAL)
				{
					chatMessages.RemoveAt(0);
				}
			}
			else
			{
				if (chatMessages.Count > MAX_MESSAGE_OVERLAY_MODUS)
				{
					var deleteFromOverlay = 0;
					while (chatMessages.Count > MAX_MESSAGE_OVERLAY_MODUS - OVERLAY_DELETE_STEP)
					{
						deleteFromOverlay++;
						chatMessages.RemoveAt(0);
					}
				}
			}
		}



		protected void UpdateChatFooterMessageEntries()
		{
			var usedChatMessages = GetLastMessagesForFooter();
			// A fixed offset that places the footer entries inside the inactive footer container,
			// while overlay entries use no offset.
			var posModifier = new Vector3(440, 175, 0);
			var usedPrefab = desktopViewBinding.prefabChatDesktopTextEntry;
			var usedContainer = desktopViewBinding.containerFooterInactive;
			UpdateMessageListIntern(usedChatMessages, footerChatMessageEntries, usedPrefab, usedContainer, posModifier);
		}



		/// <summary>
		/// Walks backward and inserts at the front, so the result stays in chronological order. For
		/// example, messages A to E yield C, D, E. It returns an empty list while the overlay is
		/// open, which makes the footer sync destroy all footer entries.
		/// </summary>
		protected CustomList<ChatMessageVo> GetLastMessagesForFooter()
		{
			var result = new CustomList<ChatMessageVo>();
			if (!chatOverlay)
			{
				var amountEntrys = 3;
				for (var i = chatMessages.Count - 1; i >= 0; i--)
				{
					var currentMessage = chatMessages[i];
					result.Insert(0, currentMessage);
					if (result.Count >= amountEntrys)
					{
						break;
					}
				}
			}
			return result;
		}



		/// <summary>
		/// Returns -1 when there are no entries, which callers use to skip position work.
		/// </summary>
		private int GetLastScrollMessageIndex()
		{
			var result = chatMessageEntries.Count - 1;
			return result;
		}



		protected override void UpdateChatOverlayMessageEntries()
		{
			if (chatMessages.Count == 0)
			{
				return;
			}
			var usedChatMessages = chatMessageEntries;
			var usedPrefab = desktopViewBinding.prefabChatDesktopTextEntry;
			var usedContainer = desktopViewBinding.panelChatMessages.gameObject;
			var posModifier = new Vector3(0, 0, 0);
			UpdateMessageListIntern(chatMessages, usedChatMessages, usedPrefab, usedContainer, posModifier);
			UpdateOverlayMessagesVisibility();
			var lastIndex = GetLastScrollMessageIndex();
			if (lastIndex >= 0)
			{
				// The first and last entry positions are copied onto marker sprites.
				desktopViewBinding.spriteFirstEntryPos.transform.localPosition =
					usedChatMessages[0].gameObject.transform.localPosition;
				desktopViewBinding.spriteLastEntryPos.transform.localPosition =
					usedChatMessages[lastIndex].gameObject.transform.localPosition;
			}
			var sliderValue = desktopViewBinding.scrollbarChatMessage.value;
			// When the scrollbar is within 0.01 of its end, the scroll view position is refreshed
			// as well as the scrollbars. Otherwise only the scrollbars are updated.
			if (sliderValue > 0.99)
			{
				usedContainer.GetComponent<UIScrollView>().UpdatePosition();
				usedContainer.GetComponent<UIScrollView>().UpdateScrollbars();
			}
			else
			{
				usedContainer.GetComponent<UIScrollView>().UpdateScrollbars();
			}
		}



		/// <summary>
		/// Destroys every entry object in both lists. After a layout switch, the following
		/// UpdateLayout recreates them with the new sizes.
		/// </summary>
		protected override void ResetChatEntrys()
		{
			while (chatMessageEntries.Count > 0)
			{
				Object.Destroy(chatMessageEntries[0].gameObject);
				chatMessageEntries.RemoveAt(0);
			}
			while (footerChatMessageEntries.Count > 0)
			{
				Object.Destroy(footerChatMessageEntries[0].gameObject);
				footerChatMessageEntries.RemoveAt(0);
			}
		}



		/// <summary>
		/// An incremental sync that relies on messages being removed only from the front and
		/// appended only at the end. Leading entries are destroyed until the first entry's
		/// messageId matches the first message. The surviving entries are restacked downward from
		/// y=0 by each one's total height, and entries are created for the remaining messages. For
		/// example, entries 5 to 9 with messages 7 to 10 lose entries 5 and 6, restack 7 to 9, and
		/// add entry 10.
		/// </summary>
		private void UpdateMessageListIntern(List<ChatMessageVo> usedChatMessages,
			CustomList<ChatTextEntryViewBindingsDesktop> currentEntries, GameObject usedPrefab, GameObject usedContainer,
			Vector2 posModifier)
		{
			while (currentEntries.Count > 0 && (usedChatMessages.Count == 0 ||
											   currentEntries[0].messageId != usedChatMessages[0].messageId))
			{
				Object.Destroy(currentEntries[0].gameObject);
				currentEntries.RemoveAt(0);
			}
			var currentYPos = 0;
			var currentYPosVirtual = currentYPos;
			foreach (var chatEntry in currentEntries)
			{
				chatEntry.transform.localPosition = new Vector3(posModifier.x, currentYPosVirtual + posModifier.y, 0f);
				currentYPosVirtual -= chatEntry.GetTotalHeight();
			}
			for (var i = currentEntries.Count; i < usedChatMessages.Count; i++)
			{
				var newObject = NGUITools.AddChild(usedContainer, usedPrefab);
				var newChatEntry = newObject.GetComponent<ChatTextEntryViewBindingsDesktop>();
				newChatEntry.UpdateText(usedChatMessages[i].coloredText);
				newChatEntry.labelText.text = usedChatMessages[i].coloredName + usedChatMessages[i].coloredText;
				newChatEntry.messageId = usedChatMessages[i].messageId;
				newChatEntry.userId = usedChatMessages[i].entryUserId;
				newChatEntry.playerName = usedChatMessages[i].coloredName;
				newChatEntry.name = "ChatEntry" + newChatEntry.messageId;
				newObject.transform.localPosition = new Vector3(posModifier.x, currentYPosVirtual + posModifier.y, 0f);
				currentYPosVirtual -= newChatEntry.GetTotalHeight();
				currentEntries.Add(newChatEntry);
				// Only overlay entries are clickable; footer entries get no handler.
				if (desktopViewBinding.panelChatMessages.gameObject == usedContainer)
				{
					UIEventListener.Get(newChatEntry.labelText.gameObject).onClick += OnClickChatTextEntry;
				}
			}
		}



		protected void UpdateOverlayMessagesVisibility()
		{
			// Entries are activated only when their local position lies inside the enlarged rect,
			// so off-screen entries far from the view stay inactive. The rect is stored for
			// OnChangeScrollbarChatMessage.
			var visibleRect = GetMessageViewRect(true);
			var lastScrollIndex = GetLastScrollMessageIndex();
			for (var i = 0; i < chatMessageEntries.Count; i++)
			{
				var currentChatEntry = chatMessageEntries[i];
				if (i <= lastScrollIndex)
				{
					NGUITools.SetActive(currentChatEntry.gameObject, visibleRect.Contains(currentChatEntry.transform.localPosition));
				}
				else
				{
					NGUITools.SetActive(currentChatEntry.gameObject, false);
				}
			}
			lastBigScrollRect = visibleRect;
		}



		protected Rect GetMessageViewRect(bool bigRect)
		{
			var mainPanel = desktopViewBinding.panelChatMessages;
			var offset = mainPanel.baseClipRegion.w;
			var finalClip = mainPanel.finalClipRegion;
			// The rect keeps the final clip x and size, and its y is the clip center lowered by
			// half of the helper's clip height. For example, with a base and final height of 400,
			// the enlarged rect moves down by 400 and grows to a height of 1200.
			var visibleRect = new Rect(finalClip.x, finalClip.y - coordHelper.PANEL_MESSAGE_CLIP_SIZE.w/2f, finalClip.z,
				finalClip.w);
			if (bigRect)
			{
				// it is enlarged by 1x the height of the viewed space above and beneath
				visibleRect.y -= offset;
				visibleRect.height += 2f*offset;
			}
			return visibleRect;
		}



		protected void OnGlobalCustomInput()
		{
			// Once the overlay is closed, the callback unregisters itself.
			if (!chatOverlay)
			{
				RemoveGlobalMouseListener();
				return;
			}
			var clickedNow = Input.GetMouseButtonDown(0);
			// In clicked mode, frames without a new click are ignored.
			if (clickedMode && !clickedNow)
			{
				return;
			}
			var closeColliderHit = IsCloseColliderHit();
			// The first click outside the close colliders switches to clicked mode. From then on,
			// only a click on a close collider closes the overlay, while in hover mode the pointer
			// over a close collider closes it.
			if (!closeColliderHit && clickedNow && !clickedMode)
			{
				clickedMode = true;
				UpdateLayout();
			}
			if (closeColliderHit)
			{
				if ((clickedMode && clickedNow) || !clickedMode)
				{
					HideChatOverlay();
				}
			}
		}

		#endregion



		#region event handling

		protected void OnClickChatTextEntry(GameObject sender)
		{
			// The click arrives on the entry's label, and the entry bindings sit on its parent.
			// The popup y adds the entry and panel offsets and a fixed shift of 1000.
			var clickedChatEntry = sender.transform.parent.GetComponent<ChatTextEntryViewBindingsDesktop>();
			var popupYPos = clickedChatEntry.gameObject.transform.localPosition.y +
							desktopViewBinding.panelChatMessages.transform.localPosition.y - 1000f;
			ShowPlayerActionPopup(clickedChatEntry.userId, popupYPos);
		}



		protected void OnChangeScrollbarChatMessage()
		{
			var currentVisibleRect = GetMessageViewRect(false);
			// Visibility is recomputed only when the normal view rect reaches or crosses an edge
			// of the enlarged rect from the last pass. Until then, entries already activated cover
			// the view.
			if (lastBigScrollRect.yMin >= currentVisibleRect.yMin || lastBigScrollRect.yMax <= currentVisibleRect.yMax)
			{
				UpdateOverlayMessagesVisibility();
			}
		}



		protected void ProcessRadialMenuControllerEvents(GlobalEvent e)
		{
			// Any global radial menu event received while the pointer is over the footer blocks
			// the hover-open until the pointer leaves.
			if (IsFooterOpenColliderHit())
			{
				ignoreNextHoverEvent = true;
			}
		}



		protected void OnClickButtonEnableChat(GameObject sender)
		{
			chatDisabledByUser = false;
			// The choice is persisted, the chat reconnects, a new access token is requested, and
			// then the layout reflects the new state.
			PlayerPrefs.SetInt(PREF_CHAT_DISABLED_MODE, 0);
			NGUITools.SetActive(desktopViewBinding.buttonEnableChat.gameObject, false);
			ConnectToChatServer();
			CreateNewChatAccessToken();
			UpdateLayout();
		}



		protected void OnClickButtonDisableChat(GameObject sender)
		{
			chatDisabledByUser = true;
			PlayerPrefs.SetInt(PREF_CHAT_DISABLED_MODE, 1);
			// The overlay is hidden and its global input listener removed before the chat
			// connection is closed.
			HideChatOverlay();
			CloseAndDisponse();
			UpdateLayout();
		}



		protected void OnClickButtonToBigLayout(GameObject sender)
		{
			// The choice is persisted and the helper swapped. The entries are destroyed so that
			// UpdateLayout, which sees a clip region different from the new helper's, repositions
			// the panel and rebuilds entries at the new size.
			bigLayout = true;
			PlayerPrefs.SetInt(PREF_CHAT_BIG_LAYOUT_MODE, 1);
			NGUITools.SetActive(desktopViewBinding.spriteAdditionalCloseCollider.gameObject, false);
			coordHelper = new ChatCoordHelperBigDesktop();
			ResetChatEntrys();
			UpdateLayout();
			baseViewBindings.StartCoroutine(ScrollDownMessagesDelayed());
		}



		protected void OnClickButtonToSmallLayout(GameObject sender)
		{
			bigLayout = false;
			PlayerPrefs.SetInt(PREF_CHAT_BIG_LAYOUT_MODE, 0);
			// Mirrors the big-layout switch, with the additional close collider re-enabled because
			// it only applies to the small layout.
			NGUITools.SetActive(desktopViewBinding.spriteAdditionalCloseCollider.gameObject, true);
			coordHelper = new ChatCoordHelperSmallDesktop();
			ResetChatEntrys();
			UpdateLayout();
			baseViewBindings.StartCoroutine(ScrollDownMessagesDelayed());
		}



		protected void OnClickSpriteFooterOpenCollider(GameObject sender)
		{
			// A click while the overlay is already open is ignored.
			if (chatOverlay)
			{
				return;
			}

			delayedShowMarker = null; // necessary to prevent that the open by hover wins over the click!
			clickedMode = true;         // to prevent that the chat overlay will be closed directly when opened
			ShowChatOverlay();
		}



		protected void OnHoverSpriteFooterOpenCollider(GameObject sender, bool over)
		{
			if (over && !ignoreNextHoverEvent)
			{
				// A new token is created on each hover-in, so an older pending coroutine no longer
				// matches and does nothing.
				delayedShowMarker = new object(); //each new object instance will be regarded as different!!! perfect for this use-case
				desktopViewBinding.StartCoroutine(DelayedShowChat(delayedShowMarker));
			}
			if (!over)
			{
				// Leaving the collider cancels any pending hover-open and re-arms hover after a
				// radial menu event.
				ignoreNextHoverEvent = false;
				delayedShowMarker = null;
			}
		}



		protected override void OnClickButtonWhisperTarget(GameObject sender)
		{
			// Toggles the whisper target dropdown. Other popups are closed first when it opens,
			// and the scroll view is refreshed once the dropdown is active.
			if (!baseViewBindings.panelWhisperTargetsDropdownBox.gameObject.activeSelf)
			{
				HideChatPopups();
				ShowBlockingGreyCollider(false);
				NGUITools.SetActiveSelf(baseViewBindings.panelWhisperTargetsDropdownBox.gameObject, true);
				desktopViewBinding.panelWhisperTargetsScrollContent.GetComponent<UIScrollView>().UpdatePosition();
			}
			else
			{
				HideChatPopups();
			}
		}



		protected IEnumerator DelayedShowChat(object delayedShowMarkerParam)
		{
			// Opens the overlay after half a second only if the stored marker is still the same
			// instance. A later hover, a hover-out or a click replaces or clears it.
			yield return new WaitForSeconds(0.5f);
			if (delayedShowMarker == delayedShowMarkerParam)
			{
				ShowChatOverlay();
			}
		}

		#endregion



		#region local sub classes

		protected enum ChatOverlayMode
		{
			BIG_OVERLAY,
			MIDDLE_OVERLAY
		}

		#endregion
	}
}
