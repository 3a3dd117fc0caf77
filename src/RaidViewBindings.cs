/*
 * Inherits every quest screen reference and adds guild-only parts: a sub navigation, a no-guild
 * panel, member progress, and loot collection with its prefab and ruby label, plus a guild atlas.
 */
using UnityEngine;

namespace Dorrefen
{
    public class RaidViewBindings : QuestsViewBindings
    {

        public UIPanel panelSubNavi;
        public UIPanel panelNoOwnGuild;

        // --- PREFAB HOLDER ---
        public GameObject prefabCollectLootButton;

        public UIPanel panelRaidMemberProgress;
        public UIPanel panelMemberEntries;

        public UIPanel panelCollectLoot;

        public UILabel labelGuildRewardRubies;

        public UIButton buttonCloseGuildLoot;

        public UIAtlas guildAtlas;

    }
}
