/*
 * Serialized deck editor references, extending DeckSelectionBaseViewBindings and through it
 * BaseViewBindings. CardOverviewViewBindings and CardDestructionViewBindings derive from this
 * class, so a field added here shows up on all three screens' components.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Deck editor screen; card overview and card destruction reuse it.
    /// </summary>
    public class DeckEditorViewBindings : DeckSelectionBaseViewBindings
    {
        public UIButton buttonBackFromCardGuide;
        public UIButton buttonCardGuide;
        public UIButton buttonClearDeck;
        public UIButton buttonEditDeckMode;
        public UIButton buttonSaveDeck;
        public UIButton buttonSellMode;
        /// <summary>
        /// A UIToggle, not a UIButton, like buttonToggleFilter in the filter bindings.
        /// </summary>
        public UIToggle buttonShowUnuseable;
        public UIButton buttonWiki;
        public GameObject cardBacksidePrefab;
        public UIPanel confirmPopup;
        public UIPanel confirmSavePopup;
        public UIAtlas deckEditorAtlas;
        public UIPanel dragAndDropRootPanel;
        public UILabel labelNumDeckCards;
        public UILabel labelTotalOwnedCards;
        public UIPanel panelCardGuide;
        public UIPanel panelDeckCards;
        public UIPanel panelFilter;
        public UIPanel panelMouseWheelEvents;
        public UIPanel panelOwnedCards;
        public UIPanel panelVampire;
        public UIScrollBar verticalScrollbar;
    }
}
