/*
 * Holds layout coordinates for the chat panel in two sizes. The small variant first takes the big
 * one's field initializers, then its constructor overwrites every value except
 * PLAYER_ENTRY_HEIGHT, e.g. shrinking the message clip height from 900 to 420.
 */
using UnityEngine;


namespace Dorrefen
{
	public class ChatCoordHelperBigDesktop
	{
		public int PLAYER_ENTRY_HEIGHT = 30;

		public Vector2 BACKGROUND_SIZE = new Vector2 (900, 980);

		public Vector3 PANEL_MESSAGE_POS = new Vector3 (440, 670, 0);
		public Vector4 PANEL_MESSAGE_CLIP_SIZE = new Vector4 (0, 0, 750, 900);
		public Vector3 SCROLLBAR_MESSAGE_POS = new Vector3 (860, 670, 0);
		public Vector2 SCROLLBAR_MESSAGE_SIZE = new Vector2 (30, 900);

		public int PANEL_ROOM_DROPDOWN_BOX_Y = 965;
		public int LABEL_USER_COUNT_Y = 1150;

	}

	public class ChatCoordHelperSmallDesktop : ChatCoordHelperBigDesktop
	{
		public ChatCoordHelperSmallDesktop () : base ()
		{
			BACKGROUND_SIZE = new Vector2 (900, 480);
			PANEL_MESSAGE_POS = new Vector3 (440, 420, 0);
			PANEL_MESSAGE_CLIP_SIZE = new Vector4 (0, 0, 750, 420);
			SCROLLBAR_MESSAGE_POS = new Vector3 (860, 420, 0);
			SCROLLBAR_MESSAGE_SIZE = new Vector2 (30, 400);

			PANEL_ROOM_DROPDOWN_BOX_Y = 465;
			LABEL_USER_COUNT_Y = 650;
		}
	}
}
