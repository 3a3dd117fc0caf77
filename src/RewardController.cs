/*
 * Turns one finished battle into a queue of reward screens, steps through them, and then offers
 * the follow-up navigation. ShowRewards credits the local currencies and checks achievements. It
 * then fills rewardStateVos from the winner id, the battle mode and the server reward data, and
 * calls ShowNextState. ShowNextState advances currentStateIndex and picks a display method by the
 * state's mainState. Background or card taps and the timers in the first-step coroutines advance
 * further. The last PvE or PvP step shows a button panel whose handlers send check requests to the
 * server or dispatch global events. ActivateController must run before ShowRewards because every
 * display method reads the stored bindings. Faction icon use references and the quest button
 * created at runtime are released in ClearRessourcesBeforeSceneUnload.
 */
using UnityEngine;
using System.Collections;
using Dorrefen;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

namespace Dorrefen
{
	/// <summary>
	/// Holds the state queue and the battle result between ShowRewards and the later click
	/// handlers, so every field below is set per battle by ShowRewards.
	/// </summary>
	public class RewardController : BaseController
	{

	    // local value objects
	    protected RewardViewBindings rewardViewBindings;

	    // data
	    protected CustomList<RewardStateVo> rewardStateVos;
	    /// <summary>
	    /// Starts at -1 so that the first ShowNextState call increments it to 0 before reading;
	    /// once the last state is reached it stays on that index.
	    /// </summary>
	    protected int currentStateIndex;
	    /// <summary>
	    /// Either a real player id or one of the DorrefenConstants no-winner codes; comparing it
	    /// with the local player's id picks winner or loser data throughout the class.
	    /// </summary>
	    protected int playerIdWinner;
	    /// <summary>
	    /// Compared against "LIVE_PVP_BATTLE", "OFFLINE_PVP_BATTLE", "QUEST_BATTLE" and
	    /// "RAID_QUEST_BATTLE" to choose menus, buttons and follow-up requests.
	    /// </summary>
	    protected string battleMode;
	    /// <summary>
	    /// Either reward object may be null; the button handlers and UpdateAndShow methods check
	    /// for null before reading them.
	    /// </summary>
	    protected FightRewardDataVo fightRewardWinnerDataVo;
	    protected FightRewardDataVo fightRewardLoserDataVo;
		protected bool showTutorialPopup;
		protected string lastPlayedQuestName; // last quest played, needed if redo battle
		protected int lastPlayedQuestId; // last quest played, needed if redo battle
		/// <summary>
		/// Holds the bundle file name of a requested icon; a non-null value means a use reference
		/// is held on textureLoader and must be removed on unload.
		/// </summary>
		protected string imageSmallFactionIcon;
		protected string imageBigFactionIcon;
		/// <summary>
		/// Created by ShowRewards only on a PvE win that completed a quest, and owned here until
		/// ClearRessourcesBeforeSceneUnload disposes it.
		/// </summary>
		protected QuestButtonBindings questCompletedButton;
		/// <summary>
		/// When true, the redo quest button is hidden on the PvE last steps, so the player cannot
		/// restart the quest directly from this screen.
		/// </summary>
		protected bool captchaNeeded;





