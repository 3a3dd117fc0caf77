using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Desktop chat line whose height is reported to the list that stacks entries.
	/// </summary>
	public class ChatTextEntryViewBindingsDesktop : MonoBehaviour
	{
		public UILabel labelText;
		/// <summary>
		/// Last measured height in pixels, label height plus a 5 pixel gap; stays 0 until measured.
		/// </summary>
		protected int totalHeight = 0;

		public int messageId;
		public string userId;
		public string playerName;

		/// <summary>
		/// Sets the text and measures the entry at once, so the caller can place the next entry in
		/// the same frame.
		/// </summary>
		public void UpdateText(string newText)
		{
			labelText.text = newText;
			labelText.CalculateBounds();
			// We need to force an update, because the setting of the value will not result in an immediate calculation for the
			// label width. We add 5 pixels for space between entries.
			totalHeight = (int)labelText.localSize.y + 5;
		}
		
		/// <summary>
		/// Re-measures while the label is active, so changes after UpdateText are picked up;
		/// otherwise the last stored height is returned.
		/// </summary>
		public int GetTotalHeight()
		{
			if(labelText != null && labelText.gameObject.activeSelf){
				// same as above
				totalHeight = (int)labelText.localSize.y + 5;
			}
			
			return totalHeight;
		}
	}
}
