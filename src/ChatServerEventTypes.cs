/*
 * Names of incoming chat events, compared in ChatServerCommunicator's switch against the name
 * carried in each socket message. Being const lets them serve as case labels, and each must match
 * that name exactly.
 */
namespace Dorrefen
{
	public class ChatServerEventTypes
	{
		public const string LOGIN_SOCKET_RESPONSE = "loginSocketResponse";
		public const string LOGIN_REQUIRED = "loginRequired";

		public const string RECEIVE_ROOM_MESSAGE = "receiveRoomMessage";
		public const string RECEIVE_GUILD_MESSAGE = "receiveGuildMessage";
		public const string RECEIVE_PRIVATE_MESSAGE = "receivePrivateMessage";
		public const string RECEIVE_BATTLE_MESSAGE = "receiveBattleMessage";
		public const string RECEIVE_SERVER_MESSAGE = "receiveServerMessage";

		public const string GLOBAL_ROOM_INFO = "globalRoomInfo";
		public const string LOCAL_ROOM_INFO = "localRoomInfo";
		public const string LOCAL_ROOM_USER_JOINED = "localRoomUserJoined";
		public const string LOCAL_ROOM_USER_LEFT = "localRoomUserLeft";

		public const string RECEIVE_PVP_LOBBY_DATA = "receivePvpLobbyData";

	}
}
