namespace Dorrefen
{
	using System;

	/// <summary>
	/// Global controller derived class for mobile apps
	/// </summary>
	public class GlobalControllerMobile : GlobalControllerBase
	{
		//
		// fields
		//

		/// <summary>
		/// The content preloader, which downloads ingame ressources from the server
		/// in the background at a reoccuring time-interval
		/// </summary>
		protected ContentPreloaderTool contentPreloader;

		/// <summary>
		/// Initializes a new instance of the <see cref="GlobalControllerMobile"/> class.
		/// </summary>
		/// <param name="unityComponentForCoroutines">MonoBehaviour object, which can be used to run coroutines</param>
		/// <param name="initialState">Initial game state - the scene, which will be loaded at application startup</param>
		/// <param name="debugSkipLogin">if set to <c>true</c> [debug skip login].</param>
		public GlobalControllerMobile(UnityEngine.MonoBehaviour unityComponentForCoroutines, string initialState, bool debugSkipLogin) : base(unityComponentForCoroutines, initialState, debugSkipLogin)
		{

		}

		/// <summary>
		/// For mobile builds, return true because the asset bundles are fetched
		/// from the server and preloaded in the background.
		/// </summary>
		protected override bool IsPreloadingUsed()
		{
			// The base class uses this to decide whether background preloading is set up; mobile
			// bundles come from the server.
			return true;
		}

		/// <summary>
		/// Inits the location for the required AssetBundles, which can either be
		/// a local folder or the file server
		/// </summary>
		protected override void InitBundleLocation()
		{
			// Use this to set the editor into "mobile simulation" mode so it would
			// lookfor the bundles on the server instead of the local directory:
			bool useEditorForMobileSimulation = false;

			//no editor, or editor in mobile simulation mode
			if (UnityEngine.Application.isEditor == false || useEditorForMobileSimulation == true)
			{
				//BUNDLE_SERVER
				GlobalAppSettings.InitDefaultBundleLocationMode(BundleLocationMode.BUNDLE_SERVER);
			}
			//editor without mobile sim
			else
			{
				// In the editor without mobile simulation, mobile reads the same desktop
				// Content_Data folder, so the editor needs a desktop bundle build present.
				NGUIDebug.Log("Mobilesimulation: load from local directory, not from server");

				string pathToBundleFolder = UnityEngine.Application.dataPath.Replace("Assets", "SteamWindows/Content_Data");

				//LOCAL_DIRECTORY
				GlobalAppSettings.InitDefaultBundleLocationMode(BundleLocationMode.LOCAL_DIRECTORY);
				GlobalAppSettings.InitBundleLocalDirectory(pathToBundleFolder);
			}
		}

		/// <summary>
		/// The base controller uses the desktop scenes as default,
		/// for mobile its a bit diferent
		/// </summary>
		protected override void InitPlatformSpeficSceneMapDictionaries()
		{
			// Mobile scene names have no "Desktop" suffix; keys must match the desktop mapping so
			// the same state names work on both platforms.
			stateToSceneNameDict.Add("DECKEDITOR_MODE", "deckEditor");
			stateToSceneNameDict.Add("CARDDESTRUCTION_MODE", "cardDestruction");
			stateToSceneNameDict.Add("CARDOVERVIEW_MODE", "cardOverview");
			stateToSceneNameDict.Add("SHOP_MODE", "shop");
		}

		/// <summary>
		/// Initializes components which are platform sensitive (inflexible)
		/// </summary>
		protected override void InitPlatformSpecificComponents()
		{
			// bool useEditorOnlyForRemoteAssets = false except for testing
			bool useEditorOnlyForRemoteAssets = false;

			// Only Android gets an achievement manager here; on other mobile platforms
			// achievementManager stays as the base class left it and is passed on as is to every
			// controller.
			if (PlatformCheckTool.GetPlatformOrSimulatedPlatform() == UnityEngine.RuntimePlatform.Android)
			{
				achievementManager = new GoogleAchievementManager();
			}

			//RemoteAsset Version
			if (GlobalAppSettings.GetBundleDefaultLocationMode() == BundleLocationMode.BUNDLE_SERVER)
			{
				// contentPreloader exists only in server mode; in local mode it stays null and is
				// passed that way to SettingsController.
				atlasAndRessourceLoader = new BundleServerRessourceManager(unityComponentForCoroutines, new BundleNamesMobile(), useEditorOnlyForRemoteAssets);
				contentPreloader = new ContentPreloaderTool();
			}

			//Local Build Asset Version
			else
			{
				atlasAndRessourceLoader = new LocalDirectoryRessourceManager(unityComponentForCoroutines, new BundleNamesMobile(), useEditorOnlyForRemoteAssets);

				//on Win-Steam locate from that local folder, on Mobile from a assetbundle server
				ReferenceAtlasBindings referenceAtlasBindings = UnityEngine.Object.FindObjectOfType<ReferenceAtlasBindings>();
				// Local bundles can be activated now, while server bundles wait for version
				// numbers that arrive during login.
				atlasAndRessourceLoader.ActivateManagerAndPrepareBundles(referenceAtlasBindings);
			}

			chatController = new ChatControllerMobile(playerDataVo, gameServerCom, menuHelper, gameObject.GetComponent<GlobalControllerStarter>());
			chatController.onChatEvent += ProcessChatControllerEvents;
		}

