/*
 * Enumerations for menu layout options: which top bar shows, platform visibility for the design
 * switch, and the middle button.
 */
namespace Dorrefen
{
    public enum MenuTopBars
    {
        NONE,
        PROGRESS_AND_LEVEL,
        PVP_ENERGY_AND_LEVEL,
    }
    
    public enum DesignSwitchVisibility
    {
        NOT_MODIFIED,
        ONLY_DESKTOP,
        ONLY_MOBILE,
    }
    
    public enum MenuMiddleButton
    {
        NONE,
        MIDDLE_FACTION_BUTTON
    }
}
