/*
 * Holds four integer version numbers in public fields, and the static factory builds one from
 * fixed values.
 */
namespace Dorrefen {
	public class BundleVersionVo {

		public int localizationMessageVersion;
		public int procAtlasVersion;
		public int battleScreenAnimationVersion;
		public int otherBundlesVersion;

		public BundleVersionVo ()
		{
		}

		/// <summary>
		/// Builds a new instance on each call, so a caller can change the result without affecting
		/// later callers.
		/// </summary>
		public static BundleVersionVo GetHardCodedVersionObject(){
			return new BundleVersionVo {
				localizationMessageVersion = 1 ,
				procAtlasVersion = 3 ,
				battleScreenAnimationVersion = 4 ,
				otherBundlesVersion = 4
			};		
		}
	}
}
