// Stand-in for Steamworks.NET's SteamUser, SteamFriends and SteamApps: one fixed local user signed
// in to Steam; the session ticket is answered through a queued GetAuthSessionTicketResponse_t.
using System.Text;

namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>The fixed local Steam user.</summary>
		public static readonly CSteamID LocalUser = new CSteamID(76561197960266729UL);

		static uint tickets;

		public static CSteamID GetSteamID()
		{
			return LocalUser;
		}

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			var ticket = new HAuthTicket { m_HAuthTicket = ++tickets };
			byte[] bytes = Encoding.ASCII.GetBytes("stand-in ticket " + ticket.m_HAuthTicket + " for " + LocalUser);
			pcbTicket = (uint)System.Math.Min(bytes.Length, cbMaxTicket);
			System.Array.Copy(bytes, pTicket, pcbTicket);
			SteamAPI.Queue(new GetAuthSessionTicketResponse_t { m_hAuthTicket = ticket, m_eResult = EResult.k_EResultOK });
			return ticket;
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return "Tester";
		}
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			return "english";
		}
	}
}
