namespace Dorrefen {
	/// <summary>
	/// A news entry of the home screen; image is the bundle name of its picture.
	/// </summary>
	public class NewsDataVo {

		public string title { get; set; }
		public string text { get; set; }
		public string image { get; set; }

		public NewsDataVo() {
			
		}
	}
}
