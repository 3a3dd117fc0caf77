using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Card destruction screen: the deck editor bindings plus the destroy popup and the conversion rate.
    /// </summary>
    public class CardDestructionViewBindings : DeckEditorViewBindings
    {
        public UIPanel destroyCardPopup;
        public UILabel labelConversionRate;
    }
}
