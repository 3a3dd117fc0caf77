/*
 * Sizes a mobile chat bubble around its text. UpdateText makes the label measure itself at once,
 * stretches the middle background to that height, moves the bottom cap below it and caches the
 * entry height.
 */
using UnityEngine;

namespace Dorrefen
{
	public class ChatTextEntryViewBindingsMobile : MonoBehaviour
	{
		public UISprite spriteBackgroundMiddle;
		public UISprite spriteBackgroundBottom;

		public UILabel labelText;
		public UILabel labelTime;
		public UILabel labelPlayer;

		public bool bigLayout = false;

		protected int totalHeight = 0;

		public int messageId;
		public string userId;

		public void UpdateText(string newText)
		{
			labelText.text = newText;
			labelText.CalculateBounds();

			spriteBackgroundMiddle.SetDimensions(bigLayout?1326:846, (int)labelText.localSize.y);

			Vector3 newPosition = spriteBackgroundMiddle.transform.localPosition;
			newPosition.y -= (int)(labelText.localSize.y)-1.5f;
			spriteBackgroundBottom.transform.localPosition = newPosition;

			// A 40-unit label gives totalHeight 130; GetTotalHeight returns 0 until UpdateText has
			// run.
			totalHeight = (int)labelText.localSize.y + 90;
		}

		public int GetTotalHeight()
		{
			return totalHeight;
		}
	}
}
