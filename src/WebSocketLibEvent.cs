namespace Dorrefen
{
	/// <summary>
	/// Event names raised by WebSocketLibAdapter for connect and disconnect changes.
	/// </summary>
	public class WebSocketLibEvent
	{
		// this is for our central gameserver
		public const string CONNECT_EVENT = "CONNECT_EVENT";
		public const string DISCONNECT_EVENT = "DISCONNECT_EVENT";
	}
}
