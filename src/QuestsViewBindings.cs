/*
 * Collects the quest screen references on top of the deck selection base: prefabs for quest and
 * location buttons, location and info panels, faction labels, background textures, and three
 * tutorial overlays. RaidViewBindings inherits all of these fields, so renaming or removing one
 * here also changes that subclass.
 */
using UnityEngine;

namespace Dorrefen
{
    public class QuestsViewBindings : DeckSelectionBaseViewBindings
    {
        // --- PREFAB HOLDER ---
        public GameObject prefabQuestRoundButton;
        public GameObject prefabLocationButton;
        public GameObject prefabFactionRewardCard;
        public GameObject prefabRightArrowButton;

        /// <summary>
        /// Nested bindings for the bot check panel, reached through this screen.
        /// </summary>
        public BotCheckViewBindingsVo botCheckViewBindings;

        // --- PANELS ---
        public UIPanel panelQuests;
        public UIPanel panelLocations;
        public UIPanel panelQuestInfoPopup;
        public UIPanel panelFactionRewardsPopup;

        // --- FACTION ---
        public UILabel labelFactionHeadline;
        public UILabel labelFactionNumberValue;
        public UILabel labelFactionRank;

        // --- LOCATION DESCRIPTION ---
        public UILabel labelLocationDescription;

        public UISprite backgroundDescription;

        public UIPanel panelMouseWheelEvents;

        public GameObject lineRenderQuests;

        public UITexture textureImageBackground;

        public UITexture textureVideoBackground;

        /// <summary>
        /// Three tutorial steps share one shape: a panel, a background texture and a continue
        /// button. The suffixes 2 and 3 pair the later buttons with their panels.
        /// </summary>
        public UIPanel panelTutorialFirstQuest;
        public UITexture textureTutorialFirstQuestBackground;
        public UIButton buttonTutorialContinue;
        public UIPanel panelTutorialQuestCompleting;
        public UITexture textureTutorialQuestCompletingBackground;
        public UIButton buttonTutorialContinue2;
        public UIPanel panelTutorialEpicQuest;
        public UITexture textureTutorialEpicBackground;
        public UIButton buttonTutorialContinue3;

        public UIButton buttonReplayTutorial;
        public UILabel labelClickFirstQuest;

        public UILabel labelAchievementExplanation;

    }
}
