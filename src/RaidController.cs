/*
 * Runs the raid quest screen. It asks the game server for raid data and keeps the reply. From that
 * data it builds the location map, quest buttons, deck list, guild panels and loot popups.
 * ActivateController binds the view and sends the showRaid request, and
 * ProcessShowRaidQuestsScreenResponse then fills currentLocation and locations and calls
 * SwitchToQuestScreen. Checking a quest, travelling and collecting loot each send a request whose
 * callback acts only when CheckResponseError reports no error. Most view-building methods read
 * raidQuestScreenData, so they need a successful showRaid or travelTo reply first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Holoville.HOTween;


namespace Dorrefen {
	/// <summary>
	/// Raid variant of QuestsController: it overrides the data-loading, view-building and popup
	/// methods to use raid server endpoints and raid-only panels.
	/// </summary>
	public class RaidController : QuestsController {
		/// <summary>
		/// Sub-navigation bindings, looked up in ActivateController; AddEventListener wires their
		/// guild list and own guild buttons.
		/// </summary>
		protected GuildSubMenuViewBindings subMenuBindings;
		
		/// <summary>
		/// Reply from showRaid or travelTo. Each reply handler resets it before parsing, and
		/// ClearRessourcesBeforeSceneUnload also resets it; IsQuestDataLoaded tests it for null.
		/// </summary>
		protected ShowRaidScreenVo raidQuestScreenData;	
		
		/// <summary>
		/// Same object as questsViewBindings, kept with its raid type so raid-only panels and
		/// prefabs can be reached.
		/// </summary>
		protected RaidViewBindings raidViewBindings;
		
		public RaidController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, 
		                      IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, 
		                      radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo){
		}

		public void ActivateController(RaidViewBindings questsViewBindings) {
			// Shared base setup runs before the raid fields below are assigned.
			base.ActivateSharedControllerFunctions (questsViewBindings);
			
			this.questsViewBindings = questsViewBindings;	
			raidViewBindings = questsViewBindings;	
			
			clickAndDragContainerLocations = this.questsViewBindings.panelLocations.GetComponent<ClickAndDragContainer>();
			
			// Passing true includes inactive children; index 0 throws if no such component exists
			// under the panel.
			questPopupViewBindings = this.questsViewBindings.panelQuestInfoPopup.GetComponentsInChildren<QuestPopupViewBindings>(true)[0];		
			subMenuBindings = raidViewBindings.panelSubNavi.GetComponentsInChildren<GuildSubMenuViewBindings>(true)[0];		
			
			radialMenuHelper.EnableMenu(MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON);
			
			// Appends the menu's blocking colliders to the location drag container's list.
			AddBlockingCollidersFromMenu();
			HideAllPopups();
			ClearQuestPopupBackgroundTexture();
			ClearLocationBackgroundAllTextures();
			
			// Sent last, after popups and textures are cleared; the screen is built only when the
			// reply arrives.
			ShowRaidQuestScreen();
		}
		
		public override string[] GetNeededAssetBundles() {
			return new string[] { "QuestAtlas", "QuestAndRewardBgAtlas", "GuildAtlas", "TutorialAtlas" };
		}
		
		public override bool IsQuestDataLoaded() {
			// True once a reply has been parsed into raidQuestScreenData.
			return raidQuestScreenData != null;
		}
		
		protected void AddBlockingCollidersFromMenu() {
			CustomList<Collider> blockingColliders = radialMenuHelper.GetGlobalBlockingColliders(true);
			clickAndDragContainerLocations.blockingOverlappingColliders.AddRange(blockingColliders);
		}
		
		protected void ShowRaidQuestScreen() {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			System.Random rand = new System.Random();	
			// Each request carries a rand value from 0 to 999, because Next excludes its upper
			// bound.
			parameters.Add("rand", "" + rand.Next(0, 1000));
			
			string urlPath = "raid/showRaid";
			gameServerCommunicator.ProcessJSONHttpQuery(urlPath, parameters, ProcessShowRaidQuestsScreenResponse, true);
		}
		
		protected void ProcessShowRaidQuestsScreenResponse(Response response) {
			// Cleared first; the out argument below then receives the parsed reply.
			raidQuestScreenData = null;
			
			// CheckResponseError returns false on success, so the screen is built only for a reply
			// without error.
			if (!CheckResponseError<ShowRaidScreenVo>(response, out raidQuestScreenData)) {
				currentLocation = raidQuestScreenData.data.currentRaidLocationVo;
				locations = raidQuestScreenData.data.locations;
				
				UpdatePlayerDataAndMenuBars(playerDataStorageVo.playerServerVo, true);
				radialMenuHelper.UpdateLocationData(raidQuestScreenData.data.currentRaidLocationVo);				
				
				// SwitchToQuestScreen builds the whole view before the scene change overlay is
				// hidden.
				SwitchToQuestScreen();
				HideSceneChangeOverlay(0);
			}
		}	
		
		/// <summary>
		/// Asks the server whether the quest can be played; the reply either reports missing energy
		/// or starts the battle.
		/// </summary>
		protected void CheckRaidQuest(int questId) {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			System.Random rand = new System.Random();	
			parameters.Add("rand", "" + rand.Next(0, 1000));
			parameters.Add("questId", "" + questId);
			
			string urlPath = "raid/checkRaidQuest";		
			gameServerCommunicator.ProcessJSONHttpQuery(urlPath, parameters, ProcessCheckRaidQuestResponse, true);
		}
		
		protected void ProcessCheckRaidQuestResponse(Response response) {
			CheckQuestVo checkQuestVo = null;
			if(!CheckResponseError<CheckQuestVo>(response, out checkQuestVo)) {
				// With no energy only a message is shown, and no battle event is sent.
				if(checkQuestVo.data.noEnergy) {
					ShowMessage(G.GetMessageText("shop.notEnoughEnergyForQuest"));
				} else {					
					GlobalEvent battleStart = new GlobalEvent("START_RAID_QUEST_BATTLE", null);	
					// Id and name come from OnClickButtonDoQuest, which stored them before this
					// request was sent, not from the reply.
					battleStart.battleStartParamId = lastPlayedQuestId;
					battleStart.battleStartParamText = lastPlayedQuestName;
					
					DispatchGlobalEvent(battleStart);
				}
			}				
		}			
		
		protected override void TravelToLocation(int locationId) {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			System.Random rand = new System.Random();	
			parameters.Add("rand", "" + rand.Next(0, 1000));
			parameters.Add("locationId", "" + locationId);
			
			string urlPath = "raid/travelTo";		
			gameServerCommunicator.ProcessJSONHttpQuery(urlPath, parameters, ProcessTravelToLocationResponse, true);
		}	
		
		protected override void ProcessTravelToLocationResponse(Response response) {
			raidQuestScreenData = null;
			
			// travelTo replies with the same data type as showRaid, so raidQuestScreenData is
			// replaced whole.
			if (!CheckResponseError<ShowRaidScreenVo>(response, out raidQuestScreenData)) {
				currentLocation = raidQuestScreenData.data.currentRaidLocationVo;
				locations = raidQuestScreenData.data.locations;
				
				// ShowNewLocation rebuilds background, quests and location but not the deck list
				// or listeners that SwitchToQuestScreen adds.
				ShowNewLocation();
			}
		}		
		
		protected void CollectRaidLoot(int questId) {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			System.Random rand = new System.Random();	
			parameters.Add("rand", "" + rand.Next(0, 1000));
			// This endpoint takes the id under raidQuestId, not questId.
			parameters.Add("raidQuestId", "" + questId);
			
			string urlPath = "raid/collectRaidLoot";
			gameServerCommunicator.ProcessJSONHttpQuery(urlPath, parameters, ProcessCollectRaidLootResponse, true);
		}
		
		protected void ProcessCollectRaidLootResponse(Response response) {
			CollectRaidRewardVo collectRewardData = null;
			
			if (!CheckResponseError<CollectRaidRewardVo>(response, out collectRewardData)) {
				// The popup is built from the reply before player data and currencies are
				// refreshed from its playerVo.
				ShowGuildLootPopup(collectRewardData);
				UpdatePlayerDataAndMenuBarsAndCurrencies(collectRewardData.data.playerVo);
			}
		}			
		
		public override bool ProcessMenuSceneChange(GlobalEvent comingMenuEvent) {
			// Returning false turns down a MENU_RAID change while this controller is active; any
			// other event returns true.
			if (activeController && comingMenuEvent.type == "MENU_RAID") {
				return false;
			}					
			return true;
		}
		
		protected override void ShowNewLocation() {
			InitViewAndLocationBackground();
			InitQuests();		
			
			UpdateCurrentLocation();
			// Progress bar gets the percentage from CalcRaidProgress for the new location's data.
			radialMenuHelper.UpdateProgressBarModel(CalcRaidProgress(), true);
			radialMenuHelper.UpdateLocationData(raidQuestScreenData.data.currentRaidLocationVo);			
		}
		
		protected void ShowCreateGuildPanel() {
			// The panel is moved to the origin and activated; HideCreateGuildPanel moves it to y
			// -1200 and deactivates it.
			raidViewBindings.panelNoOwnGuild.gameObject.transform.localPosition = new Vector2(0f, 0f);
			NGUITools.SetActive(raidViewBindings.panelNoOwnGuild.gameObject, true);			
		}		
		
		protected void HideCreateGuildPanel() {
			raidViewBindings.panelNoOwnGuild.gameObject.transform.localPosition = new Vector2(0f, -1200f);
			NGUITools.SetActive(raidViewBindings.panelNoOwnGuild.gameObject, false);
		}			
		
		protected override void SwitchToQuestScreen() {
			// An ownGuildId of zero or below shows the create-guild panel instead of hiding it.
			if (raidQuestScreenData.data.ownGuildId <= 0) {
				ShowCreateGuildPanel();
			} else {
				HideCreateGuildPanel();
			}	
			
			radialMenuHelper.UpdateProgressBarModel(CalcRaidProgress(), true);
			InitViewAndLocationBackground();
			InitLocations();
			UpdateCurrentLocation();				
			InitQuests();
			InitDeckList(raidQuestScreenData.data.ownedDecks);
			AddEventListener();
		}
		
		/// <summary>
		/// Averages each raid quest's capped success ratio as a percentage. For three quests at 1
		/// of 2, 2 of 2 and 4 of 2 the ratios are 0.5, 1 and 1, giving 2.5/3 = 0.833 and 83.
		/// </summary>
		protected int CalcRaidProgress() {
			int raidQuestCount = raidQuestScreenData.data.raidQuests.Length;
			
			// No raid quests gives 0 and keeps 1f/raidQuestCount from dividing by zero.
			if(raidQuestCount == 0) {
				return 0;
			}
			
			float raidQuestProgress = 1f/raidQuestCount;
			float totalProgress = 0;
			
			foreach(QuestDataVo quest in raidQuestScreenData.data.raidQuests) {
				// Cast to float first so 1 of 2 gives 0.5 rather than integer 0.
				float questProgress = ((float)quest.numSuccessfulQuests) / quest.numRequiredSuccessfulQuests;
				// Successes beyond the required count still count as 1, so the total cannot pass
				// 100.
				questProgress = Math.Min(1, questProgress);	
				
				totalProgress += questProgress * raidQuestProgress;
			}
			
			// Math.Round here rounds midpoint values to the nearest even number, so 62.5 becomes
			// 62.
			return (int)System.Math.Round(totalProgress*100);
		}
		
		protected override void InitQuests() {
			AddQuestButtonsAndLines(raidQuestScreenData.data.raidQuests);	
		}
		
		protected override void AddCollectRaidLootButtons(QuestDataVo quest) {
			// Only completed quests whose loot is still uncollected get a collect button.
			if (quest.isCompleted && !quest.isLootCollected) {
				GameObject questButton = NGUITools.AddChild(questsViewBindings.panelQuests.gameObject, raidViewBindings.prefabCollectLootButton);
				// Quest coordinates are scaled by 1.5 and offset, with y negated: a quest at (100,
				// 40) is placed at (300, -160).
				questButton.transform.localPosition = new Vector3(quest.x * 1.5f + 150, -(quest.y * 1.5f) - 100, 0);
				
				DamageMeterButtonBindings damageMeterButtonBindings = questButton.GetComponentInChildren<DamageMeterButtonBindings>();
				// OnClickCollectLootButton reads this quest back from the clicked button.
				damageMeterButtonBindings.questData = quest;
				
				UIEventListener.Get(questButton).onClick += OnClickCollectLootButton;
			}
		}
		
		protected void ClearDamageMeter() {
			// Inactive labels are included, so every earlier member row is destroyed before
			// ShowRaidMemberProgress adds new ones.
			UILabel[] existingMemberEntries = raidViewBindings.panelMemberEntries.GetComponentsInChildren<UILabel>(true);	
			
			foreach (UILabel memberEntry in existingMemberEntries) {
				NGUITools.Destroy(memberEntry.gameObject);	
			}
		}	
		
		protected override void AddEventListener() {
			UIEventListener.Get(globalGUIElementsViewbindings.spriteGlassPane.gameObject).onClick += OnClickGlassPane;		
			
			UIEventListener.Get(questPopupViewBindings.gameObject).onClick += OnClickButtonDoQuest;
			UIEventListener.Get(questPopupViewBindings.gameObject).onHover += OnHoverButtonDoQuest;				
			
			UIEventListener.Get(subMenuBindings.buttonGuildList.gameObject).onClick += OnClickButtonGuildList;	
			UIEventListener.Get(subMenuBindings.buttonMyGuild.gameObject).onClick += OnClickButtonMyGuild;			
			
			UIEventListener.Get(raidViewBindings.buttonCloseGuildLoot.gameObject).onClick += OnClickButtonCloseGuildLootPopup;

			ClickAndDragContainer deckNaviContainer = raidViewBindings.panelDecksContent.GetComponent<ClickAndDragContainer>();
			deckNaviContainer.onContainerHorizontalDragPositionChange += OnDeckContainerHorizontalDragPositionChange;	
			deckNaviContainer.onContainerHorizontalDragComplete += OnDeckContainerHorizontalDragComplete;												
			
			// Index 0 assumes a MouseWheelScrollListener exists under the panel, active or not.
			MouseWheelScrollListener mouseWheelScrollListener = questsViewBindings.panelMouseWheelEvents.GetComponentsInChildren<MouseWheelScrollListener>(true)[0];				
			mouseWheelScrollListener.onContainerScrollChange += OnMouseWheelChanged;
		}
		
		public override void ClearRessourcesBeforeSceneUnload() {
			// Base cleanup runs first, then the raid prefab reference and screen data are dropped.
			base.ClearRessourcesBeforeSceneUnload();
			
			raidViewBindings.prefabCollectLootButton = null;
			raidQuestScreenData = null;
		}	
		
		public void ShowGuildLootPopup(CollectRaidRewardVo collectRewardData) {
			this.ShowGlassPane();
			
			// Meshes of cards from an earlier popup are disposed before new reward cards are
			// created.
			SmallCardViewBindings[] existingCardViews = raidViewBindings.panelCollectLoot.GetComponentsInChildren<SmallCardViewBindings>(true);
			foreach(SmallCardViewBindings cardView in existingCardViews) {
				cardView.cardMeshVo.DisposeMeshes();
			}					
			
			raidViewBindings.labelGuildRewardRubies.text = "+ " + collectRewardData.data.rewardRubies + " " + G.GetMessageText("shop.bloodRubies");
			
			int xOffset = 0;
			// The start offset centres cards placed 200 apart: two cards sit at -100 and 100, four
			// from -300 to 300; any other count starts at 0.
			if(collectRewardData.data.rewardItemIdQuantityMap.Count == 2) {
				xOffset = -100;
			} else if(collectRewardData.data.rewardItemIdQuantityMap.Count == 3) {
				xOffset = -200;
			} else if(collectRewardData.data.rewardItemIdQuantityMap.Count == 4) {
				xOffset = -300;
			}
			
			int yOffset = -70;
			foreach (String cardId in collectRewardData.data.rewardItemIdQuantityMap.Keys) {
				// Map keys are card ids as strings; Convert.ToInt32 throws FormatException on a
				// non-numeric key.
				int cardIdInt = Convert.ToInt32(cardId);
				CardServerDataVo cardDefinition = coreDataStorageVo.GetCardDefinition(cardIdInt);
				
				CardMeshVo smallCardVo = new CardMeshVo(raidViewBindings.panelCollectLoot.gameObject, textureLoader, cardDefinition, "SMALL_CARD_2D_GUI_LAYER", true);
				smallCardVo.showLevel = true;
				smallCardVo.SetDepthValue(20);
				smallCardVo.smallCardGameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);				
				smallCardVo.smallCardGameObject.transform.localPosition = new Vector3(xOffset, yOffset, 0);
				AddSmallCardEventListener(smallCardVo);
				// Each following card is placed 200 units to the right.
				xOffset += 200;
			}
			
			raidViewBindings.panelCollectLoot.gameObject.transform.localPosition = new Vector2(0f,0f);
			NGUITools.SetActiveSelf(raidViewBindings.panelCollectLoot.gameObject, true);	
		}
		
		public void HideGuildLootPopup() {
			NGUITools.SetActive(raidViewBindings.panelCollectLoot.gameObject, false);
			
			// The loot panel is hidden before reward cards and any maximized card are removed.
			RemoveAllRewardCards();
			RemoveBigMaximizedCard();
		}
		
		public override void ShowQuestPopup() {
			Vector3 initialTarget;
			// Same map check that ShowRaidMemberProgress uses: a quest with member progress gets
			// its popup placed further left, at -550 instead of -300.
			if(!raidQuestScreenData.data.questMemberProgressMap.ContainsKey("" + playerDataStorageVo.lastSelectedQuestData.id)) {
				// The Vector2 converts implicitly to a Vector3 with z set to 0.
				initialTarget = new Vector2(-300f ,0f);
			} else {
				initialTarget = new Vector3(-550 ,0f, 0f);
			}
			
			this.ShowGlassPane();
			TweenInPanelFromTop(questsViewBindings.panelQuestInfoPopup.gameObject, initialTarget);	
		}
		
		public override void HideAllPopups() {
			// The raid loot popup is hidden in addition to the base popups.
			HideGuildLootPopup();
			base.HideAllPopups();
		}
		
		protected override void ShowDecks(float animationTime, int movedPixelsX) {
			base.ShowDecks(animationTime, movedPixelsX);
			
			// While decks are open the glass pane is shown and the menu disabled; HideDecks
			// restores both.
			ShowGlassPane();	
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
		}	
		
		protected override void HideDecks(float animationTime, int movedPixelsX) {
			base.HideDecks(animationTime, movedPixelsX);
			
			HideGlassPane();
			radialMenuHelper.EnableMenu(MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON);
		}
		
		protected override void RemoveBigMaximizedCard() {
			base.RemoveBigMaximizedCard();
			radialMenuHelper.EnableMenu(MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON);
		}	
		
		// EVENT LISTENERS
		
		protected void OnClickCollectLootButton(GameObject button) {
			HideAllPopups();
			DamageMeterButtonBindings damageMeterButtonBindings = button.GetComponentInChildren<DamageMeterButtonBindings>();
			if(damageMeterButtonBindings == null) {
				return;
			}
			
			QuestDataVo quest = damageMeterButtonBindings.questData;
			
			// The button is hidden before the achievement check and the collect request.
			NGUITools.SetActive(button, false);
			
			achievementManager.CheckRaidQuestAchievements(quest.id);
			
			CollectRaidLoot(quest.id);
		}			
		
		protected override void OnClickQuestButton(GameObject quest) {
			QuestButtonBindings questButtonBindings = quest.GetComponentInChildren<QuestButtonBindings>();
			// Clicks on objects without quest bindings are ignored.
			if(questButtonBindings == null) {
				return;
			}
			QuestDataVo clickedQuestData = questButtonBindings.questData;
			// Member rows are cleared and refilled before the base handler runs.
			ClearDamageMeter();
			ShowRaidMemberProgress(clickedQuestData.id);
			
			base.OnClickQuestButton(quest);
		}	
		
		protected void ShowRaidMemberProgress(int questId) {
			// Map keys are quest ids as strings; a quest without an entry hides the member panel.
			if (!raidQuestScreenData.data.questMemberProgressMap.ContainsKey("" + questId)) {
				NGUITools.SetActive(raidViewBindings.panelRaidMemberProgress.gameObject, false);
				return;
			}
			
			List<RaidMemberProgressVo> memberProgressList = raidQuestScreenData.data.questMemberProgressMap["" + questId];
			
			NGUITools.SetActive(raidViewBindings.panelRaidMemberProgress.gameObject, true);
			
			int y = 0;
			foreach(RaidMemberProgressVo memberProgress in memberProgressList) {
				// Rows are 30 units apart from y 220, so the third member sits at 160; names are
				// left-aligned at x 950 and counts right-aligned at x 1400.
				AddLabel(raidViewBindings.panelMemberEntries.gameObject, memberProgress.playerName, 950, (220-30*y), 220, 23, 30, UIWidget.Pivot.Left, null);
				AddLabel(raidViewBindings.panelMemberEntries.gameObject, "" + memberProgress.numSuccess, 1400, (220-30*y), 50, 23, 30, UIWidget.Pivot.Right, null);
				y++;
			}
		}
		
		protected override void OnClickSmallCardMobile(GameObject clickedCard) {
			base.OnClickSmallCardMobile(clickedCard);
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);	
		}		
		
		protected override void OnClickButtonDoQuest(GameObject go) {		
			// Stored for ProcessCheckRaidQuestResponse, which puts them into the battle start
			// event.
			lastPlayedQuestId = questPopupViewBindings.questId;
			lastPlayedQuestName = questPopupViewBindings.labelQuestName.text;
			
			HideGlassPane();
			HideInformationPopup();
			HideQuestPopup();	
			
			// A locked quest closes the popups but sends no server request.
			if (!questPopupViewBindings.isLocked) {
				CheckRaidQuest(questPopupViewBindings.questId);
			}
		}	
		
		public override void OnClickButtonMenuTopOpenFaction() {
			// Does nothing when inactive or when the faction rewards popup is already open.
			if(!activeController || questsViewBindings.panelFactionRewardsPopup.gameObject.activeSelf) {
				return;
			}
			
			RemoveAllFactionRewardCards();
			HideInformationPopup();
			HideQuestPopup();
			
			// Rewards come from the current raid location in the latest screen data.
			AddFactionRewards(raidQuestScreenData.data.currentRaidLocationVo.factionRewards, raidQuestScreenData.data.currentRaidLocationVo);		
			
			ShowFactionRewardsPopup();
		}	
		
		protected void OnClickButtonGuildList(GameObject go) {
			// Guild navigation is passed on as events through radialMenuHelper.
			radialMenuHelper.DispatchEvent("SHOW_GUILD_LIST");
		}		
		
		protected void OnClickButtonMyGuild(GameObject go) {
			radialMenuHelper.DispatchEvent("SHOW_OWN_GUILD");
		}	
		
		protected void OnClickButtonCloseGuildLootPopup(GameObject go) {
			// HideAllPopups also hides the guild loot popup and removes its cards.
			HideAllPopups();
		}
	}
}
