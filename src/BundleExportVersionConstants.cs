/*
 * Fixed version numbers for four exported bundle groups, one integer per group.
 */
namespace Dorrefen
{
	public class BundleExportVersionConstants
	{
		public const int LOCALIZATION_MESSAGES_VERSION = 1;
		public const int PROC_ATLAS_VERSION = 3;
		public const int BATTLE_SCREEN_ANIMATIONS_VERSION = 4;
		public const int OTHER_BUNDLES_VERSION = 4;
	}
}
