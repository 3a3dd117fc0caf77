/*
 * Holds the post-battle result screen references, grouped by purpose: defeat and victory panels
 * for PvE and PvP, three background and animation variants, looted card labels, reward rows for
 * experience, pearls, rubies and faction, and level-up and quest completion panels. It also holds
 * PvP rating and badge rows. Most rewards come as a UIPanel plus a value label.
 */
using UnityEngine;

namespace Dorrefen
{
    public class RewardViewBindings : BaseViewBindings
    {

        // Prefab Holder
        public GameObject prefabQuestRoundButton;

        // Panel
        public UIPanel panelDefeat;
        public UIPanel panelVictoryFirstStep;
        public UIPanel panelPveVictoryLastStep;
        public UIPanel panelPvpVictoryLastStep;

        public UIPanel panelPvpButtons;
        public UIPanel panelPveButtons;

        public UIPanel panelLootedCard;

        // Background
        public UISprite spriteBackground;

        /// <summary>
        /// Red and yellow variants of the background. The completion animations below come in the
        /// same three versions.
        /// </summary>
        public UISprite spriteBackgroundRed;
        public UISprite spriteBackgroundYellow;

        // Animations
        public GameObject objectRewardScreenAnimationComplete;
        public GameObject objectRewardScreenAnimationCompleteRed;
        public GameObject objectRewardScreenAnimationCompleteYellow;

        // Looted Card
        public UILabel labelCardLootedAmount;
        /// <summary>
        /// Separate labels cover a card that was looted and unlocked, only looted, or only
        /// unlocked, plus a shop hint for the unlocked case.
        /// </summary>
        public UILabel labelCardLootedAndUnlocked;
        public UILabel labelCardOnlyLooted;
        public UILabel labelCardOnlyUnlocked;
        public UILabel labelCardUnlockedShopText;
        public UISprite spriteCardOnlyUnlocked;
        public UISprite spriteCardUnlockedShopIcon;
        public GameObject objectCardContainer;

        // Defeat Panel
        public UILabel labelBigDefat;
        public UILabel labelOpponentSurrendered;

        public UIButton buttonRedoQuest;

        public UIButton buttonBackToQuest;
        public UILabel labelQuestProgressValue;

        // Rewards
        public UIPanel panelExperienceData;
        public UILabel labelExperienceValue;

        public UIPanel panelPearlsData;
        public UILabel labelPearlsValue;

        public UIPanel panelRubiesData;
        public UILabel labelRubiesValue;

        public UIPanel panelFactionData;
        public UILabel labelFactionValue;
        public UILabel labelFactionText;
        public UITexture textureSmallFactionIcon;

        /// <summary>
        /// Rank-up panel with the new rank label and a big faction icon, alongside the small icon
        /// in the faction row.
        /// </summary>
        public UIPanel panelFactionRankIncrease;
        public UILabel labelNewFactionRank;
        public UITexture textureBigFactionIcon;

        public UIPanel panelLevelUp;
        public UILabel labelNewLevelValue;
        public UIPanel panelLevelUpRight;

        public UIPanel panelQuestCompleted;

        public GameObject containerQuestCompleted;

        // PVP Panel
        public UIPanel panelYouWon;

        public UIButton buttonFightAgain;
        public UIButton buttonBackToPvp;

        /// <summary>
        /// PvP-only rows for rating change and badges, again as a panel and a value label.
        /// </summary>
        public UIPanel panelEloChangeData;
        public UILabel labelEloChangeValue;
        public UIPanel panelBadgesData;
        public UILabel labelBadgesValue;

    }
}
