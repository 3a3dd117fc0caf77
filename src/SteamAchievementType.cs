/*
 * Achievement category strings covering player level, PvP wins and rating, unlocked locations,
 * epic quests, guild raids, faction levels, received cards and completed card sets.
 */
using UnityEngine;

namespace Dorrefen
{
public class SteamAchievementType
{
    public const string PLAYER_LEVEL = "PLAYER_LEVEL";
    public const string PVP_WINS = "PVP_WINS";
    public const string PVP_RATING = "PVP_RATING";
    public const string LOCATION_UNLOCKED = "LOCATION_UNLOCKED";
    public const string EPIC_QUEST_COMPLETED = "EPIC_QUEST_COMPLETED";
    public const string GUILD_RAID_ACHIEVEMENT = "GUILD_RAID_ACHIEVEMENT";
    public const string REQUIRED_FACTION_LEVEL = "REQUIRED_FACTION_LEVEL";
    public const string CARD_RECEIVED = "CARD_RECEIVED";
    public const string CARD_SET_COMPLETE = "CARD_SET_COMPLETE";
}
}
