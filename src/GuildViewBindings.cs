/*
 * Collects the widget and prefab references for the guild screens, grouped as in the scene: the
 * guild list, the player's own guild with members and join requests, guild actions such as rename
 * or leave, leader transfer, and a confirm popup. Each scrollable list pairs a UIPanel with a
 * ClickAndDragContainer. The class holds fields only.
 */
using UnityEngine;

namespace Dorrefen
{
    public class GuildViewBindings : BaseViewBindings
    {
        // --- PREFAB HOLDER ---
        public GameObject prefabGuildEntry;
        public GameObject prefabGuildJoinRequestEntry;
        public GameObject prefabGuildMemberEntry;
        public GameObject prefabSmallGuildMemberEntry;
        public GameObject prefabGuildAchievementEntry;

        // --- PANELS ---
        // --- Panels general ---
        public UIPanel panelGuild;
        public UIPanel panelSubnaviMyGuild;

        public UIPanel panelGuildList;
        /// <summary>
        /// A second panel over the guild list for mouse-wheel events, kept apart from
        /// panelGuildList itself.
        /// </summary>
        public UIPanel panelMouseWheelEventsGuildList;
        public UIPanel panelSubnaviGuildList;
        public UIPanel panelGuildAchievements;

        public UIPanel panelGuildEntries;
        /// <summary>
        /// Pairs with panelGuildEntries above. The same panel-plus-drag-container pattern repeats
        /// for members, join requests and leader transfer.
        /// </summary>
        public ClickAndDragContainer clickAndDragGuildEntries;

        /// <summary>
        /// Dropdown for the column the guild list is sorted by.
        /// </summary>
        public UIPopupList popupListSortColumn;

        public UILabel labelOwnJoinEntries;

        public UIPanel panelOwnJoinEntries;

        // --- Own guild ---

        public UIButton buttonCreateGuild;
        public UILabel labelGuildName;
        public UILabel labelGuildDescription;
        public UILabel labelGuildMemberCount;
        public UILabel labelGuildRaidPoints;

        public UIButton buttonCloseGuildPopup;
        public UIButton buttonCancelOwnJoinRequest;
        public UIButton buttonRequestToJoinStart;
        public UIPanel panelGuildMembers;

        public ClickAndDragContainer clickAndDragGuildMembers;

        public UIButton buttonShowGuildJoinRequests;


        public UILabel labelGuildMembers;

        public UIPanel panelGuildJoinRequests;
        public ClickAndDragContainer clickAndDragGuildJoinRequests;
        public UIButton buttonShowGuildMembers;
        public UILabel labelGuildJoinRequests;

        /// <summary>
        /// This is a UIToggle rather than a UIButton, so it keeps an on or off state instead of
        /// firing once.
        /// </summary>
        public UIToggle buttonShowGuildActions;

        public UISprite spriteBackground;

        /// <summary>
        /// Join request popup with its own background sprite, a text input, and finish and cancel
        /// buttons.
        /// </summary>
        public UIPanel panelRequestToJoin;

        public UISprite spriteRequestPopupBackground;
        public UIInput inputRequestToJoin;

        public UIButton buttonRequestToJoinFinish;
        public UIButton buttonRequestToJoinCancel;

        // --- Guild actions ---

        public UIPanel panelGuildActions;

        public UISprite spriteGuildActionPopupBackground;

        public UIButton buttonDisbandGuild;

        public UIButton buttonEditNameStart;

        public UIButton buttonLeaveGuild;

        public UIButton buttonShowLeaderReplacements;

        public UIButton buttonTransferLeaderStart;
        public UIButton buttonClaimGuildLeader;

        /// <summary>
        /// The rename popup holds inputs for both the guild name and its description.
        /// </summary>
        public UIPanel panelRenameGuild;

        public UISprite spriteRenamePopupBackground;

        public UIButton buttonEditNameCancel;
        public UIButton buttonEditNameFinish;

        public UIInput inputGuildDescription;
        public UIInput inputGuildName;

        public UILabel labelEditGuild;

        // --- Transfer guild leader ---

        public UIPanel panelTransferGuildLeader;

        /// <summary>
        /// Leader transfer popup with cancel and step-two buttons and its own scrollable list
        /// below.
        /// </summary>
        public UISprite spriteTransferLeaderPopupBackground;

        public UILabel labelTransferLeader;

        public UIButton buttonTransferLeaderCancel;
        public UIButton buttonTransferLeaderStepTwo;

        public UIPanel panelScrollTransferLeader;
        public ClickAndDragContainer clickAndDragTransferLeader;

        // --- Confirm popups ---

        public UIPanel panelConfirmPopup;

        /// <summary>
        /// Typed as ConfirmPopupViewBindings, so the confirm popup's own widgets live in that
        /// nested bindings object rather than here.
        /// </summary>
        public ConfirmPopupViewBindings confirmPopupGuildActionViewBindings;
        
    }
}
