/*
 * Enumerates sound and music identifiers with explicit values grouped in ranges: battle sounds
 * from 1, buttons from 10, deck editor drags at 15 and 16, booster opening at 20, music at 100.
 */
using UnityEngine;

namespace Dorrefen
{
    public enum SoundName
    {
        NONE                   = 0,
        BATTLE_DEFAT           = 1,
        BATTLE_VICTORY         = 2,
        BATTLE_START           = 3,
        BATTLE_PLAY_CARD       = 4,
        BATTLE_DRAW_CARD       = 5,
        
        BUTTON_CLICK_DEFAULT   = 10,
        BUTTON_MENU_CLICK      = 11,
        BUTTON_QUEST_CLICK     = 12,
        
        DECK_EDITOR_START_DRAG = 15,
        DECK_EDITOR_FINISH_DRAG= 16,
        
        OPEN_BOOSTER           = 20,
        
        MUSIC_THEME_ONE        = 100
    }
}
