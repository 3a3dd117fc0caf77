/*
 * Holds a result with a success flag and data giving a message and the player data. It also lists
 * owned cards and decks, the current deck and a forceReload flag.
 */
namespace Dorrefen
{
    public class ShowDeckManagerVo
    {
        public ShowDeckManagerVo() { }

        public bool success { get; set; }

        public InnerDataClass data { get; set; }

        public class InnerDataClass
        {
            public InnerDataClass () { }

            public string message { get; set; }
            public PlayerDataVo playerVo { get; set; }
            public DeckManagerCardDataVo[] ownedCards { get; set; }
            public DeckDataVo[] ownedDecks { get; set; }
            public DeckDataVo currentDeck { get; set; }
            public bool forceReload { get; set; }
        }
    }
}
