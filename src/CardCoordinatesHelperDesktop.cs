/*
 * Desktop layout that inherits all position logic from the mobile helper. Its constructor
 * overwrites only the maximized-card pose and spacing, the five hand-card poses, the hand blocking
 * collider and the preview marker scale. The constructor runs after the base field initializers,
 * so these values take effect.
 */
using UnityEngine;

namespace Dorrefen {
	public class CardCoordinatesHelperDesktop : CardCoordinatesHelperMobile {

		public CardCoordinatesHelperDesktop () : base () {
			MAXIMIZED_CARD_POSITION = new PositionAndRotationVo(1550f, 1100f, -2000f, 0f, 0f, 0f, 1.2f, 1.2f);
			MAXMIZED_CARD_DIST_BETWEEN_MORE_CARDS = 300;
			HAND_CARD_POS_1 = new PositionAndRotationVo(2150f, 410f, -500f, 0f, 0f, 30f, 1f, 1f);
			HAND_CARD_POS_2 = new PositionAndRotationVo(2255f, 465f, -501f, 0f, 0f, 20f, 1f, 1f);
			HAND_CARD_POS_3 = new PositionAndRotationVo(2375f, 495f, -502f, 0f, 0f, 10f, 1f, 1f);
			HAND_CARD_POS_4 = new PositionAndRotationVo(2500f, 515f, -503f, 0f, 0f, 0f, 1f, 1f);
			HAND_CARD_POS_5 = new PositionAndRotationVo(2630f, 505f, -504f, 0f, 0f, -10f, 1f, 1f);
			HAND_CARDS_BLOCKING_COLLIDER_POS = new PositionAndRotationVo(1850f, 700f, -490f, 0f, 0f, 0f, 0.9f, 0.55f);
			PREVIEW_MARKER_SCALE = 1.5f;
		}
	}
}
