/*
 * Lobby bindings: prefabs for challenge and player rows, panels listing players and challenges,
 * the player's own pending challenge with a timer and cancel button, and an IconPopupList for
 * picking start rules.
 */
using UnityEngine;

namespace Dorrefen
{
    public class PvpLobbyViewBindings : BaseViewBindings
    {

        // --- PREFAB HOLDER ---

        public GameObject prefabPvpChallengeEntry;
        public GameObject prefabPvpLobbyPlayerEntry;

        public UIButton buttonTabAutomatch;

        public UIPanel panelPlayers;
        public UIPanel panelChallenges;

        public UILabel labelInactivityWarning;

        public UILabel labelDeclinedChallenge;

        public UIPanel panelOwnChallenge;
        public UILabel labelOwnChallengeText;
        public UILabel labelOwnChallengeTimer;
        public UIButton buttonCancelChallenge;

        public IconPopupList startRuleSelection;


    }
}
