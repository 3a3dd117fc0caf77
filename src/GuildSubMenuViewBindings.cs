/*
 * Buttons of the guild submenu: my guild, guild list and raid.
 */
using UnityEngine;

namespace Dorrefen
{
    public class GuildSubMenuViewBindings : MonoBehaviour
    {
        public UIButton buttonMyGuild;
        public UIButton buttonGuildList;
        public UIButton buttonRaid;
    }
}
