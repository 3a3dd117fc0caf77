using System;


using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Static platform checks; the login type must be set before IsSteamManagerActive is called.
	/// </summary>
	public class PlatformCheckTool
	{
		protected static string usedLoginType ;
		
		public static void InitUsedLoginType(string usedLoginType)
		{
			PlatformCheckTool.usedLoginType = usedLoginType ;
		}
		
		public static bool IsSteamManagerActive()
		{
			if (usedLoginType == null)
			{	
				throw new System.Exception("You must initialize the logintype before.") ;
			}
			// Requires both a STEAM login and an initialized SteamManager.
			return usedLoginType == "STEAM" && SteamManager.Initialized;
		}
		
		
		
		public static bool IsMobile()
		{
			RuntimePlatform platformToCheck ;
			
			// In the editor the platform is taken from simulatedPlatform, which defaults to
			// Android.
			if (Application.isEditor) // für den Fall , dass wir im Editor Mode (über GUI um desktop-Test )
			{
				platformToCheck = PlatformCheckTool.simulatedPlatform ;
			}
			else
			{
				platformToCheck = Application.platform ;
			}
			
			return platformToCheck ==  RuntimePlatform.IPhonePlayer  || platformToCheck ==  RuntimePlatform.Android ;
		}
		
		
		public static bool IsDesktop()
		{
			return ! IsMobile() ;
		}
		
		// nur im Editor Modus anwendebar für testing
		// die Stand alone platform kann man nicht einfach verändern leider :-(
		public static RuntimePlatform simulatedPlatform = RuntimePlatform.Android ;
		
		/// <summary>
		/// Returns the real platform only; simulatedPlatform is not used here.
		/// </summary>
		public static RuntimePlatform GetPlatformOrSimulatedPlatform()
		{
			return Application.platform ;
		}
	}
}
