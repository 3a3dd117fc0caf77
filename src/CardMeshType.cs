/*
 * String constants naming card mesh variants: small or big, on the 2D GUI layer or the 3D fight
 * layer.
 */
namespace Dorrefen {
	public class CardMeshType {
		public const string SMALL_CARD_2D_GUI_LAYER = "SMALL_CARD_2D_GUI_LAYER";
		public const string SMALL_CARD_3D_FIGHT_LAYER = "SMALL_CARD_3D_FIGHT_LAYER";
		public const string BIG_CARD_2D_GUI_LAYER = "BIG_CARD_2D_GUI_LAYER";
		public const string BIG_CARD_3D_FIGHT_LAYER = "BIG_CARD_3D_FIGHT_LAYER";
	}
}
