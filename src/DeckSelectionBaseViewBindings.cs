using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Deck list shared by the screens that pick an attack deck (quests, raid, PvP, deck editor).
    /// </summary>
    public class DeckSelectionBaseViewBindings : BaseViewBindings
    {
        public UIButton buttonSpecialOpenDeckSelection;
        public UIToggle buttonToggleDecks;
        public GameObject deckImagePrefab;
        public UILabel labelCurrentDeckName;
        public UILabel labelDecksButton;
        public UIPanel panelDecks;
        public UIPanel panelDecksContent;
        public UISprite spriteArrowMoreDecks;
    }
}
