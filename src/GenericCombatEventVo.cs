/*
 * Uses one flat type for every combat event: combatEventType names the kind, and the other
 * properties hold whatever data that kind carries. Value-type properties can't tell absent from
 * zero or false, so an event without health reads as health 0.
 */
namespace Dorrefen {
	public class GenericCombatEventVo {

		public string combatEventType { get; set; }
		public int id { get; set; }
		public bool tutorialWaitEvent { get; set; }
		/// <summary>
		/// Hand changes arrive as id arrays, each paired with the player who discarded or drew the
		/// cards; an array that was not set stays null, so check it before iterating.
		/// </summary>
		public int[] removedHandCardIds { get; set; }
		public int playerIdDiscarder { get; set; }
		public int[] addedHandCardIds { get; set; }
		public int playerIdDrawer { get; set; }
		public int playerIdWinner { get; set; }
		public int cardSlot { get; set; }
		public int cardId { get; set; }
		public string targetType { get; set; }
		public string cardType { get; set; }
		public int health { get; set; }
		public bool flying { get; set; }
		public int[] gameCardIds { get; set; }
		/// <summary>
		/// Own and opponent identities come in matching sets of server id, player id, vampire id
		/// and name.
		/// </summary>
		public string ownServerId { get; set; }
		public int ownPlayerId{ get; set; }
		public int ownVampireId { get; set; }
		public string ownName { get; set; }
		public int opponentPlayerId{ get; set; }
		public string opponentServerId { get; set; }
		public int opponentVampireId { get; set; }
		public string opponentName { get; set; }
		public int numOwnCardsDrawpile { get; set; }
		public int numOpponentCardsDrawpile { get; set; }
		public int selectedHandSlot { get; set; }
		public int baseDamage { get; set; }
		public int groupId { get; set; }
		public string procType { get; set; }
		public int procId { get; set; }
		public string damageType { get; set; }
		public int damage { get; set; }
		public int damageDiff { get; set; }
		public int healing { get; set; }
		public int bloodlust { get; set; }
		public int decayCounter { get; set; }
		public int value { get; set; }
		public bool reflected { get; set; }
		public bool evaded { get; set; }
		public string sourceTargetType { get; set; }
		public int sourceSlot { get; set; }
		public int newSourceSlot { get; set; }
		public string sourceProcImage { get; set; }
		public string targetTargetType { get; set; }
		public int targetSlot { get; set; }
		public int newTargetSlot { get; set; }
		public int targetCardId { get; set; }
		public string targetCardType { get; set; }
		public string additionalInfo { get; set; }
        /// <summary>
        /// Board snapshots have one mount per side plus arrays of creatures and artifacts, all as
        /// ShortCardDataVo.
        /// </summary>
        public ShortCardDataVo ownMount { get; set; }
        public ShortCardDataVo[] ownCreatures { get; set; }
        public ShortCardDataVo[] ownArtifacts { get; set; }
        public ShortCardDataVo[] opponentCreatures { get; set; }
        public ShortCardDataVo[] opponentArtifacts { get; set; }
        public ShortCardDataVo opponentMount { get; set; }
		public int playerId { get; set; }


		public GenericCombatEventVo() {
			
		}

	}

}
