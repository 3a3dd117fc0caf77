/*
 * Identifies tutorial steps for the shop, quest and raid screens; values run from 10 to 60 in
 * steps of ten.
 */
using UnityEngine;

namespace Dorrefen
{   
    public enum TutorialStepsEnums
    {
        // do not use 0...decreases readability
        SHOP_SCREEN_FIRST = 10,
        SHOP_LEVEL_AND_EVOLUTION = 20,
        QUEST_SCREEN_FIRST = 30,
        QUEST_COMPLETED = 40,
        QUEST_EPIC_BOSS_UNLOCKED = 50,
        RAID_SCREEN_FIRST = 60
    }
}
