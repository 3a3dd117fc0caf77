/*
 * Adds the desktop layout's chat widgets to the shared chat fields; one component on the desktop
 * chat prefab carries both sets.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Desktop chat.
    /// </summary>
    public class GlobalDesktopChatViewBindings : GlobalBaseChatViewBindings
    {
        public UIButton buttonDisableChat;
        public UIButton buttonEnableChat;
        public UIButton buttonToBigLayout;
        public UIButton buttonToSmallLayout;
        public UIPanel panelChatMessages;
        public UIPanel panelWhisperTargetsScrollContent;
        public GameObject prefabChatDesktopTextEntry;
        public UIScrollBar scrollbarChatMessage;
        public UISprite spriteAdditionalCloseCollider;
        public UISprite spriteCloseCollider;
        /// <summary>
        /// Two sprites, spriteFirstEntryPos and spriteLastEntryPos, hold the first and last entry
        /// positions of the message list.
        /// </summary>
        public UISprite spriteFirstEntryPos;
        public UISprite spriteFooterOpenCollider;
        public UISprite spriteLastEntryPos;
    }
}
