/*
 * Shared game settings: version strings, service URLs, layer indices, item ids, pearl values per
 * card rarity and special battle result codes. The const members are compiled into the code that
 * uses them. The static int fields are plain mutable fields read at run time.
 */
using System;


namespace Dorrefen
{
	public class DorrefenConstants
	{
		public const string APP_VERSION = "1.002_1f";
		public const string APP_VERSION_ANDROID = "1.000_1f_m";

		public const string MOBILE_ACCOUNT_DIRECTORY_SERVER_URL = "https://www.game.example/mobileaccountdirectory";

		// chat server url
		public const string CHAT_SERVER_URL = "https://chat.game.example:443";
		
		// layers
		public const int LAYER_2D_GUI = 8;
		public const int LAYER_3D_FIGHT = 9;
		
		// battle consts
		public static int SECONDS_FOR_TURN_PVP = 20;

		public const int MAX_NUM_CARDS_IN_DECK = 30;
		public static int ITEM_ID_BLOOD_PEARL = 400;
		public static int ITEM_ID_BLOOD_RUBY = 399;
		public static int ITEM_ID_BLOOD_DIAMOND = 401;
		public static int ITEM_ID_BLOOD_BADGE = 661;
		public static int ITEM_ID_EPIC_TOKEN = 1467;
		
		public static int BLOOD_RUBY_CAP = 40;
		
		public static int BATTLE_SESSION_TIMEOUT_NO_WINNER = -100;
		public static int BATTLE_SERVER_EXCEPTION_NO_WINNER = -300;
		public static int BATTLE_CONNECTION_LOST = -1000;
		
		public static int PEARLS_FOR_COMMON_CARD = 10;
		public static int PEARLS_FOR_UNCOMMON_CARD = 30;
		public static int PEARLS_FOR_RARE_CARD = 60;
		public static int PEARLS_FOR_EPIC_CARD = 1000;
		public static int PEARLS_FOR_LEGENDARY_CARD = 2000;

		// steam
		public static int STEAM_APP_ID = 0;

		public static string GetAppVersionForServer() {
			// Returns the text before the first space. APP_VERSION contains no space, so the whole
			// string "1.002_1f" comes back.
			var parts = APP_VERSION.Split(' ');
			return parts[0];
		}
	}
}
