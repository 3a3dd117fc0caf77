/*
 * Extends the shop base bindings, so the home screen also carries the buy and booster popup
 * references. It adds news, rewards, achievements, replay and exit controls, plus version and
 * account labels.
 */
using UnityEngine;

namespace Dorrefen
{
    public class HomeViewBindings : ShopBaseViewBindings
    {

        // --- PREFAB HOLDER ---
        public GameObject prefabNewsTexture;

        // --- PANELS ---
        public UIPanel panelHome;
        public UIPanel panelRewards;
        public UIPanel panelPreviousNews;

        // --- BUTTONS ---
        public UIButton buttonAnimationTest;
        public UIButton buttonPlayReplay;
        public UIButton buttonHomeExitGame;
        public UIButton buttonCloseRewards;

        public UIButton buttonAchievements;

        // --- Labels ---

        public UITexture textureLatestNews;
        /// <summary>
        /// Two labels declared on one line, holding the title and body text of the news item.
        /// </summary>
        public UILabel labelNewsTitle, labelNewsText;

        public UILabel labelAchievementExplanation;

        public UILabel labelCurrentAccount;

        public UILabel labelGameVersion;

        public UITexture textureVideoBackground;
    }
}
