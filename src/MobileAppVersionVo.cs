using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Version numbers for each group of downloadable content.
	/// </summary>
	public class MobileAppVersionVo
	{
		public int localizationMessageVersion;
		public int procAtlasVersion;
		public int battleScreenAnimationVersion;
		public int otherBundlesVersion;
		
		public MobileAppVersionVo ()
		{
		}
		
		/// <summary>
		/// Returns fixed versions built into the app, which do not come from a server reply.
		/// </summary>
		public static MobileAppVersionVo GetHardCodedVersionObject ()
		{
			return new MobileAppVersionVo () {
				localizationMessageVersion = 1,
				procAtlasVersion = 3,
				battleScreenAnimationVersion = 4,
				otherBundlesVersion = 4
			};
		}
	}
}
