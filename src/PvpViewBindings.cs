/*
 * Builds on the deck selection base with PvP labels for season, rank and rating, buttons for
 * active, passive and friendly play, a rank sprite, and reward and status panels.
 */
using UnityEngine;

namespace Dorrefen
{
    public class PvpViewBindings : DeckSelectionBaseViewBindings
    {
        public UILabel labelSeason;
        public UILabel labelRank;
        public UILabel labelEloRating;
        public UIButton buttonActivePvp;
        public UIButton buttonPassivePvp;

        public UIButton buttonFriendlyPvp;

        public UISprite rankSprite;
        public UIPanel panelPvpRewards;

        public UIPanel panelPvp;
        public UIPanel panelStatusPopup;
        public UIPanel panelMouseWheelEvents;
        public UISprite spriteLeftBackground;
        public UISprite hourIcon;
        public UILabel labelPassiveBadges;
        public UITexture textureVideoBackground;

    }
}
