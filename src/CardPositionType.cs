/*
 * String constants for where a card sits or moves on the battle screen, compared with == in
 * CalcCardPosition and the BattleScreenCardVo slot checks. The own and opponent sides have
 * matching sets, and three further values cover the hand and the maximized view.
 */
namespace Dorrefen {
	public class CardPositionType {
		public const string OWN_VAMPIRE_LORD = "OWN_VAMPIRE_LORD";
		public const string OWN_CREATURE = "OWN_CREATURE";
		public const string OWN_ARTIFACT = "OWN_ARTIFACT";
		public const string OWN_DRAW_STACK = "OWN_DRAW_STACK";
		public const string OWN_PLAYED_CARD = "OWN_PLAYED_CARD";
		public const string OWN_DARK_GIFT = "OWN_DARK_GIFT";
		public const string OWN_ITEMS = "OWN_ITEMS";
		public const string OWN_LOCATION = "OWN_LOCATION";
		
		public const string OPPONENT_VAMPIRE_LORD = "OPPONENT_VAMPIRE_LORD";
		public const string OPPONENT_CREATURE = "OPPONENT_CREATURE";
		public const string OPPONENT_ARTIFACT = "OPPONENT_ARTIFACT";
		public const string OPPENENT_DRAW_STACK = "OPPENENT_DRAW_STACK";
		public const string OPPONENT_PLAYED_CARD = "OPPONENT_PLAYED_CARD";
		public const string OPPONENT_DARK_GIFT = "OPPONENT_DARK_GIFT";
		public const string OPPONENT_ITEMS = "OPPONENT_ITEMS";
		public const string OPPONENT_LOCATION = "OPPONENT_LOCATION";
		
		public const string OWN_HAND = "OWN_HAND";
		public const string OWN_HAND_MINIMIZED = "OWN_HAND_MINIMIZED";
		public const string MAXIMIZED_CARD = "MAXIMIZED_CARD";
		
		/// <summary>
		/// The constant name is spelled OPPENENT but its value is ENEMY_NEW_CARD_SOURCE, so match
		/// on the constant rather than a literal.
		/// </summary>
		public const string OPPENENT_NEW_CARD_SOURCE = "ENEMY_NEW_CARD_SOURCE";
		
		public const string OPPONENT_DRAW_CARD_OUTSIDE_TARGET = "OPPONENT_DRAW_CARD_OUTSIDE_TARGET";
	}
}
