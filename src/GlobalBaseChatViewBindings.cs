/*
 * Chat widget references common to both chat layouts, with no logic. GlobalDesktopChatViewBindings
 * and GlobalMobileChatViewBindings derive from it, so each field here needs an assignment on both
 * chat prefabs, or it stays null on the prefab that lacks one.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Chat widgets shared by the desktop and mobile chat.
    /// </summary>
    public class GlobalBaseChatViewBindings : MonoBehaviour
    {
        public UIButton buttonBlockPlayer;
        public UIButton buttonChatTryAgain;
        public UIButton buttonOpenWhisperDropdown;
        public UIButton buttonWhisperToPlayer;
        public GameObject containerFooterInactive;
        public GameObject containerFooterInput;
        public UIInput inputNewMessages;
        public UILabel labelActionPlayerName;
        public UILabel labelChatErrorMessage;
        public UILabel labelUserCount;
        public UIPanel panelChatMaximized;
        public UIPanel panelPopupChatGlassPane;
        public UIPanel panelPopupPlayerActions;
        public UIPanel panelRoomDropdownBox;
        public UIPanel panelWhisperTargetsDropdownBox;
        public UIPopupList popupListRooms;
        public GameObject prefabChatPlayerEntry;
        /// <summary>
        /// Four radio toggles, one for each message target: battle opponent, guild, player and
        /// room.
        /// </summary>
        public UIToggle radioButtonToBattleOpponent;
        public UIToggle radioButtonToGuild;
        public UIToggle radioButtonToPlayer;
        public UIToggle radioButtonToRoom;
        public UISprite spriteChatBackground;
        public UISprite spriteGlassPaneChatBackground;
    }
}
