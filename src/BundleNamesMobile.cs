/*
 * Extends the shared bundle name lists with three mobile battle-screen bundles: animation bindings
 * plus dark and bright geometry. They are appended to both the full bundle list and the special
 * resource list, while the always-used list stays the shared one. In the version file name map the
 * animation bundle takes the battle-screen animation version and both geometry bundles take the
 * general bundle version. The reference atlas map is inherited unchanged.
 */
using System.Collections.Generic;

namespace Dorrefen
{
	public class BundleNamesMobile : SharedBundleNames
	{
        public const string BATTLE_SCREEN_ANIMATIONS = "BattleScreenAnimationListBindings";
        public const string BATTLE_SCREEN_GEOMETRY_DARK = "BattleScreenGeometryDark";
        public const string BATTLE_SCREEN_GEOMETRY_BRIGHT = "BattleScreenGeometryBright";

        public BundleNamesMobile ()
		{

		}

        protected override void InitSpecialRessourcesList()
        {
            base.InitSpecialRessourcesList ();
            _specialRessourceNames = GetCombinedArray (_specialRessourceNames, new string[]{ BATTLE_SCREEN_ANIMATIONS, BATTLE_SCREEN_GEOMETRY_DARK, BATTLE_SCREEN_GEOMETRY_BRIGHT });
        }

		protected override void InitBundleList ()
		{
			base.InitBundleList ();
            _bundleNames = GetCombinedArray (_bundleNames, new string[]{ BATTLE_SCREEN_ANIMATIONS, BATTLE_SCREEN_GEOMETRY_DARK, BATTLE_SCREEN_GEOMETRY_BRIGHT });
		}

        protected override void InitAlwaysUsedBundles()
        {
            base.InitAlwaysUsedBundles ();
        }

        public override Dictionary<string, string> GetBundleNameToVersionFileNameDict (MobileAppVersionVo versionVo = null)
		{
			string animationVersionString = string.Empty;
            string otherBundlesVersion = string.Empty;
			if (versionVo != null) {
				animationVersionString = versionVo.battleScreenAnimationVersion.ToString ();
                otherBundlesVersion = versionVo.otherBundlesVersion.ToString ();
			}

			Dictionary<string, string> resultDict = base.GetBundleNameToVersionFileNameDict (versionVo);
			// Example: with battleScreenAnimationVersion 7 this entry becomes
			// "BattleScreenAnimationListBindings7_<platform>.unity3d".
			AddFileNameToDictionary (resultDict, BATTLE_SCREEN_ANIMATIONS, animationVersionString);
            AddFileNameToDictionary (resultDict, BATTLE_SCREEN_GEOMETRY_DARK, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, BATTLE_SCREEN_GEOMETRY_BRIGHT, otherBundlesVersion);

			return resultDict;
		}

	}
}
