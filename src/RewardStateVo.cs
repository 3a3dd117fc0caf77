/*
 * Holds a main state name plus optional sub-states and card details.
 */
namespace  Dorrefen{
	public class RewardStateVo {
		public string mainState;
		public CustomList<string> subStates;
		/// <summary>
		/// Stays -1 unless the card constructor sets it; subStateIndex also stays -1, because
		/// neither constructor assigns it.
		/// </summary>
		public int cardId = -1;
		public int subStateIndex = -1;
		public int cardAmount; 

		/// <summary>
		/// Leaves cardId at -1, cardAmount at 0 and subStates null.
		/// </summary>
		public RewardStateVo(string mainState){
			this.mainState = mainState;
		}

		/// <summary>
		/// cardAmount defaults to 1, so ("x", 7) records one copy of card 7.
		/// </summary>
		public RewardStateVo(string mainState, int cardId, int cardAmount = 1){
			this.mainState = mainState;
			this.cardId = cardId;
			this.cardAmount = cardAmount;
		}
	}
}
