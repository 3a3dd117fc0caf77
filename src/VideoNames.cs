/*
 * File names of the four Windows video bundles: the home screen, PvP screen, rankings screen and
 * intro.
 */
namespace Dorrefen
{
	public class VideoNames
	{
		public const string HOME_SCREEN = "Home_castle_20sec_V6_windows.unity3d";
		public const string PVP_SCREEN = "PvP_5sec_V1_windows.unity3d";
		public const string RANKINGS_SCREEN = "Rankings_5sec_V1_windows.unity3d";
		public const string INTRO_VIDEO = "Intro_8sec_V1_windows.unity3d";

	}
}
