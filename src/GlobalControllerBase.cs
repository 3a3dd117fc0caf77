/*
 * Routes a Unity card-game client between named states and owns the shared services and screen
 * controllers. One instance is built by a host MonoBehaviour, keeps that host alive across scene
 * loads, creates the services and controllers, and starts login. Controllers raise GlobalEvents
 * into the matching Process...Events handler. The handler calls ChangeView and, when it must act
 * on the new screen, polls Application.loadedLevelName (and, for battles, IsActivationComplete)
 * before calling into the target controller. ChangeView maps the state to a scene, loads the asset
 * bundles it needs behind an optional fade overlay, and loads the scene; OnLevelWasLoaded then
 * picks and activates the matching controller. A Unity log callback reports uncaught exceptions to
 * the game server, up to a per-session cap.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

namespace Dorrefen {
    /// <summary>
    /// Subclasses supply the platform parts through five abstract methods, which the base
    /// constructor calls between the shared init steps. These overrides therefore run before the
    /// body of the subclass constructor, and they cannot rely on values that body assigns.
    /// </summary>
    public abstract class
        GlobalControllerBase {
        /// <summary>
        /// Host object of unityComponentForCoroutines. DontDestroyOnLoad keeps it alive across
        /// scene loads, and the init code reads its GlobalPrefabsBindings component.
        /// </summary>
        protected GameObject gameObject;
        /// <summary>
        /// This class is not a MonoBehaviour, so every coroutine it starts runs on this component
        /// through the StartCoroutine wrapper below.
        /// </summary>
        protected MonoBehaviour unityComponentForCoroutines;
        /// <summary>
        /// Used only by the app-start login in StartLoadAndLoginController; the server-switch login
        /// passes false instead.
        /// </summary>
        protected bool debugSkipLogin;

        /// <summary>
        /// Number of exception reports handled this session. SaveUncaughtException compares it with
        /// the release or debug cap before building a report.
        /// </summary>
        protected int numExceptionsSentToServer;

        /// <summary>
        /// Shared by all instances. After the first instance passes the check, later constructions
        /// log an error and return before any init, so they register no log callback, build no
        /// controllers and start no login.
        /// </summary>
        protected static bool alreadyCreated = false;

        /// <summary>
        /// Maps state strings to scene names. The shared and platform-specific init methods fill
        /// it. Every lookup uses the indexer, so a state with no entry throws KeyNotFoundException
        /// in ChangeViewIntern, OnLevelWasLoaded and the polling loops.
        /// </summary>
        protected Dictionary<string, string> stateToSceneNameDict;

        protected BaseAtlasAndRessourceManager atlasAndRessourceLoader;
        protected RadialMenuHelper menuHelper;
        protected ChatControllerBase chatController;
        protected GameServerCommunicator gameServerCom;
        protected PlayerDataStorageVo playerDataVo;
        protected CoreDataStorageVo coreDataStorageVo;
        protected CachedTextureLoader textureLoader;
        protected SoundManager soundManager;

        protected IAchievementManager achievementManager;

        /// <summary>
        /// Assigned only in OnLevelWasLoaded. It stays null until the first requested scene has
        /// loaded, then refers to the controller of the last state whose scene load was accepted.
        /// </summary>
        protected IBaseController currentActiveController;
        protected BaseBattleScreenController battleScreenController;
        protected BaseLoadAndLoginController loginOrRegisterController;
        protected HomeController homeController;
        protected DeckEditorController deckEditorController;
        protected ShopController shopController;
        protected QuestsController questsController;
        protected PvpController pvpController;
        protected PvpLobbyController pvpLobbyController;
        protected ICardOverviewController cardOverviewController;
        protected ICardDestructionController cardDestructionController;
        protected RewardController rewardController;
        protected SettingsController settingsController;
        protected StartDeckSelectionController startdeckSelectionController;
        protected RankingsController rankingsController;
        protected GuildController guildController;
        protected RaidController raidController;
        protected AnimationTestController animationTestBattleScreenController;

        protected bool soundToolCreated;


        /// <summary>
        /// Identity token for the newest overlay. Each ShowSceneChangeOverlay call replaces it, so
        /// only the timeout coroutine started with the current object may auto-hide the overlay.
        /// </summary>
        protected object delayedRemoveMarker;


        /// <summary>
        /// State shown after the app-start login. The constructor replaces a null or empty value
        /// with HOME_SCREEN_MODE, and ProcessLoginControllerEvents may resolve it further.
        /// </summary>
        protected string initialState = String.Empty;
        /// <summary>
        /// One-shot flag read by OnLevelWasLoaded. False means the caller will activate the
        /// controller itself with its own arguments; OnLevelWasLoaded sets the flag back to true
        /// after skipping activation.
        /// </summary>
        protected bool activateControllerAfterLoad = true;
        /// <summary>
        /// Starts as LOADING_SCREEN, which is a key in the scene map. The first ChangeViewIntern
        /// therefore resolves oldScene to "loadingScreen", and IsSceneChangeOverlayRequired returns
        /// false for that first transition.
        /// </summary>
        protected string currentState = "LOADING_SCREEN";

        /// <summary>
        /// The four assignments run before the singleton check, so even a rejected second instance
        /// holds its host and arguments. The init order matters. The log callback is registered
        /// first so that setup errors are reported. Scene maps and bundle location come before
        /// component creation, and components come before the controllers that receive them as
        /// constructor arguments.
        /// </summary>
        public GlobalControllerBase(MonoBehaviour unityComponentForCoroutines, string initialState, bool debugSkipLogin) {
            this.unityComponentForCoroutines = unityComponentForCoroutines;
            this.gameObject = unityComponentForCoroutines.gameObject;

            this.initialState = initialState;
            this.debugSkipLogin = debugSkipLogin;

            if (GlobalControllerBase.alreadyCreated) {
                Debug.LogError("GlobalController wurde bereits erzeugt");
                return;
            }

            InitGlobalExceptionLogger();

            GlobalControllerBase.alreadyCreated = true;

            // Keeps the host, and with it every coroutine running on its component, alive when
            // Application.LoadLevel replaces the scene. The polling loops in the event handlers
            // rely on surviving that load.
            GameObject.DontDestroyOnLoad(this.gameObject);

            this.InitSharedSceneMapDictionaries();
            this.InitPlatformSpeficSceneMapDictionaries();

            this.InitBundleLocation();

            this.InitStaticComponentsAndGlobalPrefabBindings();
            this.InitSharedComponents();

            // Runs before InitSharedControllers. The shared init never assigns
            // atlasAndRessourceLoader or achievementManager, so the shared controllers receive
            // whatever values those fields hold at this point, which may be null.
            this.InitPlatformSpecificComponents();

            this.InitSharedControllers();
            this.InitPlatformSpecificControllers();

            // Example: a host passing "" gets HOME_SCREEN_MODE. A host passing LOADING_SCREEN
            // keeps that value, which later lets the login handler choose between start-deck
            // selection and home.
            if (this.initialState == null || this.initialState == String.Empty) {
                this.initialState = GlobalControllerMode.HOME_SCREEN_MODE;
            }
            // Login runs before any ChangeView. The state flow resumes only when the login
            // controller raises LOGIN_COMPLETE_AFTER_APP_START.
            this.StartLoadAndLoginController();
        }

        protected abstract void InitPlatformSpeficSceneMapDictionaries();
        protected abstract void InitBundleLocation();
        protected abstract void InitPlatformSpecificComponents();
        protected abstract Boolean IsPreloadingUsed();
        protected abstract void InitPlatformSpecificControllers();

        /// <summary>
        /// Runs before any component exists, so exceptions thrown during the rest of the
        /// constructor reach SaveUncaughtException while playerDataVo and gameServerCom are still
        /// null.
        /// </summary>
        protected void InitGlobalExceptionLogger() {
            Application.RegisterLogCallback(ProcessApplicationLogEntry);
        }

        //
        // Mapping of game states to scene names which are shared by all platforms
        //
        protected void InitSharedSceneMapDictionaries() {
            // A new dictionary is created here, so this method must run before the
            // platform-specific map method adds entries. Add throws on a duplicate key, so the
            // platform method must not repeat any state listed here.
            stateToSceneNameDict = new Dictionary<string, string>();
            stateToSceneNameDict.Add("HOME_SCREEN_MODE", "home");
            stateToSceneNameDict.Add("BATTLE_SCREEN_MODE", "battleScreen");
            stateToSceneNameDict.Add("LOGIN_OR_REGISTER_MODE", String.Empty);
            stateToSceneNameDict.Add("QUESTS_MODE", "quests");
            stateToSceneNameDict.Add("PVP_MODE", "pvp");
            stateToSceneNameDict.Add("PVP_LOBBY_MODE", "pvpLobby");
            stateToSceneNameDict.Add("REWARD_MODE", "reward");
            stateToSceneNameDict.Add("SETTINGS_MODE", "settings");
            stateToSceneNameDict.Add("GUILD_MODE", "guild");
            // Both guild states map to the same scene. Moving between them finds that scene
            // already loaded, so ChangeViewIntern calls OnLevelWasLoaded directly, which
            // reactivates the guild controller with the other flag pair.
            stateToSceneNameDict.Add("OWN_GUILD_MODE", "guild");
            stateToSceneNameDict.Add("RAID_MODE", "raid");
            stateToSceneNameDict.Add("RANKINGS_MODE", "rankings");
            stateToSceneNameDict.Add("LOADING_SCREEN", "loadingScreen");
            stateToSceneNameDict.Add("START_DECK_SELECTION_MODE", "startdeckSelection");
            stateToSceneNameDict.Add("ANIMATION_TEST_BATTLE_SCREEN_MODE", "animationTestBattleScreen");
        }

        /// <summary>
        /// The host must carry a GlobalPrefabsBindings component. The static loader, the timer and
        /// the card mesh helpers receive their root objects and prefabs here, before any controller
        /// is created.
        /// </summary>
        protected void InitStaticComponentsAndGlobalPrefabBindings() {
            SimpleTextureAndSoundLoader.InitRootUnityComponent(unityComponentForCoroutines);
            Timer.InitRootGameObject(gameObject);
            GlobalPrefabsBindings prefabsBindings = gameObject.GetComponent<GlobalPrefabsBindings>();
            CardMeshVo.InitPrefabsReferences(prefabsBindings.prefabCardAnimationRootNode, prefabsBindings.prefabSmallCard,
                prefabsBindings.prefabBigCard);
            InitSoundTool(prefabsBindings);
        }

        /// <summary>
        /// Takes the sound manager singleton. It fills the sound list from the prefab only when the
        /// prefab's global sound list is set; otherwise ChangeViewIntern fills it later from the
        /// bundle resource.
        /// </summary>
        protected void InitSoundTool(GlobalPrefabsBindings globalPrefabs) {
            soundManager = SoundManager.GetInstance();
            SoundListReferenceBindings soundListReference =
                globalPrefabs.prefabSoundListReference.GetComponent<SoundListReferenceBindings>();
            GameObject globalSoundList = soundListReference.prefabGlobalSoundList;
            if (globalSoundList != null) {
                // Logs a warning on the NGUI debug console whenever the prefab-provided list is
                // used.
                NGUIDebug.Log(new object[] {"Warning: Hardcoded sound bundle"});
                soundManager.InitSoundList(globalSoundList, false);
            }
        }

        //
        // Initialise utility classes and controller objects
        // which are shared by most or all platforms (IOS/Android/Windows)
        //
        protected void InitSharedComponents() {
            // The same data stores and texture cache are passed to every controller, so all
            // screens read and write one shared player and core data state.
            playerDataVo = new PlayerDataStorageVo();
            coreDataStorageVo = new CoreDataStorageVo();
            textureLoader = new CachedTextureLoader();
            GlobalPrefabsBindings prefabsBindings = gameObject.GetComponent<GlobalPrefabsBindings>();

            menuHelper = new RadialMenuHelper(prefabsBindings.prefabUIRootGlobalMenuAndChat, textureLoader);
            // Menu events go through ProcessRadialMenuControllerEvents, where the active
            // controller can veto scene changes.
            menuHelper.onGlobalEvent += ProcessRadialMenuControllerEvents;

            // The server communicator receives the web-request marker sprite from the menu's
            // global bindings, so menuHelper must exist first.
            gameServerCom = new GameServerCommunicator(unityComponentForCoroutines,
                menuHelper.GetGlobalGUIElementsViewbindings().spriteWebRequestMarker);

            // Static references so the debug helpers reach the same communicator and player data
            // as the controllers.
            DebugTools.gameServerCom = gameServerCom;
            DebugTools.playerDataVo = playerDataVo;
        }

        /// <summary>
        /// Builds the controllers shared by all platforms and subscribes the handlers that route
        /// their events. Each controller receives the same service instances built in
        /// InitSharedComponents.
        /// </summary>
        protected void InitSharedControllers() {
            // Login controller
            LoginControllerFactory loginControllerFactory = new LoginControllerFactory();
            loginOrRegisterController = loginControllerFactory.CreateLoginController(gameServerCom, menuHelper,
                textureLoader,
                soundManager, atlasAndRessourceLoader, achievementManager, playerDataVo, coreDataStorageVo, gameObject);
            // The subclass decides through IsPreloadingUsed whether login must preload data.
            loginOrRegisterController.PreloadDataRequired = IsPreloadingUsed();
            loginOrRegisterController.onGlobalEvent += ProcessLoginControllerEvents;

            animationTestBattleScreenController = new AnimationTestController(gameServerCom, menuHelper, textureLoader,
                soundManager, atlasAndRessourceLoader, playerDataVo, coreDataStorageVo);

            pvpLobbyController = new PvpLobbyController(gameServerCom, menuHelper, textureLoader, soundManager,
                achievementManager, playerDataVo, coreDataStorageVo);
            pvpLobbyController.onGlobalEvent += ProcessPvpLobbyControllerEvents;

            rewardController = new RewardController(gameServerCom, menuHelper, textureLoader, soundManager,
                achievementManager, playerDataVo, coreDataStorageVo);
            rewardController.onGlobalEvent += ProcessRewardControllerEvents;

            guildController = new GuildController(gameServerCom, menuHelper, textureLoader, soundManager,
                achievementManager, playerDataVo, coreDataStorageVo);
            guildController.onGlobalEvent += ProcessGuildControllerEvents;
        }

        /// <summary>
        /// Activates login against the first BaseViewBindings found in the scene that is loaded at
        /// start. It passes the app-start mode string and a null server address, and it forwards
        /// the debug flag that may skip login.
        /// </summary>
        protected void StartLoadAndLoginController() {
            BaseViewBindings bindings = (BaseViewBindings) GameObject.FindObjectOfType(typeof (BaseViewBindings));
            loginOrRegisterController.ActivateController(bindings, "LOGIN_AFTER_APP_START", null, this.debugSkipLogin);
        }


        /// <summary>
        /// Forwards lobby data that arrives over the chat socket to the lobby controller as a JSON
        /// string. Other chat event types are ignored.
        /// </summary>
        protected void ProcessChatControllerEvents(ChatEvent e) {
            if (e.type == "PVP_LOBBY_DATA_RECEIVED") {
                pvpLobbyController.UpdatePvpLobbyWithDataFromWebSocket(e.pvpCompleteLobbyDataJSONString);
            }
        }

        //
        // Menü-Events
        //
        protected void ProcessRadialMenuControllerEvents(GlobalEvent e) {
            // With an active controller, each event other than forced reload and menu open or
            // close is first offered to ProcessMenuSceneChange, and a false result drops the
            // event. Before the first scene load no controller exists, so all events pass.
            if (this.currentActiveController != null) {
                if (e.type != GlobalEvent.FORCE_RELOAD
                    && e.type != GlobalEvent.MENU_NAVIGATION_OPENED
                    && e.type != GlobalEvent.MENU_NAVIGATION_CLOSED
                    && !this.currentActiveController.ProcessMenuSceneChange(e)) {
                    return;
                }
            }
            // Runs as a coroutine because the shop cases wait for a scene load.
            StartCoroutine(ProcessRadialMenuControllerEventsIntern(e));
        }

        /// <summary>
        /// Maps each menu event to a target state. The three shop variants load the shop without
        /// automatic activation and then activate it on a named page once Unity reports the shop
        /// scene as loaded.
        /// </summary>
        protected IEnumerator ProcessRadialMenuControllerEventsIntern(GlobalEvent e) {
            GameObject bindingGameObject = null;
            switch (e.type) {
                    // Global Menü-Events
                case GlobalEvent.MENU_NAVIGATION_OPENED:
                    // Menu open and close only notify chat; they skip the veto above and change no
                    // state.
                    chatController.ProcessMenuNavigationOpened();
                    break;

                case GlobalEvent.MENU_NAVIGATION_CLOSED:
                    chatController.ProcessMenuNavigationClosed();
                    break;
                
                // Forwarded only when the quests, reward or raid screen is active. On any other
                // screen this event does nothing.
                case GlobalEvent.MENU_TOP_BUTTON_SHOW_FACTION_REWARDS:
                    if (this.currentActiveController == questsController) {
                        questsController.OnClickButtonMenuTopOpenFaction();
                    }
                    if (this.currentActiveController == rewardController) {
                        rewardController.OnClickButtonMenuTopOpenFaction();
                    }
                    if (this.currentActiveController == raidController) {
                        raidController.OnClickButtonMenuTopOpenFaction();
                    }
                    break;

                case GlobalEvent.MENU_SHOP:
                    ChangeView(GlobalControllerMode.SHOP_MODE);
                    break;

                case GlobalEvent.MENU_SHOW_SHOP_BLOOD_DIAMONDS:
                    // Passing false stops OnLevelWasLoaded from activating the shop on its default
                    // CARDS page, so the activation below can pass PAYMENT_PAGE instead.
                    ChangeView(GlobalControllerMode.SHOP_MODE, false);

                    // Polls every 0.05 s. The loop ends only when the shop scene name matches, so
                    // a load that never finishes keeps this coroutine waiting.
                    while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE]) {
                        yield return new WaitForSeconds(0.05f);
                    }
                    // Finds the bindings by the same scene name plus "ViewBindings" convention
                    // that OnLevelWasLoaded uses.
                    bindingGameObject = GameObject.Find(this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE] + "ViewBindings");
                    shopController.ActivateController(bindingGameObject.GetComponent<ShopViewBindings>(), "PAYMENT_PAGE");
                    break;
                    
                case GlobalEvent.MENU_SHOW_SHOP_FACTION:
                    ChangeView(GlobalControllerMode.SHOP_MODE, false);

                    while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE]) {
                        yield return new WaitForSeconds(0.05f);
                    }
                    bindingGameObject = GameObject.Find(this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE] + "ViewBindings");
                    shopController.ActivateController(bindingGameObject.GetComponent<ShopViewBindings>(), "FACTION");
                    break;
                    
                case GlobalEvent.MENU_SHOW_SHOP_PVP:
                    ChangeView(GlobalControllerMode.SHOP_MODE, false);

                    while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE]) {
                        yield return new WaitForSeconds(0.05f);
                    }
                    bindingGameObject = GameObject.Find(this.stateToSceneNameDict[GlobalControllerMode.SHOP_MODE] + "ViewBindings");
                    shopController.ActivateController(bindingGameObject.GetComponent<ShopViewBindings>(), "PVP");
                    break;

                case GlobalEvent.MENU_DECK_EDITOR:
                    ChangeView(GlobalControllerMode.DECKEDITOR_MODE);
                    break;

                case GlobalEvent.MENU_HOME:
                    ChangeView(GlobalControllerMode.HOME_SCREEN_MODE);
                    break;

                case GlobalEvent.MENU_QUESTS:
                    ChangeView(GlobalControllerMode.QUESTS_MODE);
                    break;

                case GlobalEvent.MENU_RANKED_PVP:
                    ChangeView(GlobalControllerMode.PVP_MODE);
                    break;

                case GlobalEvent.MENU_SETTINGS:
                    ChangeView(GlobalControllerMode.SETTINGS_MODE);
                    break;

                case GlobalEvent.MENU_RANKINGS:
                    ChangeView(GlobalControllerMode.RANKINGS_MODE);
                    break;

                case GlobalEvent.MENU_RAID:
                    ChangeView(GlobalControllerMode.RAID_MODE);
                    break;

                case GlobalEvent.SHOW_GUILD_LIST:
                    ChangeView(GlobalControllerMode.GUILD_MODE);
                    break;

                case GlobalEvent.SHOW_OWN_GUILD:
                    ChangeView(GlobalControllerMode.OWN_GUILD_MODE);
                    break;

                case GlobalEvent.MENU_CARD_OVERVIEW:
                    ChangeView(GlobalControllerMode.CARDOVERVIEW_MODE);
                    break;

                case GlobalEvent.MENU_CARD_DESTRUCTION_OVERVIEW:
                    ChangeView(GlobalControllerMode.CARDDESTRUCTION_MODE);
                    break;

                case GlobalEvent.SHOW_STARTDECK_SELECTION:
                    ChangeView(GlobalControllerMode.START_DECK_SELECTION_MODE);
                    break;

                case GlobalEvent.FORCE_RELOAD:
                    // Widerspruch  Hier war Reload   - Microsoft standards sagen Application.Quit()
                    Application.Quit();
                    break;

                case GlobalEvent.FORCE_APPLICATION_UPDATE:
                    // A forced application update also ends the app.
                    Application.Quit();
                    break;
            }
        }

        //
        // BattleScreen-Events
        //
        protected void ProcessBattleScreenControllerEvents(GlobalEvent e) {
            // Battle events run as a coroutine so the reward transition can wait for its scene.
            StartCoroutine(ProcessBattleScreenControllerEventsIntern(e));
        }

        protected IEnumerator ProcessBattleScreenControllerEventsIntern(GlobalEvent e) {
            if (e.type == ChatEvent.ENABLE_BATTLE_MODE_WITH_HUMAN_PLAYER) {
                // The cast requires the event object to be a ChatEvent; any other GlobalEvent
                // carrying this type string throws InvalidCastException here.
                ChatEvent chatEvent = (ChatEvent) e;
                chatController.ActivatePvpBattleMode(chatEvent.battleOpponentUserId, chatEvent.battleOpponentUserName);
            }

            if (e.type == GlobalEvent.SHOW_REWARD) {
                ChangeView(GlobalControllerMode.REWARD_MODE);
                // Waits for the reward scene before passing the results on. ChangeView used the
                // default true, so the reward controller's normal activation has already been
                // requested.
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.REWARD_MODE]) {
                    yield return new WaitForSeconds(0.05f);
                }

                // The event must be a RewardEvent; it carries the winner, mode, both reward
                // records and the last quest data that ShowRewards needs.
                RewardEvent rewardEvent = (RewardEvent) e;
                rewardController.ShowRewards(rewardEvent.playerIdWinner,
                                             rewardEvent.battleMode,
                                             rewardEvent.fightRewardWinnerDataVo,
                                             rewardEvent.fightRewardLoserDataVo,
                                             rewardEvent.lastPlayedQuestId,
                                             rewardEvent.lastPlayedQuestName,
                                             rewardEvent.showTutorialPopup,
                                             rewardEvent.captchaNeeded);
            }

            if (e.type == GlobalEvent.SHOW_STARTDECK_SELECTION) {
                // A player who has not finished the tutorial goes to start-deck selection, and
                // showDeckSelection is set first so it is in place before that controller
                // activates. Other players go home.
                if (!playerDataVo.playerServerVo.tutorialCompleted) {
                    startdeckSelectionController.showDeckSelection = true;
                    ChangeView(GlobalControllerMode.START_DECK_SELECTION_MODE);
                }
                else {
                    ChangeView(GlobalControllerMode.HOME_SCREEN_MODE);
                }
            }
            if (e.type == GlobalEvent.SHOW_HOME) {
                ChangeView(GlobalControllerMode.HOME_SCREEN_MODE);
            }
            // Surrendering a quest battle returns to the quest screen.
            if (e.type == GlobalEvent.BATTLE_PVE_SURRENDER) {
                ChangeView(GlobalControllerMode.QUESTS_MODE);
            }
        }

        //
        // DeckEditor-Events
        //
        protected void ProcessDeckEditorControllerEvents(GlobalEvent e) {
        }

        //
        // Gilden-Events
        //
        protected void ProcessGuildControllerEvents(GlobalEvent e) {
        }


        //
        // Home-Screen-Events
        //
        protected void ProcessHomeControllerEvents(GlobalEvent e) {
            // Home events run as a coroutine so that battle starts can wait for the battle screen.
            StartCoroutine(ProcessHomeControllerEventsIntern(e));
        }

        /// <summary>
        /// Battle starts wait for both the battle scene and IsActivationComplete. StartCoroutine
        /// runs ChangeViewIntern up to its first yield before returning, so
        /// RemoveActivationCompleteMarker has already run when this loop first polls.
        /// </summary>
        protected IEnumerator ProcessHomeControllerEventsIntern(GlobalEvent e) {
            // A string literal, not a GlobalEvent constant, selects the animation test screen.
            if (e.type == "DEBUG_ANIMATION_BATTLE_SCREEN") {
                ChangeView("ANIMATION_TEST_BATTLE_SCREEN_MODE");
            }

            if (e.type == GlobalEvent.START_QUEST_BATTLE) {
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.battleStartedFrom = "Questbattle from Homescreen";
                // The start id, text and continue flag come from the event; the handler fixes the
                // battle mode.
                battleScreenController.StartQuestBattle(e.battleStartParamId, e.battleStartParamText,
                    e.battleIsContinued, BattleMode.QUEST_BATTLE);
            }

            if (e.type == GlobalEvent.START_REPLAY_BATTLE) {
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                // A replay start passes the event's replay list to the battle controller.
                battleScreenController.StartBattleReplay(e.activeReplayList);
            }

            if (e.type == GlobalEvent.START_TUTORIAL_BATTLE) {
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                // The tutorial battle receives the player's tutorialCompleted value as read at
                // this moment.
                battleScreenController.StartTutorialBattle(e.activeReplayList,
                    playerDataVo.playerServerVo.tutorialCompleted);
            }

            // Ranked pvp from home needs no waiting; OnLevelWasLoaded activates the pvp controller
            // normally.
            if (e.type == GlobalEvent.MENU_RANKED_PVP) {
                ChangeView(GlobalControllerMode.PVP_MODE);
            }
            yield return null;
        }

        //
        // Login-Events
        //
        protected virtual void ProcessLoginControllerEvents(GlobalEvent e) {
            // After a server switch, chat changes to the new user before home is shown.
            if (e.type == GlobalEvent.LOGIN_COMPLETE_AFTER_SERVER_SWITCH) {
                chatController.ChangeChatUserAfterServerSwitch();
                ChangeView(GlobalControllerMode.HOME_SCREEN_MODE);
            }

            if (e.type == GlobalEvent.LOGIN_COMPLETE_AFTER_APP_START) {
                // Only an explicit LOADING_SCREEN initial state is resolved from player data. An
                // unfinished tutorial leads to start-deck selection without a chat connection;
                // otherwise chat connects and home is shown. Any other initial state is used as
                // given.
                if (this.initialState == GlobalControllerMode.LOADING_SCREEN) {
                    if (!playerDataVo.playerServerVo.tutorialCompleted) {
                        this.initialState = GlobalControllerMode.START_DECK_SELECTION_MODE;
                    }
                    else {
                        chatController.ConnectToChatServer();
                        this.initialState = GlobalControllerMode.HOME_SCREEN_MODE;
                    }
                }
                ChangeView(this.initialState);
                // With the reward state as initial state, test rewards are loaded right after
                // ChangeView starts, without waiting for the reward scene.
                if (this.initialState == GlobalControllerMode.REWARD_MODE) {
                    DebugTestRewardScreen();
                }
            }
        }

        /// <summary>
        /// The same wait as the inline loops: it polls every 0.05 s until the battle scene is
        /// loaded and the battle controller reports that activation is complete.
        /// </summary>
        protected IEnumerator WaitUntilBattleScreenIsLoaded() {
            while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                   !battleScreenController.IsActivationComplete()) {
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// Coroutines run on the host component, whose GameObject survives scene loads. They stop
        /// if that component is disabled or destroyed.
        /// </summary>
        protected Coroutine StartCoroutine(IEnumerator routine) {
            return this.unityComponentForCoroutines.StartCoroutine(routine);
        }

        /// <summary>
        /// Loads a JSON text asset from Resources by name and parses it with LitJson into
        /// NextRoundVo. It then shows the asset's winner and loser rewards with fixed quest id,
        /// name and flags. If the resource is missing, textAsset is null and reading .text throws.
        /// </summary>
        protected void DebugTestRewardScreen() {
            int playerId = playerDataVo.playerServerVo.id;
            string mode = "RewardEvent_QuestWon_mit_karten";
            string battleMode = "QUEST_BATTLE";
            TextAsset textAsset = Resources.Load(mode) as TextAsset;
            NextRoundVo vo = JsonMapper.ToObject<NextRoundVo>(textAsset.text);
            rewardController.ShowRewards(playerId,
                                         battleMode,
                                         vo.data.fightRewardWinner,
                                         vo.data.fightRewardLoser,
                                         3,
                                         "testquest",
                                         false,
                                         false);
        }


        //
        // PvpLobby-Events
        //
        protected void ProcessPvpLobbyControllerEvents(GlobalEvent e) {
            // Lobby events run as a coroutine because a live battle start waits for the battle
            // screen.
            StartCoroutine(ProcessPvpLobbyControllerEventsIntern(e));
        }

        protected IEnumerator ProcessPvpLobbyControllerEventsIntern(GlobalEvent e) {
            if (e.type == GlobalEvent.START_LIVE_PVP_BATTLE) {
                // Random.Range with int bounds excludes the maximum, so the tag is 1 to 99999. It
                // pairs the Load and Complete lines appended to DebugTools.initGameInformation for
                // one battle load.
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";

                DebugTools.battleStartedFrom = "Livepvp from lobbyscreen";
                // The second argument is true for battles started from the lobby; the pvp-screen
                // handler passes false.
                battleScreenController.StartLivePvpBattle(e.battlePvpGamesSessionId,
                    true,
                    e.battlePvpInitServerCombatEventList,
                    e.battlePvpInitGameResponse,
                    e.battlePvpFirstTurn);
            }
            
            // Leave and join requests for the lobby data channel go to the chat controller with
            // the server and player ids from the ChatEvent, so the event must be a ChatEvent.
            if (e.type == ChatEvent.LEAVE_PVP_LOBBY_DATA_CHANNEL) {
                ChatEvent chatEvent = (ChatEvent) e;
                chatController.LeavePvpLobbyDataChannel(chatEvent.serverId, chatEvent.debugPlayerId);
            }

            if (e.type == ChatEvent.JOIN_PVP_LOBBY_DATA_CHANNEL) {
                ChatEvent chatEvent = (ChatEvent) e;
                chatController.JoinPvpLobbyDataChannel(chatEvent.serverId, chatEvent.debugPlayerId);
            }
        }

        //
        // PVP-Events
        //
        protected void ProcessPvpControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessPvpControllerEventsIntern(e));
        }

        /// <summary>
        /// Pvp-screen battles use the same load-then-start pattern as the lobby, with a different
        /// origin label and flag.
        /// </summary>
        protected IEnumerator ProcessPvpControllerEventsIntern(GlobalEvent e) {
            if (e.type == GlobalEvent.START_LIVE_PVP_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";

                DebugTools.battleStartedFrom = "Livepvp from pvpscreen";
                battleScreenController.StartLivePvpBattle(e.battlePvpGamesSessionId,
                    false,
                    e.battlePvpInitServerCombatEventList,
                    e.battlePvpInitGameResponse,
                    e.battlePvpFirstTurn);
            }

            // A passive pvp battle passes only the continue flag; the battle controller receives
            // no session data from this event.
            if (e.type == GlobalEvent.START_PASSIVE_PVP_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";

                DebugTools.battleStartedFrom = "PassivePvp from pvpscreen";
                battleScreenController.StartPassivePvpBattle(e.battleIsContinued);
            }

            // Switching to the lobby needs no waiting.
            if (e.type == GlobalEvent.SHOW_PVP_LOBBY) {
                ChangeView(GlobalControllerMode.PVP_LOBBY_MODE);
            }
        }


        //
        // Quest-Events
        //
        protected void ProcessQuestsControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessQuestsControllerEventsIntern(e));
        }

        protected IEnumerator ProcessQuestsControllerEventsIntern(GlobalEvent e) {
            // Quest-screen battles log a tagged load pair, wait for the battle screen and start in
            // QUEST_BATTLE mode.
            if (e.type == GlobalEvent.START_QUEST_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";
                DebugTools.battleStartedFrom = "QuestBattle from Questscreen";
                battleScreenController.StartQuestBattle(e.battleStartParamId, e.battleStartParamText,
                    e.battleIsContinued, BattleMode.QUEST_BATTLE);
            }

            // The tutorial start here matches the home-screen case.
            if (e.type == GlobalEvent.START_TUTORIAL_BATTLE) {
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                battleScreenController.StartTutorialBattle(e.activeReplayList,
                    playerDataVo.playerServerVo.tutorialCompleted);
            }
        }

        //
        // Raid-Events
        //
        protected void ProcessRaidControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessRaidControllerEventsIntern(e));
        }

        /// <summary>
        /// Raid battles reuse StartQuestBattle, with RAID_QUEST_BATTLE as the mode.
        /// </summary>
        protected IEnumerator ProcessRaidControllerEventsIntern(GlobalEvent e) {
            if (e.type == GlobalEvent.START_RAID_QUEST_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";
                DebugTools.battleStartedFrom = "Raidbattle from Raidscreen";
                battleScreenController.StartQuestBattle(e.battleStartParamId, e.battleStartParamText,
                    e.battleIsContinued, BattleMode.RAID_QUEST_BATTLE);
            }
        }

        //
        // Rankings-Events
        //
        protected void ProcessRankingsControllerEvents(GlobalEvent e) {
        }


        //
        // CardOverview-Events
        //
        protected void ProcessCardOverviewControllerEvents(GlobalEvent e) {
        }


        //
        // CardDestruction-Events
        //
        protected void ProcessCardDestructionControllerEvents(GlobalEvent e) {
        }


        //
        // Reward-Events
        //
        protected void ProcessRewardControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessRewardControllerEventsIntern(e));
        }

        /// <summary>
        /// The reward screen can chain into another battle or return to pvp, the lobby or faction
        /// rewards. Each case that must act on the new screen waits for it before calling into its
        /// controller.
        /// </summary>
        protected IEnumerator ProcessRewardControllerEventsIntern(GlobalEvent e) {
            if (e.type == GlobalEvent.START_QUEST_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";
                DebugTools.battleStartedFrom = "QuestBattle from Rewardscreen";
                battleScreenController.StartQuestBattle(e.battleStartParamId, e.battleStartParamText,
                    e.battleIsContinued, BattleMode.QUEST_BATTLE);
            }

            if (e.type == GlobalEvent.START_RAID_QUEST_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";
                DebugTools.battleStartedFrom = "Raidbattle from Rewardscreen";
                battleScreenController.StartQuestBattle(e.battleStartParamId, e.battleStartParamText,
                    e.battleIsContinued, BattleMode.RAID_QUEST_BATTLE);
            }

            if (e.type == GlobalEvent.REINIT_RANKED_PVP) {
                // Loads pvp without automatic activation so the controller can be activated with
                // true instead of the false that OnLevelWasLoaded passes.
                ChangeView(GlobalControllerMode.PVP_MODE,false);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.PVP_MODE] ) {
                    yield return new WaitForSeconds(0.05f);
                }
                // "pvpViewBindings" is the pvp scene name from the map plus the bindings suffix.
                // If the map entry changes, this literal must change with it.
                GameObject bindingGameObject = GameObject.Find("pvpViewBindings");
                this.pvpController.ActivateController(bindingGameObject.GetComponent<PvpViewBindings>(), true);
            }

            if (e.type == GlobalEvent.SHOW_QUESTSCREEN_FACTION_REWARDS) {
                ChangeView(GlobalControllerMode.QUESTS_MODE);
                // Waits for the quest scene and for IsQuestDataLoaded, so the faction panel opens
                // only after quest data has arrived.
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.QUESTS_MODE] ||
                       !questsController.IsQuestDataLoaded()) {
                    yield return new WaitForSeconds(0.05f);
                }
                questsController.OnClickButtonMenuTopOpenFaction();
            }

            if (e.type == GlobalEvent.SHOW_RAIDQUESTSCREEN_FACTION_REWARDS) {
                ChangeView(GlobalControllerMode.RAID_MODE);
                // Same wait for the raid screen, using the raid controller's data check before
                // opening its faction panel.
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.RAID_MODE] ||
                       !raidController.IsQuestDataLoaded()) {
                    yield return new WaitForSeconds(0.05f);
                }
                raidController.OnClickButtonMenuTopOpenFaction();
            }
            
            if (e.type == GlobalEvent.SHOW_PVP_LOBBY) {
                ChangeView(GlobalControllerMode.PVP_LOBBY_MODE);
            }
            
            if (e.type == GlobalEvent.PVP_LOBBY_CHALLENGE_SAME_PLAYER_AGAIN) {
                // Like the pvp case, the lobby is loaded without activation and then activated
                // with true; "pvpLobbyViewBindings" follows the lobby scene name.
                ChangeView(GlobalControllerMode.PVP_LOBBY_MODE,false);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.PVP_LOBBY_MODE] ) {
                    yield return new WaitForSeconds(0.05f);
                }
                GameObject bindingGameObject = GameObject.Find("pvpLobbyViewBindings");
                this.pvpLobbyController.ActivateController(bindingGameObject.GetComponent<PvpLobbyViewBindings>(), true);
            }

            if (e.type == GlobalEvent.START_PASSIVE_PVP_BATTLE) {
                string rnd = UnityEngine.Random.Range(1, 100000).ToString();
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Load-Battlescreen " + rnd + "\n\n";
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                DebugTools.initGameInformation = DebugTools.initGameInformation + DateTime.Now.ToString() + "  Complete-Load-Battlescreen " + rnd + "\n\n";
                // Passive pvp from the reward screen starts the same way as from the pvp screen,
                // with its own origin label.
                DebugTools.battleStartedFrom = "PassivePvp from rewardscreen";
                battleScreenController.StartPassivePvpBattle(e.battleIsContinued);
            }
        }

        //
        // Settings-Events
        //
        protected void ProcessSettingsControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessSettingsControllerEventsIntern(e));
        }

        protected IEnumerator ProcessSettingsControllerEventsIntern(GlobalEvent e) {
            // A locale change only reloads the login controller's localisation messages; no scene
            // changes.
            if (e.type == GlobalEvent.LOCALE_CHANGE) {
                loginOrRegisterController.InitLocalizationMessages();
            }

            // The server switch returns to the loading scene, for which ChangeViewIntern loads no
            // bundles and OnLevelWasLoaded activates nothing. It then clears the access token and
            // runs login again against the new server address. Completion arrives as
            // LOGIN_COMPLETE_AFTER_SERVER_SWITCH.
            if (e.type == GlobalEvent.SERVER_SWITCH_LOGIN) {
                ChangeView(GlobalControllerMode.LOADING_SCREEN);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.LOADING_SCREEN]) {
                    yield return new WaitForSeconds(0.05f);
                }
                gameServerCom.SetNormalAccessToken(null);
                BaseViewBindings currentViewBinding =
                    (BaseViewBindings) GameObject.FindObjectOfType(typeof (BaseViewBindings));
                // The debug skip flag is forced to false here, so a server switch always goes
                // through a real login.
                loginOrRegisterController.ActivateController(currentViewBinding, "LOGIN_SERVER_SWITCH", e.newServerUrl,
                    false);
            }
        }

        //
        // StartdeckSelection-Events
        //
        protected void ProcessStartdeckSelectionControllerEvents(GlobalEvent e) {
            StartCoroutine(ProcessStartdeckSelectionControllerEventsIntern(e));
        }

        protected IEnumerator ProcessStartdeckSelectionControllerEventsIntern(GlobalEvent e) {
            // Clears the cached chat token, user id and guild id, so ConnectToChatServer starts
            // without the old credentials.
            if (e.type == GlobalEvent.CHAT_PLAYER_NAME_CHANGE) {
                playerDataVo.chatAccessToken = null;
                playerDataVo.chatUserId = null;
                playerDataVo.chatGuildId = null;
                chatController.ConnectToChatServer();
            }

            if (e.type == GlobalEvent.START_TUTORIAL_BATTLE) {
                ChangeView(GlobalControllerMode.BATTLE_SCREEN_MODE);
                while (Application.loadedLevelName != this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE] ||
                       !battleScreenController.IsActivationComplete()) {
                    yield return new WaitForSeconds(0.05f);
                }
                // The tutorial start here matches the home and quest cases.
                battleScreenController.StartTutorialBattle(e.activeReplayList,
                    playerDataVo.playerServerVo.tutorialCompleted);
            }
        }

        //
        // Shop-Events
        //
        protected void ProcessShopControllerEvents(GlobalEvent e) {
        }


      
        //
        // Events to handle changes between scenes / states
        // 
        protected void ShowSceneChangeOverlay() {
            // Starts fully transparent and fades to opaque over 0.2 s. ChangeViewIntern waits the
            // same 0.2 s so the fade finishes before bundles or the scene change.
            menuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay.alpha = 0f;
            NGUITools.SetActive(menuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay.gameObject, true);
            HOTween.To(menuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay, 0.2f,
                                          new TweenParms().Prop("alpha", 1));
            // A new marker for each call lets a later overlay cancel the auto-hide of an earlier
            // one.
            delayedRemoveMarker = new object();
            StartCoroutine(DelayedRemoveSceneChangeOverlay(delayedRemoveMarker));
        }

        
        // security function to handle failed change events( e.g. no Signal )
        protected IEnumerator DelayedRemoveSceneChangeOverlay(object delayedRemoveMarkerParam) {
            // Fixed 5 s timeout, counted from when the overlay was shown.
            yield return new WaitForSeconds(5f);
            var panelSceneChangeOverlay = menuHelper.GetGlobalGUIElementsViewbindings().panelSceneChangeOverlay;
            // Hides the overlay only if no newer overlay has replaced the marker and the panel is
            // still active; a normal scene activation that already hid it leaves this a no-op.
            if (delayedRemoveMarkerParam == delayedRemoveMarker && panelSceneChangeOverlay.gameObject.activeSelf) {
                currentActiveController.HideSceneChangeOverlay(0f);
                NGUIDebug.Log(new object[] {"Autoremove of black overlay :" + currentState});
            }
        }

        /// <summary>
        /// Order matters. oldScene is read before currentState changes, and currentState is set
        /// before GetControllerForCurrentScene, which reads it to choose the controller whose
        /// bundles are needed.
        /// </summary>
        protected IEnumerator ChangeViewIntern(string newState, bool activateControllerAfterLoad) {
            var oldScene = this.stateToSceneNameDict[currentState];
            this.currentState = newState;
            this.activateControllerAfterLoad = activateControllerAfterLoad;
            string newSceneName = this.stateToSceneNameDict[newState];

            if (newState == GlobalControllerMode.BATTLE_SCREEN_MODE) {
                // This runs before the first yield, so it completes inside the caller's ChangeView
                // call and ahead of any IsActivationComplete poll.
                this.battleScreenController.RemoveActivationCompleteMarker();
            }
            // Leaving the battle scene for any other state switches off chat's battle mode.
            if (Application.loadedLevelName == this.stateToSceneNameDict[GlobalControllerMode.BATTLE_SCREEN_MODE]) {
                if (newState != GlobalControllerMode.BATTLE_SCREEN_MODE) {
                    chatController.DisableBattleMode();
                }
            }


            IBaseController controllerForNewSzene = GetControllerForCurrentScene();
            // In bundle unload mode, the overlay must cover the screen before the bundles change.
            // Otherwise it is shown just before the scene load, and only if the scene actually
            // changes.
            var changeOverlayBeforeAtlasChange = atlasAndRessourceLoader.IsBundleUnloadMode();
            string[] neededAssetBundles = controllerForNewSzene.GetNeededAssetBundles();

            // Render Overlay for Transition and load needed Bundles
            if (newState != GlobalControllerMode.LOADING_SCREEN) {
                if (changeOverlayBeforeAtlasChange && IsSceneChangeOverlayRequired(oldScene, newSceneName)) {
                    NGUIDebug.Log(new object[] {"Show overlay before atlas unload"});
                    this.ShowSceneChangeOverlay();
                    yield return new WaitForSeconds(0.2f);
                }

                // Adds the default bundles to the controller's list and passes the full set to the
                // loader. The coroutine then polls every 0.1 s until all of them are loaded; a
                // bundle that never loads keeps the transition waiting.
                var neededAssetBundlesList = atlasAndRessourceLoader.AddAlwaysUsedDefaultBundles(neededAssetBundles);
                atlasAndRessourceLoader.UpdateRequiredBundles(neededAssetBundlesList);
                while (!atlasAndRessourceLoader.IsSpecificBundleLoadingComplete(neededAssetBundlesList)) {
                    yield return new WaitForSeconds(0.1f);
                }
            }


            // New SoundList is stored in the Default-Bundle
            if (!soundManager.IsSoundListInitialized() &&
                atlasAndRessourceLoader.GetLoadedSpecialRessources("GlobalSoundList") != null) {
                // Fills the sound list once, from the bundle's GlobalSoundList resource, if
                // InitSoundTool did not fill it from the prefab.
                soundManager.InitSoundList(
                    atlasAndRessourceLoader.GetLoadedSpecialRessources("GlobalSoundList"),
                    true);
            }

            // If the target scene is already loaded, for example moving from GUILD_MODE to
            // OWN_GUILD_MODE (both "guild"), there is no reload and the controller switch happens
            // directly.
            if (Application.loadedLevelName == newSceneName) {
                this.OnLevelWasLoaded();
            }
            else {
                if (!changeOverlayBeforeAtlasChange && IsSceneChangeOverlayRequired(oldScene, newSceneName)) {
                    this.ShowSceneChangeOverlay();
                    yield return new WaitForSeconds(0.2f);
                }
                // The outgoing controller frees its resources before Unity unloads its scene.
                if (this.currentActiveController != null) {
                    this.currentActiveController.ClearRessourcesBeforeSceneUnload();
                }
                Application.LoadLevel(newSceneName);
            }
        }

        // Display Overlay for Screen  transitions in game
        protected bool IsSceneChangeOverlayRequired(string oldScene, string newSceneName) {
            // Example: home to quests gives true. Any move from the loading screen gives false,
            // and so does a move between deck editor and card destruction in either direction.
            bool toBitmapTransition = (oldScene == this.stateToSceneNameDict[GlobalControllerMode.DECKEDITOR_MODE] &&
                                       newSceneName == this.stateToSceneNameDict[GlobalControllerMode.CARDDESTRUCTION_MODE])
                                      ||
                                      (oldScene == this.stateToSceneNameDict[GlobalControllerMode.CARDDESTRUCTION_MODE] &&
                                       newSceneName == this.stateToSceneNameDict[GlobalControllerMode.DECKEDITOR_MODE]);
            if (oldScene != this.stateToSceneNameDict[GlobalControllerMode.LOADING_SCREEN] && !(toBitmapTransition)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns as soon as the coroutine reaches its first yield. Handlers that must act on the
        /// new screen therefore poll loadedLevelName after calling this method.
        /// </summary>
        protected void ChangeView(string newState, bool activateControllerAfterLoad = true) {
            StartCoroutine(ChangeViewIntern(newState, activateControllerAfterLoad));
        }

        /// <summary>
        /// An unmapped state logs twice and returns null. ChangeViewIntern and OnLevelWasLoaded
        /// call methods on the result, so each state passed to ChangeView needs a case here.
        /// </summary>
        protected IBaseController GetControllerForCurrentScene() {
            IBaseController activeController = null;
            switch (this.currentState) {
                    // Ingame states
                case GlobalControllerMode.BATTLE_SCREEN_MODE:
                    activeController = battleScreenController;
                    break;

                case GlobalControllerMode.ANIMATION_TEST_BATTLE_SCREEN_MODE:
                    activeController = animationTestBattleScreenController;
                    break;

                case GlobalControllerMode.DECKEDITOR_MODE:
                    activeController = deckEditorController;
                    break;

                case GlobalControllerMode.SHOP_MODE:
                    activeController = shopController;
                    break;

                case GlobalControllerMode.QUESTS_MODE:
                    activeController = questsController;
                    break;

                case GlobalControllerMode.HOME_SCREEN_MODE:
                    activeController = homeController;
                    break;

                case GlobalControllerMode.PVP_MODE:
                    activeController = pvpController;
                    break;
                
                case GlobalControllerMode.PVP_LOBBY_MODE:
                    activeController = pvpLobbyController;
                    break;

                case GlobalControllerMode.REWARD_MODE:
                    activeController = rewardController;
                    break;
                
                // Both guild states resolve to the one guild controller; OnLevelWasLoaded tells
                // them apart by its flags.
                case GlobalControllerMode.GUILD_MODE:
                    activeController = guildController;
                    break;
                
                case GlobalControllerMode.OWN_GUILD_MODE:
                    activeController = guildController;
                    break;
                
                case GlobalControllerMode.RAID_MODE:
                    activeController = raidController;
                    break;

                case GlobalControllerMode.RANKINGS_MODE:
                    activeController = rankingsController;
                    break;

                case GlobalControllerMode.CARDOVERVIEW_MODE:
                    activeController = cardOverviewController;
                    break;

                case GlobalControllerMode.CARDDESTRUCTION_MODE:
                    activeController = cardDestructionController;
                    break;

                case GlobalControllerMode.SETTINGS_MODE:
                    activeController = settingsController;
                    break;

                case GlobalControllerMode.LOADING_SCREEN:
                    activeController = loginOrRegisterController;
                    break;

                case GlobalControllerMode.START_DECK_SELECTION_MODE:
                    activeController = startdeckSelectionController;
                    break;


                default:
                    NGUIDebug.Log(new object[] {"UNKOWN GLOBAL STATE " + this.currentState});
                    Debug.LogError("UNKOWN GLOBAL STATE " + this.currentState);
                    break;
            }
            return activeController;
        }

       

        /// <summary>
        /// Completes a state change once the requested scene is loaded. It picks the controller,
        /// starts its music and sets the active flags. Unless the one-shot flag says otherwise, it
        /// then activates the controller with the scene's view bindings.
        /// </summary>
        public void OnLevelWasLoaded() {
            string requestedSceneName = this.stateToSceneNameDict[this.currentState];
            // A scene load that ChangeView did not request leaves currentActiveController and all
            // flags unchanged.
            if (Application.loadedLevelName != requestedSceneName) {
                // The state change was initiated by unity's back-button
                Debug.LogError(
                    "Unexsptected scene loading event  this.currentState = " + this.currentState.ToString() +
                    "   loadedLevelName=" + Application.loadedLevelName);
                return;
            }


            // We need to do this first to make sure that our NGUI objects get initialised correctly (STBUG-520)
            CustomUIDesignSwitch.ForceInitializationForAll();

            string uiStateName = requestedSceneName + "ViewBindings";
            // The bindings object must be named after the scene plus "ViewBindings"; for example
            // "quests" gives "questsViewBindings".
            GameObject uiStateObject = GameObject.Find(requestedSceneName + "ViewBindings");
            if (uiStateObject == null) {
                Debug.LogError("No viewBinding found for name " + uiStateName + " in scene " + requestedSceneName);
            }

            // Inial setting activeControllerFlag for the new scene
            currentActiveController = GetControllerForCurrentScene();
            soundManager.PlayMusic(currentActiveController.GetMusicName());

            // Flags are set before the early return below, so a screen activated later by a
            // waiting coroutine still counts as active.
            SetActiveControllerFlags();

            //
            // The normal state change ( or forced setting in via the ActivateController-Bolean false parameter
            // without change )
            //
            if (!this.activateControllerAfterLoad) {
                // Activation is left to the coroutine that requested this change, and the flag
                // returns to true for the next load.
                this.activateControllerAfterLoad = true;
                return;
            }

            // Each case passes its scene's bindings component. The loading-screen state has no
            // case here, so it activates nothing.
            switch (this.currentState) {
                    // Ingame states
                case GlobalControllerMode.BATTLE_SCREEN_MODE:
                    battleScreenController.ActivateController(uiStateObject.GetComponent<BattleScreenViewBindings>());
                    break;

                case GlobalControllerMode.ANIMATION_TEST_BATTLE_SCREEN_MODE:
                    animationTestBattleScreenController.ActivateController(
                        uiStateObject.GetComponent<BattleScreenViewBindings>());
                    break;

                case GlobalControllerMode.DECKEDITOR_MODE:
                    deckEditorController.ActivateController(uiStateObject.GetComponent<DeckEditorViewBindings>());
                    break;

                case GlobalControllerMode.SHOP_MODE:
                    // CARDS is the default shop page; the menu's shop variants get a different
                    // page by loading with activation off.
                    shopController.ActivateController(uiStateObject.GetComponent<ShopViewBindings>(), "CARDS");
                    break;

                case GlobalControllerMode.QUESTS_MODE:
                    questsController.ActivateController(uiStateObject.GetComponent<QuestsViewBindings>());
                    break;

                case GlobalControllerMode.HOME_SCREEN_MODE:
                    homeController.ActivateController(uiStateObject.GetComponent<HomeViewBindings>());
                    break;

                case GlobalControllerMode.PVP_MODE:
                    // Normal pvp and lobby loads pass false; the reward-screen paths that re-enter
                    // these screens pass true themselves.
                    pvpController.ActivateController(uiStateObject.GetComponent<PvpViewBindings>(), false);
                    break;
                
                case GlobalControllerMode.PVP_LOBBY_MODE:
                    pvpLobbyController.ActivateController(uiStateObject.GetComponent<PvpLobbyViewBindings>(), false);
                    break;

                case GlobalControllerMode.REWARD_MODE:
                    rewardController.ActivateController(uiStateObject.GetComponent<RewardViewBindings>());
                    break;
                
                case GlobalControllerMode.GUILD_MODE:
                    // The two boolean pairs tell the guild list apart from the own-guild view on
                    // the same controller.
                    guildController.ActivateController(uiStateObject.GetComponent<GuildViewBindings>(), true, false);
                    break;
                
                case GlobalControllerMode.OWN_GUILD_MODE:
                    guildController.ActivateController(uiStateObject.GetComponent<GuildViewBindings>(), false, true);
                    break;

                case GlobalControllerMode.RANKINGS_MODE:
                    rankingsController.ActivateController(uiStateObject.GetComponent<RankingsViewBindings>());
                    break;

                case GlobalControllerMode.CARDOVERVIEW_MODE:
                    cardOverviewController.ActivateController(uiStateObject.GetComponent<CardOverviewViewBindings>());
                    break;

                case GlobalControllerMode.CARDDESTRUCTION_MODE:
                    cardDestructionController.ActivateController(
                        uiStateObject.GetComponent<CardDestructionViewBindings>());
                    break;

                case GlobalControllerMode.RAID_MODE:
                    raidController.ActivateController(uiStateObject.GetComponent<RaidViewBindings>());
                    break;

                case GlobalControllerMode.SETTINGS_MODE:
                    settingsController.ActivateController(uiStateObject.GetComponent<SettingsViewBindings>());
                    break;

                case GlobalControllerMode.START_DECK_SELECTION_MODE:
                    startdeckSelectionController.ActivateController(
                        uiStateObject.GetComponent<StartdeckSelectionViewBindings>());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears activeController on each listed controller other than the new one, then sets it
        /// on the current one. OnApplicationPause reads these flags for pvp and the lobby. Every
        /// listed controller and currentActiveController must be non-null here.
        /// </summary>
        protected void SetActiveControllerFlags() {
            // Neede for activeControllerCheck
            // (1) Set flags of all controller to inactive
            // 
            if (currentActiveController != loginOrRegisterController) {
                loginOrRegisterController.activeController = false;
            }
            if (currentActiveController != homeController) {
                homeController.activeController = false;
            }
            if (currentActiveController != deckEditorController) {
                deckEditorController.activeController = false;
            }
            if (currentActiveController != shopController) {
                shopController.activeController = false;
            }
            if (currentActiveController != questsController) {
                questsController.activeController = false;
            }
            if (currentActiveController != pvpController) {
                pvpController.activeController = false;
            }
            if (currentActiveController != pvpLobbyController) {
                pvpLobbyController.activeController = false;
            }
            if (currentActiveController != rewardController) {
                rewardController.activeController = false;
            }
            if (currentActiveController != guildController) {
                guildController.activeController = false;
            }
            if (currentActiveController != rankingsController) {
                rankingsController.activeController = false;
            }
            if (currentActiveController != cardOverviewController) {
                cardOverviewController.activeController = false;
            }
            if (currentActiveController != cardDestructionController) {
                cardDestructionController.activeController = false;
            }
            if (currentActiveController != raidController) {
                raidController.activeController = false;
            }
            if (currentActiveController != startdeckSelectionController) {
                startdeckSelectionController.activeController = false;
            }
            if (currentActiveController != settingsController) {
                settingsController.activeController = false;
            }
            if (currentActiveController != battleScreenController) {
                battleScreenController.activeController = false;
            }
            // set current controller to active
            currentActiveController.activeController = true;
        }

       

        //
        // Error handling
        // 
        protected void ProcessApplicationLogEntry(string message, string stackTrace, LogType type) {
            // Only LogType.Exception entries are reported; errors, warnings and plain logs are
            // ignored.
            if (type == LogType.Exception) {
                try {
                    SaveUncaughtException(message, stackTrace);
                }
                finally {
                }
            }
        }


        protected void SaveUncaughtException(string message, string stackTrace) {
            // Limit exceptions (maximum is 10 exceptions in release builds, 50 in editor/debugbuilds)
            // Important in coop-battle mode ( avoid spoofing the server in situations which are
            // endelessly recurring )
            //
            int maxExceptionsForRelease = 10;
            int maxExceptionsForDebug = 50;
            // Reports stop only once the counter exceeds the cap. With 10 in a release build,
            // counts 0 through 10 pass, so eleven reports are sent before this check returns.
            int maxExceptionCount = Debug.isDebugBuild ? maxExceptionsForDebug : maxExceptionsForRelease;

            if (this.numExceptionsSentToServer > maxExceptionCount) {
                return;
            }

            // if the stackTrace was total empty
            if (stackTrace == String.Empty) {
                // Replacing an empty or null trace with text that carries the message keeps
                // Regex.Match in GetExceptionController from receiving null, which it rejects with
                // ArgumentNullException.
                stackTrace = "Debug: Stacktrace is empty string \n message= " + message;
            }
            else if (stackTrace == null) {
                stackTrace = "Debug: Stacktrace is null \n message=" + message;
            }

            // Search the stacktrace for controller information

            string replay = String.Empty;
            string unityControllerName = GetExceptionController(stackTrace);
            // Collect extra Data for error on  Battlecontroller
            if (unityControllerName == "BattleScreenController" || unityControllerName == "BattleScreenRenderer") {
                // The replay capture is wrapped so that a failure while building it becomes report
                // text instead of a second exception.
                try {
                    replay = this.battleScreenController.GetReplayString();
                }
                catch (Exception ex) {
                    replay = "Exception on parsing GetReplayString() " + ex.ToString();
                }
            }

            // The id stays -1 for exceptions raised before player data exists, such as those
            // during construction.
            int playerId = -1;
            if (playerDataVo != null && playerDataVo.playerServerVo != null) {
                playerId = playerDataVo.playerServerVo.id;
            }

            // The isDebugBuild value is sent as the report's lineNumbers field.
            SendClientExceptionToServer(playerId, unityControllerName, message, stackTrace, replay,
                Debug.isDebugBuild, DebugTools.exceptionDebugInfo1, DebugTools.exceptionDebugInfo2);
            // Cleared after each report so the extra debug info is attached to one exception only.
            DebugTools.exceptionDebugInfo1 = string.Empty;
            DebugTools.exceptionDebugInfo2 = string.Empty;

            // Counted even when no server communicator exists and nothing was sent.
            this.numExceptionsSentToServer += 1;
        }

        protected string GetExceptionController(string stackTrace) {
            string unityControllerName = "UNKNOWN";
            // The first match in the stack trace is taken. For example a trace with "at
            // Dorrefen.QuestsController.Update" yields "QuestsController"; with no match the
            // name is "UNKNOWN".
            string regEx = @"([A-Za-z0-9])+(Controller|Renderer)";
            Regex re = new Regex(regEx);
            Match m = re.Match(stackTrace);
            // The earliest matching word in the trace wins, so a frame naming GlobalControllerBase
            // yields "GlobalController" if it comes before the other frames.
            unityControllerName = (!m.Success) ? "UNKNOWN" : m.Value;
            return unityControllerName;
        }

        protected void SendClientExceptionToServer(int playerId, string unityControllerName, string errorMessage,
            string stackTrace, string replay, bool lineNumbers, string debug1, string debug2) {
            // Builds the form fields for the server action; the controller name is sent under the
            // key flashControllerName.
            Dictionary<string, string> recievedData = new Dictionary<string, string>();
            recievedData.Add("playerId", playerId.ToString());
            recievedData.Add("flashControllerName", unityControllerName);
            recievedData.Add("errorMessage", errorMessage);
            recievedData.Add("stackTrace", stackTrace);
            recievedData.Add("replay", replay);
            recievedData.Add("lineNumbers", lineNumbers.ToString());
            // Null debug strings become empty strings before they are added.
            if (debug1 == null) {
                debug1 = string.Empty;
            }
            if (debug2 == null) {
                debug2 = string.Empty;
            }
            recievedData.Add("debug1", debug1);
            recievedData.Add("debug2", debug2);
            // debug3 carries a fixed string that depends only on whether the runtime platform is
            // Android.
            if (Application.platform == RuntimePlatform.Android) {
                recievedData.Add("debug3", "1.000_1f_m");
            }
            else {
                recievedData.Add("debug3","1.002_1f");
            }

            string action = "home/sendClientExceptionToServer";
            // Exceptions raised before InitSharedComponents find no communicator and are dropped.
            if (gameServerCom != null) {
                // The reply goes to ProcessSendExceptionResponse, which does nothing with it.
                gameServerCom.ProcessJSONHttpQuery(action, recievedData,
                    ProcessSendExceptionResponse, true);
            }
        }

        protected void ProcessSendExceptionResponse(Response response) {
        }

      

        /// <summary>
        /// Closes the chat connection on quit when a chat controller exists.
        /// </summary>
        public virtual void OnApplicationQuit() {
            if (this.chatController != null) {
                chatController.CloseAndDisponse();
            }
        }

        public virtual void OnApplicationPause() {
            // Pause is ignored in the editor. Otherwise it is forwarded to the pvp controller, the
            // lobby controller or both, each only when its active flag is set.
            if (!Application.isEditor) {
                if (this.pvpController != null && this.pvpController.activeController) {
                    this.pvpController.ProcessApplicationPause();   
                }
                if (this.pvpLobbyController != null && this.pvpLobbyController.activeController) {
                    this.pvpLobbyController.ProcessApplicationPause();   
                }
            }
        }
    }
}
