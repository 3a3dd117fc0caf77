using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Card overview screen: the deck editor bindings without additions.
    /// </summary>
    public class CardOverviewViewBindings : DeckEditorViewBindings
    {
    }
}
