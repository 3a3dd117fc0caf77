/*
 * String constants for the battle screen's interaction modes; WAIT_FOR_ANIMATIONS holds the value
 * WAITING_FOR_ANIMATIONS, not its own name.
 */
namespace Dorrefen {
	public class BattleScreenInteractionMode {
		public const string OWN_TURN = "OWN_TURN";
		public const string WAIT_FOR_ENEMY = "WAIT_FOR_ENEMY";
		public const string WAIT_FOR_ANIMATIONS = "WAITING_FOR_ANIMATIONS";

		public const string WAIT_FOR_TUTORIAL_CONTINUE_ANIMATIONS = "WAIT_FOR_TUTORIAL_CONTINUE_ANIMATIONS";
	}
}
