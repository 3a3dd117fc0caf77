// Stand-in for the Steamworks.NET value types that the game reads: the user id, the ticket handle,
// the result code and the two callback structs.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	public struct HAuthTicket
	{
		public uint m_HAuthTicket;
	}

	public enum EResult
	{
		k_EResultOK = 1
	}

	public struct GetAuthSessionTicketResponse_t
	{
		public HAuthTicket m_hAuthTicket;
		public EResult m_eResult;
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}
}
