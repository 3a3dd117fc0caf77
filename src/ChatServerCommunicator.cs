/*
 * Wraps a WebSocketLibAdapter for talking to the chat server. Each outgoing call packs its
 * arguments into a dictionary under fixed keys and emits it under a fixed event name. Incoming
 * JSON events come from the adapter, are parsed into a typed value by event name and handed to
 * onChatServerMessage, while connect and disconnect events pass through onChatServerEvent. Nothing
 * arrives until Connect is called, and sends made while the adapter holds no socket are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Dorrefen
{
	public class ChatServerCommunicator
	{
		public delegate void ChatServerMessageDataDelegate (string eventName, object data);

		public WebSocketLibAdapter libAdapter;
		
		public ChatServerMessageDataDelegate onChatServerMessage;
		public WebSocketLibAdapter.WebSocketEventDelegate onChatServerEvent;
		
		public ChatServerCommunicator (MonoBehaviour parent, string url)
		{
			// Subscribes in the constructor, so listeners assigned later to onChatServerMessage
			// and onChatServerEvent still receive everything from the first Connect on.
			libAdapter = new WebSocketLibAdapter (parent, url);
			libAdapter.onSocketJsonMessage += OnSocketJsonMessage;
			libAdapter.onSocketEvent += OnSocketEvent;
		}
		
		public void Connect ()
		{
			libAdapter.Connect ();
		}
		
		public void CloseAndDisponse ()
		{
			libAdapter.CloseAndDisponse ();
		}
		
		protected void OnSocketEvent (string eventName)
		{
			Debug.Log ("OnSocketEvent = " + eventName);
			if (onChatServerEvent != null) {
				onChatServerEvent (eventName);
			}
		}
		
		protected void OnSocketJsonMessage (string eventName, string jsonString)
		{
			// Holds the event name and raw JSON while parsing. If deserialization throws, the
			// reset at the end is skipped and both fields keep the failing input.
			DebugTools.exceptionDebugInfo1 = eventName;
			DebugTools.exceptionDebugInfo2 = jsonString;
			object jsonDataVo = null;

			
			// Each payload wraps its data in an args array, and only the first element is
			// forwarded; an empty args array throws. An event name not listed here leaves
			// jsonDataVo null and still reaches the listener.
			switch (eventName) {
			
			case ChatServerEventTypes.LOGIN_SOCKET_RESPONSE:
				jsonDataVo = JsonMapper.ToObject<LoginSocketResponseVo> (jsonString).args [0];
				break;
			
			case ChatServerEventTypes.LOGIN_REQUIRED:
				jsonDataVo = JsonMapper.ToObject<LoginRequiredVo> (jsonString).args [0];
				break;
			
			case ChatServerEventTypes.GLOBAL_ROOM_INFO:
				jsonDataVo = JsonMapper.ToObject<GlobalRoomInfoVo> (jsonString).args [0];
				break;
			case ChatServerEventTypes.LOCAL_ROOM_INFO:
				jsonDataVo = JsonMapper.ToObject<LocalRoomInfoVo> (jsonString).args [0];
				break;
			case ChatServerEventTypes.LOCAL_ROOM_USER_JOINED:
				jsonDataVo = JsonMapper.ToObject<LocalRoomUserJoinedVo> (jsonString).args [0];
				break;
			case ChatServerEventTypes.LOCAL_ROOM_USER_LEFT:
				// Join and leave share one value type, so listeners can tell them apart only by
				// eventName.
				jsonDataVo = JsonMapper.ToObject<LocalRoomUserJoinedVo> (jsonString).args [0];
				break;
			
			case ChatServerEventTypes.RECEIVE_ROOM_MESSAGE:
				jsonDataVo = JsonMapper.ToObject<ReceiveRoomMessageVo> (jsonString).args [0];
				break;
			
			// Guild, private and battle messages share ReceiveRoomMessageVo with room messages, so
			// listeners must also switch on eventName to tell them apart.
			case ChatServerEventTypes.RECEIVE_GUILD_MESSAGE:
				jsonDataVo = JsonMapper.ToObject<ReceiveRoomMessageVo> (jsonString).args [0];
				break;

			case ChatServerEventTypes.RECEIVE_PRIVATE_MESSAGE:
				jsonDataVo = JsonMapper.ToObject<ReceiveRoomMessageVo> (jsonString).args [0];
				break;

			case ChatServerEventTypes.RECEIVE_BATTLE_MESSAGE:
				jsonDataVo = JsonMapper.ToObject<ReceiveRoomMessageVo> (jsonString).args [0];
				break;
				
			case ChatServerEventTypes.RECEIVE_SERVER_MESSAGE:
				jsonDataVo = JsonMapper.ToObject<ReceiveServerMessageVo> (jsonString).args [0];
				break;

			case ChatServerEventTypes.RECEIVE_PVP_LOBBY_DATA:
				jsonDataVo = JsonMapper.ToObject<ReceivePvpLobbyDataVo>(jsonString).args[0];
				break;	
			}
			
			if (onChatServerMessage != null) {
				onChatServerMessage (eventName, jsonDataVo);
			}
			
			DebugTools.exceptionDebugInfo1 = string.Empty;
			DebugTools.exceptionDebugInfo2 = string.Empty;
		}
		
		public void LogoutUserAndDeleteToken ()
		{
			// Sends no payload, and is emitted only if the adapter currently holds a socket.
			libAdapter.SendToServer ("logoutUserAndDeleteToken", null);
		}
		
		public void LoginSocket (string userId, string accessToken, string[] blockedUserIds)
		{
			var eventData = new Dictionary<string, object> ();

			eventData.Add ("userId", userId);
			eventData.Add ("accessToken", accessToken);
			eventData.Add ("blockedUserIds", blockedUserIds);
			libAdapter.SendToServer ("loginSocket", eventData);
		}
		
		public void PingSocket ()
		{
			libAdapter.SendToServer ("pingSocket", null);
		}

		public void ChangeRoom (string roomName)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("roomName", roomName);
			libAdapter.SendToServer ("changeRoom", eventData);
		}
		
		public void SendRoomMessage (string text)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("text", text);
			libAdapter.SendToServer ("sendRoomMessage", eventData);
		}
		
		public void SendGuildMessage (string text)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("text", text);
			libAdapter.SendToServer ("sendGuildMessage", eventData);
		}

		public void SendPrivateMessage (string targetUserId, string text)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("targetUserId", targetUserId);
			eventData.Add ("text", text);
			libAdapter.SendToServer ("sendPrivateMessage", eventData);
		}

		public void SendBattleMessage (string targetUserId, string text)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("targetUserId", targetUserId);
			eventData.Add ("text", text);
			libAdapter.SendToServer ("sendBattleMessage", eventData);
		}

		public void JoinPvpLobbyDataChannel (string serverId, string debugPlayerId)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("serverId", serverId);
			eventData.Add ("debugPlayerId", debugPlayerId);
			libAdapter.SendToServer ("joinPvpLobbyDataChannel", eventData);
		}

		public void LeavePvpLobbyDataChannel (string serverId, string debugPlayerId)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("serverId", serverId);
			eventData.Add ("debugPlayerId", debugPlayerId);
			libAdapter.SendToServer ("leavePvpLobbyDataChannel", eventData);
		}

		public void BlockUser (string blockedUserId)
		{
			var eventData = new Dictionary<string, object> ();
			eventData.Add ("blockedUserId", blockedUserId);
			libAdapter.SendToServer ("blockUser", eventData);
		}
	}
}
