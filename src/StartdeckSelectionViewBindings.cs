/*
 * References for a new player's start screen: a name input, three deck buttons with name and
 * description labels for the chosen deck, panels for the start, name, deck and tutorial-completed
 * steps, and tutorial or deck choice buttons.
 */
using UnityEngine;

namespace Dorrefen
{
    public class StartdeckSelectionViewBindings : BaseViewBindings
    {

        public UIButton buttonShowDecks;
        public UIButton buttonSelectDeck;
        public UIInput playerName;
        public UIButton buttonDeck1;
        public UIButton buttonDeck2;
        public UIButton buttonDeck3;
        public UILabel labelSelectedDeckName;
        public UILabel labelSelectedDeckDescription;

        public UIPanel panelTutorialCompleted;

        public UIPanel panelSelectDeck;

        public UIPanel panelSelectName;

        public UIPanel panelStart;

        public UIButton buttonStartTutorial;

        public UIButton buttonChooseDeck;
        public UISprite spritePlayTutorial;
        public UISprite spriteChooseDeck;

        public UITexture textureVideoBackground;

    }
}
