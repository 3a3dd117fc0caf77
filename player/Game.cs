// The start (plays Unity's part, no more): starts the stand-in servers on loopback, points the
// game's hosts at them, builds the start scene, runs frames, finds objects, runs the typed
// commands and prints the screen as text. The player program and the tests use it alike.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using Dorrefen;
using Servers;
using UnityEngine;

namespace Player
{
	public class Game : IDisposable
	{
		public const string StartScene = "loadingScreen";

		public GameServer Server;
		// The second game world (server 2, host world2.dorrefen.example), when the data folder has
		// a "world2" folder: its own files there, the others from the data folder.
		public GameServer World2;
		public ChatServer Chat;
		public readonly string DataFolder, PrefsFolder;
		public readonly bool Android;
		readonly bool ownPrefs;
		public TextWriter Log;
		readonly Stopwatch clock = new Stopwatch();
		string lastUrl;
		int achievementsUIShown;
		HashSet<string> steamAchievements = new HashSet<string>();

		public static string DefaultDataFolder { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

		public Game(string dataFolder = null, string prefsFolder = null, bool android = false, TextWriter log = null)
		{
			DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder);
			// Without a prefs folder the game starts as a new user, in a temporary folder.
			ownPrefs = prefsFolder == null;
			PrefsFolder = Path.GetFullPath(prefsFolder ?? Path.Combine(Path.GetTempPath(), "dorrefen-prefs-" + Guid.NewGuid().ToString("N")));
			Android = android;
			Log = log ?? Console.Error;
		}

		// Resets the engine and the game's statics, starts the servers, sets the host maps and
		// builds the start scene; GlobalControllerStarter.Start runs in the first frame.
		public void Start()
		{
			EngineRuntime.Reset();
			ResetStatics();
			EngineRuntime.LogWriter = Log;
			EngineRuntime.Platform = Android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
			EngineRuntime.PrefsFolder = PrefsFolder;
			// The desktop bundles are read from "Content_Data" beside the data path.
			EngineRuntime.DataPath = Path.Combine(DataFolder, "Dorrefen_Data");
			Server = new GameServer(DataFolder, Log);
			Server.Start();
			Chat = new ChatServer(DataFolder, Log);
			Chat.Start();
			// Google Play holds for the game the achievements that its card data names.
			string cards = Path.Combine(DataFolder, "dorrefen", "deckManager", "getDefinitionDataForAllCardsAsJson.json");
			JsonElement achievements;
			if (File.Exists(cards) && JsonDocument.Parse(File.ReadAllText(cards)).RootElement.GetProperty("data").TryGetProperty("steamAchievements", out achievements))
				foreach (JsonElement achievement in achievements.EnumerateArray()) GooglePlayManager.AchievementIds.Add(achievement.GetProperty("googleAchievementId").GetString());
			EngineRuntime.HostMap.Clear();
			EngineRuntime.HostMap["*.example"] = Server.BaseAddress;
			if (Directory.Exists(Path.Combine(DataFolder, "world2")))
			{
				World2 = new GameServer(Path.Combine(DataFolder, "world2"), DataFolder, Log);
				World2.Start();
				EngineRuntime.HostMap["world2.dorrefen.example"] = World2.BaseAddress;
			}
			SocketIOClient.Client.HostMap.Clear();
			SocketIOClient.Client.HostMap["chat.server.example"] = Chat.BaseAddress;
			EngineRuntime.SceneBuilder = BuildScene;
			achievementsUIShown = GooglePlayManager.AchievementsUIShown;
			Application.LoadLevel(StartScene);
			EngineRuntime.Step(0f);
			clock.Restart();
		}

		public void Dispose()
		{
			if (Server != null) Server.Stop();
			if (World2 != null) World2.Stop();
			if (Chat != null) Chat.Stop();
			Server = null;
			World2 = null;
			Chat = null;
			if (ownPrefs && Directory.Exists(PrefsFolder)) Directory.Delete(PrefsFolder, true);
		}

		static Dictionary<FieldInfo, object> firstValues;

