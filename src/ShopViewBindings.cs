/*
 * Adds the full shop layout to the shop base: panels for the left, reward, archive, evolution,
 * diamond and payment buttons; line, button, item and label prefabs; category toggles; two
 * tutorial overlays; and a vertical scrollbar with its own panel.
 */
using UnityEngine;

namespace Dorrefen
{
    public class ShopViewBindings : ShopBaseViewBindings
    {
        // --- PANELS ---
        public UIPanel panelLeftButtons;
        public UIPanel panelRewardButtons;
        public UIPanel panelArchiveButtons;
        public UIPanel panelEvolutionButtons;
        public UIPanel panelBloodDiamonds;
        public UIPanel panelPaymentItems;

        // --- PREFAB HOLDER ---
        public GameObject prefabVerticalLine;
        public GameObject prefabHorizontalLine;
        public GameObject prefabEvolveButton;
        public GameObject prefabPaymentItem;
        public GameObject prefabShopLabel;


        /// <summary>
        /// Category toggles. Rewards, archive and evolution each have sub-categories listed right
        /// after them.
        /// </summary>
        public UIToggle buttonCards;
        public UIToggle buttonRewards;
        public UIToggle buttonPvpRewards;
        public UIToggle buttonFactionRewards;
        public UIToggle buttonLevelRewards;
        public UIToggle buttonQuestRewards;
        public UIToggle buttonItems;
        public UIToggle buttonArchive;
        public UIToggle buttonCardArchive;
        public UIToggle buttonBoosterArchive;
        public UIToggle buttonEpicArchive;
        public UIToggle buttonEvolution;
        public UIToggle buttonEvolutionCards;
        public UIToggle buttonLevelingCards;
        public UIToggle buttonDiamonds;
        public UIToggle buttonAvailable;

        /// <summary>
        /// Two tutorial overlays with the same shape: a panel, a background sprite, an overlay
        /// texture and a continue button.
        /// </summary>
        public UIPanel panelTutorialFirstShop;
        public UISprite spriteTutorialShopBackground;
        public UITexture textureTutorialShopOverlay;
        public UIButton buttonTutorialContinue;
        public UIPanel panelTutorialEvolution;
        public UISprite spriteTutorialEvolutionBackground;
        public UITexture textureTutorialEvolutionOverlay;
        public UIButton buttonTutorialContinue2;

        public UIScrollBar verticalScrollbar;
        /// <summary>
        /// Like the fields of the same name in the quest and PvP screens, this is a panel for
        /// mouse-wheel events.
        /// </summary>
        public UIPanel panelMouseWheelEvents;

        public UIPanel panelScrollbar;

        public UIButton buttonHelpAndSupport;

    }
}