		/// <summary>
		/// For mobile use controllers which instantiate their views as full-screen NGUI-prefabs.
		/// </summary>
		protected override void InitPlatformSpecificControllers()
		{
			pvpController = new PvpController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			pvpController.onGlobalEvent += ProcessPvpControllerEvents;

			questsController = new QuestsController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			questsController.onGlobalEvent += ProcessQuestsControllerEvents;

			raidController = new RaidController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			raidController.onGlobalEvent += ProcessRaidControllerEvents;

			homeController = new HomeController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			homeController.onGlobalEvent += ProcessHomeControllerEvents;

			battleScreenController = new BattleScreenControllerMobile(gameServerCom, menuHelper, textureLoader, soundManager, atlasAndRessourceLoader, achievementManager, playerDataVo, coreDataStorageVo);
			battleScreenController.onGlobalEvent += ProcessBattleScreenControllerEvents;

			shopController = new ShopController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			shopController.onGlobalEvent += ProcessShopControllerEvents;

			deckEditorController = new DeckEditorController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			deckEditorController.onGlobalEvent += ProcessDeckEditorControllerEvents;

			cardOverviewController = new CardOverviewController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			cardOverviewController.onGlobalEvent += ProcessCardOverviewControllerEvents;

			cardDestructionController = new CardDestructionController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			cardDestructionController.onGlobalEvent += ProcessCardDestructionControllerEvents;

			rankingsController = new RankingsController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			rankingsController.onGlobalEvent += ProcessRankingsControllerEvents;

			// Only the settings controller receives the content preloader, which is null when
			// bundles come from a local directory.
			settingsController = new SettingsController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo, contentPreloader);
			settingsController.onGlobalEvent += ProcessSettingsControllerEvents;

			startdeckSelectionController = new StartDeckSelectionController(gameServerCom, menuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo);
			startdeckSelectionController.onGlobalEvent += ProcessStartdeckSelectionControllerEvents;
		}

		/// <summary>
		/// Process reoccuring login events here (from global login controller)
		/// Block protects this layer from having to implement log-in-specific behaviour
		/// </summary>
		/// <param name="e">Global event object, which contains the event type-string and optionally additional values</param>
		protected override void ProcessLoginControllerEvents(GlobalEvent e)
		{
			// The base handling runs first so login state is in place before bundle and preloader
			// steps react to the same event.
			base.ProcessLoginControllerEvents(e);

			if (GlobalAppSettings.GetBundleDefaultLocationMode() == BundleLocationMode.BUNDLE_SERVER)
			{
				//initialize the 2dTextures AssetBundle reference manager for getting assetbundle from server if we have received version-meta-data
				if (e.type == "LOGIN_BUNDLE_VERSIONS_RECEIVED")
				{
					//version numbers now available, add them
					atlasAndRessourceLoader.SetBundleVersionNumbers(e.bundleVersionInfo);

					//on Win-Local fetch bundles from a local folder, on Mobile-Remote from an assetbundle server
					ReferenceAtlasBindings referenceAtlasBindings = UnityEngine.Object.FindObjectOfType<ReferenceAtlasBindings>();
					// Version numbers are set before activation so the server loader can request
					// the matching bundle versions.
					atlasAndRessourceLoader.ActivateManagerAndPrepareBundles(referenceAtlasBindings);
				}

				//start preloader function of the content preloader tool when login was successfull and username exists
				if (e.type == "LOGIN_COMPLETE_AFTER_APP_START")
				{
					// Runs only in server mode, where contentPreloader was created; in local mode
					// this branch is never reached, so the null preloader is never used.
					contentPreloader.ActivatePreloader(unityComponentForCoroutines, coreDataStorageVo, loginOrRegisterController.PreloadingDataVo, gameServerCom);
				}
			}
		}

		public override void OnApplicationQuit()
		{
			base.OnApplicationQuit();
		}

		public override void OnApplicationPause()
		{
			base.OnApplicationPause();
		}
	}
}
