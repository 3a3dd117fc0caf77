/*
 * Serialized references for the global menu: the navigation buttons, the top bar currency and
 * progress widgets, the exit confirmation and the two chat prefabs. The class has no logic and its
 * fields are sorted by name. Unity ties each stored reference to the field name, so renaming a
 * field drops its assignment.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Global radial menu and top bars.
    /// </summary>
    public class GlobalMenuViewBindings : MonoBehaviour
    {
        /// <summary>
        /// The exit flow uses three buttons (show, confirm, cancel) together with panelExitGame
        /// further down.
        /// </summary>
        public UIButton buttonCancelExitGame;
        public UIButton buttonExitGame;
        public UIButton buttonMenuAddDiamonds;
        public UIButton buttonMenuCardOverview;
        public UIButton buttonMenuDeckEditor;
        public UIButton buttonMenuHome;
        public UIButton buttonMenuPvp;
        public UIButton buttonMenuQuests;
        public UIButton buttonMenuRaid;
        public UIButton buttonMenuSettings;
        public UIButton buttonMenuShop;
        public UIButton buttonMenuTopOpenFaction;
        public UIButton buttonOpenMenu;
        public UIButton buttonRankings;
        public UIButton buttonShowExitGame;
        /// <summary>
        /// Containers group the top bar sections; the labels and sprites below show each section's
        /// values.
        /// </summary>
        public GameObject containerFaction;
        public GameObject containerGlobalMenu;
        public GameObject containerLevel;
        public GameObject containerProgress;
        public GameObject containerPvpEnergy;
        public UILabel labelBadges;
        public UILabel labelDiamonds;
        public UILabel labelMenuLevel;
        public UILabel labelPearls;
        public UILabel labelPercentageProgress;
        public UILabel labelPvpEnergy;
        public UILabel labelPvpEnergyTimer;
        public UILabel labelRubies;
        public UIPanel panelCloseNavigationCollider;
        public UIPanel panelExitGame;
        public UIPanel panelMenuNavigation;
        public UIPanel panelMenuTopBar;
        /// <summary>
        /// Both chat prefabs are referenced here, one for each chat layout.
        /// </summary>
        public GameObject prefabChatDesktop;
        public GameObject prefabChatMobile;
        public UISprite spriteCloseNavigationCollider;
        public UISprite spriteMenuBadges;
        public UISprite spriteMenuLevelProgress;
        public UISprite spriteNavigationBlueGlow;
        public UISprite spritePercentageProgress;
        public UISprite spritePvpEnergyProgress;
        /// <summary>
        /// Five orb sprites, each a separately numbered field rather than an array, so each one is
        /// assigned on its own.
        /// </summary>
        public UISprite spriteTopBlueOrb1;
        public UISprite spriteTopBlueOrb2;
        public UISprite spriteTopBlueOrb3;
        public UISprite spriteTopBlueOrb4;
        public UISprite spriteTopBlueOrb5;
        public UISprite spriteTopFactionProgressRing;
        public UITexture textureTopFactionIcon;
    }
}
