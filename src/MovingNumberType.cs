/*
 * String constants for the kinds of moving numbers: damage, healing and round.
 */
namespace Dorrefen {
	public class MovingNumberType {
		public const string DAMAGE_NUMBER = "DAMAGE_NUMBER";
		public const string HEALING_NUMBER = "HEALING_NUMBER";
		public const string ROUND_NUMBER = "ROUND_NUMBER";
	}
}
