/*
 * Holds an id, display text and one icon name.
 */
namespace Dorrefen {
	public class PopupListEntry {

		public int id { get; set; }
		public string text { get; set; }
		public string iconName { get; set; }


		public PopupListEntry() {
			
		}

	}

}