	    /// <summary>
	    ///  Constructor
	    /// </summary>
	    public RewardController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo) : base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo)
	    {

	    }

		/// <summary>
		/// Stores the bindings before anything reads them: HideAllMainPanels and AddEventListeners
		/// both dereference this.rewardViewBindings, so the assignment must stay ahead of those
		/// calls.
		/// </summary>
		public void ActivateController (RewardViewBindings rewardViewBindings)
	    {
			// shared functions to activate the controller
			ActivateSharedControllerFunctions (rewardViewBindings);

	        // get references to all bindings
	        this.rewardViewBindings = rewardViewBindings;

	        // hide radial menu
			radialMenuHelper.HideMenu();
	        // set animation speed scale back to 1
	        GlobalAppSettings.animationSpeedScale = 1;

	        // hide all top menu container panels
	        HideAllMainPanels();

	        // register phone Screen touch event
	        AddEventListeners();
	    }

		public override string[] GetNeededAssetBundles()
		{
			// These two atlases are loaded before the reward scene is used.
			return new string[]{"RewardScreenAtlas", "QuestAndRewardBgAtlas"};
		}

		// sets value to null everywhere where necesserary
		public override void ClearRessourcesBeforeSceneUnload()
		{
			// try to remove reference which we have placed earlier
			if (imageSmallFactionIcon != null)
			{
				// Pairs with the LoadTextureAndAddUseReference call in ShowRewards; nulling the
				// name keeps a second unload call from removing the reference twice.
				textureLoader.RemoveUseReference (imageSmallFactionIcon, this);
				imageSmallFactionIcon = null;
			}

			// try to remove reference which we have placed earlier
			if (imageBigFactionIcon != null)
			{
				textureLoader.RemoveUseReference (imageBigFactionIcon, this);
				imageBigFactionIcon = null;
			}

			// remove the dynamically created gameobject
			if (questCompletedButton != null)
			{
				// Destroys the quest button cloned under containerQuestCompleted, together with
				// its texture.
				questCompletedButton.DisposeTextureAndGameObject ();
				questCompletedButton = null;
			}
			// set prefab null
			rewardViewBindings.prefabQuestRoundButton = null;

			// call inherited function
			base.ClearRessourcesBeforeSceneUnload ();
		}
	    
	    /// <summary>
	    /// Pop-in effect: the object starts at scale zero, grows to 1.2 times its scale over 0.4 s
	    /// with ease-in, then shrinks back over 0.9 s, starting when the growth ends. For example,
	    /// with scale 1 and delay 0.4, it reaches 1.2 at 0.8 s and returns to 1 at 1.7 s. Only the
	    /// x component is read, so the end scale is uniform.
	    /// </summary>
	    protected void ShowScaleEffectOnGameObject(GameObject currentObject, float delay)
	    {
	        float t1 = 0.4f;
	        float t2 = 0.9f;
	        // Read before the scale is zeroed below; otherwise the target scale would be zero and
	        // the object would stay invisible.
	        float curScale = currentObject.gameObject.transform.localScale.x;
	        float enlargeScale = 1.2f * curScale;

	        currentObject.transform.localScale = new Vector3(0, 0, 0);
	        HOTween.To(currentObject.transform, t1, new TweenParms().Prop("localScale", new Vector3(enlargeScale, enlargeScale, enlargeScale)).Ease(EaseType.EaseInCubic).Delay(delay));
	        HOTween.To(currentObject.transform, t2, new TweenParms().Prop("localScale", new Vector3(curScale, curScale, curScale)).Ease(EaseType.EaseOutCubic).Delay(t1 + delay));
	    }

	    /// <summary>
	    /// Returns the first CustomUIDesignSwitch on the object or its children, including inactive
	    /// ones because of the true argument, or null when there is none.
	    /// </summary>
	    private CustomUIDesignSwitch GetDesignSwitch(GameObject gameObject)
	    {
	        CustomUIDesignSwitch[] designSwitches = gameObject.GetComponentsInChildren<CustomUIDesignSwitch>(true);
	        if (designSwitches.Length > 0)
	            return designSwitches[0];
	        else
	            return null;
	    }

		/// <summary>
		/// Callback for both faction icon loads started in ShowRewards; requestIdString tells which
		/// UI texture receives the result.
		/// </summary>
		protected void OnTextureLoadComplete (Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject)
		{
			// A failed load leaves the current texture untouched.
			if (loadedTexture == null)
				return;

			// If the screen was left before the load finished, the reference taken at request time
			// is released here, because no texture will display it.
			if (!activeController)
			{
				textureLoader.RemoveUseReference(imageName, this);
				return;
			}

			if (requestIdString == "SMALL_FACTION_ICON")
			{
				rewardViewBindings.textureSmallFactionIcon.mainTexture = loadedTexture;
			}
			if (requestIdString == "BIG_FACTION_ICON")
			{
				rewardViewBindings.textureBigFactionIcon.mainTexture = loadedTexture;
			}
		}


		/// <summary>
		/// Runs the achievement checks only when the local player won; losses and the no-winner
		/// error codes skip every check.
		/// </summary>
		protected void CheckAchievements(int playerIdWinner, FightRewardDataVo fightRewardWinnerDataVo)
		{
			// I the local player won the duel, then we should check our achievements here
			if (playerIdWinner == playerDataStorageVo.playerServerVo.id)
			{
				// safety check
				if (fightRewardWinnerDataVo == null)
				{
					// Missing winner data is reported to the server, and all card, quest and
					// faction checks are skipped for this battle.
					gameServerCommunicator.DebugSendClientExceptionToServer(playerDataStorageVo, "RewardController", "fightRewardWinnerDataVo should not be null", "Rewardcontroller.CheckAchievements", null, "playerIdWinner = " + playerIdWinner, null);
					return;
				}

				// check player number achievement (the winner has won pvp or pve battles)
				achievementManager.CheckPlayerNumberAchievements(playerDataStorageVo.playerServerVo);

				// check for reward received
				// check achievements in case player won or quest completed
				// iterate over all received cards
				if (fightRewardWinnerDataVo.newLevelRewardCardId != 0)
					achievementManager.CheckCardReceivedAchievements(fightRewardWinnerDataVo.newLevelRewardCardId);
				// The map keys are card ids stored as strings; int.Parse throws a FormatException
				// on a key that is not numeric.
				if (fightRewardWinnerDataVo.lootItemIdQuantityMap != null)
				{
					foreach (string lootItemIdString in fightRewardWinnerDataVo.lootItemIdQuantityMap.Keys)
					{
						int lootItemId = int.Parse(lootItemIdString);
						achievementManager.CheckCardReceivedAchievements(lootItemId);
					}
				}
				if (fightRewardWinnerDataVo.rewardItemIdQuantityMap != null)
				{
					foreach (string rewardItemIdString in fightRewardWinnerDataVo.rewardItemIdQuantityMap.Keys)
					{
						int rewardItemId = int.Parse(rewardItemIdString);
						achievementManager.CheckCardReceivedAchievements(rewardItemId);
					}
				}
				// check quest achievements
				if (fightRewardWinnerDataVo.questCompleted)
					achievementManager.CheckQuestAchievements(lastPlayedQuestId);
				// Uses the same condition as the REPUTATION_INCREASE substate in ShowRewards, so
				// the faction achievement is checked exactly when a new faction rank is shown.
				if (fightRewardWinnerDataVo.newFactionLevelName != null)
					achievementManager.CheckFactionAchievements(fightRewardWinnerDataVo.factionId, fightRewardWinnerDataVo.factionPlayerLevelValue);
			}
		}



	    /// <summary>
	    /// Builds the state queue. For example, a PvE win with a new faction rank, a completed
	    /// quest, newLevelReached 0, no unlocked card and a loot map of card 12 with amount 2
	    /// yields three states. They are VICTORY_FIRST_STEP, then VICTORY_CARD_LOOT(12, 2), then
	    /// PVE_VICTORY_LAST_STEP with the substates REPUTATION_INCREASE and QUEST_COMPLETED.
	    /// </summary>
	    public void ShowRewards(int playerIdWinner, string battleMode, FightRewardDataVo fightRewardWinnerDataVo, FightRewardDataVo fightRewardLoserDataVo, int lastPlayedQuestId, string lastPlayedQuestName, bool showTutorialPopup, bool captchaNeeded)
	    {
			HideSceneChangeOverlay (0);

	        this.playerIdWinner = playerIdWinner;
	        this.battleMode = battleMode;
	        this.fightRewardLoserDataVo = fightRewardLoserDataVo;
	        this.fightRewardWinnerDataVo = fightRewardWinnerDataVo;
	        this.lastPlayedQuestId = lastPlayedQuestId;
	        this.lastPlayedQuestName = lastPlayedQuestName;
		    this.showTutorialPopup = showTutorialPopup;
	        this.captchaNeeded = captchaNeeded;

	        // reward messages go into this list
	        rewardStateVos = new CustomList<RewardStateVo>();
	        // A fresh list and index on every call, so a second battle does not continue the
	        // previous queue.
	        currentStateIndex = -1;

			// check all achievements in case player won or quest completed
			CheckAchievements(playerIdWinner, fightRewardWinnerDataVo);


	        // first message (there's always at least one message! "Defeat", "Victory", "Battle Aborted")
	        if (playerIdWinner == DorrefenConstants.BATTLE_SESSION_TIMEOUT_NO_WINNER || playerIdWinner == DorrefenConstants.BATTLE_CONNECTION_LOST || playerIdWinner == DorrefenConstants.BATTLE_SERVER_EXCEPTION_NO_WINNER)
	        {
	            // The error path has a single state with no follow-up, so the queue ends on the
	            // error screen.
	            rewardStateVos.Add(new RewardStateVo("ERROR"));
	        }
	        else if (playerIdWinner != playerDataStorageVo.playerServerVo.id)
	        {
	            // your opponent won, show the normal defeat screen
	            rewardStateVos.Add(new RewardStateVo("DEFEAT_FIRST_STEP"));
	            // A defeat has two states: the timed defeat picture, then the last step chosen by
	            // battle mode.
	            if (this.battleMode == "LIVE_PVP_BATTLE" || this.battleMode == "OFFLINE_PVP_BATTLE")
	                rewardStateVos.Add(new RewardStateVo("PVP_DEFEAT_LAST_STEP"));
	            else
	                rewardStateVos.Add(new RewardStateVo("PVE_DEFEAT_LAST_STEP"));
	        }
	        else
	        {
	            // you won, show the victory screen
	            // add pearls to local player pearls and refresh value on resource header display
	            playerDataStorageVo.playerServerVo.numPearls += fightRewardWinnerDataVo.pearls + fightRewardWinnerDataVo.levelRewardPearls;
	            playerDataStorageVo.playerServerVo.numRubies += fightRewardWinnerDataVo.rubies;
	            // add badges to local player and refresh value on resource header display
	            playerDataStorageVo.playerServerVo.numBadges += fightRewardWinnerDataVo.badges;
	            // The header is refreshed with the new totals; diamonds are passed through
	            // unchanged.
	            radialMenuHelper.UpdateCurrencies(playerDataStorageVo.playerServerVo.numPearls, playerDataStorageVo.playerServerVo.numRubies, playerDataStorageVo.playerServerVo.numDiamonds, playerDataStorageVo.playerServerVo.numBadges);
				// show victory panel
				if (this.battleMode == "LIVE_PVP_BATTLE" || this.battleMode == "OFFLINE_PVP_BATTLE")
				{
					rewardStateVos.Add(new RewardStateVo ("VICTORY_FIRST_STEP"));

					// split into different rewardVos. card unlocked, success, card loot
					if (fightRewardWinnerDataVo.unlockedPvpRewardCardId > 0)
						rewardStateVos.Add (new RewardStateVo ("VICTORY_CARD_UNLOCKED", fightRewardWinnerDataVo.unlockedPvpRewardCardId, 1));
	            
					rewardStateVos.Add(new RewardStateVo("PVP_VICTORY_LAST_STEP"));
				}
				else
				{
					// The small faction icon is requested on every PvE win; the texture arrives
					// asynchronously through OnTextureLoadComplete.
					imageSmallFactionIcon = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName (fightRewardWinnerDataVo.factionUnityImageCyan);
					textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/factions", imageSmallFactionIcon, this, "SMALL_FACTION_ICON", null, OnTextureLoadComplete);

					rewardStateVos.Add (new RewardStateVo ("VICTORY_FIRST_STEP"));

					// The last step is built first so that its substates can be collected here,
					// but it is appended at the end of the branch so that all card states come
					// before it.
					RewardStateVo lastVo = new RewardStateVo ("PVE_VICTORY_LAST_STEP");
					lastVo.subStates = new CustomList<string> ();

					if (fightRewardWinnerDataVo.newFactionLevelName != null)
					{
						lastVo.subStates.Add ("REPUTATION_INCREASE");
						imageBigFactionIcon = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName (fightRewardWinnerDataVo.factionUnityImageBigCyan);
						textureLoader.LoadTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath() + "/factions", imageBigFactionIcon, this, "BIG_FACTION_ICON", null, OnTextureLoadComplete);
					}
					if (fightRewardWinnerDataVo.questCompleted)
					{
						lastVo.subStates.Add ("QUEST_COMPLETED");
						// Setting the success count to the required count makes the cloned button
						// show the quest as finished.
						if (playerDataStorageVo.lastSelectedQuestData != null)
						{
							playerDataStorageVo.lastSelectedQuestData.numSuccessfulQuests = playerDataStorageVo.lastSelectedQuestData.numRequiredSuccessfulQuests;
							GameObject questButton = NGUITools.AddChild(rewardViewBindings.containerQuestCompleted.gameObject, rewardViewBindings.prefabQuestRoundButton);
							// Takes the first QuestButtonBindings in the clone; indexing [0]
							// throws if the prefab has none.
							questCompletedButton = questButton.GetComponentsInChildren<QuestButtonBindings>(true)[0];
							// The disabled collider keeps the display-only button from reacting to
							// taps.
							questCompletedButton.GetComponent<Collider>().enabled = false;
							// remove design switch component of copy
							GameObject.Destroy(questButton.GetComponent<CustomUIDesignSwitch>());
							// The clone is enlarged to 1.5 times its size for the completed-quest
							// panel.
							questButton.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
							questCompletedButton.SetQuestData(playerDataStorageVo.lastSelectedQuestData, textureLoader);
						}
					}
					if (fightRewardWinnerDataVo.newLevelReached != 0)
					{
						lastVo.subStates.Add ("LEVEL_INCREASE");
					}
					// The placeholder guarantees at least one substate, which ShowVictoryFirstStep
					// relies on when it reads subStates[0] and which ShowPveVictoryLastStep loops
					// over.
					if (lastVo.subStates.Count == 0)
					{
						lastVo.subStates.Add ("YOU_WON_PLACEHOLDER");
					}
					// split into different rewardVos. card unlocked, success, card loot
					if (fightRewardWinnerDataVo.unlockedFactionRewardCardId != 0 )
						rewardStateVos.Add (new RewardStateVo ("VICTORY_CARD_UNLOCKED", fightRewardWinnerDataVo.unlockedFactionRewardCardId, 1));
					// Like rewardItemIdQuantityMap, this map is read with a null check on the
					// PvE path.
					if(fightRewardWinnerDataVo.lootItemIdQuantityMap != null && fightRewardWinnerDataVo.lootItemIdQuantityMap.Count > 0)
					{
						// Adds one loot screen per map entry, showing the amount stored for that
						// card id.
						foreach(string itemIdString in fightRewardWinnerDataVo.lootItemIdQuantityMap.Keys)
						{
							int lootItemId = int.Parse(itemIdString);
							int lootItemAmount = fightRewardWinnerDataVo.lootItemIdQuantityMap[itemIdString];
							rewardStateVos.Add(new RewardStateVo("VICTORY_CARD_LOOT",lootItemId, lootItemAmount));
						}
					}
					// faction level stuff
					if (fightRewardWinnerDataVo.newLevelRewardCardId != 0 )
						rewardStateVos.Add(new RewardStateVo("VICTORY_CARD_LOOT_AND_UNLOCKED", fightRewardWinnerDataVo.newLevelRewardCardId, 1));

					// Reward items reuse the plain loot screen, so the player sees them the same
					// way as looted cards.
					if (fightRewardWinnerDataVo.rewardItemIdQuantityMap != null && fightRewardWinnerDataVo.rewardItemIdQuantityMap.Count > 0)
					{
						foreach(string rewardItemIdString in fightRewardWinnerDataVo.rewardItemIdQuantityMap.Keys)
						{
							int rewardItemId = int.Parse(rewardItemIdString);
							int rewardItemAmount = fightRewardWinnerDataVo.rewardItemIdQuantityMap[rewardItemIdString];
							rewardStateVos.Add(new RewardStateVo("VICTORY_CARD_LOOT",rewardItemId, rewardItemAmount));
						}
					}


					// Appended last, so the PvE victory summary is shown only after every card
					// screen.
					rewardStateVos.Add(lastVo);
				}
	        }

	        // directly start (makes state index 0)
	        ShowNextState();
	    }


	    /// <summary>
	    /// Each call adds new subscriptions, so it belongs once per activation. The three
	    /// backgrounds share OnClickSpriteBackground because only one of them is visible at a time.
	    /// </summary>
	    protected void AddEventListeners()
	    {
	        UIEventListener.Get(rewardViewBindings.buttonRedoQuest.gameObject).onClick += OnClickButtonRedoQuest;
			UIEventListener.Get(rewardViewBindings.buttonBackToQuest.gameObject).onClick += OnClickButtonBackToQuest;
			UIEventListener.Get(rewardViewBindings.buttonBackToPvp.gameObject).onClick += OnClickButtonBackToPvp;
	        UIEventListener.Get(rewardViewBindings.buttonFightAgain.gameObject).onClick += OnClickButtonFightAgain;

	        UIEventListener.Get(rewardViewBindings.spriteBackground.gameObject).onClick += OnClickSpriteBackground;
	        UIEventListener.Get(rewardViewBindings.spriteBackgroundRed.gameObject).onClick += OnClickSpriteBackground;
	        UIEventListener.Get(rewardViewBindings.spriteBackgroundYellow.gameObject).onClick += OnClickSpriteBackground;
	    }

		/// <summary>
		/// Detaches only the background taps when the player leaves from a last step, so a further
		/// tap cannot trigger a second navigation; the buttons stay wired.
		/// </summary>
		protected void RemoveBackgroundEventListeners()
		{
			UIEventListener.Get(rewardViewBindings.spriteBackground.gameObject).onClick -= OnClickSpriteBackground;
			UIEventListener.Get(rewardViewBindings.spriteBackgroundRed.gameObject).onClick -= OnClickSpriteBackground;
			UIEventListener.Get(rewardViewBindings.spriteBackgroundYellow.gameObject).onClick -= OnClickSpriteBackground;
		}



	    /// <summary>
	    /// Hides every top-level reward panel; each display method calls this before
	    /// ShowSpecificPanel so that only one main panel is visible.
	    /// </summary>
	    protected void HideAllMainPanels()
	    {
	        NGUITools.SetActive(rewardViewBindings.panelPveButtons.gameObject, false);
	        NGUITools.SetActive(rewardViewBindings.panelDefeat.gameObject, false);

			NGUITools.SetActive(rewardViewBindings.panelVictoryFirstStep.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelPveVictoryLastStep.gameObject, false);

			NGUITools.SetActive(rewardViewBindings.panelPvpButtons.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelPvpVictoryLastStep.gameObject, false);

			NGUITools.SetActive(rewardViewBindings.panelLootedCard.gameObject, false);
	    }

	    /// <summary>
	    /// The four victory substate panels share one area, and ShowPveVictoryLastStep hides them
	    /// all before showing each substate.
	    /// </summary>
	    protected void HideAllVictorySubPanels()
	    {
			NGUITools.SetActive(rewardViewBindings.panelYouWon.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelLevelUp.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelQuestCompleted.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelFactionRankIncrease.gameObject, false);
		}





	    // show the next reward state
	    protected void ShowNextState()
	    {
			// Disposes the big card left by a previous loot state and unhooks its click handler
			// before advancing. This runs even when no further state exists.
			if(bigMaximizedCard != null)
			{
				UIEventListener.Get(bigMaximizedCard.GetClickableSubGameObject()).onClick -= OnClickSpriteBackground;
				bigMaximizedCard.DisposeMeshes();
				bigMaximizedCard = null;
			}

	        // At the end of the queue nothing changes and the index stays on the last state, which
	        // OnClickSpriteBackground then treats as a last step.
	        if (currentStateIndex + 1 >= rewardStateVos.Count)
	            return;

	        currentStateIndex++;

	        // The coroutine states run on rewardViewBindings, the MonoBehaviour that hosts them,
	        // because they wait between steps.
	        switch (rewardStateVos[currentStateIndex].mainState)
	        {
	            case ("DEFEAT_FIRST_STEP"):
					rewardViewBindings.StartCoroutine(ShowDefeatFirstStep());
	                break;
	            case ("PVE_DEFEAT_LAST_STEP"):
	                ShowPveDefeatLastStep();
	                break;
	        	case ("PVP_DEFEAT_LAST_STEP"):
	                ShowPvpDefeatLastStep();
	                break;
	            case ("VICTORY_FIRST_STEP"):
					rewardViewBindings.StartCoroutine(ShowVictoryFirstStep());
	                break;
	            case ("PVE_VICTORY_LAST_STEP"):
					rewardViewBindings.StartCoroutine(ShowPveVictoryLastStep());
	                break;
	        	case ("PVP_VICTORY_LAST_STEP"):
	                ShowPvpVictoryLastStep();
	                break;
	            case ("VICTORY_CARD_LOOT"):
	                ShowLootedCard();
	                break;
	            case ("VICTORY_CARD_UNLOCKED"):
	                ShowUnlockedCardCard();
	                break;
	            case ("VICTORY_CARD_LOOT_AND_UNLOCKED"):
	                ShowLootedAndUnlockedCard();
	                break;
				case "ERROR":
					ShowErrorScreen ();
					break;
	        }
	    }


	    // shared stuff for the three looting reward screens
	    protected void ShowLootViewShared()
	    {
	        // hide all other panels, show the looted card panel
	        HideAllMainPanels();
	        // Shared setup for the three card states: it shows the yellow loot background, clears
	        // every caption, and the caller then switches on the caption that fits.
	        ShowSpecificPanel(rewardViewBindings.panelLootedCard);

			// hide all labels
	        NGUITools.SetActive(rewardViewBindings.labelCardLootedAndUnlocked.gameObject, false);
	        NGUITools.SetActive(rewardViewBindings.labelCardOnlyLooted.gameObject, false);
	        NGUITools.SetActive(rewardViewBindings.labelCardOnlyUnlocked.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.spriteCardOnlyUnlocked.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.labelCardUnlockedShopText.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.spriteCardUnlockedShopIcon.gameObject, false);



	        // The amount label appears only for more than one card; amount 3 shows "3x", while
	        // amount 1 hides the label.
	        int cardId = rewardStateVos[currentStateIndex].cardId;
	        int cardAmount = rewardStateVos[currentStateIndex].cardAmount;

	        // show number if it is greater than 1, hide otherwise
	        if (cardAmount > 1)
	        {
	            NGUITools.SetActive(rewardViewBindings.labelCardLootedAmount.gameObject, true);
	            rewardViewBindings.labelCardLootedAmount.text = cardAmount.ToString() + "x";
	        }
	        else
	        {
	            NGUITools.SetActive(rewardViewBindings.labelCardLootedAmount.gameObject, false);
	        }

			// The card built here is kept in the inherited bigMaximizedCard field so that
			// ShowNextState can dispose it. A tap on the card advances the queue like a tap on the
			// background.
			bigMaximizedCard = new CardMeshVo(rewardViewBindings.objectCardContainer, textureLoader, coreDataStorageVo.GetCardDefinition(cardId), "BIG_CARD_2D_GUI_LAYER", true);
			bigMaximizedCard.bigCardGameObject.transform.localScale = new Vector3( 1, 1, 1);
			UIEventListener.Get(bigMaximizedCard.GetClickableSubGameObject()).onClick += OnClickSpriteBackground;

			// A depth of 50 draws the card in front of the loot panel's other widgets.
			bigMaximizedCard.SetDepthValue(50);
	    }

	    /// <summary>
	    /// Plain loot: only the looted caption is shown.
	    /// </summary>
	    protected void ShowLootedCard()
	    {
	        ShowLootViewShared();
	        NGUITools.SetActive(rewardViewBindings.labelCardOnlyLooted.gameObject, true);
	    }
	    /// <summary>
	    /// Unlock only: the caption and sprite for unlocked cards, plus the shop icon and text.
	    /// </summary>
	    protected void ShowUnlockedCardCard()
	    {
	        ShowLootViewShared();
			NGUITools.SetActive(rewardViewBindings.labelCardOnlyUnlocked.gameObject, true);
			NGUITools.SetActive(rewardViewBindings.spriteCardOnlyUnlocked.gameObject, true);
			NGUITools.SetActive(rewardViewBindings.spriteCardUnlockedShopIcon.gameObject, true);
			NGUITools.SetActive(rewardViewBindings.labelCardUnlockedShopText.gameObject, true);

	    }
	    /// <summary>
	    /// Looted and unlocked: the combined caption plus the shop icon and text, but not the
	    /// unlock-only sprite.
	    /// </summary>
	    protected void ShowLootedAndUnlockedCard()
	    {
	        ShowLootViewShared();
	        NGUITools.SetActive(rewardViewBindings.labelCardLootedAndUnlocked.gameObject, true);
	        NGUITools.SetActive(rewardViewBindings.spriteCardUnlockedShopIcon.gameObject, true);
			NGUITools.SetActive(rewardViewBindings.labelCardUnlockedShopText.gameObject, true);

	    }




	    // first reward screen state, shows the defeat / victory picture
	    protected IEnumerator ShowDefeatFirstStep()
	    {
	        // hide all  other (main) panels, show this one
	        HideAllMainPanels();
	        // The red defeat background is chosen by ShowSpecificPanel because this is
	        // panelDefeat.
	        ShowSpecificPanel(rewardViewBindings.panelDefeat);

            soundManager.PlaySound(SoundName.BATTLE_DEFAT, 0);

	        // after three seconds (without an animation this frame is relatively short), goto the next frame
	        yield return new WaitForSeconds(3f);
	        // A tap during the wait may have advanced the queue already; advancing only while the
	        // state is unchanged keeps the timer from skipping the next state.
	        if (rewardStateVos[currentStateIndex].mainState == "DEFEAT_FIRST_STEP")
	            ShowNextState();
	    }

		/// <summary>
		/// Reuses the defeat panel and replaces its big label with a message chosen by the
		/// no-winner code.
		/// </summary>
		protected void ShowErrorScreen()
		{
			// hide all  other (main) panels, show this one
			HideAllMainPanels();
			ShowSpecificPanel(rewardViewBindings.panelDefeat);

			if (playerIdWinner == DorrefenConstants.BATTLE_SESSION_TIMEOUT_NO_WINNER)
			{
				G.Message(rewardViewBindings.labelBigDefat, "sessionLost");
			}
			else if (playerIdWinner == DorrefenConstants.BATTLE_CONNECTION_LOST)
			{
				G.Message(rewardViewBindings.labelBigDefat, "connectionLost");
			}
			else if (playerIdWinner == DorrefenConstants.BATTLE_SERVER_EXCEPTION_NO_WINNER)
			{
				G.Message(rewardViewBindings.labelBigDefat, "errorMessage.serverSideErrorDuringBattle");
			}

			// Offline PvP keeps the energy-and-level bar and the faction middle button; every
			// other mode shows no menu.
			if (battleMode == "OFFLINE_PVP_BATTLE")
				radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON);
			else
				radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			// Only quest and raid battles get the PvE buttons; every other mode, including unknown
			// ones, gets the PvP buttons.
			if (battleMode == "QUEST_BATTLE" || battleMode == "RAID_QUEST_BATTLE")
				UpdateAndShowPveButtons();
			else
				UpdateAndShowPvpButtons();
		}

	    // show last defeat screen (show text, and back to quests / back to shop buttons)
	    protected void ShowPveDefeatLastStep()
	    {
			// Only the button panel is added, so the red defeat panel from the first step stays
			// visible behind it.
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			UpdateAndShowPveButtons();

	        // This runs after UpdateAndShowPveButtons so that it can hide the redo button inside
	        // the panel just shown.
	        if (captchaNeeded)
	            NGUITools.SetActive(rewardViewBindings.buttonRedoQuest.gameObject, false);

	    }
	    protected void ShowPvpDefeatLastStep()
	    {
			// The top bar for offline PvP matches the error screen, but without the faction middle
			// button.
			if (battleMode == "OFFLINE_PVP_BATTLE")
				radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.NONE);
			else
				radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			UpdateAndShowPvpButtons();


	    }

	    

	    // show victory reward screen
	    protected IEnumerator ShowVictoryFirstStep()
	    {
			// The black background is chosen for panelVictoryFirstStep.
			HideAllMainPanels();
			ShowSpecificPanel(rewardViewBindings.panelVictoryFirstStep);

			soundManager.PlaySound(SoundName.BATTLE_VICTORY, 0);

			yield return new WaitForSeconds(2.5f);

	        // If a tap already moved on during the 2.5 s wait, this coroutine ends without fading
	        // or advancing.
	        if (rewardStateVos[currentStateIndex].mainState != "VICTORY_FIRST_STEP")
	            yield break;

	        // A following state is available here because ShowRewards puts a last-step state after
	        // every VICTORY_FIRST_STEP. The panel fades out when the next state is a card screen
	        // or a PvE summary with a real substate. The PvP last step has null subStates, so on
	        // PvP without a card the victory picture stays without a fade.
	        RewardStateVo nextRewardVo = rewardStateVos[currentStateIndex + 1];
	        // if the next frame shows a card or a result message, then fade out the first frame
	        if (nextRewardVo.mainState == "VICTORY_CARD_LOOT" ||
	            nextRewardVo.mainState == "VICTORY_CARD_LOOT_AND_UNLOCKED" ||
	            nextRewardVo.mainState == "VICTORY_CARD_UNLOCKED" ||
	            nextRewardVo.subStates != null && nextRewardVo.subStates[0] != "YOU_WON_PLACEHOLDER")
	        {
				UnityEngine.Debug.Log("Start-Victory-Icon ausfaden");

				// fade out victory first step panel
				HOTween.To(rewardViewBindings.panelVictoryFirstStep, 1.0f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.Linear));

			}

	        // The victory picture lasts 3.5 s in total before the automatic advance.
	        yield return new WaitForSeconds(1);

				// The same check as above, because a tap can also arrive during the second wait.
				if (rewardStateVos[currentStateIndex].mainState == "VICTORY_FIRST_STEP")
	            ShowNextState();


	    }

	    /// <summary>
	    /// Shows the PvE summary and then cycles through its substates, 2.25 s each, with the last
	    /// one left visible.
	    /// </summary>
	    protected IEnumerator ShowPveVictoryLastStep()
	    {
			// disable top menu bar
			radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);

			// Four slots taken from the data panels' positions as laid out in the scene; shown
			// lines are packed into the first slots in order. For example, xp 0, pearls 5, rubies
			// 0 and faction points 10 place pearls in slot 0 with no delay and faction in slot 1
			// with a 0.4 s delay.
			CustomList<Vector3> positions = new CustomList<Vector3>();
			positions.Add(rewardViewBindings.panelExperienceData.gameObject.transform.localPosition);
			positions.Add(rewardViewBindings.panelPearlsData.gameObject.transform.localPosition);
			positions.Add(rewardViewBindings.panelRubiesData.gameObject.transform.localPosition);
			positions.Add(rewardViewBindings.panelFactionData.gameObject.transform.localPosition);
			int posIndex = 0;

			// XP Data Line
			if (fightRewardWinnerDataVo.xp > 0)
			{
				rewardViewBindings.labelExperienceValue.text = "+" + fightRewardWinnerDataVo.xp.ToString();
				ShowNumberDataPanel(rewardViewBindings.panelExperienceData, positions, posIndex);
				posIndex++;
			}
			else
			{
				NGUITools.SetActive(rewardViewBindings.panelExperienceData.gameObject, false);
			}
			// Pearls Data Line
			if (fightRewardWinnerDataVo.pearls > 0 || fightRewardWinnerDataVo.levelRewardPearls > 0)
			{
				// Shows base pearls plus level reward pearls, the same sum credited in
				// ShowRewards.
				rewardViewBindings.labelPearlsValue.text = "+" + (fightRewardWinnerDataVo.pearls + fightRewardWinnerDataVo.levelRewardPearls).ToString();
				ShowNumberDataPanel(rewardViewBindings.panelPearlsData, positions, posIndex);
				posIndex++;
			}
			else
			{
				NGUITools.SetActive(rewardViewBindings.panelPearlsData.gameObject, false);
			}
			// Rubies Data Line
			if (fightRewardWinnerDataVo.rubies > 0)
			{
				rewardViewBindings.labelRubiesValue.text = "+" + fightRewardWinnerDataVo.rubies.ToString();
				ShowNumberDataPanel(rewardViewBindings.panelRubiesData, positions, posIndex);
				posIndex++;
			}
			else
			{
				NGUITools.SetActive(rewardViewBindings.panelRubiesData.gameObject, false);
			}
			// Faction Data Line
			if (fightRewardWinnerDataVo.factionPoints > 0)
			{
				rewardViewBindings.labelFactionValue.text = "+" + fightRewardWinnerDataVo.factionPoints.ToString();
				rewardViewBindings.labelFactionText.text = fightRewardWinnerDataVo.factionName.ToUpper();
				// The faction line is the last one, so posIndex is not increased after it.
				ShowNumberDataPanel(rewardViewBindings.panelFactionData, positions, posIndex);
			}
			else
			{
				NGUITools.SetActive(rewardViewBindings.panelFactionData.gameObject, false);
			}


			HideAllVictorySubPanels();
	        HideAllMainPanels();
			ShowSpecificPanel(rewardViewBindings.panelPveVictoryLastStep);

			UpdateAndShowPveButtons();

			// A completed quest or a pending captcha removes the redo option.
			if (rewardStateVos[currentStateIndex].subStates.Contains("QUEST_COMPLETED") || captchaNeeded)
	            NGUITools.SetActive(rewardViewBindings.buttonRedoQuest.gameObject, false);




			// Each substate replaces the previous one after 2.25 s; a summary with a single
			// substate simply shows it.
			for (int i = 0; i < rewardStateVos[currentStateIndex].subStates.Count; i++)
			{
				HideAllVictorySubPanels();

				switch (rewardStateVos[currentStateIndex].subStates[i])
				{
					case ("LEVEL_INCREASE"):
						rewardViewBindings.labelNewLevelValue.text = fightRewardWinnerDataVo.newLevelReached.ToString();
						NGUITools.SetActive(rewardViewBindings.panelLevelUp.gameObject, true);
						// Passing null keeps the panel where it is, and index 2 gives the fade and
						// pop a 0.8 s delay.
						ShowNumberDataPanel(rewardViewBindings.panelLevelUpRight, null, 2);
						break;
					case ("QUEST_COMPLETED"):
						NGUITools.SetActive(rewardViewBindings.panelQuestCompleted.gameObject, true);
						break;
					case ("REPUTATION_INCREASE"):
						rewardViewBindings.labelNewFactionRank.text = fightRewardWinnerDataVo.newFactionLevelName;
						NGUITools.SetActive(rewardViewBindings.panelFactionRankIncrease.gameObject, true);
						break;
					// The placeholder and any unknown substate both show the generic won panel.
					case ("YOU_WON_PLACEHOLDER"):
					default:
						NGUITools.SetActive(rewardViewBindings.panelYouWon.gameObject, true);
						break;
				}

				yield return new WaitForSeconds(2.25f);
			}


	    }

	    /// <summary>
	    /// Shows the PvP victory text. A surrender takes precedence over an abort, and with neither
	    /// the opponent label is hidden.
	    /// </summary>
	    protected void ShowPvpVictoryLastStep()
	    {
			if (battleMode == "OFFLINE_PVP_BATTLE")
				radialMenuHelper.EnableMenu(MenuTopBars.PVP_ENERGY_AND_LEVEL, MenuMiddleButton.NONE);
			else
				radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);


			if (fightRewardWinnerDataVo.surrendered)
			{
				G.Message(rewardViewBindings.labelOpponentSurrendered, "reward.opponentSurrendered");
				NGUITools.SetActive(rewardViewBindings.labelOpponentSurrendered.gameObject, true);
			}
			else if (fightRewardWinnerDataVo.aborted)
			{
				G.Message(rewardViewBindings.labelOpponentSurrendered, "reward.opponentAborted");
				NGUITools.SetActive(rewardViewBindings.labelOpponentSurrendered.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(rewardViewBindings.labelOpponentSurrendered.gameObject, false);
			}

	        HideAllMainPanels();
	        ShowSpecificPanel(rewardViewBindings.panelPvpVictoryLastStep);

			UpdateAndShowPvpButtons();
	    }


		/// <summary>
		/// Picks the loser data when the local player did not win, which includes the no-winner
		/// error codes, then shows the quest progress percentage.
		/// </summary>
		protected void UpdateAndShowPveButtons()
		{
			FightRewardDataVo fightRewardDataVo;
			if (playerIdWinner != playerDataStorageVo.playerServerVo.id)
			{
				fightRewardDataVo = fightRewardLoserDataVo;
			}
			else
			{
				fightRewardDataVo = fightRewardWinnerDataVo;
			}
			// safety check for soft locked quests where no server fight reward is send
			if (fightRewardDataVo != null)
				rewardViewBindings.labelQuestProgressValue.text = fightRewardDataVo.questPercentageProgress.ToString() + " %";

			ShowSpecificPanel(rewardViewBindings.panelPveButtons);
		}

		/// <summary>
		/// Shows the PvP buttons with rating and badge lines. Both lines are hidden first and
		/// reappear only when reward data exists and the fight granted rewards.
		/// </summary>
		protected void UpdateAndShowPvpButtons()
		{
			NGUITools.SetActive(rewardViewBindings.panelEloChangeData.gameObject, false);
			NGUITools.SetActive(rewardViewBindings.panelBadgesData.gameObject, false);

			CustomList<Vector3> positions = new CustomList<Vector3>();
			positions.Add(rewardViewBindings.panelExperienceData.gameObject.transform.localPosition);
			positions.Add(rewardViewBindings.panelPearlsData.gameObject.transform.localPosition);

			FightRewardDataVo fightRewardDataVo;
			if (playerIdWinner != playerDataStorageVo.playerServerVo.id)
				fightRewardDataVo = fightRewardLoserDataVo;
			else
				fightRewardDataVo = fightRewardWinnerDataVo;

			// if this wasn't a level lock fight, show the normal infos
			if (fightRewardDataVo != null && !fightRewardDataVo.noRewardsFight)
			{
				// when this is a fight we're trying to challenge the opponent, then disable the ELO display
				//if you lost, then the ELO-Loss has already been shown in the last screen
				if (fightRewardDataVo.pvpRating > 0)
					rewardViewBindings.labelEloChangeValue.text = "+" + fightRewardDataVo.pvpRating.ToString();
				else
					rewardViewBindings.labelEloChangeValue.text = fightRewardDataVo.pvpRating.ToString();
				// The rating line appears only in live PvP, at index 0, so it shows with no delay.
				if (battleMode == "LIVE_PVP_BATTLE")
					ShowNumberDataPanel(rewardViewBindings.panelEloChangeData, 0);
	            
				if (fightRewardDataVo.badges > 0)
				{
					// else show infos
					rewardViewBindings.labelBadgesValue.text = "+" + fightRewardDataVo.badges.ToString();
					// Index 1 gives a 0.4 s delay, so the badges appear after the rating line.
					ShowNumberDataPanel(rewardViewBindings.panelBadgesData, 1);
				}
			}

			ShowSpecificPanel(rewardViewBindings.panelPvpButtons);
		}



		/// <summary>
		/// Shows one panel and, except for the two button panels, sets the matching background. Red
		/// goes with defeat, black with the victory steps and yellow with the loot screen; any
		/// other panel hides all three. The button panels are overlays and leave the current
		/// background as it is.
		/// </summary>
		protected void ShowSpecificPanel(UIPanel selectedPanel)
	    {
		    // show shared background only for these two screens
		    // (not for defeat and victory looting, this has a special background)
		    if (selectedPanel != rewardViewBindings.panelPveButtons && selectedPanel != rewardViewBindings.panelPvpButtons)
		    {
			    bool showBlack = false;
			    bool showRed = false;
			    bool showYellow = false;
			    if (selectedPanel == rewardViewBindings.panelDefeat)
			        showRed = true;
			    else if (selectedPanel == rewardViewBindings.panelVictoryFirstStep ||
						 selectedPanel == rewardViewBindings.panelPveVictoryLastStep ||
			             selectedPanel == rewardViewBindings.panelPvpVictoryLastStep)
				{
					showBlack = true;
				}
			    else if (selectedPanel == rewardViewBindings.panelLootedCard)
			        showYellow = true;

		        NGUITools.SetActive(rewardViewBindings.objectRewardScreenAnimationComplete, showBlack);
		        NGUITools.SetActive(rewardViewBindings.spriteBackgroundRed.gameObject, showRed);
		        NGUITools.SetActive(rewardViewBindings.objectRewardScreenAnimationCompleteRed, showRed);
		        NGUITools.SetActive(rewardViewBindings.spriteBackgroundYellow.gameObject, showYellow);
	            NGUITools.SetActive(rewardViewBindings.objectRewardScreenAnimationCompleteYellow, showYellow);
		    }

			// reset the position of the selected panel and show it
			selectedPanel.gameObject.transform.localPosition = new Vector3(0,0,0);
			// The panel is moved to the origin before being activated.
			NGUITools.SetActive(selectedPanel.gameObject, true);

			// resort all particles
			CustomUIParticleSorter.SortAllRenderQueueValues(true);
	    }

	    /// <summary>
	    /// Waits 0.01 s so that widgets have draw calls, then logs each child widget's render queue
	    /// or notes that it has no draw call.
	    /// </summary>
	    protected IEnumerator DebugRenderQueueValues(UIPanel currentPanel)
	    {
	        yield return new WaitForSeconds(0.01f);

	        string s = "---------------" + currentPanel.name + "------------------" + "\n";
	        UIWidget[] children = currentPanel.GetComponentsInChildren<UIWidget>();
	        foreach (UIWidget child in children)
	        {
	            s = s + currentPanel.name + "." + child.name + "   ";
	            if (child.drawCall != null)
	                s = s + child.drawCall.renderQueue + "\n";
	            else
	                s = s + "   no drawcall";
	        }

	        Debug.Log(s);
	    }



		/// <summary>
		/// Same as the three-argument overload, without repositioning the panel.
		/// </summary>
		protected void ShowNumberDataPanel(UIPanel currentDataPanel, int index)
		{
			ShowNumberDataPanel(currentDataPanel, null, index);
		}


	    /// <summary>
	    /// Fades the panel from alpha 0 to 1 over 1 s and pops its scale, both delayed by index
	    /// times 0.4 s. For example, index 2 starts both at 0.8 s. With positions given, the panel
	    /// moves to slot index first.
	    /// </summary>
	    protected void ShowNumberDataPanel(UIPanel currentDataPanel, CustomList<Vector3> positions, int index)
	    {
	        currentDataPanel.alpha = 0;
	        HOTween.To(currentDataPanel, 1f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.Linear).Delay(index * 0.4f));

	        if (positions != null)
	        {
	            currentDataPanel.gameObject.transform.localPosition = positions[index];
	        }

	        NGUITools.SetActive(currentDataPanel.gameObject, true);
	        ShowScaleEffectOnGameObject(currentDataPanel.gameObject, index * 0.4f);
	    }

	    /// <summary>
	    /// Forces the finished look: alpha becomes 1 and scale becomes 1, and any running tweens on
	    /// the panel's transform are completed at once.
	    /// </summary>
	    protected void SkipNumberPanelAnimation(UIPanel currentDataPanel)
	    {
	        currentDataPanel.alpha = 1;
			currentDataPanel.transform.localScale = new Vector3(1, 1, 1);
	        object target = currentDataPanel.transform;
	        List<Tweener> listTweeners = HOTween.GetTweenersByTarget(target, true);
	        if (listTweeners != null)
	        {
	            foreach (Tweener tweener in listTweeners)
	            {
	                // if it is paused, I need to play it before completing => else it happens that no go event is fired
	                if (tweener.isPaused)
	                    tweener.Play();

	                tweener.Complete();
	            }
	        }



	    }






		/// <summary>
		/// Asks the server whether the last quest can be replayed; the answer is handled in
		/// ProcessCheckQuestResponse.
		/// </summary>
		protected void CheckQuest(int questId)
	    {
			string controllerMethod = "quests/checkQuest";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("questId", questId.ToString());

			gameServerCommunicator.ProcessJSONHttpQuery(controllerMethod, parameters, ProcessCheckQuestResponse, true);
		}

		protected void ProcessCheckQuestResponse(Response response)
		{
			CheckQuestVo checkQuestVo = null;
			// CheckResponseError returns true on an error, so both branches below run only for a
			// valid response.
			if (!this.CheckResponseError(response, out checkQuestVo, true))
			{
				// A required captcha sends the player to the quest menu instead of starting the
				// battle.
				if (checkQuestVo.data.captchaNeeded)
				{
					radialMenuHelper.DispatchEvent("MENU_QUESTS");
				}
				else
				{
					GlobalEvent questEvent = new GlobalEvent("START_QUEST_BATTLE", null);
					// The stored quest id and name let the battle restart the same quest.
					questEvent.battleStartParamId = lastPlayedQuestId;
					questEvent.battleStartParamText = lastPlayedQuestName;
					DispatchGlobalEvent(questEvent);
				}

			}
		}


		/// <summary>
		/// Raid variant of CheckQuest; its response has no captcha branch and always starts the
		/// raid battle when valid.
		/// </summary>
		protected void CheckRaidQuest(int questId)
		{
			string controllerMethod = "raid/checkRaidQuest";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("questId", questId.ToString());

			gameServerCommunicator.ProcessJSONHttpQuery(controllerMethod, parameters, ProcessCheckRaidQuestResponse, true);
		}

		protected void ProcessCheckRaidQuestResponse(Response response)
		{
			CheckQuestVo checkRaidQuestVo = null;
			if (!this.CheckResponseError(response, out checkRaidQuestVo, true))
			{
				GlobalEvent questEvent = new GlobalEvent("START_RAID_QUEST_BATTLE", null);
				questEvent.battleStartParamId = lastPlayedQuestId;
				questEvent.battleStartParamText = lastPlayedQuestName;
				DispatchGlobalEvent(questEvent);

			}
		}


		/// <summary>
		/// Asks the server whether a passive PvP battle can start; the answer goes to
		/// ProcessCheckPassivePvpResponse.
		/// </summary>
		protected void CheckPassivePvp()
	    {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			
			// add random number to parameters to force post-request (avoids HttpRequest false caching)
			System.Random random = new System.Random();
			// A value from 0 to 999 changes the request parameters on each call.
			parameters.Add("rand", string.Empty + random.Next(0, 1000));

			string controllerMethod = "fightLongPolling/checkPassivePvp";
			gameServerCommunicator.ProcessJSONHttpQuery(controllerMethod, parameters, ProcessCheckPassivePvpResponse, true);
		}

		protected void ProcessCheckPassivePvpResponse(Response response)
		{
			CheckQuestVo checkPassivePvpVo = null;
			if (!this.CheckResponseError(response, out checkPassivePvpVo, true))
			{
				// Without energy, a message is shown and no battle starts.
				if (checkPassivePvpVo.data.noEnergy)
				{
					ShowMessage(G.GetMessageText("pvp.notEnoughVengeance"));
				}
				else
				{
					GlobalEvent globalEvent = new GlobalEvent("START_PASSIVE_PVP_BATTLE", null);
					DispatchGlobalEvent(globalEvent);
				}

			}
		}




	    /// <summary>
	    /// Handles taps on the backgrounds and on the big card. Intermediate states advance the
	    /// queue, while last steps finish the animations and navigate onward. The ERROR state has
	    /// no case, so taps do nothing there.
	    /// </summary>
	    protected void OnClickSpriteBackground(GameObject sender)
	    {
	        if (rewardStateVos == null)
	            return;

			// An index outside the list is reported to the server instead of throwing.
			if (currentStateIndex == -1 || currentStateIndex >= rewardStateVos.Count)
			{
				DebugTools.DebugSendClientExceptionToServer("RewardController", "Index out of rewardStateVos   RewardController.OnClickSpriteBackground", "rewardStateVos.Count=" + rewardStateVos.Count + "   currentStateIndex=" + currentStateIndex);
				return;
			}
	        switch (rewardStateVos[currentStateIndex].mainState)
	        {
	            case "DEFEAT_FIRST_STEP":
	            case "VICTORY_FIRST_STEP":
	            case "VICTORY_CARD_LOOT":
	            case "VICTORY_CARD_LOOT_AND_UNLOCKED":
	            case "VICTORY_CARD_UNLOCKED":
	                ShowNextState();
	                break;

	            case "PVE_VICTORY_LAST_STEP":
	            case "PVE_DEFEAT_LAST_STEP":
		            RemoveBackgroundEventListeners();
					DebugTools.initGameInformation += DateTime.Now.ToString() + "  RewardScreen.OnClickSpriteBackground  \n\n";


	                // All four PvE data lines are completed even if some of them are hidden.
	                SkipNumberPanelAnimation(rewardViewBindings.panelExperienceData);
	                SkipNumberPanelAnimation(rewardViewBindings.panelFactionData);
	                SkipNumberPanelAnimation(rewardViewBindings.panelRubiesData);
	                SkipNumberPanelAnimation(rewardViewBindings.panelPearlsData);

	                // The redo button's visibility decides the target: when it was hidden by a
	                // completed quest, a captcha or an earlier redo click, the tap goes back to
	                // the quest list instead.
	                if (rewardViewBindings.buttonRedoQuest.gameObject.activeSelf)
						OnClickButtonRedoQuest(null);
	                else
						OnClickButtonBackToQuest(null);	                
	                break;
	            case "PVP_DEFEAT_LAST_STEP":
	            case "PVP_VICTORY_LAST_STEP":
		            RemoveBackgroundEventListeners();
					DebugTools.initGameInformation += DateTime.Now.ToString() + "  RewardScreen.OnClickSpriteBackground  \n\n";


	                SkipNumberPanelAnimation(rewardViewBindings.panelEloChangeData);
	                SkipNumberPanelAnimation(rewardViewBindings.panelBadgesData);
	                // A tap on a PvP last step acts like the fight-again button.
	                OnClickButtonFightAgain(null);
	                break;
	        }

	    }

	    /// <summary>
	    /// Hides the button and detaches the background taps first, so a second tap cannot send
	    /// another check request.
	    /// </summary>
	    protected void OnClickButtonRedoQuest(GameObject sender)
	    {
	        NGUITools.SetActive(rewardViewBindings.buttonRedoQuest.gameObject, false);
		    RemoveBackgroundEventListeners();
			DebugTools.initGameInformation += DateTime.Now.ToString() + "  RewardScreen.OnClickButtonRedoQuest(" + sender + ") \n\n";


			// Any mode other than QUEST_BATTLE is treated as a raid here.
			if (battleMode == "QUEST_BATTLE")
				CheckQuest(lastPlayedQuestId);
			else
				CheckRaidQuest(lastPlayedQuestId);
		}

		protected void OnClickButtonBackToQuest(GameObject sender)
		{
			// Returns to the quest menu for normal quests and to the raid menu for every other
			// mode.
			if (battleMode == "QUEST_BATTLE")
				radialMenuHelper.DispatchEvent("MENU_QUESTS");
			else
				radialMenuHelper.DispatchEvent("MENU_RAID");

		}
		/// <summary>
		/// If either side's data marks a fight without rewards, the player goes back to the PvP
		/// lobby; otherwise the player goes to the ranked PvP menu.
		/// </summary>
		protected void OnClickButtonBackToPvp(GameObject sender)
		{
			// a fight without rewards (lobby challenge) goes back to the pvp lobby
			if ((fightRewardWinnerDataVo != null && fightRewardWinnerDataVo.noRewardsFight) || (fightRewardLoserDataVo != null && fightRewardLoserDataVo.noRewardsFight))
				DispatchGlobalEvent(new GlobalEvent("SHOW_PVP_LOBBY", null));
			else
				radialMenuHelper.DispatchEvent("MENU_RANKED_PVP");
		}

		/// <summary>
		/// Chooses how to fight again: a fight without rewards re-challenges the same player, live
		/// PvP reinitialises ranked PvP, and any other mode checks passive PvP with the server
		/// first.
		/// </summary>
		protected void OnClickButtonFightAgain(GameObject sender)
		{
			NGUITools.SetActive(rewardViewBindings.buttonFightAgain.gameObject, false);
			RemoveBackgroundEventListeners();
			
			if((fightRewardWinnerDataVo != null && fightRewardWinnerDataVo.noRewardsFight) || (fightRewardLoserDataVo != null && fightRewardLoserDataVo.noRewardsFight))
			{
				DispatchGlobalEvent(new GlobalEvent("PVP_LOBBY_CHALLENGE_SAME_PLAYER_AGAIN", null));
			}
			else if (battleMode == "LIVE_PVP_BATTLE")
			{
				DispatchGlobalEvent(new GlobalEvent("REINIT_RANKED_PVP", null));
			}
			else
			{
				DebugTools.initGameInformation += DateTime.Now.ToString() + "  RewardScreen.OnClickButtonFightAgain(" + sender + ") \n\n";

				CheckPassivePvp();
			}
		}

		/// <summary>
		/// Opens the faction rewards view of the raid or quest screen, depending on the last battle
		/// mode.
		/// </summary>
		public void OnClickButtonMenuTopOpenFaction()
		{
			if (battleMode == "RAID_QUEST_BATTLE")
			{
				DispatchGlobalEvent ("SHOW_RAIDQUESTSCREEN_FACTION_REWARDS");
			}
			else
			{
				DispatchGlobalEvent ("SHOW_QUESTSCREEN_FACTION_REWARDS");
			}
		}
			
	}
}
