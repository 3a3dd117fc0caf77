/*
 * Adds the mobile layout's chat widgets to the shared chat fields of GlobalBaseChatViewBindings.
 */
using UnityEngine;

namespace Dorrefen
{
    /// <summary>
    /// Mobile chat.
    /// </summary>
    public class GlobalMobileChatViewBindings : GlobalBaseChatViewBindings
    {
        public UIButton buttonCloseChat;
        public UIButton buttonOpenChat;
        public UIButton buttonToggleHorizontalChatView;
        /// <summary>
        /// Four click-and-drag containers, one each for big messages, chat players, small messages
        /// and whisper targets, matching the panels below.
        /// </summary>
        public ClickAndDragContainer clickAndDragBigChatMessages;
        public ClickAndDragContainer clickAndDragChatPlayers;
        public ClickAndDragContainer clickAndDragSmallChatMessages;
        public ClickAndDragContainer clickAndDragWhisperTargets;
        public UILabel labelLastChatText;
        public UIPanel panelBigChatMessages;
        public UIPanel panelChatPlayers;
        public UIPanel panelSmallChatMessages;
        public GameObject prefabChatBigTextEntry;
        public GameObject prefabChatSmallTextEntry;
        public UISprite spriteChatPlayersBackground;
    }
}
