/*
 * Holds a type, a name and an asset name, all as strings.
 */
namespace Dorrefen {
	public class ProcVo {

		public string type { get; set; }
		public string name { get; set; }
		public string assetName{get;set;}


		public ProcVo() {
			
		}

	}

}
