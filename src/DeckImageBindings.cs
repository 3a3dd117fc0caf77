/*
 * Widget references for one deck tile: name, card count, and active or defensive markers, plus the
 * DeckDataVo it belongs to.
 */
using UnityEngine;

namespace Dorrefen
{
	public class DeckImageBindings : MonoBehaviour
	{
		public UILabel labelDeckName;
		public UILabel labelQuantityCards;
		public UISprite deckImage;
		public UILabel labelActiveDeck;
		public UILabel labelDefensiveDeck;
		public UISprite activeDeckImage;
		public UISprite defensiveDeckImage;

		public DeckDataVo deckDataVo;
	}
}