		// The game's own statics back to their values at the first start in this process, and the
		// platform stand-ins' state: the game's subscriptions to their static events, unlocked
		// achievements, the purchase inventory.
		static void ResetStatics()
		{
			const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			if (firstValues == null)
			{
				firstValues = new Dictionary<FieldInfo, object>();
				foreach (Type t in typeof(GlobalControllerBase).Assembly.GetTypes())
					if (!t.ContainsGenericParameters)
						foreach (FieldInfo f in t.GetFields(statics))
							if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
			}
			else
				foreach (KeyValuePair<FieldInfo, object> v in firstValues) v.Key.SetValue(null, v.Value);
			foreach (Type t in typeof(AndroidInAppPurchaseManager).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(statics))
				{
					object v = f.GetValue(null);
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) f.SetValue(null, null);
					else if (v is AndroidInventory) ((AndroidInventory)v).purchases.Clear();
					else if (v != null && v.GetType().GetMethod("Clear", Type.EmptyTypes) != null) v.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(v, null);
				}
			}
		}

		// The start scene as the game's first scene holds it; a later load of it (server switch)
		// builds it again, and the second starter removes itself.
		void BuildScene(string scene)
		{
			if (scene != StartScene)
			{
				EngineRuntime.DefaultSceneBuilder(scene);
				SceneContent(scene, GameObject.Find(scene + "ViewBindings"));
				return;
			}
			GameObject global = EngineRuntime.CreatePlaceholder("GlobalController");
			GlobalPrefabsBindings prefabs = global.AddComponent<GlobalPrefabsBindings>();
			prefabs.prefabEmbbedMessagePropsEN = (TextAsset)Resources.Load("EmbeddedMessagesEN");
			// Prefab content: what the start-up code finds by type in the copies.
			GlobalMenuViewBindings menu = prefabs.prefabUIRootGlobalMenuAndChat.AddComponent<GlobalMenuViewBindings>();
			GlobalDesktopChatViewBindings chatDesktop = menu.prefabChatDesktop.AddComponent<GlobalDesktopChatViewBindings>();
			GlobalMobileChatViewBindings chatMobile = menu.prefabChatMobile.AddComponent<GlobalMobileChatViewBindings>();
			// The room is the chat's target when no other is chosen; the message list is a clipped scroll view.
			chatDesktop.radioButtonToRoom.value = chatMobile.radioButtonToRoom.value = true;
			chatDesktop.panelChatMessages.baseClipRegion = new Vector4(0f, 0f, 750f, 420f);
			// The player-action popup holds the picked player's name and the actions on that player.
			foreach (GlobalBaseChatViewBindings chat in new GlobalBaseChatViewBindings[] { chatDesktop, chatMobile })
				Nest(chat.panelPopupPlayerActions, chat.labelActionPlayerName, chat.buttonWhisperToPlayer, chat.buttonBlockPlayer);
			// The exit popup holds its two buttons and is hidden until it is asked for.
			menu.buttonExitGame.transform.parent = menu.buttonCancelExitGame.transform.parent = menu.panelExitGame.transform;
			menu.panelExitGame.gameObject.SetActive(false);
			CustomUIDesignSwitch design = menu.panelMenuNavigation.gameObject.AddComponent<CustomUIDesignSwitch>();
			design.desktopPosition = new Vector3(0f, -300f, 0f);
			design.mobilePosition = new Vector3(0f, -250f, 0f);
			design.desktopScale = design.mobileScale = Vector3.one;
			// The card animation root holds the deck sleeper that each card made from it removes; the
			// small card carries its bindings, which the game finds below the fight layer's holder.
			NGUITools.AddChild(prefabs.prefabCardAnimationRootNode).name = "deckSleeper";
			prefabs.prefabSmallCard.AddComponent<SmallCardViewBindings>();
			global.AddComponent<GlobalControllerStarter>().initialState = "LOADING_SCREEN";
			global.AddComponent<AndroidBackButtonListener>();
			EngineRuntime.CreatePlaceholder("ReferenceAtlasBindings").AddComponent<ReferenceAtlasBindings>();
			EngineRuntime.CreatePlaceholder(scene + "ViewBindings").AddComponent<LoadingScreenViewBindings>();
		}

		// The raid scene's prefab content: a location button is a widget with its bindings, a quest
		// button as the quest map's; the member progress and the loot popup hold their widgets.
		static void RaidScene(GameObject root)
		{
			RaidViewBindings raid = root.AddComponent<RaidViewBindings>();
			raid.prefabLocationButton.AddComponent<UIWidget>();
			raid.prefabLocationButton.AddComponent<LocationButtonBindings>();
			QuestButton(raid.prefabQuestRoundButton);
			// The raid's code never hides the bot check, which starts hidden.
			BotCheck(raid.botCheckViewBindings);
			NGUITools.SetActive(raid.botCheckViewBindings.panelBotCheck.gameObject, false);
			Nest(raid.panelRaidMemberProgress, raid.panelMemberEntries);
			Nest(raid.panelCollectLoot, raid.labelGuildRewardRubies, raid.buttonCloseGuildLoot);
		}

		// The guild scene's prefab content: the screen's widgets lie in the panels that the code
		// shows and hides (and searches: the achievements in the guild panel, the leader choice in
		// its popup).
		static void GuildScene(GameObject root)
		{
			GuildViewBindings g = root.AddComponent<GuildViewBindings>();
			Nest(g.panelGuildEntries, g.clickAndDragGuildEntries);
			Nest(g.panelGuildList, g.panelGuildEntries, g.panelMouseWheelEventsGuildList, g.panelSubnaviGuildList, g.popupListSortColumn);
			Nest(g.panelGuildMembers, g.clickAndDragGuildMembers);
			Nest(g.panelGuildJoinRequests, g.clickAndDragGuildJoinRequests);
			Nest(g.panelGuildActions, g.spriteGuildActionPopupBackground, g.buttonDisbandGuild, g.buttonEditNameStart, g.buttonLeaveGuild,
				g.buttonShowLeaderReplacements, g.buttonTransferLeaderStart, g.buttonClaimGuildLeader);
			Nest(g.panelGuild, g.panelSubnaviMyGuild, g.panelGuildAchievements, g.labelOwnJoinEntries, g.panelOwnJoinEntries, g.buttonCreateGuild,
				g.labelGuildName, g.labelGuildDescription, g.labelGuildMemberCount, g.labelGuildRaidPoints, g.buttonCloseGuildPopup,
				g.buttonCancelOwnJoinRequest, g.buttonRequestToJoinStart, g.panelGuildMembers, g.buttonShowGuildJoinRequests, g.labelGuildMembers,
				g.panelGuildJoinRequests, g.buttonShowGuildMembers, g.labelGuildJoinRequests, g.buttonShowGuildActions, g.panelGuildActions);
			Nest(g.panelRequestToJoin, g.spriteRequestPopupBackground, g.inputRequestToJoin, g.buttonRequestToJoinFinish, g.buttonRequestToJoinCancel);
			Nest(g.panelRenameGuild, g.spriteRenamePopupBackground, g.buttonEditNameCancel, g.buttonEditNameFinish, g.inputGuildDescription,
				g.inputGuildName, g.labelEditGuild);
			Nest(g.panelScrollTransferLeader, g.clickAndDragTransferLeader);
			Nest(g.panelTransferGuildLeader, g.spriteTransferLeaderPopupBackground, g.labelTransferLeader, g.buttonTransferLeaderCancel,
				g.buttonTransferLeaderStepTwo, g.panelScrollTransferLeader);
			Nest(g.panelConfirmPopup, g.confirmPopupGuildActionViewBindings);
			Pager(g.panelGuildList);
		}

		// The quest map's prefab content: a location button is a widget holding its bindings, a
		// quest button as the others'; the bot check's panel holds its question, answer and keys.
		static void QuestsScene(GameObject root)
		{
			QuestsViewBindings quests = root.AddComponent<QuestsViewBindings>();
			quests.prefabLocationButton.AddComponent<UIWidget>();
			QuestButton(quests.prefabQuestRoundButton);
			BotCheck(quests.botCheckViewBindings);
		}

		// The quest and raid maps' bot check: its panel holds its parts.
		static void BotCheck(BotCheckViewBindingsVo botCheck)
		{
			foreach (Transform part in Enumerable.Range(0, botCheck.transform.childCount).Select(botCheck.transform.GetChild).ToList())
				if (part != botCheck.panelBotCheck.transform) part.parent = botCheck.panelBotCheck.transform;
		}

		// The settings scene's prefab content: each row of radio buttons is one toggle group, as are
		// the debug console's login types, and the debug console's panel holds its widgets.
		static void SettingsScene(GameObject root)
		{
			SettingsViewBindings s = root.AddComponent<SettingsViewBindings>();
			Group(1, s.radioButtonLowQuality, s.radioButtonMiddleQuality, s.radioButtonHighQuality);
			Group(2, s.radioButtonBrightModel, s.radioButtonDarkModel);
			Group(3, s.radioButtonGamespeedOne, s.radioButtonGamespeedTwo, s.radioButtonGamespeedThree, s.radioButtonGamespeedFour);
			Group(4, s.checkBoxPasswordLogin, s.checkBoxAndroidAccountLogin, s.checkBoxSteamAccountLogin);
			Nest(s.panelDebugConsole, s.buttonDebugChangeLoginData, s.buttonHideDebugConsole, s.buttonDebugClearCache, s.checkBoxPasswordLogin,
				s.checkBoxAndroidAccountLogin, s.checkBoxSteamAccountLogin, s.inputLocaleParameter, s.inputPassword, s.inputServerUrl, s.inputUserName,
				s.labelQualitySettingsDebug, s.labelDebugPreloading);
		}

		// The home and shop scenes' prefab content: the price that a result popup fills lies in its
		// buy-again button, which reads it; the booster's result lies in its buy-again popup. The
		// booster popup starts hidden, and on the home screen (whose code hides none) the others.
		static void ShopScene(ShopBaseViewBindings shop)
		{
			Nest(shop.panelBuyBoosterAgain, shop.panelBoosterResult);
			foreach (UIPanel result in new[] { shop.panelBuyAgainPopup, shop.panelBoosterResult })
				result.GetComponentsInChildren<BuyResultBindings>(true)[0].buttonBuyAgain.gameObject.AddComponent<ItemPriceBindings>();
			NGUITools.SetActive(shop.panelBuyBoosterAgain.gameObject, false);
			if (shop is HomeViewBindings)
				foreach (UIPanel popup in new[] { shop.panelBuyPopup, shop.panelBuyAgainPopup, shop.panelNotEnoughDiamonds })
					NGUITools.SetActive(popup.gameObject, false);
		}

		// A pager's five toggles are one group.
		static void Pager(UIPanel panel)
		{
			PagerViewBindings p = panel.GetComponentsInChildren<PagerViewBindings>(true)[0];
			Group(5, p.buttonPager1, p.buttonPager2, p.buttonPager3, p.buttonPager4, p.buttonPager5);
		}

		static void Group(int group, params UIToggle[] toggles)
		{
			foreach (UIToggle toggle in toggles) toggle.group = group;
		}

		// Prefab content of the deck editor, card overview and card destruction scenes: the card
		// filter's type toggles start checked (no card type is filtered out).
		static void CardFilterPrefab(string scene, GameObject root)
		{
			Type bindings = scene.StartsWith("deckEditor") ? typeof(DeckEditorViewBindings)
				: scene.StartsWith("cardOverview") ? typeof(CardOverviewViewBindings)
				: scene.StartsWith("cardDestruction") ? typeof(CardDestructionViewBindings) : null;
			if (bindings == null) return;
			DeckEditorViewBindings view = (DeckEditorViewBindings)root.AddComponent(bindings);
			foreach (UIToggle toggle in view.panelFilter.GetComponentsInChildren<DeckEditorFilterBindings>(true)[0].GetComponentsInChildren<UIToggle>(true))
				toggle.value = true;
			// The destroy popup is hidden until a card is picked.
			if (view is CardDestructionViewBindings) NGUITools.SetActive(((CardDestructionViewBindings)view).destroyCardPopup.gameObject, false);
		}

		// The animation test scene's own content, which its renderer finds by type and by name: the
		// chosen animations, the two play buttons, the speed radio boxes (normal checked) and the
		// repeat check box.
		static void BuildAnimationTestScene(GameObject root)
		{
			root.AddComponent<AnimationTestBattleScreenViewBindings>();
			foreach (string name in new[] { "buttonPlaySingleEffect", "buttonPlayMultipleEffects" })
			{
				GameObject button = NGUITools.AddChild(root);
				button.name = name;
				button.AddComponent<BoxCollider>();
				button.AddComponent<UIButton>();
			}
			foreach (string name in new[] { "radioboxSpeedSlow", "radioboxSpeedNormal", "radioboxSpeedDouble", "radioboxSpeedQuad", "checkBoxRepeatEffect" })
			{
				UIToggle toggle = NGUITools.AddChild(root).AddComponent<UIToggle>();
				toggle.name = name;
				toggle.group = name.StartsWith("radiobox") ? 1 : 0;
				toggle.value = name == "radioboxSpeedNormal";
			}
		}

		// Prefab content of the other scenes that the game's code finds or needs, where the blank
		// bindings would differ from the real prefab.
		static void SceneContent(string scene, GameObject root)
		{
			if (scene == "quests") QuestsScene(root);
			if (scene == "raid") RaidScene(root);
			if (scene == "guild") GuildScene(root);
			if (scene == "settings") SettingsScene(root);
			if (scene == "rankings") Pager(root.AddComponent<RankingsViewBindings>().panelPager);
			if (scene == "home") ShopScene(root.AddComponent<HomeViewBindings>());
			if (scene.StartsWith("shop")) ShopScene(root.AddComponent<ShopViewBindings>());
			if (scene == "animationTestBattleScreen") BuildAnimationTestScene(root);
			CardFilterPrefab(scene, root);
			if (scene == "battleScreen")
			{
				BattleScreenViewBindings battle = root.AddComponent<BattleScreenViewBindings>();
				// The cheat popup, the replay controls and the (hidden) tutorial hold their buttons.
				Nest(battle.panelCheatPopup, battle.buttonManipulateOwnHands, battle.buttonManipulateEnemyHands, battle.buttonHideCheat, battle.popupListCheatCards);
				Nest(battle.panelReplayControls, battle.buttonReplayNextRound, battle.checkBoxAutoReplay);
				Nest(battle.panelTutorial, battle.buttonStartTutorial, battle.buttonContinueTutorial, battle.buttonContinueTutorialWithoutEvent, battle.buttonSkipTutorial);
				// A card's death has no source card: its animation has no projectile and no effect
				// at the source (a blank animation would have every optional part).
				GameObject list = battle.prefabAnimationListReference.AddComponent<BattleScreenAnimationListReferenceBindings>().prefabBattleAnimationList;
				TwoCardAnimationBinding death = list.AddComponent<BattleSpecialAnimationsViewBindings>().prefabDeathCard.AddComponent<TwoCardAnimationBinding>();
				death.projectilePrefab = death.sourceGlobalTargetEffectPrefab = null;
				NGUITools.SetActive(battle.panelTutorial.gameObject, false);
			}
			if (scene == "pvp")
			{
				// The status popup holds its labels, waiting image and cancel button, and is hidden
				// until the queue is joined.
				PvpViewBindings pvp = root.AddComponent<PvpViewBindings>();
				pvp.panelStatusPopup.gameObject.AddComponent<StatusPopupViewBindings>();
				NGUITools.SetActive(pvp.panelStatusPopup.gameObject, false);
			}
			if (scene == "pvpLobby")
			{
				// The own challenge's popup holds its text, timer and cancel button.
				PvpLobbyViewBindings lobby = root.AddComponent<PvpLobbyViewBindings>();
				Nest(lobby.panelOwnChallenge, lobby.labelOwnChallengeText, lobby.labelOwnChallengeTimer, lobby.buttonCancelChallenge);
			}
			if (scene == "reward")
			{
				// Each step's panel holds its labels and buttons.
				RewardViewBindings reward = root.AddComponent<RewardViewBindings>();
				QuestButton(reward.prefabQuestRoundButton);
				Nest(reward.panelDefeat, reward.labelBigDefat);
				Nest(reward.panelPvpVictoryLastStep, reward.labelOpponentSurrendered);
				Nest(reward.panelLootedCard, reward.labelCardLootedAmount, reward.labelCardLootedAndUnlocked, reward.labelCardOnlyLooted, reward.labelCardOnlyUnlocked,
					reward.labelCardUnlockedShopText, reward.spriteCardOnlyUnlocked, reward.spriteCardUnlockedShopIcon, reward.objectCardContainer.transform);
				Nest(reward.panelExperienceData, reward.labelExperienceValue);
				Nest(reward.panelPearlsData, reward.labelPearlsValue);
				Nest(reward.panelRubiesData, reward.labelRubiesValue);
				Nest(reward.panelFactionData, reward.labelFactionValue, reward.labelFactionText, reward.textureSmallFactionIcon);
				Nest(reward.panelFactionRankIncrease, reward.labelNewFactionRank, reward.textureBigFactionIcon);
				Nest(reward.panelLevelUp, reward.labelNewLevelValue, reward.panelLevelUpRight);
				Nest(reward.panelQuestCompleted, reward.containerQuestCompleted.transform);
				Nest(reward.panelPveVictoryLastStep, reward.panelExperienceData, reward.panelPearlsData, reward.panelRubiesData, reward.panelFactionData,
					reward.panelFactionRankIncrease, reward.panelLevelUp, reward.panelQuestCompleted, reward.panelYouWon);
				Nest(reward.panelEloChangeData, reward.labelEloChangeValue);
				Nest(reward.panelBadgesData, reward.labelBadgesValue);
				Nest(reward.panelPveButtons, reward.buttonRedoQuest, reward.buttonBackToQuest, reward.labelQuestProgressValue);
				Nest(reward.panelPvpButtons, reward.buttonFightAgain, reward.buttonBackToPvp, reward.panelEloChangeData, reward.panelBadgesData);
			}
		}

		// A quest button's bindings lie on a child of its outer container, the prefab's root.
		static void QuestButton(GameObject prefab)
		{
			GameObject button = EngineRuntime.CreatePlaceholder("questButton");
			button.transform.parent = prefab.transform;
			button.AddComponent<QuestButtonBindings>().outerContainer = prefab;
		}

		// Moves the children's objects into the parent's object, as the real prefab nests them.
		static void Nest(Component parent, params Component[] children)
		{
			foreach (Component child in children) child.transform.parent = parent.transform;
		}

		// Runs one frame of the real time passed since the last one.
		public void Frame()
		{
			float dt = (float)clock.Elapsed.TotalSeconds;
			clock.Restart();
			EngineRuntime.Step(dt);
			if (EngineRuntime.LastOpenedUrl != lastUrl)
			{
				lastUrl = EngineRuntime.LastOpenedUrl;
				if (lastUrl != null) Console.Out.WriteLine("(the game opens " + lastUrl + ")");
			}
			if (GooglePlayManager.AchievementsUIShown != achievementsUIShown)
			{
				achievementsUIShown = GooglePlayManager.AchievementsUIShown;
				Console.Out.WriteLine("(Google Play shows the achievements)");
			}
			if (!steamAchievements.SetEquals(Steamworks.SteamUserStats.Achieved))
			{
				foreach (string achievement in Steamworks.SteamUserStats.Achieved.Except(steamAchievements))
					Console.Out.WriteLine("(Steam unlocks the achievement " + achievement + ")");
				steamAchievements = new HashSet<string>(Steamworks.SteamUserStats.Achieved);
			}
		}

		public bool Quit { get { return EngineRuntime.QuitRequested; } }

		// Runs frames (~60/s, in real time) for that many seconds, or until the condition holds.
		public bool Run(double seconds, Func<bool> until = null)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (true)
			{
				if (until != null && until()) return true;
				if (w.Elapsed.TotalSeconds >= seconds || Quit) return false;
				Thread.Sleep(15);
				Frame();
			}
		}

		// The active objects of the UI, depth first: the scene roots and the DontDestroyOnLoad roots.
		public IEnumerable<GameObject> Objects()
		{
			foreach (GameObject root in EngineRuntime.SceneRoots())
				foreach (GameObject g in Tree(root)) yield return g;
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			if (g == null || !g.activeInHierarchy) yield break;
			yield return g;
			for (int i = 0; i < g.transform.childCount; i++)
				foreach (GameObject c in Tree(g.transform.GetChild(i).gameObject)) yield return c;
		}

		// The active object of that name, or of the path "a/b/c" (its last parts); "NAME#N" is the
		// Nth of them (from 1) in the order show prints them.
		public GameObject Find(string path)
		{
			int nth = 1, hash = path.LastIndexOf('#');
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
			else nth = 1;
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in Objects())
			{
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && --nth == 0) return g;
			}
			return null;
		}

		public T Get<T>(string path) where T : Component
		{
			GameObject g = Find(path);
			return g == null ? null : g.GetComponents<T>().FirstOrDefault();
		}

		// One typed command; returns what it prints (may be empty).
		public string Command(string line)
		{
			string[] words = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string cmd = words[0].ToLowerInvariant();
			string arg = words.Length > 1 ? words[1] : null;
			string rest = words.Length > 2 ? words[2] : "";
			// A name with spaces is written in double quotes: click "panelOwnedCards/Card with id 1".
			int open = line.IndexOf('"'), close = open < 0 ? -1 : line.IndexOf('"', open + 1);
			bool quoted = arg != null && arg.StartsWith("\"") && close > open;
			if (quoted)
			{
				arg = line.Substring(open + 1, close - open - 1);
				rest = line.Substring(close + 1).Trim();
			}
			if (cmd == "show") return Screen();
			if (cmd == "quit") return "";
			if (cmd == "wait")
			{
				double s;
				if (arg == null || !double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) return "error: wait SECONDS";
				Run(s);
				return "";
			}
			if (cmd == "key")
			{
				KeyCode key;
				if (arg == null || !Enum.TryParse(arg, true, out key)) return "error: unknown key " + arg;
				EngineRuntime.PressKey(key);
				Frame();
				return "";
			}
			if (cmd != "click" && cmd != "doubleclick" && cmd != "hover" && cmd != "type" && cmd != "select" && cmd != "slide" && cmd != "drag") return "error: unknown command " + cmd;
			if (arg == null) return "error: " + cmd + " NAME";
			// A name may hold spaces ("Card with id 4", a battle card "OWN_HAND 0"): click, doubleclick and
			// hover take the whole rest of the line, a drag all but its last two words (DX DY).
			if ((cmd == "click" || cmd == "doubleclick" || cmd == "hover") && rest.Length > 0) arg += " " + rest;
			if (cmd == "drag" && !quoted)
			{
				string[] parts = (arg + " " + rest).Trim().Split(' ');
				arg = string.Join(" ", parts, 0, Math.Max(parts.Length - 2, 1));
				rest = parts.Length > 2 ? parts[parts.Length - 2] + " " + parts[parts.Length - 1] : "";
			}
			GameObject go = Find(arg);
			if (go == null) return "error: no active object " + arg;
			switch (cmd)
			{
				case "click": Click(go, 1); break;
				case "doubleclick": Click(go, 2); break;
				case "hover": Hover(go); break;
				case "type": return TypeText(go, rest);
				case "select": return Select(go, rest);
				case "slide": return Slide(go, rest);
				case "drag": return Drag(go, rest);
			}
			return "";
		}

		// The pointer over the object, inside its region on the screen, as NGUI's raycast would find it.
		void Point(GameObject go)
		{
			Camera cam = UICamera.currentCamera;
			Vector3 pos = cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
			PlaceRegions(go);
			EngineRuntime.SetPointer(new Vector2(pos.x, pos.y), go);
		}

		// Layout stand-in: the scenes are blank and lay nothing out, so the active region of a
		// click-and-drag container is taken to be where its content is: it holds the pointer when
		// the object under it lies in the container, or, for an object in no container, when the
		// object lies beside it (a blank bindings object holds its widgets side by side, where the
		// real prefab nests them in the container).
		static void PlaceRegions(GameObject pointed)
		{
			ClickAndDragContainer[] containers = UnityEngine.Object.FindObjectsOfType<ClickAndDragContainer>();
			bool inAny = containers.Any(c => pointed.transform.IsChildOf(c.transform));
			foreach (ClickAndDragContainer container in containers)
			{
				Transform parent = container.transform.parent;
				bool inside = inAny ? pointed.transform.IsChildOf(container.transform)
					: parent != null && pointed.transform.IsChildOf(parent);
				Vector3 at = container.transform.localPosition;
				Vector3 corner = inside ? new Vector3(at.x - Half, at.y + Half, at.z) : new Vector3(at.x + 4 * Half, at.y + 4 * Half, at.z);
				float size = inside ? 2 * Half : 0f;
				container.activeRegionPosition = corner;
				container.activeRegionWidth = container.activeRegionHeight = size;
				foreach (ClickAndDragDesktopCoordinates desktop in container.GetComponentsInChildren<ClickAndDragDesktopCoordinates>(true))
				{
					desktop.activeRegionPositionDesktop = corner;
					desktop.activeRegionWidthDesktop = desktop.activeRegionHeightDesktop = size;
				}
			}
		}

		const float Half = 50000f;

		void Hover(GameObject go)
		{
			Point(go);
			Frame();
		}

		// A finger (or the mouse) pressed on the object, moved by the offset over ten frames and
		// lifted; the object under it stays the one it pressed, as a dragged card follows the finger.
		void Drag(GameObject go, float dx, float dy)
		{
			Point(go);
			Frame();
			Vector3 start = Input.mousePosition;
			EngineRuntime.PointerButton(0, true);
			Frame();
			for (int i = 1; i <= 10; i++)
			{
				EngineRuntime.SetPointer(new Vector2(start.x + dx * i / 10f, start.y + dy * i / 10f), go);
				Frame();
			}
			EngineRuntime.PointerButton(0, false);
			Frame();
		}

		// A mouse click (twice for a double click): pressed in one frame, released in the next.
		void Click(GameObject go, int times)
		{
			Point(go);
			Frame();
			for (int i = 0; i < times; i++)
			{
				EngineRuntime.PointerButton(0, true);
				Frame();
				EngineRuntime.PointerButton(0, false);
				Frame();
			}
		}

		string Drag(GameObject go, string by)
		{
			string[] d = by.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float dx, dy;
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			if (d.Length != 2 || !float.TryParse(d[0], System.Globalization.NumberStyles.Float, inv, out dx) || !float.TryParse(d[1], System.Globalization.NumberStyles.Float, inv, out dy))
				return "error: drag NAME DX DY";
			Drag(go, dx, dy);
			return "";
		}

		string TypeText(GameObject go, string text)
		{
			UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
			if (input == null) return "error: " + go.name + " is no input";
			input.value = text;
			UICamera.Notify(go, "OnSubmit", null);
			Frame();
			return "";
		}

		// A drag of the slider's thumb to the value (0 to 1): pressed, moved, released; NGUI's slider
		// takes its value from the pointer.
		string Slide(GameObject go, string text)
		{
			UISlider slider = go.GetComponents<UISlider>().FirstOrDefault();
			float v;
			if (slider == null) return "error: " + go.name + " is no slider";
			if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v)) return "error: slide NAME VALUE";
			Point(go);
			Frame();
			EngineRuntime.PointerButton(0, true);
			Frame();
			slider.value = v;
			EngineRuntime.PointerButton(0, false);
			Frame();
			return "";
		}

		string Select(GameObject go, string item)
		{
			UIPopupList list = go.GetComponents<UIPopupList>().FirstOrDefault();
			if (list != null)
			{
				if (!list.items.Contains(item)) return "error: " + go.name + " has no item " + item;
				list.value = item;
				Frame();
				return "";
			}
			IconPopupList icons = go.GetComponents<IconPopupList>().FirstOrDefault();
			if (icons == null) return "error: " + go.name + " is no popup list";
			// An entry without text (an icon only) is named by its icon.
			ListEntry entry = icons.items.FirstOrDefault(e => e != null && (e.text ?? e.iconName) == item);
			if (entry == null) return "error: " + go.name + " has no item " + item;
			icons.value = entry;
			Frame();
			return "";
		}

		// The screen as text: each active object of the UI that shows something (or holds one that
		// does, or can be clicked), indented by depth, with what it shows.
		public string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in EngineRuntime.SceneRoots()) Write(root, 0, sb);
			return sb.ToString().TrimEnd('\n');
		}

		bool Write(GameObject g, int depth, StringBuilder sb)
		{
			if (g == null || !g.activeInHierarchy) return false;
			string shown = Shows(g);
			StringBuilder below = new StringBuilder();
			bool any = false;
			for (int i = 0; i < g.transform.childCount; i++) any |= Write(g.transform.GetChild(i).gameObject, depth + 1, below);
			if (shown == null && !any) return false;
			sb.Append(new string(' ', depth * 2)).Append(g.name);
			if (!string.IsNullOrEmpty(shown)) sb.Append(' ').Append(shown);
			sb.Append('\n').Append(below);
			return true;
		}

		// What the object shows, "" for a clickable object that shows nothing itself, null for none.
		static string Shows(GameObject g)
		{
			List<string> parts = new List<string>();
			bool clickable = false;
			foreach (Component c in g.GetComponents<Component>())
			{
				// A disabled widget is not drawn.
				if (c is UIWidget && !((UIWidget)c).enabled) continue;
				if (c is UILabel) { if (((UILabel)c).text.Length > 0) parts.Add("\"" + ((UILabel)c).text.Replace("\n", "\\n") + "\""); }
				else if (c is UISprite) { if (!string.IsNullOrEmpty(((UISprite)c).spriteName)) parts.Add("[sprite " + ((UISprite)c).spriteName + "]"); }
				else if (c is UIToggle) parts.Add(((UIToggle)c).value ? "[x]" : "[ ]");
				else if (c is UIInput) parts.Add("[input \"" + ((UIInput)c).value + "\"]");
				else if (c is UIProgressBar) parts.Add("[slider " + ((UIProgressBar)c).value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]");
				else if (c is UIPopupList) parts.Add("[list: " + ((UIPopupList)c).value + "]");
				else if (c is IconPopupList) parts.Add("[list: " + (((IconPopupList)c).value == null ? "" : ((IconPopupList)c).value.text) + "]");
				else if (c is UIButton) { clickable = true; if (!((UIButton)c).isEnabled) parts.Add("(disabled)"); }
				else if (c is UIEventListener) clickable = true;
			}
			if (parts.Count > 0) return string.Join(" ", parts);
			return clickable ? "" : null;
		}
	}
}
