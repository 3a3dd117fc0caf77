/*
 * Holds a name and a type, both as plain strings.
 */
namespace Dorrefen {
	public class BuyItemResultVo {

		public string name { get; set; }
		public string enumType { get; set; }

		public BuyItemResultVo() {
			
		}
	}
}
