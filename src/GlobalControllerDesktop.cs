namespace Dorrefen
{
	using System;

	/// <summary>
	/// Global controller derived class for desktop app (steam app)
	/// </summary>
	public class GlobalControllerDesktop : GlobalControllerBase
	{
		//
		// fields
		//

		/// <summary>
		/// Timer object for periodically checking o fscreen sizeand updating menu scaling if change was detected
		/// </summary>
		private Timer windowsSizeTimer;

		/// <summary>
		/// Detect windows resize events to rescale overlay/ guielement elements to current screen size
		/// </summary>
		private int oldWidth;

		/// <summary>
		/// Detect windows resize events to rescale overlay/ guielement elements to current screen size
		/// </summary>
		private int oldHeight;


		//
		// constructor init
		//

		/// <summary>
		/// Initializes a new instance of the <see cref="GlobalControllerDesktop"/> class.
		/// </summary>
		/// <param name="unityComponentForCoroutines">MonoBehaviour object, which can be used to run coroutines</param>
		/// <param name="initialState">Initial game state - the scene, which will be loaded at application startup</param>
		/// <param name="debugSkipLogin">if set to <c>true</c> debugbuild skips login-process and loads inital user data automatically.</param>
		public GlobalControllerDesktop(UnityEngine.MonoBehaviour unityComponentForCoroutines, string initialState, bool debugSkipLogin) : base(unityComponentForCoroutines, initialState, debugSkipLogin)
		{
			// The window size is captured before the timer starts, so the first tick compares
			// against the size at construction and does not rescale unless the window has really
			// changed.
			UpdateOldScreenSizeData();
			// Ticks once per second; a resize is picked up up to one second late, and a resize
			// that is undone within one tick is never seen.
			windowsSizeTimer = new Timer(1f, null);
			windowsSizeTimer.onTimer += OnWindowsSizeTimerTicker;
			windowsSizeTimer.Start();
		}

		/// <summary>
		/// For desktop builds, return false because the ass bundle are held local
		/// and do not need a ressource for mannaging a request queue.
		/// </summary>
		protected override bool IsPreloadingUsed()
		{
			return false;
		}

		/// <summary>
		/// Inits the location for the required AssetBundles, which can either be
		/// a local folder or the file server
		/// </summary>
		protected override void InitBundleLocation()
		{
			string pathToBundleFolder;

			// The standalone build swaps the "Dorrefen_Data" folder name for "Content_Data", so
			// bundles must sit in a sibling folder next to the game data; renaming the executable
			// changes the data folder name and breaks this lookup.
			if (!UnityEngine.Application.isEditor == true)
			{
				//offical staff dektop standalone build in content-data folder
				pathToBundleFolder = UnityEngine.Application.dataPath.Replace("Dorrefen" + "_Data", "Content_Data");
			}
			else
			{
				//unity editor playmode 
				pathToBundleFolder = UnityEngine.Application.dataPath.Replace("Assets", "SteamWindows/Content_Data");
			}

			//LOCAL_DIRECTORY
			GlobalAppSettings.InitDefaultBundleLocationMode(BundleLocationMode.LOCAL_DIRECTORY);
			// The location mode and directory are set here, before InitPlatformSpecificComponents
			// creates the LocalDirectoryRessourceManager that reads them.
			GlobalAppSettings.InitBundleLocalDirectory(pathToBundleFolder);
		}

		/// <summary>
		/// For Desktop builds, the gameplay scenes have a "Desktop"-suffix
		/// so to get the right scene after login:
		/// </summary>
		protected override void InitPlatformSpeficSceneMapDictionaries()
		{
			// These keys are added to the shared dictionary; Dictionary.Add throws on a duplicate
			// key, so the base class must not already map these four states.
			stateToSceneNameDict.Add("DECKEDITOR_MODE", "deckEditorDesktop");
			stateToSceneNameDict.Add("CARDDESTRUCTION_MODE", "cardDestructionDesktop");
			stateToSceneNameDict.Add("CARDOVERVIEW_MODE", "cardOverviewDesktop");
			stateToSceneNameDict.Add("SHOP_MODE", "shopDesktop");
		}

		/// <summary>
		/// For desktop steam build, initiate a different chatcontroller,
		/// because we do not require a graph-tag-system
		/// </summary>
		protected override void InitPlatformSpecificComponents()
		{
			achievementManager = new SteamAchievementManager();
			// The last argument false matches the mobile flag name useEditorOnlyForRemoteAssets,
			// so this loader never uses editor-only remote assets.
			atlasAndRessourceLoader = new LocalDirectoryRessourceManager(unityComponentForCoroutines, new BundleNamesDesktop(), false);

			//on Win-Steam locate from that local folder, on Mobile from a assetbundle server
			ReferenceAtlasBindings referenceAtlasBindings = UnityEngine.Object.FindObjectOfType<ReferenceAtlasBindings>();
			// Desktop bundles are local, so they are activated right away instead of waiting for
			// version data from login as the mobile server path does.
			atlasAndRessourceLoader.ActivateManagerAndPrepareBundles(referenceAtlasBindings);

			CustomList<string> requiredBundles = new CustomList<string>();
			// The GUI atlas is the only bundle requested up front; other bundles are left to the
			// loader.
			requiredBundles.Add("DorrefenGUIAtlas");

			atlasAndRessourceLoader.UpdateRequiredBundles(requiredBundles);

			// Chat is created after the resource loader, using the starter component on this same
			// game object.
			chatController = new ChatControllerDesktop(playerDataVo, gameServerCom, menuHelper, gameObject.GetComponent<GlobalControllerStarter>());
			chatController.onChatEvent += ProcessChatControllerEvents;
		}
		
		/// <summary>
		/// For desktop use PvpControllerDesktop.
		/// </summary>
		protected override void InitPlatformSpecificControllers()
		{
			// Every controller subscribes its own handler to onGlobalEvent; a controller created
			// without its subscription would run but its events would not reach the global
			// controller.
			pvpController = new PvpControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			pvpController.onGlobalEvent += ProcessPvpControllerEvents;

			questsController = new QuestsControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			questsController.onGlobalEvent += ProcessQuestsControllerEvents;

			raidController = new RaidControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			raidController.onGlobalEvent += ProcessRaidControllerEvents;

			homeController = new HomeControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			homeController.onGlobalEvent += ProcessHomeControllerEvents;

			// Only the battle screen controller also gets the resource loader, so
			// InitPlatformSpecificComponents must have created it before this runs.
			battleScreenController = new BattleScreenControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, atlasAndRessourceLoader, achievementManager, playerDataVo, coreDataStorageVo);
			battleScreenController.onGlobalEvent += ProcessBattleScreenControllerEvents;

			shopController = new ShopControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			shopController.onGlobalEvent += ProcessShopControllerEvents;

			deckEditorController = new DeckEditorControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			deckEditorController.onGlobalEvent += ProcessDeckEditorControllerEvents;

			cardOverviewController = new CardOverviewControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			cardOverviewController.onGlobalEvent += ProcessCardOverviewControllerEvents;

			cardDestructionController = new CardDestructionControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			cardDestructionController.onGlobalEvent += ProcessCardDestructionControllerEvents;

			rankingsController = new RankingsControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			rankingsController.onGlobalEvent += ProcessRankingsControllerEvents;

			settingsController = new SettingsControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			settingsController.onGlobalEvent += ProcessSettingsControllerEvents;

			startdeckSelectionController = new StartDeckSelectionControllerDesktop(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			startdeckSelectionController.onGlobalEvent += ProcessStartdeckSelectionControllerEvents;
		}

		/// <summary>
		/// Send a periodic heartbeat event (in this case, once per 1 second)
		/// to check for the current window size. If the window was resizes
		/// make changes to ui-root and 3d-camera so the menu would still fit
		/// in the window.
		/// </summary>
		/// <param name="timer">timer object, this method was attached to (unused)</param>
		private void OnWindowsSizeTimerTicker(Timer timer)
		{
			//currently in windowed mode (not in fullscreen) ?
			if (UnityEngine.Screen.fullScreen == false)
			{
				// Fullscreen changes are ignored; the stored size is only refreshed in windowed
				// mode, so leaving fullscreen at a new size counts as a resize on the next tick.
				bool hasOldHeightChanged = false;
				bool hasOldWidthChanged = false;

				// The else-if only skips the width test when the height has already changed; both
				// sizes are re-read together below, so either change alone is enough.
				if (oldHeight != UnityEngine.Screen.height)
				{
					hasOldHeightChanged = true;
				}
				else if (oldWidth != UnityEngine.Screen.width)
				{
					hasOldWidthChanged = true;
				}

				if (hasOldHeightChanged || hasOldWidthChanged)
				{
					UpdateOldScreenSizeData();
					// Looks up the background bindings in the current scene on each resize;
					// FindObjectOfType returns null when the scene has none, and uiRoot2d is then
					// read from null.
					BaseViewBindings backgroundViewbindings = UnityEngine.Object.FindObjectOfType<BaseViewBindings>();
					// The UI root is rescaled before the menu root so the menu is fitted against
					// the updated UI scale.
					GlobalAppSettings.CheckScreenRationAndUpdateUIRoot(backgroundViewbindings.uiRoot2d, menuHelper.GetGlobalGUIElementsViewbindings(), true);
					menuHelper.CheckScreenResultionAndUpdateMenuRoot();
				}
			}
		}

		/// <summary>
		/// update values of old screen sizes
		/// </summary>
		private void UpdateOldScreenSizeData()
		{
			this.oldWidth = UnityEngine.Screen.width;
			this.oldHeight = UnityEngine.Screen.height;
		}
	}
}
