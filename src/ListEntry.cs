/*
 * Holds an id, display text and two icon names, one of them for the selected state.
 */
namespace Dorrefen {
	public class ListEntry {

		public int id { get; set; }
		public string text { get; set; }
		public string iconName { get; set; }
		public string selectedIconName { get; set; }


		public ListEntry() {
			
		}

	}

}
