/*
 * Runs the guild screens: on activation it wires view bindings and input handlers, then asks the
 * server for the guild list or the player's own guild. Server answers land in
 * ProcessShowGuildListResponse or ProcessShowGuildScreenResponse. These store guildList, ownGuild,
 * selectedGuildVo and the join request arrays, set currentMode, and call UpdateGUI, which draws
 * the list or a single guild from that shared state. Row views for guilds, members and join
 * requests are pooled and reused, and popups share one glass pane. Destructive actions go through
 * one confirm popup whose confirmData tells OnClickButtonConfirmGuildAction which server call to
 * make.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;


namespace Dorrefen
{
    /// <summary>
    /// Knows everything about Guilds.
    /// Gets the guildList from the server, sorts it, shows messages to the user.
    /// </summary>
    public class GuildController : BaseController
    {

        /// <summary>
        /// Values of currentMode; UpdateGUI and OnMouseWheelChanged compare against these to decide
        /// between the list view and the single-guild view.
        /// </summary>
        public const string GUILD_LIST = "GUILD_LIST";
        /// <summary>
        /// Set when the shown guild is the player's own (guildId equals ownGuild.guildId) or when
        /// the own guild is requested through ShowMyGuild.
        /// </summary>
        public const string OWN_GUILD = "OWN_GUILD";
        /// <summary>
        /// Set by ProcessShowGuildScreenResponse for any guild that is not ownGuild; that path also
        /// resets the join request toggle.
        /// </summary>
        public const string OTHER_GUILD = "OTHER_GUILD";

        /// <summary>
        /// Assigned in ActivateController and read by nearly every method, so no handler can run
        /// meaningfully before activation.
        /// </summary>
        protected GuildViewBindings guildViewBindings;

        /// <summary>
        /// Chooses between the join request panel and the member panel on a guild screen;
        /// UpdateGuildScreenUI forces it false when the guild grants no inviteMembers right.
        /// </summary>
        protected bool showGuildJoinRequestsOnGuildScreen;

        /// <summary>
        /// Copied from each list response; nothing in this class reads it back.
        /// </summary>
        protected bool isInGuild;

        /// <summary>
        /// Read when a server response arrives, so it must be set before the request is sent:
        /// ShowMyGuild and DisbandGuild set it first for that reason.
        /// </summary>
        protected string currentMode = GUILD_LIST;

        // this is the guildList received from server
        protected GuildVo[] guildList;

        /// <summary>
        /// Derived in ProcessShowGuildListResponse as offset / guildsPerPageCount, so with the
        /// 10000 page size it stays 0 for any offset below 10000.
        /// </summary>
        protected int currentPage;
        /// <summary>
        /// Copied from the list response; not otherwise used here.
        /// </summary>
        protected int totalGuildCount;

        // large value, so that all guilds are loaded for populating the list
        protected int guildsPerPageCount = 10000;

        /// <summary>
        /// Server-side sort key sent with guilds/showGuildList; OnChangePopupListSortColumn maps
        /// the popup entries to "name", "id", "memberCount" or "raidPoints".
        /// </summary>
        protected string sortColumn = "id";

        /// <summary>
        /// The player's guild from the last list response, or null when the player has none;
        /// ProcessShowGuildScreenResponse compares its guildId to decide OWN_GUILD versus
        /// OTHER_GUILD.
        /// </summary>
        protected GuildVo ownGuild;
        /// <summary>
        /// The player's outgoing join requests; list and create-screen responses replace a null
        /// array with an empty one so loops over it need no null check.
        /// </summary>
        protected GuildJoinRequestVo[] ownJoinRequestList;

        /// <summary>
        /// The guild currently drawn on the guild screen; UpdateGuildScreenUI, the member list and
        /// the leader popups all dereference it without null checks.
        /// </summary>
        protected GuildVo selectedGuildVo;

        /// <summary>
        /// The player's pending request to selectedGuildVo, taken from the guild screen response;
        /// null switches the buttons from cancel to request-to-join.
        /// </summary>
        protected GuildJoinRequestVo selectedGuildOwnJoinRequestVo;

        /// <summary>
        /// Pool of guild list rows; it only grows, and rows past the current count are deactivated
        /// rather than destroyed.
        /// </summary>
        protected CustomList<GuildEntryViewBindings> guildEntryComponents;

        /// <summary>
        /// Pool of rows for the player's own requests, shown on the create-guild screen with only a
        /// cancel button.
        /// </summary>
        protected CustomList<GuildJoinRequestEntryViewBindings> ownJoinRequestEntryComponents;

        /// <summary>
        /// Pool of rows for requests sent to the shown guild, with accept and decline buttons.
        /// </summary>
        protected CustomList<GuildJoinRequestEntryViewBindings> toGuildRequestEntryComponents;

        /// <summary>
        /// Pool of member rows for the shown guild.
        /// </summary>
        protected CustomList<GuildMemberEntryViewBindings> guildMemberEntryComponents;

        protected CustomList<int> currentCommentIds;

        protected CustomList<QuestDataVo> achievedQuests;

        protected GuildSubMenuViewBindings subMenuBindingsMyGuild;

        protected GuildSubMenuViewBindings subMenuBindingsGuildList;

        /// <summary>
        /// Holds the member chosen for kicking between the kick click and the confirm click; -1
        /// means no pending kick and is restored after KickMember is sent.
        /// </summary>
        protected int playerIdToKick = -1;

        /// <summary>
        /// Looked up in ActivateController; the guild actions themselves use
        /// confirmPopupGuildActionViewBindings instead.
        /// </summary>
        protected ConfirmPopupViewBindings confirmPopupViewBindings;

        /// <summary>
        /// Found in ActivateController; its selection follows the guild list scroll position in
        /// OnMouseWheelChanged.
        /// </summary>
        protected PagerViewBindings pagerViewBindings;

        /// <summary>
        /// Stays false until the first ActivateController call completes, so the sort popup handler
        /// ignores changes made during setup.
        /// </summary>
        protected bool initialized = false;

        public GuildController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
        {
        }

        /// <summary>
        /// Names the two atlases that must be loaded before this screen is shown.
        /// </summary>
        public override string[] GetNeededAssetBundles()
        {
            return new string[] { "GuildAtlas", "GuildBgAtlas" };
        }

        /// <summary>
        /// Sets up the screen and starts the first server request; showGuildList and showOwnGuild
        /// are independent, so passing both sends two list requests and leaves currentMode at
        /// OWN_GUILD for whichever response comes back.
        /// </summary>
        public void ActivateController(GuildViewBindings guildViewBindings, bool showGuildList, bool showOwnGuild, object guildScreenServerEvent = null)
        {
            // Top bars and middle button are switched off while the guild screen is active.
            radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
            UpdatePlayerDataAndMenuBars(playerDataStorageVo.playerServerVo, true);

            this.guildViewBindings = guildViewBindings;

            // register quest badge
            ActivateSharedControllerFunctions(guildViewBindings);

            // set pos to zero, was initially moved forward in scene for editing
            guildViewBindings.panelGuild.transform.localPosition = new Vector3(0, 0, 0);
            // Every panel is reset to the origin so popups later appear at their tweened or fixed
            // positions regardless of their editor placement.
            guildViewBindings.panelGuildList.transform.localPosition = new Vector3(0, 0, 0);
            guildViewBindings.panelRequestToJoin.transform.localPosition = new Vector3(0, 0, 0);
            guildViewBindings.panelRenameGuild.transform.localPosition = new Vector3(0, 0, 0);
            guildViewBindings.panelMessage.transform.localPosition = new Vector3(0, 0, 0);
            guildViewBindings.panelTransferGuildLeader.transform.localPosition = new Vector3(0, 0, 0);
            guildViewBindings.panelConfirmPopup.transform.localPosition = new Vector3(0, 0, 0);

            // Starts from a state with no popup and a closed guild actions panel.
            HideAllPopupsAndGuildActions();

            // add colliders for click and drag container (they are not allowed to click when popups are shown)
            CustomList<Collider> myBlockingColliders = radialMenuHelper.GetGlobalBlockingColliders(true);

            // The popup backgrounds are appended to the global blocking list so a drag that starts
            // over an open popup does not move the lists beneath it.
            myBlockingColliders.Add(guildViewBindings.spriteGuildActionPopupBackground.GetComponent<Collider>());
            myBlockingColliders.Add(guildViewBindings.spriteRenamePopupBackground.GetComponent<Collider>());
            myBlockingColliders.Add(guildViewBindings.spriteRequestPopupBackground.GetComponent<Collider>());
            myBlockingColliders.Add(guildViewBindings.confirmPopupGuildActionViewBindings.spriteBackground.GetComponent<Collider>());

            // All four drag containers share the same list object, so a collider added to it
            // blocks dragging in each of them.
            guildViewBindings.clickAndDragGuildMembers.blockingOverlappingColliders = myBlockingColliders;
            guildViewBindings.clickAndDragGuildJoinRequests.blockingOverlappingColliders = myBlockingColliders;
            guildViewBindings.clickAndDragGuildEntries.blockingOverlappingColliders = myBlockingColliders;
            guildViewBindings.clickAndDragTransferLeader.blockingOverlappingColliders = myBlockingColliders;

            // get own sub menu bindings
            subMenuBindingsMyGuild = guildViewBindings.panelSubnaviMyGuild.GetComponentsInChildren<GuildSubMenuViewBindings>(true)[0];
            // GetComponentsInChildren with true also finds inactive children; indexing [0] needs
            // at least one match under each panel.
            subMenuBindingsGuildList = guildViewBindings.panelSubnaviGuildList.GetComponentsInChildren<GuildSubMenuViewBindings>(true)[0];

            // get confirm popup
            confirmPopupViewBindings = guildViewBindings.panelConfirmPopup.GetComponentsInChildren<ConfirmPopupViewBindings>(true)[0];

            // get pager
            pagerViewBindings = guildViewBindings.panelGuildList.GetComponentsInChildren<PagerViewBindings>(true)[0];

            // Server-backed state is cleared so nothing from an earlier activation is drawn before
            // the first response.
            guildList = null;
            currentPage = 0;
            sortColumn = "id";

            ownJoinRequestList = null;
            selectedGuildVo = null;
            selectedGuildOwnJoinRequestVo = null;

            // Fresh pools on each activation; rows created earlier are not reused through these
            // lists.
            guildEntryComponents = new CustomList<GuildEntryViewBindings>();
            toGuildRequestEntryComponents = new CustomList<GuildJoinRequestEntryViewBindings>();
            ownJoinRequestEntryComponents = new CustomList<GuildJoinRequestEntryViewBindings>();
            guildMemberEntryComponents = new CustomList<GuildMemberEntryViewBindings>();

            // Fills the sort popup before listeners are added and before initialized is set, so
            // the value assignment there does not trigger a list request.
            InitSortScrollList();
            AddEventListeners();

            // Guild list mode: the list panel is shown at once and filled when
            // ProcessShowGuildListResponse arrives.
            if (showGuildList)
            {
                NGUITools.SetActiveSelf(guildViewBindings.panelGuild.gameObject, false);
                NGUITools.SetActiveSelf(guildViewBindings.panelGuildList.gameObject, true);
                currentMode = GUILD_LIST;
                // Offset 0 and the 10000 page size request the whole list in one response.
                ShowGuildList(0, guildsPerPageCount, sortColumn);
            }

            if (showOwnGuild)
            {
                NGUITools.SetActiveSelf(guildViewBindings.panelGuild.gameObject, true);
                NGUITools.SetActiveSelf(guildViewBindings.panelGuildList.gameObject, false);

                // Goes through the list service; with currentMode OWN_GUILD the response either
                // selects ownGuild or shows the create-guild screen.
                ShowMyGuild(0, guildsPerPageCount, sortColumn);
            }

            initialized = true;
        }

        /// <summary>
        /// Subscribes every static button and input; row buttons are wired separately when pooled
        /// rows are created.
        /// </summary>
        protected void AddEventListeners()
        {
            // A click on the glass pane behind a popup is routed to OnClickGlassPane.
            UIEventListener.Get(globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;

            // sorting
            guildViewBindings.popupListSortColumn.onChange.Add(new EventDelegate(OnChangePopupListSortColumn));

            // create guild
            UIEventListener.Get(guildViewBindings.buttonCreateGuild.gameObject).onClick += OnClickButtonCreateGuildStart;

            // on containerVertical changed
            guildViewBindings.clickAndDragGuildEntries.onContainerVerticalDragComplete += OnContainerGuildEntriesVerticalDragComplete;

            // back to guild list
            UIEventListener.Get(guildViewBindings.buttonCloseGuildPopup.gameObject).onClick += OnClickButtonCloseGuildPopup;

            // request to join
            UIEventListener.Get(guildViewBindings.buttonRequestToJoinStart.gameObject).onClick += OnClickButtonRequestToJoinStart;

            // cancel join request
            UIEventListener.Get(guildViewBindings.buttonCancelOwnJoinRequest.gameObject).onClick += OnClickButtonCancelOwnJoinRequest;

            // show join requests
            UIEventListener.Get(guildViewBindings.buttonShowGuildJoinRequests.gameObject).onClick += OnClickButtonShowGuildJoinRequests;

            // show members
            UIEventListener.Get(guildViewBindings.buttonShowGuildMembers.gameObject).onClick += OnClickButtonShowGuildMembers;

            // toggle guild actions
            UIEventListener.Get(guildViewBindings.buttonShowGuildActions.gameObject).onClick += OnClickButtonShowGuildActions;

            // edit guild
            UIEventListener.Get(guildViewBindings.buttonEditNameStart.gameObject).onClick += OnClickButtonEditNameStart;

            // transfer Leader
            UIEventListener.Get(guildViewBindings.buttonTransferLeaderStart.gameObject).onClick += OnClickButtonTransferLeaderStart;

            // show leader replacements
            UIEventListener.Get(guildViewBindings.buttonShowLeaderReplacements.gameObject).onClick += OnClickButtonShowLeaderReplacements;

            // claim guild leader
            UIEventListener.Get(guildViewBindings.buttonClaimGuildLeader.gameObject).onClick += OnClickButtonClaimGuildLeader;

            // leave guild
            UIEventListener.Get(guildViewBindings.buttonLeaveGuild.gameObject).onClick += OnClickButtonLeaveGuild;

            // disband guild
            UIEventListener.Get(guildViewBindings.buttonDisbandGuild.gameObject).onClick += OnClickButtonDisbandGuild;

            // guild list sub menu in my guild screen
            UIEventListener.Get(subMenuBindingsMyGuild.buttonGuildList.gameObject).onClick += OnClickButtonCloseGuildPopup;

            // show raids menu
            UIEventListener.Get(subMenuBindingsMyGuild.buttonRaid.gameObject).onClick += OnClickButtonShowRaids;

            // on clicked my guild
            UIEventListener.Get(subMenuBindingsGuildList.buttonMyGuild.gameObject).onClick += OnClickButtonShowMyGuild;

            // on clicked raids
            UIEventListener.Get(subMenuBindingsGuildList.buttonRaid.gameObject).onClick += OnClickButtonShowRaids;

            // mouse Wheel
            MouseWheelScrollListener mouseWheelScrollListener = guildViewBindings.panelMouseWheelEventsGuildList.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];

            // Wheel input is handled by OnMouseWheelChanged, which scrolls the list that matches
            // currentMode.
            mouseWheelScrollListener.onContainerScrollChange += OnMouseWheelChanged;

            // init click detection for pager
            pagerViewBindings.initPager(guildViewBindings.clickAndDragGuildEntries, UpdateGuildEntryVisibility);

            // gui setup and handling for request to join
            UIEventListener.Get(guildViewBindings.buttonRequestToJoinCancel.gameObject).onClick += OnClickButtonCancelPopup;
            // The finish button sends the join request; the input's click handler clears the
            // placeholder text.
            UIEventListener.Get(guildViewBindings.buttonRequestToJoinFinish.gameObject).onClick += OnClickButtonRequestToJoinFinish;
            // Clicking the input clears the placeholder so the player types into an empty field.
            UIEventListener.Get(guildViewBindings.inputRequestToJoin.gameObject).onClick += onClickInputRequestToJoin;

            // gui setup and handling for rename guild
            UIEventListener.Get(guildViewBindings.buttonEditNameFinish.gameObject).onClick += OnClickButtonEditNameFinish;
            // The same finish button serves both create and rename; OnClickButtonEditNameFinish
            // tells them apart by the popup title.
            UIEventListener.Get(guildViewBindings.buttonEditNameCancel.gameObject).onClick += OnClickButtonCancelPopup;

            // gui setup and handling for transfer leader 1
            UIEventListener.Get(guildViewBindings.buttonTransferLeaderStepTwo.gameObject).onClick += OnClickButtonTransferLeaderStepTwo;
            // All popup cancel buttons share OnClickButtonCancelPopup.
            UIEventListener.Get(guildViewBindings.buttonTransferLeaderCancel.gameObject).onClick += OnClickButtonCancelPopup;

            // confirm popup 
            UIEventListener.Get(guildViewBindings.confirmPopupGuildActionViewBindings.buttonOk.gameObject).onClick += OnClickButtonConfirmGuildAction;
            // Ok dispatches on confirmData; cancel just closes the popup.
            UIEventListener.Get(guildViewBindings.confirmPopupGuildActionViewBindings.buttonCancel.gameObject).onClick += OnClickButtonCancelPopup;
        }

        /// <summary>
        /// Runs before the scene unloads: releases textures loaded with this controller as owner
        /// and drops the prefab references.
        /// </summary>
        public override void ClearRessourcesBeforeSceneUnload()
        {
            // The base cleanup runs first, then this class's own references are released.
            base.ClearRessourcesBeforeSceneUnload();

            // clear all user referenes for this object
            textureLoader.RemoveAllUseReferencesForObject(this);

            // Prefab references are nulled so the bindings no longer point at them after unload.
            guildViewBindings.prefabGuildAchievementEntry = null;
            guildViewBindings.prefabGuildEntry = null;
            guildViewBindings.prefabGuildJoinRequestEntry = null;
            guildViewBindings.prefabGuildMemberEntry = null;
            guildViewBindings.prefabSmallGuildMemberEntry = null;
        }

        /// <summary>
        /// Fills the sort popup; the entry order matters because OnChangePopupListSortColumn maps
        /// positions 0 to 3 onto sort columns.
        /// </summary>
        protected void InitSortScrollList()
        {
            CustomList<string> items = new CustomList<string>();
            items.Add(G.GetMessageText("guild.sortColumnName"));
            items.Add(G.GetMessageText("guild.sortColumnCreationData"));
            items.Add(G.GetMessageText("guild.sortColumnMemberCount"));
            items.Add(G.GetMessageText("guild.sortByRaidPoints"));

            guildViewBindings.popupListSortColumn.items = items;
            // Entry 1 is the creation-date entry, which maps to "id", matching the default
            // sortColumn set just below.
            guildViewBindings.popupListSortColumn.value = items[1];

            sortColumn = "id";
        }

        /// <summary>
        /// Grows the pool of incoming join request rows to the needed count, then shows and places
        /// the first visibleJoinRequestEntryCount rows and hides the rest.
        /// </summary>
        protected void CreateAndUpdateJoinGuildRequestEntryComponents(int visibleJoinRequestEntryCount)
        {
            // create if necessary
            while (toGuildRequestEntryComponents.Count < visibleJoinRequestEntryCount)
            {
                // Rows are children of the drag container so they scroll with it.
                GameObject obj = NGUITools.AddChild(guildViewBindings.clickAndDragGuildJoinRequests.gameObject, guildViewBindings.prefabGuildJoinRequestEntry);
                GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = obj.GetComponent<GuildJoinRequestEntryViewBindings>();

                // Incoming requests can be accepted or declined; the cancel button belongs to the
                // player's own requests only.
                NGUITools.SetActive(joinRequestEntryViewBindings.buttonAcceptRequest.gameObject, true);
                NGUITools.SetActive(joinRequestEntryViewBindings.buttonDeclineRequest.gameObject, true);
                NGUITools.SetActive(joinRequestEntryViewBindings.buttonCancelRequest.gameObject, false);

                NGUITools.SetActive(joinRequestEntryViewBindings.spriteEloRankIcon.gameObject, true);

                // Handlers are added once per row at creation, so reused rows do not gain
                // duplicate subscriptions.
                UIEventListener.Get(joinRequestEntryViewBindings.buttonAcceptRequest.gameObject).onClick += OnClickButtonAcceptRequest;
                UIEventListener.Get(joinRequestEntryViewBindings.buttonDeclineRequest.gameObject).onClick += OnClickButtonDeclineRequest;

                toGuildRequestEntryComponents.Add(joinRequestEntryViewBindings);
                // Names are 1-based: the first row becomes GuildJoinRequestEntry1.
                obj.name = "GuildJoinRequestEntry" + toGuildRequestEntryComponents.Count.ToString();
            }

            // visible
            for (int x = 0; x < toGuildRequestEntryComponents.Count; x++)
            {
                if (x < visibleJoinRequestEntryCount)
                {
                    NGUITools.SetActive(toGuildRequestEntryComponents[x].gameObject, true);
                    // Rows are 70 units apart starting at y = 500: row 0 at 500, row 3 at 290.
                    toGuildRequestEntryComponents[x].gameObject.transform.localPosition = new Vector3(-630, 500 - x * 70, 0);

                    // Odd rows hide their background sprite, giving alternating striped rows.
                    if (x % 2 != 0)
                    {
                        NGUITools.SetActive(toGuildRequestEntryComponents[x].spriteBackground.gameObject, false);
                    }
                }
                else
                {
                    // otherwise set not active
                    NGUITools.SetActive(toGuildRequestEntryComponents[x].gameObject, false);
                }
            }
        }

        /// <summary>
        /// Same pooling as for incoming requests, but rows live under panelOwnJoinEntries and only
        /// offer cancel.
        /// </summary>
        protected void CreateAndUpdateOwnRequestEntryComponents(int visibleJoinRequestEntryCount)
        {
            // create if necessary
            while (ownJoinRequestEntryComponents.Count < visibleJoinRequestEntryCount)
            {
                GameObject obj = NGUITools.AddChild(guildViewBindings.panelOwnJoinEntries.gameObject, guildViewBindings.prefabGuildJoinRequestEntry);
                GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = obj.GetComponent<GuildJoinRequestEntryViewBindings>();

                NGUITools.SetActive(joinRequestEntryViewBindings.buttonAcceptRequest.gameObject, false);
                NGUITools.SetActive(joinRequestEntryViewBindings.buttonDeclineRequest.gameObject, false);
                NGUITools.SetActive(joinRequestEntryViewBindings.buttonCancelRequest.gameObject, true);

                // The rank icon is hidden because these rows show a guild name, not a player.
                NGUITools.SetActive(joinRequestEntryViewBindings.spriteEloRankIcon.gameObject, false);

                // set event listeners
                UIEventListener.Get(joinRequestEntryViewBindings.buttonCancelRequest.gameObject).onClick += OnClickButtonCancelOwnJoinRequestFromGuildScreen;

                ownJoinRequestEntryComponents.Add(joinRequestEntryViewBindings);
                obj.name = "OwnGuildJoinRequestEntry" + ownJoinRequestEntryComponents.Count;
            }

            // set visibility
            for (int x = 0; x < ownJoinRequestEntryComponents.Count; x++)
            {
                if (x < visibleJoinRequestEntryCount)
                {
                    if (x % 2 != 0)
                    {
                        NGUITools.SetActive(ownJoinRequestEntryComponents[x].spriteBackground.gameObject, false);
                    }

                    NGUITools.SetActive(ownJoinRequestEntryComponents[x].gameObject, true);
                    // Own request rows are 80 units apart: row 0 at y = 500, row 2 at 340.
                    ownJoinRequestEntryComponents[x].gameObject.transform.localPosition = new Vector3(-600, 500 - x * 80, 0);
                }
                else
                {
                    NGUITools.SetActive(ownJoinRequestEntryComponents[x].gameObject, false);
                }
            }
        }

        /// <summary>
        /// Grows the guild row pool to visibleGuildEntryCount and activates and positions that many
        /// rows; UpdateGuildEntryVisibility may deactivate some of them afterwards.
        /// </summary>
        protected void CreateAndUpdateGuildEntryComponents(int visibleGuildEntryCount)
        {
            // create if necessary
            while (guildEntryComponents.Count < visibleGuildEntryCount)
            {
                GameObject obj = NGUITools.AddChild(guildViewBindings.clickAndDragGuildEntries.gameObject, guildViewBindings.prefabGuildEntry);
                GuildEntryViewBindings guildEntryViewBindings = obj.GetComponent<GuildEntryViewBindings>();

                // set event listeners
                UIEventListener.Get(guildEntryViewBindings.buttonShowGuildDetails.gameObject).onClick += OnClickButtonShowGuildDetails;

                guildEntryComponents.Add(guildEntryViewBindings);
                obj.name = "GuildEntry" + guildEntryComponents.Count;
            }

            // set visibility
            for (int x = 0; x < guildEntryComponents.Count; x++)
            {
                if (x < visibleGuildEntryCount)
                {
                    NGUITools.SetActive(guildEntryComponents[x].gameObject, true);
                    // Rows are 100 units apart from y = 400: row 0 at 400, row 5 at -100; the drag
                    // limits in UpdateGuildListUI use the same 100-unit step.
                    guildEntryComponents[x].gameObject.transform.localPosition = new Vector3(-930, 400 - x * 100, 0);

                    if (x % 2 != 0)
                    {
                        NGUITools.SetActive(guildEntryComponents[x].backgroundRow.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(guildEntryComponents[x].gameObject, false);
                }
            }
        }

        /// <summary>
        /// Grows and positions the member row pool; each row's buttons are shown later per member
        /// rights in UpdateGuildMemberListIntern.
        /// </summary>
        protected void CreateAndUpdateGuildMemberComponents(int visibleGuildMemberCount)
        {
            // create if necessary
            while (guildMemberEntryComponents.Count < visibleGuildMemberCount)
            {
                GameObject obj = NGUITools.AddChild(guildViewBindings.clickAndDragGuildMembers.gameObject, guildViewBindings.prefabGuildMemberEntry);
                GuildMemberEntryViewBindings guildMemberEntryViewBindings = obj.GetComponent<GuildMemberEntryViewBindings>();

                // set event listeners
                UIEventListener.Get(guildMemberEntryViewBindings.buttonDegradeMember.gameObject).onClick += OnClickButtonDegradeMember;
                UIEventListener.Get(guildMemberEntryViewBindings.buttonPromoteMember.gameObject).onClick += OnClickButtonPromoteMember;
                UIEventListener.Get(guildMemberEntryViewBindings.buttonKickMember.gameObject).onClick += OnClickButtonKickMember;

                guildMemberEntryComponents.Add(guildMemberEntryViewBindings);
                guildMemberEntryViewBindings.gameObject.name = "GuildMemberEntry" + guildMemberEntryComponents.Count;
            }

            // set visibility
            for (int x = 0; x < guildMemberEntryComponents.Count; x++)
            {
                if (x < visibleGuildMemberCount)
                {
                    NGUITools.SetActiveSelf(guildMemberEntryComponents[x].gameObject, true);
                    // Member rows are 60 units apart from y = 560: row 0 at 560, row 4 at 320.
                    guildMemberEntryComponents[x].gameObject.transform.localPosition = new Vector3(-630, 560 - x * 60, 0);
                    NGUITools.SetActiveSelf(guildMemberEntryComponents[x].gameObject, true);

                    if (x % 2 != 0)
                    {
                        NGUITools.SetActiveSelf(guildMemberEntryComponents[x].spriteBackground.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActiveSelf(guildMemberEntryComponents[x].gameObject, false);
                }
            }
        }

        /// <summary>
        /// Draws whichever screen currentMode names; callers must have set guildList (list mode) or
        /// selectedGuildVo (guild modes) first.
        /// </summary>
        protected void UpdateGUI()
        {
            if (currentMode == GUILD_LIST)
            {
                UpdateGuildListUI();
            }

            if (currentMode == OWN_GUILD || currentMode == OTHER_GUILD)
            {
                UpdateGuildScreenUI();
            }
        }

        /// <summary>
        /// Draws the guild list from guildList, which must be non-null; the list response replaces
        /// null with an empty array.
        /// </summary>
        protected void UpdateGuildListUI()
        {
            HideAllPopupsAndGuildActions();

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildList.gameObject, true);
            NGUITools.SetActiveSelf(guildViewBindings.panelGuild.gameObject, false);
            NGUITools.SetActiveSelf(guildViewBindings.panelGuildEntries.gameObject, true);

            // One row per guild, because the full list is requested in one response.
            CreateAndUpdateGuildEntryComponents(guildList.Length);

            for (int x = 0; x < guildList.Length; x++)
            {
                GuildEntryViewBindings guildEntryViewBindings = guildEntryComponents[x];

                // set texts
                guildEntryViewBindings.labelGuildName.text = guildList[x].name;

                // cut text if too long
                string description = guildList[x].description;

                // Descriptions over 200 characters are cut: a 250-character text shows its first
                // 200 characters plus "...".
                if (description.Length > 200)
                {
                    description = description.Substring(0, 200) + "...";
                }

                guildEntryViewBindings.labelGuildDescription.text = description;
                guildEntryViewBindings.labelMemberCount.text = guildList[x].memberCount.ToString();
                guildEntryViewBindings.labelRaidPoints.text = guildList[x].raidPoints.ToString();

                // save guild in gameObject
                guildEntryViewBindings.guildVo = guildList[x];
            }

            // adjust area for dragging only if too big
            if (guildList.Length > 9)
            {
                guildViewBindings.clickAndDragGuildEntries.containerMaxY = (guildList.Length - 8) * 100;
            }
            else
            {
                // Short lists are snapped back to the top and cannot be dragged.
                guildViewBindings.clickAndDragGuildEntries.transform.localPosition = new Vector3(0, 0, 0);
                guildViewBindings.clickAndDragGuildEntries.containerMaxY = 0;
            }

            // Activation above turned every row on; this trims it to the rows near the scroll
            // position.
            UpdateGuildEntryVisibility();
        }

        /// <summary>
        /// Keeps only a window of rows near the scroll position active: the offset is the scroll y
        /// in rows minus 10, clamped to at most Length - 30, and rows from offset to offset + 30
        /// stay active.
        /// </summary>
        protected void UpdateGuildEntryVisibility()
        {
            // get position
            int visibilityOffset = (int)(guildViewBindings.clickAndDragGuildEntries.transform.localPosition.y / 100) - 10;

            if (visibilityOffset < 0)
            {
                visibilityOffset = 0;
            }

            // With fewer than 30 guilds this makes the offset negative, e.g. 10 guilds give -20
            // and a maximum of 10, so every row stays active.
            if (visibilityOffset > guildList.Length - 30)
            {
                visibilityOffset = guildList.Length - 30;
            }

            int visibilityOffsetMax = visibilityOffset + 30;

            for (int x = 0; x < guildList.Length; x++)
            {
                GuildEntryViewBindings guildEntryViewBindings = guildEntryComponents[x];

                // set visibility
                if (x >= visibilityOffset && x <= visibilityOffsetMax)
                {
                    NGUITools.SetActiveSelf(guildEntryViewBindings.gameObject, true);
                }
                else
                {
                    NGUITools.SetActiveSelf(guildEntryViewBindings.gameObject, false);
                }
            }
        }

        /// <summary>
        /// Fills member rows from selectedGuildVo.members, which ProcessShowGuildScreenResponse
        /// replaces with an empty array when null.
        /// </summary>
        protected void UpdateGuildMemberListIntern()
        {
            // set Guild member text
            CreateAndUpdateGuildMemberComponents(selectedGuildVo.members.Length);

            // adjust area for dragging only if too big
            if (selectedGuildVo.members.Length > 7)
            {
                guildViewBindings.clickAndDragGuildMembers.containerMaxY = (selectedGuildVo.members.Length - 7) * 70;
            }
            else
            {
                guildViewBindings.clickAndDragGuildMembers.transform.localPosition = new Vector3(0, 0, 0);
                guildViewBindings.clickAndDragGuildMembers.containerMaxY = 0;
            }

            for (int x = 0; x < selectedGuildVo.members.Length; x++)
            {
                PlayerGuildVo playerGuildVo = selectedGuildVo.members[x];
                GuildMemberEntryViewBindings guildMemberEntryViewBindings = guildMemberEntryComponents[x];

                // rank
                // update sidebar portrait pvp rank
                string pvpRankIconNaming = selectedGuildVo.members[x].pvpRatingIcon;
                // The icon name is the prefix, the text without its last character, an underscore,
                // then that last character: "XY3" becomes "pvp_rank_14x12_xy_3" after lowercasing
                // below.
                pvpRankIconNaming = "pvp_rank_14x12_" + pvpRankIconNaming.Substring(0, pvpRankIconNaming.Length - 1) + "_" + pvpRankIconNaming.Substring(pvpRankIconNaming.Length - 1, 1);
                pvpRankIconNaming = pvpRankIconNaming.ToLower();

                guildMemberEntryViewBindings.spriteEloRankIcon.spriteName = pvpRankIconNaming;

                guildMemberEntryViewBindings.labelPlayerName.text = playerGuildVo.name + " (" + playerGuildVo.levelId + ")";

                string guildRankIcon = string.Empty;

                // set guild icon
                if (playerGuildVo.memberType == "LEADER")
                {
                    guildRankIcon = "leader_icon";
                }
                else if (playerGuildVo.memberType == "OFFICER")
                {
                    guildRankIcon = "officer_icon";
                }

                guildMemberEntryViewBindings.spriteGuildRankIcon.spriteName = guildRankIcon;
                NGUITools.SetActive(guildMemberEntryViewBindings.spriteGuildRankIcon.gameObject, guildRankIcon != string.Empty);

                // should we show last online state
                if (selectedGuildVo.globalRights.seeLastOnlineState)
                {
                    // set last online
                    string lastOnlineText = string.Empty;
                    int lastOnlineTime = 0;
                    string iconName = "icon_offline";

                    // lastPlayedInterval is bucketed by the thresholds 15, 60 and 1440: below 15
                    // counts as online, below 60 shows the value itself, below 1440 divides by 60.
                    if (playerGuildVo.lastPlayedInterval < 15)
                    {
                        iconName = "icon_online";
                        lastOnlineText = G.GetMessageText("guild.online.short");
                    }
                    else if (playerGuildVo.lastPlayedInterval < 60)
                    {
                        lastOnlineTime = playerGuildVo.lastPlayedInterval;
                        lastOnlineText = G.GetMessageText("guild.offlineMinutes.short", lastOnlineTime);
                    }
                    else if (playerGuildVo.lastPlayedInterval < 1440)
                    {
                        // Integer division: 130 gives 2 in the hours message.
                        lastOnlineTime = playerGuildVo.lastPlayedInterval / 60;
                        lastOnlineText = G.GetMessageText("guild.offlineHours.short", lastOnlineTime);
                    }
                    else
                    {
                        // Divided by 60 and then by 24 with integer division: 3000 gives 50, then
                        // 2 in the days message.
                        lastOnlineTime = playerGuildVo.lastPlayedInterval / 60 / 24;
                        lastOnlineText = G.GetMessageText("guild.offlineDays.short", lastOnlineTime);
                    }

                    guildMemberEntryViewBindings.spriteOnlineIcon.spriteName = iconName;
                    guildMemberEntryViewBindings.labelOnlineState.text = lastOnlineText;

                    NGUITools.SetActive(guildMemberEntryViewBindings.spriteOnlineIcon.gameObject, true);
                    NGUITools.SetActive(guildMemberEntryViewBindings.labelOnlineState.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(guildMemberEntryViewBindings.spriteOnlineIcon.gameObject, false);
                    NGUITools.SetActive(guildMemberEntryViewBindings.labelOnlineState.gameObject, false);
                }

                // set right dependent buttons
                GuildAccessRightsAgainstMemberVo rightsAgainstMember = selectedGuildVo.rightsAgainstMemberMap[playerGuildVo.playerId.ToString()];

                NGUITools.SetActive(guildMemberEntryViewBindings.buttonKickMember.gameObject, rightsAgainstMember.kickMember);
                NGUITools.SetActive(guildMemberEntryViewBindings.buttonDegradeMember.gameObject, rightsAgainstMember.degradeOfficier);
                NGUITools.SetActive(guildMemberEntryViewBindings.buttonPromoteMember.gameObject, rightsAgainstMember.promoteToOfficer);

                // Stored on the row so the action buttons know which member they act on.
                guildMemberEntryViewBindings.playerGuildVo = playerGuildVo;
            }
        }

        /// <summary>
        /// Destroys every achievement entry under panelGuild, including inactive ones, after
        /// removing its click handler.
        /// </summary>
        protected void ClearAchievements()
        {
            GuildAchievementEntryViewBindings[] guildAchievementEntryViewBindings = guildViewBindings.panelGuild.GetComponentsInChildren<GuildAchievementEntryViewBindings>(true);

            foreach (GuildAchievementEntryViewBindings guildAchievementEntryViewBinding in guildAchievementEntryViewBindings)
            {
                UIEventListener.Get(guildAchievementEntryViewBinding.textureQuestImage.gameObject).onClick -= OnClickTextureAchievementImage;
                UnityEngine.Object.Destroy(guildAchievementEntryViewBinding.gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the achievement strip for selectedGuildVo from scratch, loading each image
        /// asynchronously.
        /// </summary>
        protected void UpdateGuildAchievements()
        {
            ClearAchievements();
            for (int x = 0; x < selectedGuildVo.achievements.Length; x++)
            {
                GameObject obj = NGUITools.AddChild(guildViewBindings.panelGuildAchievements.gameObject, guildViewBindings.prefabGuildAchievementEntry);
                GuildAchievementEntryViewBindings guildAchievementEntryViewBindings = obj.GetComponent<GuildAchievementEntryViewBindings>();

                // Entries are 120 units apart from x = -470: entry 0 at -470, entry 3 at -110.
                obj.gameObject.transform.localPosition = new Vector3(-470 + x * 120, 270, 0);
                obj.name = "GuildAchievementEntry" + (x + 1);

                // load unique achievement image (they do not have numbers yet)
                string imageName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName(selectedGuildVo.achievements[x].imageQuestUnity);

                // The entry bindings are passed as the request object, so the callback knows which
                // entry receives the texture; this controller is the use-reference owner released
                // on unload.
                textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/questdecks", imageName, this, null, guildAchievementEntryViewBindings, AchievementTextureLoadCallBack);

                // The click text is the raid points followed by the points message, e.g. "40 "
                // plus that text, with the first-kill message and date appended for first server
                // kills.
                string text = selectedGuildVo.achievements[x].raidPoints + " " + G.GetMessageText("guild.points");

                if (selectedGuildVo.achievements[x].firstServerKill)
                {
                    text = text + ". " + G.GetMessageText("guild.firstServerKill", selectedGuildVo.achievements[x].dateCreated);
                }

                UIEventListener.Get(guildAchievementEntryViewBindings.textureQuestImage.gameObject).onClick += OnClickTextureAchievementImage;
                guildAchievementEntryViewBindings.text = text;
            }
        }

        /// <summary>
        /// Applies a loaded achievement image to the entry passed as requestIdObject; results
        /// arriving after the controller went inactive, or with no texture, are ignored.
        /// </summary>
        protected void AchievementTextureLoadCallBack(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
        {
            if (activeController && loadedTexture != null)
            {
                GuildAchievementEntryViewBindings guildAchievementEntryViewBindings = ((GuildAchievementEntryViewBindings)requestIdObject);
                guildAchievementEntryViewBindings.textureQuestImage.enabled = true;
                guildAchievementEntryViewBindings.textureQuestImage.mainTexture = loadedTexture;
            }
        }

        /// <summary>
        /// Fills own request rows from ownJoinRequestList; nothing happens while it is null.
        /// </summary>
        protected void updateOwnJoinRequests()
        {
            if (ownJoinRequestList != null)
            {
                CreateAndUpdateOwnRequestEntryComponents(ownJoinRequestList.Length);

                for (int x = 0; x < ownJoinRequestList.Length; x++)
                {
                    GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = ownJoinRequestEntryComponents[x];

                    // set texts
                    joinRequestEntryViewBindings.labelGuildNameOrPlayerName.text = ownJoinRequestList[x].guildName;
                    joinRequestEntryViewBindings.labelComment.text = ownJoinRequestList[x].comment;

                    // save vo
                    joinRequestEntryViewBindings.joinRequestVo = ownJoinRequestList[x];
                }
            }
        }

        /// <summary>
        /// Draws a single guild from selectedGuildVo: header texts, buttons gated by globalRights,
        /// achievements, members and incoming join requests.
        /// </summary>
        protected void UpdateGuildScreenUI()
        {
            NGUITools.SetActive(guildViewBindings.labelOwnJoinEntries.gameObject, false);
            NGUITools.SetActive(guildViewBindings.panelOwnJoinEntries.gameObject, false);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildList.gameObject, false);
            NGUITools.SetActive(guildViewBindings.buttonCreateGuild.gameObject, false);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuild.gameObject, true);

            // Without the invite right the join request panel is never shown, even if the toggle
            // was left on from another guild.
            if (!selectedGuildVo.globalRights.inviteMembers)
            {
                showGuildJoinRequestsOnGuildScreen = false;
            }

            NGUITools.SetActive(guildViewBindings.labelGuildName.gameObject, true);
            NGUITools.SetActive(guildViewBindings.labelGuildDescription.gameObject, true);

            guildViewBindings.labelGuildName.text = selectedGuildVo.name;
            guildViewBindings.labelGuildDescription.text = selectedGuildVo.description;

            NGUITools.SetActive(guildViewBindings.labelGuildRaidPoints.gameObject, true);
            NGUITools.SetActive(guildViewBindings.labelGuildMemberCount.gameObject, true);

            guildViewBindings.labelGuildRaidPoints.text = selectedGuildVo.raidPoints.ToString();
            guildViewBindings.labelGuildMemberCount.text = selectedGuildVo.memberCount.ToString();

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            // Each toggle button is shown only on the opposite panel and only for players with the
            // invite right.
            NGUITools.SetActive(guildViewBindings.buttonShowGuildMembers.gameObject, showGuildJoinRequestsOnGuildScreen && selectedGuildVo.globalRights.inviteMembers);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildJoinRequests.gameObject, !showGuildJoinRequestsOnGuildScreen && selectedGuildVo.globalRights.inviteMembers);

            // Requesting to join is offered only when allowed and no own request to this guild is
            // pending; otherwise the cancel-own-request button takes its place.
            NGUITools.SetActive(guildViewBindings.buttonRequestToJoinStart.gameObject, selectedGuildVo.globalRights.requestJoin && selectedGuildOwnJoinRequestVo == null);

            NGUITools.SetActive(guildViewBindings.buttonRequestToJoinCancel.gameObject, selectedGuildVo.globalRights.requestJoin && selectedGuildOwnJoinRequestVo == null);

            NGUITools.SetActive(guildViewBindings.buttonCancelOwnJoinRequest.gameObject, selectedGuildVo.globalRights.requestJoin && selectedGuildOwnJoinRequestVo != null);
            // The actions toggle and the guild sub navigation use seeLastOnlineState as their
            // visibility condition.
            NGUITools.SetActive(guildViewBindings.buttonShowGuildActions.gameObject, selectedGuildVo.globalRights.seeLastOnlineState);
            NGUITools.SetActive(guildViewBindings.panelSubnaviMyGuild.gameObject, selectedGuildVo.globalRights.seeLastOnlineState);

            NGUITools.SetActive(guildViewBindings.buttonEditNameStart.gameObject, selectedGuildVo.globalRights.changeNameAndDescription);
            NGUITools.SetActive(guildViewBindings.buttonTransferLeaderStart.gameObject, selectedGuildVo.globalRights.transferGuildLeaderShip);
            NGUITools.SetActive(guildViewBindings.buttonShowLeaderReplacements.gameObject, selectedGuildVo.globalRights.showGuildLeaderReplacements);
            NGUITools.SetActive(guildViewBindings.buttonDisbandGuild.gameObject, selectedGuildVo.globalRights.disbandGuild);
            NGUITools.SetActive(guildViewBindings.buttonClaimGuildLeader.gameObject, selectedGuildVo.globalRights.claimGuildLeaderRank);
            NGUITools.SetActive(guildViewBindings.buttonLeaveGuild.gameObject, selectedGuildVo.globalRights.leaveGuild);

            // Achievements are rebuilt on every draw of the guild screen.
            UpdateGuildAchievements();

            UpdateGuildMemberListIntern();

            // ProcessShowGuildScreenResponse replaces null with an empty array, so this guard only
            // matters for other callers.
            if (selectedGuildVo.joinRequestVos != null)
            {
                // set guild join request
                CreateAndUpdateJoinGuildRequestEntryComponents(selectedGuildVo.joinRequestVos.Length);

                for (int x = 0; x < selectedGuildVo.joinRequestVos.Length; x++)
                {
                    GuildJoinRequestVo joinRequestVo = selectedGuildVo.joinRequestVos[x];
                    GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = toGuildRequestEntryComponents[x];

                    // set texts
                    joinRequestEntryViewBindings.labelGuildNameOrPlayerName.text = joinRequestVo.playerName + " (" + joinRequestVo.playerLevelId + ")";

                    // cut comment text if too long
                    string comment = joinRequestVo.comment;

                    // Comments over 100 characters are cut to 100 plus "...".
                    if (comment.Length > 100)
                    {
                        joinRequestEntryViewBindings.labelComment.text = comment.Substring(0, 100) + "...";
                    }
                    else
                    {
                        joinRequestEntryViewBindings.labelComment.text = comment;
                    }

                    // save vo
                    joinRequestEntryViewBindings.joinRequestVo = joinRequestVo;
                }

                // adjust area for dragging only if too big
                if (selectedGuildVo.joinRequestVos.Length > 6)
                {
                    guildViewBindings.clickAndDragGuildJoinRequests.containerMaxY = (selectedGuildVo.joinRequestVos.Length - 6) * 85;
                }
                else
                {
                    guildViewBindings.clickAndDragGuildJoinRequests.transform.localPosition = new Vector3(0, 0, 0);
                    guildViewBindings.clickAndDragGuildJoinRequests.containerMaxY = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the leader popup list from currentData, skipping the LEADER; addEventListener
        /// is false for the read-only replacements view so entries cannot be selected there.
        /// </summary>
        protected void UpdatePopupLeaderReplacementsList(PlayerGuildVo[] currentData, bool addEventListener)
        {
            // Without the includeInactive flag only active entries are found and destroyed.
            GuildSmallMemberEntryViewBindings[] allItems = guildViewBindings.panelTransferGuildLeader.GetComponentsInChildren<GuildSmallMemberEntryViewBindings>();

            foreach (GuildSmallMemberEntryViewBindings guildSmallMemberEntryViewBinding in allItems)
            {
                UIEventListener.Get(guildSmallMemberEntryViewBinding.spriteClickBackground.gameObject).onClick -= OnClickTransferLeaderEntry;
                UnityEngine.Object.Destroy(guildSmallMemberEntryViewBinding.gameObject);
            }

            int idx = 0;

            if (currentData != null)
            {
                foreach (PlayerGuildVo playerGuildVo in currentData)
                {
                    if (playerGuildVo.memberType != "LEADER")
                    {
                        GameObject obj = NGUITools.AddChild(guildViewBindings.clickAndDragTransferLeader.gameObject, guildViewBindings.prefabSmallGuildMemberEntry);
                        GuildSmallMemberEntryViewBindings guildSmallMemberEntryViewBindings = obj.GetComponent<GuildSmallMemberEntryViewBindings>();

                        // idx counts only created entries, so names and positions have no gap
                        // where the leader was skipped.
                        obj.name = "GuildSmallMemberEntry" + idx;

                        guildSmallMemberEntryViewBindings.labelPlayerName.text = playerGuildVo.name;
                        guildSmallMemberEntryViewBindings.playerGuildVo = playerGuildVo;

                        if (addEventListener)
                        {
                            UIEventListener.Get(guildSmallMemberEntryViewBindings.spriteClickBackground.gameObject).onClick += OnClickTransferLeaderEntry;
                        }

                        // Every new entry starts unselected at alpha 0.2;
                        // OnClickTransferLeaderEntry raises the chosen one to 1.
                        guildSmallMemberEntryViewBindings.selected = false;
                        guildSmallMemberEntryViewBindings.spriteClickBackground.alpha = 0.2f;

                        // Entries are 70 apart from y = 500: entry 0 at 500, entry 2 at 360.
                        obj.gameObject.transform.localPosition = new Vector3(-215, 500 - idx * 70, 0);

                        idx++;
                    }
                }

                // adjust area for dragging only if too big
                if (currentData.Length > 8)
                {
                    guildViewBindings.clickAndDragTransferLeader.containerMaxY = (currentData.Length - 8) * 70;
                }
                else
                {
                    guildViewBindings.clickAndDragTransferLeader.containerMaxY = 0;
                    guildViewBindings.clickAndDragTransferLeader.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Shows the glass pane, then tweens the confirm panel in from the top to (0, 100, 0).
        /// </summary>
        protected void ShowConfirmPopup()
        {
            Vector3 pos = new Vector3(0, 100, 0);

            ShowGlassPane();

            TweenInPanelFromTop(guildViewBindings.panelConfirmPopup.gameObject, pos);
        }

        protected void HideConfirmPopup()
        {
            NGUITools.SetActiveSelf(guildViewBindings.panelConfirmPopup.gameObject, false);
        }

        protected void ShowTransferGuildLeaderPopup()
        {
            ShowGlassPane();

            NGUITools.SetActiveSelf(guildViewBindings.panelTransferGuildLeader.gameObject, true);
        }

        protected void HideTransferGuildLeaderPopup()
        {
            NGUITools.SetActiveSelf(guildViewBindings.panelTransferGuildLeader.gameObject, false);
        }

        protected void ShowRequestToJoinPopup()
        {
            ShowGlassPane();

            NGUITools.SetActiveSelf(guildViewBindings.panelRequestToJoin.gameObject, true);
        }

        protected void HideRequestToJoinPopup()
        {
            NGUITools.SetActiveSelf(guildViewBindings.panelRequestToJoin.gameObject, false);
        }

        protected void ShowRenameGuildPopup()
        {
            ShowGlassPane();

            NGUITools.SetActiveSelf(guildViewBindings.panelRenameGuild.gameObject, true);
        }

        protected void HideRenameGuildPopup()
        {
            NGUITools.SetActiveSelf(guildViewBindings.panelRenameGuild.gameObject, false);
        }

        protected void ShowGuildActions()
        {
            NGUITools.SetActiveSelf(guildViewBindings.panelGuildActions.gameObject, true);
        }

        protected void HideGuildActions()
        {
            // Resetting the toggle's value keeps the actions button in step with the hidden panel.
            guildViewBindings.buttonShowGuildActions.value = false;
            NGUITools.SetActiveSelf(guildViewBindings.panelGuildActions.gameObject, false);
        }

        protected void HideAllPopupsAndGuildActions()
        {
            HideAllPopups();
            HideGuildActions();
        }

        /// <summary>
        /// Also stops any tween running on the message panel, then hides every popup this
        /// controller owns; the glass pane is left for callers to hide.
        /// </summary>
        public override void HideAllPopups()
        {
            base.HideAllPopups();

            List<Holoville.HOTween.Tweener> tweens = Holoville.HOTween.HOTween.GetTweenersByTarget(guildViewBindings.panelMessage, true);

            for (int x = 0; x < tweens.Count; x++)
            {
                tweens[x].Kill();
            }

            HideRequestToJoinPopup();
            HideRenameGuildPopup();
            HideTransferGuildLeaderPopup();
            HideConfirmPopup();
        }

        /// <summary>
        /// Reuses panelGuild for a player with no guild: guild details are hidden and the player's
        /// own join requests and the create button are shown.
        /// </summary>
        protected void ShowCreateGuildScreen()
        {
            ClearAchievements();

            NGUITools.SetActive(guildViewBindings.labelOwnJoinEntries.gameObject, true);
            NGUITools.SetActive(guildViewBindings.panelOwnJoinEntries.gameObject, true);
            // Fills own request rows; ownJoinRequestList was replaced with an empty array by the
            // response that led here.
            updateOwnJoinRequests();
            // The guild-level cancel button refers to selectedGuildOwnJoinRequestVo, so it is
            // hidden; cancelling goes through the row buttons instead.
            NGUITools.SetActive(guildViewBindings.buttonCancelOwnJoinRequest.gameObject, false);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildList.gameObject, false);
            NGUITools.SetActiveSelf(guildViewBindings.panelGuild.gameObject, true);

            NGUITools.SetActive(guildViewBindings.buttonShowGuildActions.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildName.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildDescription.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildRaidPoints.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildMemberCount.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildMembers.gameObject, false);
            NGUITools.SetActive(guildViewBindings.labelGuildJoinRequests.gameObject, false);

            NGUITools.SetActive(guildViewBindings.buttonShowGuildMembers.gameObject, false);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildJoinRequests.gameObject, false);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildMembers.gameObject, false);
            NGUITools.SetActiveSelf(guildViewBindings.panelGuildJoinRequests.gameObject, false);

            NGUITools.SetActiveSelf(guildViewBindings.buttonRequestToJoinStart.gameObject, false);
            NGUITools.SetActiveSelf(guildViewBindings.buttonRequestToJoinCancel.gameObject, false);

            NGUITools.SetActive(guildViewBindings.buttonCreateGuild.gameObject, true);

            NGUITools.SetActive(guildViewBindings.panelSubnaviMyGuild.gameObject, true);
        }

        //----------------------------------------------------------------------
        // OnClickedEvents
        //----------------------------------------------------------------------
        protected void OnClickButtonCloseGuildPopup(GameObject sender)
        {
            currentMode = GUILD_LIST;

            // A null guildList means a later action invalidated it, so the list is fetched again
            // instead of redrawn from memory.
            if (guildList != null)
            {
                UpdateGUI();
            }
            else
            {
                ShowGuildList(0, guildsPerPageCount, sortColumn);
            }
        }

        protected void OnClickButtonCancelPopup(GameObject sender)
        {
            // Restores the transfer cancel button to x = 202, undoing the centering done when the
            // popup opened in replacements mode.
            guildViewBindings.buttonTransferLeaderCancel.transform.localPosition = new Vector2(202, guildViewBindings.buttonTransferLeaderCancel.transform.localPosition.y);

            HideAllPopupsAndGuildActions();
            HideGlassPane();
        }

        protected void OnClickButtonCancelOwnJoinRequest(GameObject sender)
        {
            // Clearing guildList makes the next return to the list refetch it, since the cancel
            // changes the data.
            guildList = null;
            // Uses the pending request stored for the shown guild; the response redraws that
            // guild's screen.
            CancelJoinRequest(selectedGuildOwnJoinRequestVo.requestId);
        }

        protected void OnContainerGuildEntriesVerticalDragComplete(float newPos)
        {
            UpdateGuildEntryVisibility();
        }

        /// <summary>
        /// Clearing guildList forces a fresh list after the join request changes the data.
        /// </summary>
        protected void OnClickButtonRequestToJoinStart(GameObject sender)
        {
            guildList = null;
            guildViewBindings.inputRequestToJoin.value = G.GetMessageText("guild.commentPlaceHolder");

            ShowRequestToJoinPopup();
        }

        // creates a join request and sends it to the server
        protected void OnClickButtonRequestToJoinFinish(GameObject sender)
        {
            // Empty input or the unchanged placeholder is rejected, and the placeholder text is
            // shown as the message.
            if (guildViewBindings.inputRequestToJoin.value != G.GetMessageText("guild.commentPlaceHolder") && guildViewBindings.inputRequestToJoin.value != string.Empty)
            {
                string comment = guildViewBindings.inputRequestToJoin.value;
                RequestJoinGuild(selectedGuildVo.guildId, comment);
            }
            else
            {
                ShowMessage(G.GetMessageText("guild.commentPlaceHolder"));
            }
        }

        protected void OnClickButtonCreateGuildStart(GameObject sender)
        {
            HideAllPopupsAndGuildActions();

            // The title is set to the create text; OnClickButtonEditNameFinish compares against it
            // to choose between create and rename.
            G.Message(guildViewBindings.labelEditGuild, "guild.createGuild");
            G.Message(guildViewBindings.buttonEditNameFinish.GetComponentsInChildren<UILabel>(true)[0], "guild.createGuild");

            guildViewBindings.inputGuildName.value = G.GetMessageText("guild.namePlaceHolder");
            guildViewBindings.inputGuildDescription.value = G.GetMessageText("guild.descriptionPlaceHolder");

            ShowRenameGuildPopup();
        }

        protected void OnClickButtonCreateGuildFinish(GameObject sender)
        {
            // Name is checked before description; each failure shows that field's placeholder as
            // the message.
            if (guildViewBindings.inputGuildName.value == string.Empty || guildViewBindings.inputGuildName.value == G.GetMessageText("guild.namePlaceHolder"))
            {
                ShowMessage(G.GetMessageText("guild.namePlaceHolder"));
            }
            else if (guildViewBindings.inputGuildDescription.value == string.Empty || guildViewBindings.inputGuildDescription.value == G.GetMessageText("guild.descriptionPlaceHolder"))
            {
                ShowMessage(G.GetMessageText("guild.descriptionPlaceHolder"));
            }
            else
            {
                HideAllPopupsAndGuildActions();
                guildList = null;
                CreateGuild(guildViewBindings.inputGuildName.value, guildViewBindings.inputGuildDescription.value);
            }
        }

        /// <summary>
        /// Opens the shared name/description popup prefilled with the shown guild's current values.
        /// </summary>
        protected void OnClickButtonEditNameStart(GameObject sender)
        {
            HideAllPopupsAndGuildActions();

            G.Message(guildViewBindings.labelEditGuild, "guild.editGuild");
            G.Message(guildViewBindings.buttonEditNameFinish.GetComponentsInChildren<UILabel>(true)[0], "guild.editGuild");
            guildViewBindings.inputGuildName.value = selectedGuildVo.name;
            guildViewBindings.inputGuildDescription.value = selectedGuildVo.description;

            ShowRenameGuildPopup();
        }

        protected void OnClickButtonEditNameFinish(GameObject sender)
        {
            // recogizes if we create a guild, or edit an existing
            if (guildViewBindings.labelEditGuild.text == G.GetMessageText("guild.createGuild").ToUpper())
            {
                OnClickButtonCreateGuildFinish(null);
            }
            else
            {
                // The rename changes list data, so the cached list is dropped.
                guildList = null;
                EditGuildNameAndDescription(guildViewBindings.inputGuildName.value, guildViewBindings.inputGuildDescription.value);
            }
        }

        /// <summary>
        /// Opens the leader popup read-only: the transfer button is hidden, cancel is centred at x
        /// = 0, and entries get no click handler.
        /// </summary>
        protected void OnClickButtonShowLeaderReplacements(GameObject sender)
        {
            HideAllPopupsAndGuildActions();

            ShowTransferGuildLeaderPopup();

            // hide transfer button
            NGUITools.SetActiveSelf(guildViewBindings.buttonTransferLeaderStepTwo.gameObject, false);
            guildViewBindings.buttonTransferLeaderCancel.transform.localPosition = new Vector2(0, guildViewBindings.buttonTransferLeaderCancel.transform.localPosition.y);

            G.Message(guildViewBindings.labelTransferLeader, "guild.leaderReplacements");

            UpdatePopupLeaderReplacementsList(selectedGuildVo.leaderReplacements, false);
        }

        /// <summary>
        /// Opens the leader popup with selectable member entries and the transfer button.
        /// </summary>
        protected void OnClickButtonTransferLeaderStart(GameObject sender)
        {
            HideAllPopupsAndGuildActions();
            ShowGlassPane();

            ShowTransferGuildLeaderPopup();

            // show transfer button
            NGUITools.SetActive(guildViewBindings.buttonTransferLeaderStepTwo.gameObject, true);

            G.Message(guildViewBindings.labelTransferLeader, "guild.transferLeadership");

            UpdatePopupLeaderReplacementsList(selectedGuildVo.members, true);
        }

        /// <summary>
        /// Takes the selected entry from the popup and asks for confirmation; with nothing selected
        /// the popups just close.
        /// </summary>
        protected void OnClickButtonTransferLeaderStepTwo(GameObject sender)
        {
            GuildSmallMemberEntryViewBindings[] guildSmallMemberEntryViewBindings = guildViewBindings.panelTransferGuildLeader.GetComponentsInChildren<GuildSmallMemberEntryViewBindings>();
            PlayerGuildVo selectedPlayerGuildVo = null;

            foreach (GuildSmallMemberEntryViewBindings guildSmallMemberEntryViewBinding in guildSmallMemberEntryViewBindings)
            {
                // Selection is exclusive through OnClickTransferLeaderEntry, so at most one entry
                // matches.
                if (guildSmallMemberEntryViewBinding.selected)
                {
                    selectedPlayerGuildVo = guildSmallMemberEntryViewBinding.playerGuildVo;
                }
            }

            if (selectedPlayerGuildVo == null)
            {
                Debug.Log("selected player is null");
                HideAllPopupsAndGuildActions();
            }
            else
            {
                HideAllPopupsAndGuildActions();

                string playerName = selectedPlayerGuildVo.name;

                guildViewBindings.confirmPopupGuildActionViewBindings.labelTitle.text = string.Empty;
                guildViewBindings.confirmPopupGuildActionViewBindings.labelText.text = G.GetMessageText("guild.confirmTransferLeadership", playerName);
                // The button marks the action and confirmData2 carries the chosen member for
                // OnClickButtonConfirmGuildAction.
                guildViewBindings.confirmPopupGuildActionViewBindings.confirmData = guildViewBindings.buttonTransferLeaderStepTwo;
                guildViewBindings.confirmPopupGuildActionViewBindings.confirmData2 = selectedPlayerGuildVo;

                ShowConfirmPopup();
            }
        }

        /// <summary>
        /// Marks the clicked entry as the only selected one; the sender is the click background,
        /// whose parent holds the entry bindings.
        /// </summary>
        protected void OnClickTransferLeaderEntry(GameObject sender)
        {
            GuildSmallMemberEntryViewBindings[] guildSmallMemberEntryViewBindings = guildViewBindings.panelTransferGuildLeader.GetComponentsInChildren<GuildSmallMemberEntryViewBindings>();

            GuildSmallMemberEntryViewBindings entryForClick = sender.transform.parent.GetComponent<GuildSmallMemberEntryViewBindings>();

            foreach (GuildSmallMemberEntryViewBindings guildSmallMemberEntryViewBinding in guildSmallMemberEntryViewBindings)
            {
                if (guildSmallMemberEntryViewBinding == entryForClick)
                {
                    guildSmallMemberEntryViewBinding.selected = true;
                    guildSmallMemberEntryViewBinding.spriteClickBackground.alpha = 1f;
                }
                else
                {
                    guildSmallMemberEntryViewBinding.selected = false;
                    guildSmallMemberEntryViewBinding.spriteClickBackground.alpha = 0.2f;
                }
            }
        }

        /// <summary>
        /// Claim, leave and disband all use the same pattern: set the confirm text and store their
        /// own button as confirmData.
        /// </summary>
        protected void OnClickButtonClaimGuildLeader(GameObject sender)
        {
            guildViewBindings.confirmPopupGuildActionViewBindings.labelTitle.text = string.Empty;
            guildViewBindings.confirmPopupGuildActionViewBindings.labelText.text = G.GetMessageText("guild.confirmClaimLeader");
            guildViewBindings.confirmPopupGuildActionViewBindings.confirmData = guildViewBindings.buttonClaimGuildLeader;
            ShowConfirmPopup();
        }

        protected void OnClickButtonLeaveGuild(GameObject sender)
        {
            guildViewBindings.confirmPopupGuildActionViewBindings.labelTitle.text = string.Empty;
            guildViewBindings.confirmPopupGuildActionViewBindings.labelText.text = G.GetMessageText("guild.confirmLeave");
            guildViewBindings.confirmPopupGuildActionViewBindings.confirmData = guildViewBindings.buttonLeaveGuild;
            ShowConfirmPopup();
        }

        protected void OnClickButtonDisbandGuild(GameObject sender)
        {
            guildViewBindings.confirmPopupGuildActionViewBindings.labelTitle.text = string.Empty;
            guildViewBindings.confirmPopupGuildActionViewBindings.labelText.text = G.GetMessageText("guild.confirmDisbandGuild");
            guildViewBindings.confirmPopupGuildActionViewBindings.confirmData = guildViewBindings.buttonDisbandGuild;
            ShowConfirmPopup();
        }

        protected void onClickInputRequestToJoin(GameObject sender)
        {
            if (guildViewBindings.inputRequestToJoin.value == G.GetMessageText("guild.commentPlaceHolder"))
            {
                guildViewBindings.inputRequestToJoin.value = string.Empty;
            }
        }

        /// <summary>
        /// The sender is the row's cancel button; its parent row holds the request to cancel, and
        /// the true flag refreshes the create screen afterwards.
        /// </summary>
        protected void OnClickButtonCancelOwnJoinRequestFromGuildScreen(GameObject sender)
        {
            GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildJoinRequestEntryViewBindings>();
            GuildJoinRequestVo joinRequestVo = joinRequestEntryViewBindings.joinRequestVo;

            CancelJoinRequest(joinRequestVo.requestId, true);
        }

        /// <summary>
        /// Switches the guild screen to the join request panel without a server call.
        /// </summary>
        protected void OnClickButtonShowGuildJoinRequests(GameObject sender)
        {
            showGuildJoinRequestsOnGuildScreen = true;

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildMembers.gameObject, showGuildJoinRequestsOnGuildScreen);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildJoinRequests.gameObject, !showGuildJoinRequestsOnGuildScreen);
        }

        /// <summary>
        /// Switches the guild screen back to the member panel without a server call.
        /// </summary>
        protected void OnClickButtonShowGuildMembers(GameObject sender)
        {
            showGuildJoinRequestsOnGuildScreen = false;

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildJoinRequests.gameObject, showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildMembers.gameObject, showGuildJoinRequestsOnGuildScreen);

            NGUITools.SetActiveSelf(guildViewBindings.panelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.labelGuildMembers.gameObject, !showGuildJoinRequestsOnGuildScreen);
            NGUITools.SetActive(guildViewBindings.buttonShowGuildJoinRequests.gameObject, !showGuildJoinRequestsOnGuildScreen);
        }

        /// <summary>
        /// The button behaves as a toggle: its value after the click decides whether the actions
        /// panel opens or closes.
        /// </summary>
        protected void OnClickButtonShowGuildActions(GameObject sender)
        {
            HideAllPopups();

            if (guildViewBindings.buttonShowGuildActions.value)
            {
                ShowGuildActions();
            }
            else
            {
                HideGuildActions();
            }
        }

        /// <summary>
        /// Opens the guild stored on the clicked row; the server answer draws it.
        /// </summary>
        protected void OnClickButtonShowGuildDetails(GameObject sender)
        {
            GuildEntryViewBindings guildEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildEntryViewBindings>();
            GuildVo guildVo = guildEntryViewBindings.guildVo;

            ShowGuildScreen(guildVo.guildId);
        }

        // dispatch event to show raid controller as radial layer
        protected void OnClickButtonShowRaids(GameObject sender)
        {
            radialMenuHelper.DispatchEvent("MENU_RAID");
        }

        /// <summary>
        /// Players with a guild see its screen; players without one get their pending requests
        /// fetched for the create screen.
        /// </summary>
        protected void OnClickButtonShowMyGuild(GameObject sender)
        {
            if (ownGuild != null)
            {
                ShowGuildScreen(ownGuild.guildId);
            }
            else
            {
                UpdateOwnCreateGuildScreen();
            }
        }

        // Sorting over filter
        protected void OnChangePopupListSortColumn()
        {
            // Setup code assigns the popup value before initialized is set; returning here keeps
            // that from sending an extra list request.
            if (!initialized)
            {
                return;
            }

            int val = 0;

            // Finds the position of the chosen text in the items; with no match val stays 0, which
            // selects "name".
            for (int x = 0; x < guildViewBindings.popupListSortColumn.items.Count; x++)
            {
                if (guildViewBindings.popupListSortColumn.value == guildViewBindings.popupListSortColumn.items[x])
                {
                    val = x;
                }
            }

            switch (val)
            {
                case 0:
                    {
                        sortColumn = "name";
                        break;
                    }

                case 1:
                    {
                        sortColumn = "id";
                        break;
                    }

                case 2:
                    {
                        sortColumn = "memberCount";
                        break;
                    }

                case 3:
                    {
                        sortColumn = "raidPoints";
                        break;
                    }
            }

            // Every sort change refetches the whole list from offset 0 sorted on the server.
            ShowGuildList(0, guildsPerPageCount, sortColumn);
        }

        /// <summary>
        /// Promote and degrade read the member from the parent row and send the change; the
        /// response redraws the guild screen.
        /// </summary>
        protected void OnClickButtonPromoteMember(GameObject sender)
        {
            // get button owner Vo
            GuildMemberEntryViewBindings memberEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildMemberEntryViewBindings>();
            PlayerGuildVo playerGuildVo = memberEntryViewBindings.playerGuildVo;

            PromoteOrDegradeMember(playerGuildVo.playerId, true);
        }

        protected void OnClickButtonDegradeMember(GameObject sender)
        {
            // get button owner Vo
            GuildMemberEntryViewBindings memberEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildMemberEntryViewBindings>();
            PlayerGuildVo playerGuildVo = memberEntryViewBindings.playerGuildVo;

            PromoteOrDegradeMember(playerGuildVo.playerId, false);
        }

        /// <summary>
        /// Kicking is not sent directly: the member id is kept in playerIdToKick and the confirm
        /// popup marked with "KICK".
        /// </summary>
        protected void OnClickButtonKickMember(GameObject sender)
        {
            // get button owner Vo
            GuildMemberEntryViewBindings memberEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildMemberEntryViewBindings>();
            PlayerGuildVo playerGuildVo = memberEntryViewBindings.playerGuildVo;

            // save for later use in click event
            playerIdToKick = playerGuildVo.playerId;

            if (playerIdToKick != -1)
            {
                guildViewBindings.confirmPopupGuildActionViewBindings.labelTitle.text = string.Empty;
                guildViewBindings.confirmPopupGuildActionViewBindings.labelText.text = G.GetMessageText("guild.kickConfirm");
                guildViewBindings.confirmPopupGuildActionViewBindings.confirmData = "KICK";
                ShowConfirmPopup();
            }
        }

        // guild request actions
        protected void OnClickButtonAcceptRequest(GameObject sender)
        {
            GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildJoinRequestEntryViewBindings>();
            GuildJoinRequestVo joinRequestVo = joinRequestEntryViewBindings.joinRequestVo;

            AcceptJoinRequest(joinRequestVo.requestId);
        }

        protected void OnClickButtonDeclineRequest(GameObject sender)
        {
            GuildJoinRequestEntryViewBindings joinRequestEntryViewBindings = sender.transform.parent.gameObject.GetComponent<GuildJoinRequestEntryViewBindings>();
            GuildJoinRequestVo joinRequestVo = joinRequestEntryViewBindings.joinRequestVo;

            DeclineJoinRequest(joinRequestVo.requestId);
        }

        /// <summary>
        /// Closes the popup, then runs the action named by confirmData: the string "KICK" or one of
        /// the action buttons stored by the handlers that opened it.
        /// </summary>
        protected void OnClickButtonConfirmGuildAction(GameObject sender)
        {
            HideAllPopupsAndGuildActions();

            if (guildViewBindings.confirmPopupGuildActionViewBindings.confirmData is string && (string)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData == "KICK")
            {
                KickMember(playerIdToKick);
                // Cleared after sending so a later confirm cannot repeat the kick.
                playerIdToKick = -1;
            }

            if (guildViewBindings.confirmPopupGuildActionViewBindings.confirmData is UIButton)
            {
                if ((UIButton)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData == guildViewBindings.buttonLeaveGuild)
                {
                    LeaveGuild();
                }

                if ((UIButton)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData == guildViewBindings.buttonClaimGuildLeader)
                {
                    ClaimGuildLeaderRank();
                }

                if ((UIButton)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData == guildViewBindings.buttonTransferLeaderStepTwo)
                {
                    // confirmData2 holds the member chosen in OnClickButtonTransferLeaderStepTwo.
                    PlayerGuildVo selectedPlayerGuildVo = (PlayerGuildVo)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData2;

                    TransferLeaderRank(selectedPlayerGuildVo.playerId);
                }

                if ((UIButton)guildViewBindings.confirmPopupGuildActionViewBindings.confirmData == guildViewBindings.buttonDisbandGuild)
                {
                    DisbandGuild();
                }
            }
        }

        /// <summary>
        /// Shows the achievement's prepared text; the sender is the image, whose parent holds the
        /// entry bindings.
        /// </summary>
        protected void OnClickTextureAchievementImage(GameObject sender)
        {
            GuildAchievementEntryViewBindings guildAchievementEntryViewBindings = sender.transform.parent.GetComponent<GuildAchievementEntryViewBindings>();
            ShowMessage(guildAchievementEntryViewBindings.text);
        }

        /// <summary>
        /// Scrolls the list belonging to the current mode by 400 units per unit of wheel delta,
        /// clamped to the container's min and max: delta 0.1 moves 40 units.
        /// </summary>
        protected override void OnMouseWheelChanged(float delta)
        {
            // recognized null obj guildViewBindings
            if (guildViewBindings == null)
            {
                DebugTools.DebugSendClientExceptionToServer("GuildController", "this.guildViewBindings is null", string.Empty);
                return;
            }

            // handle Guild List mouse wheel
            if (currentMode == GUILD_LIST)
            {
                // Lists under 10 guilds are not scrolled by the wheel.
                if (guildList == null || guildList.Length < 10)
                {
                    return;
                }

                if (guildViewBindings != null && guildViewBindings.clickAndDragGuildEntries == null)
                {
                    DebugTools.DebugSendClientExceptionToServer("GuildController", "guildViewBindings.clickAndDragGuildEntries is null", string.Empty);
                }

                float posY = guildViewBindings.clickAndDragGuildEntries.gameObject.transform.localPosition.y - delta * 400;

                if (posY < guildViewBindings.clickAndDragGuildEntries.containerMinY)
                {
                    posY = guildViewBindings.clickAndDragGuildEntries.containerMinY;
                }

                if (posY > guildViewBindings.clickAndDragGuildEntries.containerMaxY)
                {
                    posY = guildViewBindings.clickAndDragGuildEntries.containerMaxY;
                }

                guildViewBindings.clickAndDragGuildEntries.gameObject.transform.localPosition = new Vector2(guildViewBindings.clickAndDragGuildEntries.gameObject.transform.localPosition.x, posY);
                // After moving the container, the pager selection and row visibility are updated
                // to match the new position.
                pagerViewBindings.UpdatePagerSelection(posY);
                UpdateGuildEntryVisibility();
            }
            else if (currentMode == OWN_GUILD || currentMode == OTHER_GUILD)
            {
                // handle Guild member list mouse wheel
                if (guildViewBindings != null && guildViewBindings.clickAndDragGuildMembers == null)
                {
                    DebugTools.DebugSendClientExceptionToServer("GuildController", "guildViewBindings.clickAndDragGuildMembers is null", string.Empty);
                }

                float posYMembers = guildViewBindings.clickAndDragGuildMembers.gameObject.transform.localPosition.y - delta * 400;

                if (posYMembers < guildViewBindings.clickAndDragGuildMembers.containerMinY)
                {
                    posYMembers = guildViewBindings.clickAndDragGuildMembers.containerMinY;
                }

                if (posYMembers > guildViewBindings.clickAndDragGuildMembers.containerMaxY)
                {
                    posYMembers = guildViewBindings.clickAndDragGuildMembers.containerMaxY;
                }

                guildViewBindings.clickAndDragGuildMembers.gameObject.transform.localPosition = new Vector2(guildViewBindings.clickAndDragGuildMembers.gameObject.transform.localPosition.x, posYMembers);
            }
        }

        // Web service methods
        // -------------------
        protected void ShowGuildList(int offset, int guildsPerPageCount, string sortColumn)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("offset", offset.ToString());
            postData.Add("guildsPerPageCount", guildsPerPageCount.ToString());
            postData.Add("sortColumn", sortColumn);

            string serviceName = "guilds/showGuildList";
            // The answer goes to ProcessShowGuildListResponse, which uses currentMode at arrival
            // to choose list, own guild or create screen.
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildListResponse, true);
        }

        /// <summary>
        /// Setting the mode before the request makes the list response select ownGuild instead of
        /// drawing the list.
        /// </summary>
        protected void ShowMyGuild(int offset, int guildsPerPageCount, string sortColumn)
        {
            currentMode = OWN_GUILD;
            ShowGuildList(offset, guildsPerPageCount, sortColumn);
        }

        /// <summary>
        /// Handles every list-style answer: stores own guild and own requests, then draws the mode
        /// in currentMode; on an error response nothing past the overlay hiding runs.
        /// </summary>
        protected void ProcessShowGuildListResponse(Response response)
        {
            HideSceneChangeOverlay(0);

            // Deserialize from JSON
            ShowGuildListVo responseData = null;

            if (!CheckResponseError(response, out responseData, true))
            {
                HideAllPopups();
                HideGlassPane();
                isInGuild = responseData.data.isInGuild;
                totalGuildCount = responseData.data.totalGuildCount;
                // Page from offset: offset 0 with page size 10000 gives page 0.
                currentPage = responseData.data.offset / guildsPerPageCount;
                sortColumn = responseData.data.sortColumn;

                ownGuild = responseData.data.ownGuild;
                // Cleared so a guild screen is never drawn from a guild of an earlier response.
                selectedGuildVo = null;

                ownJoinRequestList = responseData.data.ownJoinRequestList;

                if (ownJoinRequestList == null)
                {
                    ownJoinRequestList = new GuildJoinRequestVo[0];
                }

                if (currentMode == OWN_GUILD)
                {
                    if (ownGuild != null)
                    {
                        selectedGuildVo = ownGuild;
                    }
                    else
                    {
                        // A player without a guild in OWN_GUILD mode gets the create screen;
                        // returning here leaves guildList as it was.
                        ShowCreateGuildScreen();
                        return;
                    }
                }

                // guildList is assigned only after the own-guild branch, so it stays null if that
                // branch returned.
                guildList = responseData.data.guildList;

                if (guildList == null)
                {
                    guildList = new GuildVo[0];
                }

                UpdateGUI();

                // A server message is shown after the screen is drawn.
                if (responseData.data.message != null)
                {
                    ShowMessage(responseData.data.message);
                }
            }
        }

        /// <summary>
        /// Opens any guild by id; the answer is drawn by ProcessShowGuildScreenResponse.
        /// </summary>
        protected void ShowGuildScreen(int guildId)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("guildId", guildId.ToString());

            string serviceName = "guilds/showGuildScreen";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        /// <summary>
        /// Creation answers through the guild screen handler, so the new guild is shown once the
        /// server returns it.
        /// </summary>
        protected void CreateGuild(string newName, string newDescription)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("newName", newName);
            postData.Add("newDescription", newDescription);

            string serviceName = "guilds/createGuild";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void PromoteOrDegradeMember(int memberId, bool promote)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("memberId", memberId.ToString());
            // promote is sent as bool.ToString(), i.e. "True" or "False".
            postData.Add("promote", promote.ToString());

            string serviceName = "guilds/promoteOrDegradeMember";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void KickMember(int memberId)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("memberId", memberId.ToString());

            string serviceName = "guilds/kickMember";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void AcceptJoinRequest(int requestId)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("requestId", requestId.ToString());

            string serviceName = "guilds/acceptJoinRequest";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void DeclineJoinRequest(int requestId)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("requestId", requestId.ToString());

            string serviceName = "guilds/declineJoinRequest";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        /// <summary>
        /// isCreateGuildScreen picks the response path: the create screen refresh when cancelling
        /// from its rows, the guild screen otherwise.
        /// </summary>
        protected void CancelJoinRequest(int requestId, bool isCreateGuildScreen = false)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("requestId", requestId.ToString());

            string serviceName = "guilds/cancelJoinRequest";

            if (isCreateGuildScreen)
            {
                gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessCancelJoinRequestFromCreateGuildScreen, true);
            }
            else
            {
                gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
            }
        }

        /// <summary>
        /// The response is checked only for errors; the create screen is then refetched through
        /// UpdateOwnCreateGuildScreen.
        /// </summary>
        protected void ProcessCancelJoinRequestFromCreateGuildScreen(Response response)
        {
            ShowGuildListVo responseData = null;

            if (!CheckResponseError(response, out responseData, true))
            {
                UpdateOwnCreateGuildScreen();
            }
        }

        /// <summary>
        /// Fetches the player's own join requests with an empty request body.
        /// </summary>
        protected void UpdateOwnCreateGuildScreen()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();

            string serviceName = "guilds/updateOwnCreateGuildScreen";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessUpdateOwnCreateGuildScreenResponse, true);
        }

        /// <summary>
        /// Stores the fresh own request list, replacing null with an empty array, and redraws the
        /// create screen.
        /// </summary>
        protected void ProcessUpdateOwnCreateGuildScreenResponse(Response response)
        {
            ShowGuildListVo responseData = null;

            if (!CheckResponseError(response, out responseData, true))
            {
                ownJoinRequestList = responseData.data.ownJoinRequestList;

                if (ownJoinRequestList == null)
                {
                    ownJoinRequestList = new GuildJoinRequestVo[0];
                }

                ShowCreateGuildScreen();
            }
        }

        protected void RequestJoinGuild(int guildId, string comment)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("guildId", guildId.ToString());
            postData.Add("comment", comment.ToString());

            string serviceName = "guilds/requestJoinGuild";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void EditGuildNameAndDescription(string newName, string newDescription)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("newName", newName);
            postData.Add("newDescription", newDescription);

            string serviceName = "guilds/editGuildNameAndDescription";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void TransferLeaderRank(int newLeaderId)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("newLeaderId", newLeaderId.ToString());

            string serviceName = "guilds/transferLeaderRank";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildScreenResponse, true);
        }

        protected void ClaimGuildLeaderRank()
        {
            string serviceName = "guilds/claimGuildLeaderRank";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, null, ProcessShowGuildScreenResponse, true);
        }

        /// <summary>
        /// currentMode is left unchanged, so if it is still OWN_GUILD and the response carries no
        /// own guild, the create screen follows.
        /// </summary>
        protected void LeaveGuild()
        {
            string serviceName = "guilds/leaveGuild";
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, null, ProcessShowGuildListResponse, true);
        }

        /// <summary>
        /// Switches to GUILD_LIST before sending so the list response draws the guild list rather
        /// than an own guild.
        /// </summary>
        protected void DisbandGuild()
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("guildsPerPageCount", guildsPerPageCount.ToString());

            string serviceName = "guilds/disbandGuild";
            currentMode = GUILD_LIST;
            gameServerCommunicator.ProcessJSONHttpQuery(serviceName, postData, ProcessShowGuildListResponse, true);
        }

        // shows a Guildscreen (either guildVo is own guild or other)
        protected void ProcessShowGuildScreenResponse(Response response)
        {
            // Deserialize from JSON
            ShowGuildScreenVo responseData = null;

            if (!CheckResponseError(response, out responseData, true))
            {
                HideAllPopupsAndGuildActions();
                HideGlassPane();

                // ownGuild comes from the last list response, so a guild created after it is
                // treated as OTHER_GUILD until the list is reloaded.
                if (ownGuild != null && responseData.data.guildVo.guildId == ownGuild.guildId)
                {
                    currentMode = OWN_GUILD;
                }
                else
                {
                    currentMode = OTHER_GUILD;
                    // Another guild's screen always opens on the member panel.
                    showGuildJoinRequestsOnGuildScreen = false; // reset
                    NGUITools.SetActive(guildViewBindings.buttonShowGuildMembers.gameObject, showGuildJoinRequestsOnGuildScreen);
                }

                // The previous guild is kept only to see whether the shown guild changed.
                GuildVo oldGuildVo = selectedGuildVo;
                selectedGuildVo = responseData.data.guildVo;

                if (selectedGuildVo.members == null)
                {
                    selectedGuildVo.members = new PlayerGuildVo[0];
                }

                if (selectedGuildVo.joinRequestVos == null)
                {
                    selectedGuildVo.joinRequestVos = new GuildJoinRequestVo[0];
                }

                // Achievements are loaded when a different guild is shown; UpdateGuildScreenUI,
                // reached through UpdateGUI, rebuilds them as well.
                if (oldGuildVo == null || oldGuildVo.guildId != selectedGuildVo.guildId)
                {
                    UpdateGuildAchievements();
                }

                // Null means no pending request to this guild, which offers the request-to-join
                // button again.
                selectedGuildOwnJoinRequestVo = responseData.data.ownJoinRequestVo;

                UpdateGUI();

                if (responseData.data.message != null)
                {
                    ShowMessage(responseData.data.message);
                }
            }
        }
    }
}
