/*
 * Rankings screen references: an entry prefab, a pager with previous and next buttons, the entries
 * panel, a dropdown choosing the ranking type, and background visuals.
 */
using UnityEngine;

namespace Dorrefen
{
    public class RankingsViewBindings : BaseViewBindings
    {

        // --- PREFAB HOLDER ---
        public GameObject prefabRankingsEntryViewBinding;

        // --- PANELS ---
        public UIPanel panelRankings;
        public UIPanel panelPager;
        public UIPanel panelPagingButtons;

        public UIPanel panelRankingEntries;
        public UIPopupList popupListRankingType;
        public UIButton buttonPrevious;
        public UIButton buttonNext;
        public UISprite spriteBackground;
        public UITexture textureVideoBackground;

        public UIButton buttonAchievements;
    }
}
