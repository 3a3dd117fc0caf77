/*
 * Extends the shared bundle name lists with three desktop-only bundles: a desktop atlas that is
 * always used, plus dark battle-screen geometry and battle-screen animation bindings, which also
 * count as special resources. Each Init override runs base first and then appends, so the desktop
 * names come after the shared ones. In the file name map the animation bundle takes the
 * battle-screen animation version and the other two take the general bundle version. The reference
 * atlas map gains one entry, for the desktop atlas.
 */
using System.Collections.Generic;

namespace Dorrefen
{
	public class BundleNamesDesktop : SharedBundleNames
	{
        public const string DESKTOP_ATLAS_ALWAYS_USED = "Desktop";

        public const string BATTLE_SCREEN_GEOMETRY_DARK_DESKTOP = "BattleScreenGeometryDarkDesktop";
        public const string BATTLE_SCREEN_ANIMATIONS_DESKTOP = "BattleScreenAnimationListBindingsDesktop";


		public BundleNamesDesktop ()
		{

		}

        protected override void InitSpecialRessourcesList()
        {
            base.InitSpecialRessourcesList ();
            _specialRessourceNames = GetCombinedArray (_specialRessourceNames, new string[]
                {
                    BATTLE_SCREEN_GEOMETRY_DARK_DESKTOP, BATTLE_SCREEN_ANIMATIONS_DESKTOP
                }
            );
        }

        protected override void InitAlwaysUsedBundles()
        {
            base.InitAlwaysUsedBundles ();
            _alwaysUsedBundleNames = GetCombinedArray (_alwaysUsedBundleNames, new string[]{ DESKTOP_ATLAS_ALWAYS_USED});
        }

		protected override void InitBundleList ()
		{
			base.InitBundleList ();
			_bundleNames = GetCombinedArray (_bundleNames, new string[]{ DESKTOP_ATLAS_ALWAYS_USED
                , BATTLE_SCREEN_GEOMETRY_DARK_DESKTOP, BATTLE_SCREEN_ANIMATIONS_DESKTOP
            });
		}

		/// <summary>
		/// With no version object both strings stay empty, so the animation bundle maps to
		/// "BattleScreenAnimationListBindingsDesktop_&lt;platform&gt;.unity3d".
		/// </summary>
		public override Dictionary<string, string> GetBundleNameToVersionFileNameDict (MobileAppVersionVo versionVo = null)
		{
			string animationVersionString = string.Empty;
			string otherBundlesVersion = string.Empty;
			if (versionVo != null) {
				animationVersionString = versionVo.battleScreenAnimationVersion.ToString ();
				otherBundlesVersion = versionVo.otherBundlesVersion.ToString ();
			}

			Dictionary<string, string> resultDict = base.GetBundleNameToVersionFileNameDict (versionVo);

			AddFileNameToDictionary (resultDict, DESKTOP_ATLAS_ALWAYS_USED, otherBundlesVersion);
            AddFileNameToDictionary (resultDict, BATTLE_SCREEN_ANIMATIONS_DESKTOP, animationVersionString);
            AddFileNameToDictionary (resultDict, BATTLE_SCREEN_GEOMETRY_DARK_DESKTOP, otherBundlesVersion);

			return resultDict;
		}

        public override Dictionary<string,UIAtlas> GetBundleNameToRefAtlasDict(ReferenceAtlasBindings referenceAtlasBindings)
        {
            Dictionary<string,UIAtlas> resultDict = base.GetBundleNameToRefAtlasDict(referenceAtlasBindings);
            // Only the desktop atlas is bound here; the two battle-screen bundles get no atlas
            // entry.
            resultDict [DESKTOP_ATLAS_ALWAYS_USED] = referenceAtlasBindings.atlasDesktopReference;
            return resultDict;
        }

	}
}
