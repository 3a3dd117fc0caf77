/*
 * Widget references for a save-deck dialog: a name input, toggles and check images for the active
 * and defensive deck flags, and OK and Cancel buttons.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ConfirmSaveDeckPopupViewBindings : MonoBehaviour
    {
        public UILabel labelDeckName;
        public UILabel labelActiveDeck;
        public UILabel labelDefensiveDeck;
        public UILabel labelTitle;
        public UIToggle checkBoxActiveDeck;
        public UIToggle checkBoxDefensiveDeck;
        public UIInput deckName;
        public UIButton buttonOk;
        public UIButton buttonCancel;
        public UISprite checkedImage;
        public UISprite defensiveCheckedImage;
    }
}
