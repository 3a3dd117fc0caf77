/*
 * Serialized references to the card filter widgets, with no logic of its own. On/off card type
 * filters are UIToggle fields, multiple-choice filters are IconPopupList fields, and the card name
 * filter is a UIInput.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Card filter panel of the deck editor, card overview and card destruction screens.
    /// </summary>
    public class DeckEditorFilterBindings : MonoBehaviour
    {
        /// <summary>
        /// buttonToggleFilter is a UIToggle despite its name, while buttonResetFilter is a
        /// UIButton.
        /// </summary>
        public UIButton buttonResetFilter;
        public UIToggle buttonToggleFilter;
        public IconPopupList filterAbility;
        public UIToggle filterArmour;
        public UIToggle filterArtifacts;
        public IconPopupList filterBloodlust;
        public UIInput filterCardName;
        public IconPopupList filterCardSets;
        public UIToggle filterCreatures;
        public IconPopupList filterCreatureType;
        public IconPopupList filterDamageType;
        public UIToggle filterLocations;
        public UIToggle filterMounts;
        public UIToggle filterPowers;
        public IconPopupList filterRarity;
        public IconPopupList filterStructurePoints;
        public UIToggle filterVampires;
        public IconPopupList filterWeaponArmourSlot;
        public UIToggle filterWeapons;
        public UILabel labelCardType;
        public UILabel labelFilterButton;
        public UILabel labelGeneralFilter;
        public UILabel labelSpecificFilter;
        /// <summary>
        /// The ability list scrolls on its own, with a separate mouse wheel panel and scrollbar
        /// from the deck editor's card lists.
        /// </summary>
        public UIPanel panelMouseWheelEventsAbilities;
        public UISprite selectedAbilityIcon;
        public UIScrollBar verticalScrollbarAbilities;
    }
}
