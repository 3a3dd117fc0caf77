/*
 * Runs the quest screen of a card game. It asks the server for quest-screen data and builds
 * location buttons, quest buttons joined by a line, the deck list and one-time tutorial popups
 * from the reply. ActivateController wires the view bindings, clears what is left from an earlier
 * activation and sends the showQuestScreen request. The response handler stores questScreenData,
 * currentLocation and locations, which almost every later method reads, so those methods assume a
 * successful response has already arrived. Textures load through the shared texture loader under a
 * request id string, and OnTextureLoadComplete routes each result by that id and releases images
 * that are no longer wanted. Confirming a quest popup sends checkQuest, and a server-requested
 * captcha overlay blocks quest clicks until it is answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace Dorrefen
{
	public class QuestsController : DeckSelectionBaseController
	{
		/// <summary>
		/// Last parsed quest-screen or travel response. It is set to null before each parse and on
		/// scene unload, and IsQuestDataLoaded reports whether it is present.
		/// </summary>
		protected ShowQuestScreenVo questScreenData;

		protected QuestsViewBindings questsViewBindings;
		protected QuestPopupViewBindings questPopupViewBindings;
		protected BotCheckViewBindingsVo botCheckViewBindings;

		/// <summary>
		/// Drag container of the location panel. InitLocations sets its horizontal bounds and
		/// OnMouseWheelChanged clamps the scroll position to them.
		/// </summary>
		protected ClickAndDragContainer clickAndDragContainerLocations;

		/// <summary>
		/// Order value of the last non-optional quest, copied from each response.
		/// AddQuestButtonsAndLines puts the next-region label and arrow beside the quest whose
		/// orderValue equals it. Stays -1 until a response arrives.
		/// </summary>
		protected int lastNotOptionalQuestOrderValue = -1;

		/// <summary>
		/// Id and name are captured in OnClickButtonDoQuest before checkQuest is sent.
		/// ProcessCheckQuestResponse reads them back to fill the battle-start event, because that
		/// response does not carry them.
		/// </summary>
		protected int lastPlayedQuestId;

		protected string lastPlayedQuestName;

		/// <summary>
		/// Bundle file name of the quest popup image currently wanted. A QUEST_POPUP load that
		/// completes under any other name is released instead of shown, so a slow earlier load
		/// cannot replace a newer one.
		/// </summary>
		protected string imageQuestPopup;

		/// <summary>
		/// Background requested but not yet displayed. OnTextureLoadComplete shows only a load
		/// whose name matches this field, then moves the name to
		/// imageAlreadyLoadedLocationBackground and sets this field to null.
		/// </summary>
		protected string imageToLoadLocationBackground;
		/// <summary>
		/// Background currently shown, whose use reference this controller holds.
		/// InitViewAndLocationBackground skips reloading when the next location maps to the same
		/// file, and ClearLocationBackgroundImageTexture releases it.
		/// </summary>
		protected string imageAlreadyLoadedLocationBackground;

		protected LocationDataVo currentLocation;
		protected LocationDataVo[] locations;

		/// <summary>
		/// Created by AddQuestButtonsAndLines only for the quest that leads to the next region, and
		/// destroyed by ClearQuestPanel.
		/// </summary>
		protected UILabel nextRegionLabel;
		protected UIButton nextRegionButton;

		/// <summary>
		/// True until the first ActivateController finishes. Only that first showQuestScreen
		/// request asks the server to include all completed quest ids, which
		/// CheckAllQuestAchievements uses.
		/// </summary>
		protected bool firstControllerActivation = true;

		public QuestsController( GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo )
			: base( gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo )
		{
		}

		/// <summary>
		/// Reports a deck animation time of zero to the base class.
		/// </summary>
		protected override float GetAnimationTimeDecks()
		{
			return 0;
		}

		/// <summary>
		/// Fields are assigned before anything that reads them: AddBlockingColliders, the popup
		/// hiding and the texture clearing all dereference these bindings. ShowQuestScreen comes
		/// last because its response handler builds the view from them. HideAllPopups also hides
		/// the decks, which re-enables the menu bars set a few lines earlier.
		/// </summary>
		public void ActivateController( QuestsViewBindings questsViewBindings )
		{
			ActivateSharedControllerFunctions( questsViewBindings );

			this.questsViewBindings = questsViewBindings;
			botCheckViewBindings = questsViewBindings.botCheckViewBindings;
			clickAndDragContainerLocations = this.questsViewBindings.panelLocations.GetComponent<ClickAndDragContainer>();
			// Passing true also searches inactive children, so the bindings are found while the
			// popup panel is hidden. Index 0 throws if no such component exists.
			questPopupViewBindings = this.questsViewBindings.panelQuestInfoPopup.GetComponentsInChildren<QuestPopupViewBindings>( true )[ 0 ];

			radialMenuHelper.EnableMenu( MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON );

			AddBlockingColliders();

			// Clears popups, the captcha overlay and texture references that a previous activation
			// of this same controller instance may have left behind.
			HideAllPopups();
			HideBotCheckOverlay();
			ClearQuestPopupBackgroundTexture();
			ClearLocationBackgroundAllTextures();

			ShowQuestScreen( firstControllerActivation );

			firstControllerActivation = false;
		}

		/// <summary>
		/// Runs once per InitGooglePlay. It hides the explanation label, unsubscribes itself so
		/// later results do not call it again, and retries initialisation after a delay when the
		/// manager did not become active.
		/// </summary>
		public void OnConnectionResultReceived()
		{
			NGUITools.SetActive( questsViewBindings.labelAchievementExplanation.gameObject, false );

			achievementManager.onConnectionResultReceived -= OnConnectionResultReceived;

			if( !achievementManager.IsActive() )
			{
				questsViewBindings.StartCoroutine( ReInitAchievementManagerDelayed() );
			}
		}

		/// <summary>
		/// Runs as a coroutine on the view bindings' MonoBehaviour. After 10 seconds it
		/// reinitialises the achievement manager with the core achievement list.
		/// </summary>
		protected IEnumerator ReInitAchievementManagerDelayed()
		{
			yield return new WaitForSeconds( 10 );

			achievementManager.ReInitAchievementManager( coreDataStorageVo.achievements );
		}

		public override string[] GetNeededAssetBundles()
		{
			return new string[] { "QuestAtlas", "QuestAndRewardBgAtlas", "TutorialAtlas" };
		}

		public virtual bool IsQuestDataLoaded()
		{
			return questScreenData != null;
		}

		/// <summary>
		/// Adds the menu's global blocking colliders and the colliders of the three tutorial
		/// background textures to the location drag container's blocking list.
		/// </summary>
		protected virtual void AddBlockingColliders()
		{
			CustomList<Collider> blockingColliders = radialMenuHelper.GetGlobalBlockingColliders( true );

			clickAndDragContainerLocations.blockingOverlappingColliders.AddRange( blockingColliders );
			clickAndDragContainerLocations.blockingOverlappingColliders.Add( questsViewBindings.textureTutorialEpicBackground.gameObject.collider );
			clickAndDragContainerLocations.blockingOverlappingColliders.Add( questsViewBindings.textureTutorialFirstQuestBackground.gameObject.collider );
			clickAndDragContainerLocations.blockingOverlappingColliders.Add( questsViewBindings.textureTutorialQuestCompletingBackground.gameObject.collider );
		}

		///////////////////////////////////////
		// ShowQuestScreen
		///////////////////////////////////////
		protected void ShowQuestScreen( bool includeAllCompletedQuestIds )
		{
			// The bool is sent as its ToString text, either "True" or "False". The reply goes to
			// ProcessShowQuestsScreenResponse.
			Dictionary< string, string > parameters = new Dictionary< string, string >();
			parameters.Add( "includeAllCompletedQuestIds", includeAllCompletedQuestIds.ToString() );
			string requestString = "quests/showQuestScreen";

			gameServerCommunicator.ProcessJSONHttpQuery( requestString, parameters, ProcessShowQuestsScreenResponse );
		}

		protected void ProcessShowQuestsScreenResponse( Response response )
		{
			// The branch runs only when CheckResponseError reports no error by returning false. On
			// error the shared location fields keep their previous values.
			questScreenData = null;
			if( !CheckResponseError< ShowQuestScreenVo >( response, out questScreenData ) )
			{
				currentLocation = questScreenData.data.currentLocationVo;
				locations = questScreenData.data.locations;
				lastNotOptionalQuestOrderValue = questScreenData.data.lastNotOptionalQuestOrderValue;

				// Update player level and pearls
				if( radialMenuHelper.IsCurrencyInitialized() )
				{
					UpdatePlayerDataAndMenuBars( playerDataStorageVo.playerServerVo, true );
				}
				else
				{
					UpdatePlayerDataAndMenuBarsAndCurrencies( playerDataStorageVo.playerServerVo );
				}

				// Progress is computed from the freshly stored quest list, so it must run after
				// questScreenData is assigned.
				radialMenuHelper.UpdateProgressBarModel( CalcQuestProgress(), false );
				radialMenuHelper.UpdateLocationData( currentLocation );

				CheckIfTutorialButtonIsShown( currentLocation.id );

				// Builds the whole view. It must follow the field updates above, because every
				// init step reads currentLocation, locations or questScreenData.
				SwitchToQuestScreen();

				// The server sends the captcha question in a form that CaptchaCryptoTool turns
				// into display text. The overlay is then shown at a random position because true
				// is passed.
				if( questScreenData.data.captchaNeeded )
				{
					CaptchaCryptoTool captchaTool = new CaptchaCryptoTool();
					string decryptedCaptcha = captchaTool.DecryptCaptcha( questScreenData.data.captchaQuestion );

					ShowBotCheckOverlay( decryptedCaptcha, true );
				}

				HideSceneChangeOverlay( 0.2f );

				// Google Play achievement setup starts 3 seconds after the screen is built.
				questsViewBindings.StartCoroutine( InitGooglePlayDelayed() );
			}
		}

		protected IEnumerator InitGooglePlayDelayed()
		{
			yield return new WaitForSeconds( 3.0f );

			InitGooglePlay();
		}

		/// <summary>
		/// Runs only while PlayerPrefs has no "useAchievements" key. The connection callback is
		/// subscribed before InitAchievementManager so that a result raised during initialisation
		/// still reaches it.
		/// </summary>
		protected void InitGooglePlay()
		{
			if( !PlayerPrefs.HasKey( "useAchievements" ) )
			{
				NGUITools.SetActive( questsViewBindings.labelAchievementExplanation.gameObject, true );

				achievementManager.onConnectionResultReceived += OnConnectionResultReceived;

				achievementManager.InitAchievementManager( coreDataStorageVo.achievements );
			}
		}

		///////////////////////////////////////
		// CheckQuest
		///////////////////////////////////////
		protected void CheckQuest( int questId )
		{
			// A new System.Random seeded from the clock adds a "rand" value from 0 to 999, since
			// the upper bound of Next is exclusive. The same pattern appears in the other requests
			// below.
			Dictionary< string, string > parameters = new Dictionary< string, string >();
			System.Random randGen = new System.Random();
			parameters.Add( "rand", string.Empty + randGen.Next( 0, 1000 ) );
			parameters.Add( "questId", string.Empty + questId );
			string requestString = "quests/checkQuest";

			gameServerCommunicator.ProcessJSONHttpQuery( requestString, parameters, ProcessCheckQuestResponse );
		}

		protected void ProcessCheckQuestResponse( Response response )
		{
			CheckQuestVo checkQuestVo = null;
			if( !CheckResponseError< CheckQuestVo >( response, out checkQuestVo ) )
			{
				// With too little energy only a message is shown. Otherwise START_QUEST_BATTLE is
				// dispatched with the quest id and name stored when the popup was confirmed.
				if( checkQuestVo.data.noEnergy )
				{
					ShowMessage( G.GetMessageText( "shop.notEnoughEnergyForQuest" ) );
				}
				else
				{
					GlobalEvent goingToBattleEvent = new GlobalEvent( "START_QUEST_BATTLE", null );
					goingToBattleEvent.battleStartParamId = lastPlayedQuestId;
					goingToBattleEvent.battleStartParamText = lastPlayedQuestName;

					DispatchGlobalEvent( goingToBattleEvent );
				}
			}
		}

		///////////////////////////////////////
		// travelTo
		///////////////////////////////////////
		protected virtual void TravelToLocation( int locationId )
		{
			Dictionary< string, string > parameters = new Dictionary< string, string >();
			System.Random randGen = new System.Random();
			parameters.Add( "rand", string.Empty + randGen.Next( 0, 1000 ) );
			parameters.Add( "locationId", string.Empty + locationId );
			string requestString = "quests/travelTo";

			gameServerCommunicator.ProcessJSONHttpQuery( requestString, parameters, ProcessTravelToLocationResponse );
		}

		protected virtual void ProcessTravelToLocationResponse( Response response )
		{
			// Updates the same fields as the quest-screen handler but calls ShowNewLocation, not
			// SwitchToQuestScreen. Location buttons, the deck list and event listeners are
			// therefore left as they are, and only the background, quests and selection are
			// rebuilt.
			questScreenData = null;
			if( !CheckResponseError< ShowQuestScreenVo >( response, out questScreenData ) )
			{
				currentLocation = questScreenData.data.currentLocationVo;
				locations = questScreenData.data.locations;
				lastNotOptionalQuestOrderValue = questScreenData.data.lastNotOptionalQuestOrderValue;

				CheckIfTutorialButtonIsShown( questScreenData.data.currentLocationVo.id );

				ShowNewLocation();
			}
		}

		///////////////////////////////////////
		// setAsAttackDeck
		///////////////////////////////////////
		protected void ProcessSetAttackDeckResponse( Response response )
		{
			// After the server accepts the new attack deck, the deck images are refreshed to show
			// the active one.
			SetAsAttackDeckVo setAsAttackDeckVo = null;
			if( !CheckResponseError< SetAsAttackDeckVo >( response, out setAsAttackDeckVo ) )
			{
				UpdateSelectedDeck();
			}
		}

		/// <summary>
		/// Returns false only when this controller is active and the incoming menu event is
		/// MENU_QUESTS. Every other case returns true.
		/// </summary>
		public override bool ProcessMenuSceneChange( GlobalEvent comingMenuEvent )
		{
			if( activeController && comingMenuEvent.type == "MENU_QUESTS" )
			{
				return false;
			}

			return true;
		}

		///////////////////////////////////////
		// refreshCaptcha
		///////////////////////////////////////
		protected void RefreshCaptcha()
		{
			// The refresh reply is handled by ProcessAnswerCaptchaResponse, the same handler used
			// for answers, so a new question replaces the old one in place.
			Dictionary< string, string > parameters = new Dictionary< string, string >();
			System.Random randGen = new System.Random();
			parameters.Add( "rand", string.Empty + randGen.Next( 0, 1000 ) );

			string requestString = "quests/refreshCaptcha";

			// The double-click request protection is reset before the query is sent.
			gameServerCommunicator.ResetDoubleClickRequestProtection();

			gameServerCommunicator.ProcessJSONHttpQuery( requestString, parameters, ProcessAnswerCaptchaResponse );
		}

		///////////////////////////////////////
		// answerCaptcha
		///////////////////////////////////////
		protected void ProcessAnswerCaptchaResponse( Response response )
		{
			// If the server still wants a captcha, the new question is shown without moving the
			// panel because false is passed. Otherwise the overlay is hidden. A wrong-answer
			// message is shown in either case.
			AnswerCaptchaVo responseVo = null;
			if( !CheckResponseError< AnswerCaptchaVo >( response, out responseVo ) )
			{
				if( responseVo.data.captchaNeeded )
				{
					CaptchaCryptoTool captchaTool = new CaptchaCryptoTool();
					string decryptedCaptcha = captchaTool.DecryptCaptcha( responseVo.data.captchaQuestion );

					ShowBotCheckOverlay( decryptedCaptcha, false );
				}
				else
				{
					HideBotCheckOverlay();
				}

				if( responseVo.data.wrongAnswer )
				{
					ShowMessage( responseVo.data.message );
				}
			}
		}

		/// <summary>
		/// The typed number goes to the server as answerCode. OnClickButtonSendCaptcha has already
		/// turned unparsable input into 0.
		/// </summary>
		protected void AnswerCaptcha( int answerCode )
		{
			Dictionary< string, string > parameters = new Dictionary< string, string >();
			System.Random randGen = new System.Random();
			parameters.Add( "rand", string.Empty + randGen.Next( 0, 1000 ) );
			parameters.Add( "answerCode", string.Empty + answerCode );

			string requestString = "quests/answerCaptcha";

			gameServerCommunicator.ProcessJSONHttpQuery( requestString, parameters, ProcessAnswerCaptchaResponse );
		}

		///////////////////////////////////////
		// general stuff
		///////////////////////////////////////
		protected void OnTextureLoadComplete( Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject )
		{
			// A null texture returns at once. When the controller is inactive, the use reference
			// taken by LoadTextureAndAddUseReference is released and nothing is displayed.
			if( loadedTexture == null )
			{
				return;
			}

			if( !activeController )
			{
				textureLoader.RemoveUseReference( imageName, this );

				return;
			}

			// The checks are independent ifs, but the ids differ, so at most one branch applies.
			// The three tutorial ids match the strings passed in InitTutorialPopups.
			if( requestIdString == TutorialStepsEnums.QUEST_SCREEN_FIRST.ToString() )
			{
				questsViewBindings.textureTutorialFirstQuestBackground.mainTexture = loadedTexture;
			}

			if( requestIdString == TutorialStepsEnums.QUEST_COMPLETED.ToString() )
			{
				questsViewBindings.textureTutorialQuestCompletingBackground.mainTexture = loadedTexture;
			}

			if( requestIdString == TutorialStepsEnums.QUEST_EPIC_BOSS_UNLOCKED.ToString() )
			{
				questsViewBindings.textureTutorialEpicBackground.mainTexture = loadedTexture;
			}

			if( requestIdString == "LOCATION_BUTTON" )
			{
				// requestIdObject is the button's bindings, passed by InitLocations so that each
				// thumbnail lands on its own button.
				LocationButtonBindings locationButtonBindings = ( LocationButtonBindings )requestIdObject;
				locationButtonBindings.textureLocation.mainTexture = loadedTexture;
				locationButtonBindings.textureLocation.enabled = true;
			}

			if( requestIdString == "QUEST_POPUP" )
			{
				// Example: the player clicks quest A, then quest B before A's image arrives.
				// imageQuestPopup now names B, so A's late texture is released and B's is shown
				// when it arrives.
				if( imageName == imageQuestPopup )
				{
					questPopupViewBindings.textureQuestPopupImage.mainTexture = loadedTexture;
					questPopupViewBindings.textureQuestPopupImage.enabled = true;
				}
				else
				{
					textureLoader.RemoveUseReference( imageName, this );
				}
			}

			if( requestIdString == "QUEST_POPUP_FACTION" )
			{
				questPopupViewBindings.textureIconFaction.mainTexture = loadedTexture;
				questPopupViewBindings.textureIconFaction.enabled = true;
			}

			if( requestIdString == "LOCATION_BACKGROUND" )
			{
				if( imageName == imageToLoadLocationBackground )
				{
					// The old background's reference is released before the new name is recorded;
					// doing it afterwards would release the texture just loaded. Render queues are
					// then re-sorted.
					ClearLocationBackgroundImageTexture();

					imageAlreadyLoadedLocationBackground = imageToLoadLocationBackground;
					imageToLoadLocationBackground = null;

					questsViewBindings.textureImageBackground.mainTexture = loadedTexture;

					CustomUIParticleSorter.SortAllRenderQueueValues( true );
				}
				else
				{
					textureLoader.RemoveUseReference( imageName, this );
				}
			}
		}

		///////////////////////////////////////
		// methods to init different parts of the view
		///////////////////////////////////////
		protected virtual void ShowNewLocation()
		{
			// InitViewAndLocationBackground also clears the quest panel, so it must run before
			// InitQuests adds the new buttons. The progress bar is computed from the new
			// location's quests.
			InitViewAndLocationBackground();

			InitQuests();

			UpdateCurrentLocation();

			radialMenuHelper.UpdateLocationData( currentLocation );
			radialMenuHelper.UpdateProgressBarModel( CalcQuestProgress(), false );

			CheckCurrentFactionAchievement();
		}

		/// <summary>
		/// Full build used after a showQuestScreen reply. Listener registration uses += and runs
		/// once per such reply. Tutorial popups are chosen after the quests are known, because step
		/// checks read the quest list.
		/// </summary>
		protected virtual void SwitchToQuestScreen()
		{
			InitViewAndLocationBackground();

			InitLocations();

			UpdateCurrentLocation();

			InitQuests();

			InitDeckList( questScreenData.data.ownedDecks );

			AddEventListener();
			AddBotCheckEventListeners();

			InitTutorialPopups();

			CheckCurrentFactionAchievement();

			CheckAllQuestAchievements();
		}

		/// <summary>
		/// The replay-tutorial button is shown only in the location with id 1. There, the "click
		/// first quest" label is shown while the player's xp is 0 and hidden otherwise.
		/// </summary>
		private void CheckIfTutorialButtonIsShown( int locationId )
		{
			if( currentLocation.id == 1 )
			{
				NGUITools.SetActive( questsViewBindings.buttonReplayTutorial.gameObject, true );

				if( playerDataStorageVo.playerServerVo.xp == 0 )
				{
					NGUITools.SetActive( questsViewBindings.labelClickFirstQuest.gameObject, true );
				}
				else
				{
					NGUITools.SetActive( questsViewBindings.labelClickFirstQuest.gameObject, false );
				}
			}
			else
			{
				NGUITools.SetActive( questsViewBindings.buttonReplayTutorial.gameObject, false );
			}
		}

		/// <summary>
		/// Checks player-number achievements and the faction achievements of the current location's
		/// faction id and level value.
		/// </summary>
		protected void CheckCurrentFactionAchievement()
		{
			achievementManager.CheckPlayerNumberAchievements( playerDataStorageVo.playerServerVo );
			achievementManager.CheckFactionAchievements( questScreenData.data.currentLocationVo.factionId, questScreenData.data.currentLocationVo.factionLevelValue );
		}

		/// <summary>
		/// Skipped when the manager is inactive or the server sent no completed-quest list.
		/// </summary>
		protected void CheckAllQuestAchievements()
		{
			if( achievementManager.IsActive() && questScreenData.data.allCompletedQuestIds != null )
			{
				achievementManager.CheckQuestAchievements( questScreenData.data.allCompletedQuestIds );
			}
		}

		/// <summary>
		/// Steps 30, 40 and 50 form an else-if chain, so at most one popup appears per call. A
		/// later step is never examined until the earlier one is saved. Each shown step is saved so
		/// it is not repeated.
		/// </summary>
		protected void InitTutorialPopups()
		{
			string bundlePath = GlobalAppSettings.GetBundleDefaultPath() + "/tutorialOneTime";
			string translatedBundleFileName = null;

			if( !playerDataStorageVo.tutorialSteps.Contains( 30 ) )
			{
				translatedBundleFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( "quest_first.jpg" );
				textureLoader.LoadTextureAndAddUseReference( bundlePath, translatedBundleFileName, this, TutorialStepsEnums.QUEST_SCREEN_FIRST.ToString(), null, OnTextureLoadComplete );

				NGUITools.SetActive( questsViewBindings.panelTutorialFirstQuest.gameObject, true );

				SaveTutorialStep( 30 );
			}
			else
			if( !playerDataStorageVo.tutorialSteps.Contains( 40 ) )
			{
				// Step 40 requires some unlocked quest above level 1.
				bool alreadyOneQuestCompletedAtLeastOnce = false;
				foreach( QuestDataVo currentQuest in questScreenData.data.quests  )
				{
					if( !currentQuest.isLocked && currentQuest.questLevel > 1 )
					{
						alreadyOneQuestCompletedAtLeastOnce = true;
					}
				}

				if( alreadyOneQuestCompletedAtLeastOnce )
				{
					translatedBundleFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( "quest_complete.jpg" );
					textureLoader.LoadTextureAndAddUseReference( bundlePath, translatedBundleFileName, this, TutorialStepsEnums.QUEST_COMPLETED.ToString(), null, OnTextureLoadComplete );

					NGUITools.SetActive( questsViewBindings.panelTutorialQuestCompleting.gameObject, true );

					SaveTutorialStep( 40 );
				}
			}
			else
			if( !playerDataStorageVo.tutorialSteps.Contains( 50 ) )
			{
				// Step 50 requires any optional quest to be unlocked.
				bool epicQuestUnlocked = false;
				foreach( QuestDataVo currentQuest in questScreenData.data.quests )
				{
					if( currentQuest.isOptional && !currentQuest.isLocked )
					{
						epicQuestUnlocked = true;
					}
				}

				if( epicQuestUnlocked )
				{
					translatedBundleFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( "quest_epic_bosses.jpg" );
					textureLoader.LoadTextureAndAddUseReference( bundlePath, translatedBundleFileName, this, TutorialStepsEnums.QUEST_EPIC_BOSS_UNLOCKED.ToString(), null, OnTextureLoadComplete );

					NGUITools.SetActive( questsViewBindings.panelTutorialEpicQuest.gameObject, true );

					SaveTutorialStep( 50 );
				}
			}
		}

		/// <summary>
		/// Each panel is null-checked before it is deactivated.
		/// </summary>
		protected void HideAllTutorialPopups()
		{
			if( questsViewBindings.panelTutorialEpicQuest != null )
			{
				NGUITools.SetActive( questsViewBindings.panelTutorialEpicQuest.gameObject, false );
			}
			if( questsViewBindings.panelTutorialQuestCompleting != null )
			{
				NGUITools.SetActive( questsViewBindings.panelTutorialQuestCompleting.gameObject, false );
			}
			if( questsViewBindings.panelTutorialFirstQuest != null )
			{
				NGUITools.SetActive( questsViewBindings.panelTutorialFirstQuest.gameObject, false );
			}
		}

		/// <summary>
		/// The quest panel is always cleared. The background load is skipped when the translated
		/// file name equals the one already displayed. Example: two locations that share one
		/// background image keep the current texture and its single reference.
		/// </summary>
		protected virtual void InitViewAndLocationBackground()
		{
			ClearQuestPanel();

			string bundleFileName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( currentLocation.unityImageQuestBackgroundHd );
			if( bundleFileName == imageAlreadyLoadedLocationBackground )
			{
				return;
			}

			imageToLoadLocationBackground = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( currentLocation.unityImageQuestBackgroundHd );
			textureLoader.LoadTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath() + "/locations", imageToLoadLocationBackground, this, "LOCATION_BACKGROUND", null, OnTextureLoadComplete );
		}

		/// <summary>
		/// Creates one button per location, placed 398 units apart on x. Locked locations show the
		/// lock sprite and a disabled button. Each thumbnail loads with the bindings as the request
		/// object.
		/// </summary>
		protected void InitLocations()
		{
			int locationItemNumber = 0;
			int scrollToItemNumber = 0;

			foreach( LocationDataVo locationDataVo in locations )
			{
				GameObject locationButton = NGUITools.AddChild( questsViewBindings.panelLocations.gameObject, questsViewBindings.prefabLocationButton );
				AddMouseWheelListener( locationButton );

				LocationButtonBindings locationButtonBindings = locationButton.GetComponentInChildren< LocationButtonBindings >();

				locationButtonBindings.labelLocation.text = locationDataVo.name;
				locationButtonBindings.locationId = locationDataVo.id;

				NGUITools.SetActive( locationButtonBindings.spriteLocked.gameObject, locationDataVo.locked );
				locationButtonBindings.buttonLocation.isEnabled = !locationDataVo.locked;
				if( locationDataVo.id == currentLocation.id )
				{
					NGUITools.SetActive( locationButtonBindings.spriteSelected.gameObject, true );
					NGUITools.SetActive( locationButtonBindings.labelLocation.gameObject, true );
				}
				else
				{
					NGUITools.SetActive( locationButtonBindings.spriteSelected.gameObject, false );
					NGUITools.SetActive( locationButtonBindings.labelLocation.gameObject, false );
				}

				// init locationButton background
				locationButtonBindings.textureLocation.enabled = false;
				locationButtonBindings.imageName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( locationDataVo.imageTravel );
				textureLoader.LoadTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath() + "/locations", locationButtonBindings.imageName, this, "LOCATION_BUTTON", locationButtonBindings, OnTextureLoadComplete );

				locationButton.transform.localPosition = new Vector3( 398 * locationItemNumber, 0, 0 );

				UIEventListener.Get( locationButton.gameObject ).onClick += OnClickLocationButton;
				UIEventListener.Get( locationButton.gameObject ).onPress += OnPressLocationButton;

				// The counter is incremented before the match check, so scrollToItemNumber is the
				// 1-based position of the current location.
				locationItemNumber++;

				if( locationDataVo.id == currentLocation.id )
				{
					scrollToItemNumber = locationItemNumber;
				}
			}

			// With more than four buttons, minX = maxX - (n - 4) * 398 + 60. Example: n = 6 and
			// maxX = 0 gives minX = -736. With four or fewer, both bounds are equal and dragging
			// is disabled.
			clickAndDragContainerLocations.containerMaxX = questsViewBindings.panelLocations.transform.localPosition.x;
			if( locationItemNumber > 4 )
			{
				clickAndDragContainerLocations.containerMinX = clickAndDragContainerLocations.containerMaxX - ( locationItemNumber - 4 ) * 398 + 60;
			}
			else
			{
				clickAndDragContainerLocations.containerMinX = clickAndDragContainerLocations.containerMaxX;
				clickAndDragContainerLocations.horizontalContainerDraggingEnabled = false;
			}

			// If the current location is beyond the fourth button, the container starts shifted
			// left by (k - 4) * 398, scaled by its x scale. Example: the 6th location shifts it by
			// 796 * scale.
			if( scrollToItemNumber > 4 )
			{
				clickAndDragContainerLocations.transform.localPosition = new Vector2( clickAndDragContainerLocations.transform.localPosition.x - ( ( scrollToItemNumber - 4 ) * 398 ) * clickAndDragContainerLocations.transform.localScale.x, clickAndDragContainerLocations.transform.localPosition.y );
			}
		}

		/// <summary>
		/// Marks the button whose locationId equals the current location as selected and shows its
		/// label; every other button is unmarked. The location description is shown when it is
		/// non-null, and the description background is hidden otherwise.
		/// </summary>
		protected void UpdateCurrentLocation()
		{
			UIWidget[] uiWidgets = questsViewBindings.panelLocations.gameObject.GetComponentsInChildren< UIWidget >();

			foreach( UIWidget currentWidget in uiWidgets )
			{
				LocationButtonBindings locationButtonBindings = currentWidget.GetComponentInChildren< LocationButtonBindings >();
				if( locationButtonBindings != null )
				{
					if( locationButtonBindings.locationId == currentLocation.id )
					{
						NGUITools.SetActive( locationButtonBindings.spriteSelected.gameObject, true );
						NGUITools.SetActive( locationButtonBindings.labelLocation.gameObject, true );
					}
					else
					{
						NGUITools.SetActive( locationButtonBindings.spriteSelected.gameObject, false );
						NGUITools.SetActive( locationButtonBindings.labelLocation.gameObject, false );
					}
				}
			}

			if( currentLocation.description != null )
			{
				questsViewBindings.labelLocationDescription.text = currentLocation.description;
				NGUITools.SetActive( questsViewBindings.backgroundDescription.gameObject, true );
			}
			else
			{
				questsViewBindings.labelLocationDescription.text = string.Empty;
				NGUITools.SetActive( questsViewBindings.backgroundDescription.gameObject, false );
			}
		}

		/// <summary>
		/// Returns a 0–100 percent; an empty quest list gives 0. Each non-optional quest is worth
		/// 1/n, split into three level thirds: ((level - 1) + progress) / 3. Optional quests are
		/// worth progress / n. Progress per quest is capped at 1. Non-optional quests with a level
		/// outside 1–3 add nothing.
		/// </summary>
		protected int CalcQuestProgress()
		{
			int numQuests = questScreenData.data.quests.Length;
			if( numQuests == 0 )
			{
				return 0;
			}

			// compute quest weights
			float lvl1Weight = 1.0f / numQuests / 3;
			float lvl3Weight = 1.0f / numQuests;
			float finalQuestProgress = 0;

			// Example with three quests: a level-2 quest half done gives 1.5/9 ≈ 0.167, a fully
			// done optional quest 1/3 ≈ 0.333, and a level-1 quest not started 0. The sum of 0.5
			// returns 50.
			foreach( QuestDataVo questDataVo in questScreenData.data.quests )
			{
				float progress = Math.Min( 1, ( ( float )( 1.0f * questDataVo.numSuccessfulQuests / questDataVo.numRequiredSuccessfulQuests ) ) );

				if( questDataVo.isOptional )
				{
					finalQuestProgress += progress * lvl3Weight;
				}
				else if( questDataVo.questLevel == 1 )
				{
					finalQuestProgress += progress * lvl1Weight;
				}
				else if( questDataVo.questLevel == 2 )
				{
					finalQuestProgress += ( 1 + progress ) * lvl1Weight;
				}
				else if( questDataVo.questLevel == 3 )
				{
					finalQuestProgress += ( 2 + progress ) * lvl1Weight;
				}
			}

			// Math.Round without a mode rounds midpoints to the nearest even integer.
			return ( int )Math.Round( finalQuestProgress * 100 );
		}

		protected virtual void InitQuests()
		{
			AddQuestButtonsAndLines( questScreenData.data.quests );
		}

		/// <summary>
		/// Empty hook, called once for each quest as its button is added.
		/// </summary>
		protected virtual void AddCollectRaidLootButtons( QuestDataVo quest )
		{
		}

		/// <summary>
		/// Quest buttons are placed at (x * 1.5 + 100, -y * 1.5) and kept hidden until
		/// DelayedShowQuestElements shows them. Non-optional quests add a line point 20 units above
		/// their position, in quest order.
		/// </summary>
		protected void AddQuestButtonsAndLines( QuestDataVo[] quests )
		{
			CustomList< Vector3 > linePositions = new CustomList< Vector3 >();

			foreach( QuestDataVo currentQuest in quests )
			{
				GameObject roundButton = NGUITools.AddChild( questsViewBindings.panelQuests.gameObject, questsViewBindings.prefabQuestRoundButton );
				QuestButtonBindings questButtonBindings = roundButton.GetComponentInChildren< QuestButtonBindings >();
				NGUITools.SetActive( roundButton.gameObject, false );
				questButtonBindings.SetQuestData( currentQuest, textureLoader );

				roundButton.transform.localPosition = new Vector3( currentQuest.x * 1.5f + 100, -( currentQuest.y * 1.5f ), 0 );

				UIEventListener.Get( questButtonBindings.gameObject ).onClick += OnClickQuestButton;

				if( !currentQuest.isOptional )
				{
					linePositions.Add( new Vector3( roundButton.transform.localPosition.x, roundButton.transform.localPosition.y + 20, roundButton.transform.localPosition.z ) );
				}

				// Only the last non-optional quest, in a location with a next unlocked location
				// (id not -1), gets an extra line point 325 units to the right plus the
				// next-region label and arrow button.
				if( currentQuest.orderValue == lastNotOptionalQuestOrderValue && currentLocation.nextUnlockedLocationId != -1 )
				{
					linePositions.Add( new Vector3( roundButton.transform.localPosition.x + 325, roundButton.transform.localPosition.y + 20, roundButton.transform.localPosition.z ) );

					nextRegionLabel = AddLabel( questsViewBindings.panelQuests.gameObject, G.GetMessageText( "quests.nextRegion" ), ( int )Math.Floor( roundButton.transform.localPosition.x + 100 ), ( int )Math.Floor( roundButton.transform.localPosition.y + 70 ), 160, 30, 70, UIWidget.Pivot.Right );

					GameObject buttonRightArrow = NGUITools.AddChild( questsViewBindings.panelQuests.gameObject, questsViewBindings.prefabRightArrowButton );
					buttonRightArrow.transform.localPosition = new Vector2( roundButton.transform.localPosition.x + 300, roundButton.transform.localPosition.y + 70 );

					nextRegionButton = buttonRightArrow.gameObject.GetComponentsInChildren< UIButton >( true )[ 0 ];

					UIEventListener.Get( nextRegionButton.gameObject ).onClick += OnClickButtonNextRegion;
				}

				AddCollectRaidLootButtons( currentQuest );
			}

			NGUITools.SetActive( questsViewBindings.lineRenderQuests.gameObject, false );

			LineRenderer linerenderes = questsViewBindings.lineRenderQuests.GetComponent< LineRenderer >();
			// Each point becomes two vertices, 20 units left and right of it, so the strip runs
			// through the points in order. Example: points at x = 100 and x = 250 give vertices at
			// 80, 120, 230 and 270.
			linerenderes.SetVertexCount( linePositions.Count * 2 );

			for( int i = 0; i < linePositions.Count; i++ )
			{
				linerenderes.SetPosition( 2 * i, new Vector3( linePositions[ i ].x - 20, linePositions[ i ].y, linePositions[ i ].z ) );
				linerenderes.SetPosition( 2 * i + 1, new Vector3( linePositions[ i ].x + 20, linePositions[ i ].y, linePositions[ i ].z ) );
			}

			questsViewBindings.StartCoroutine( DelayedShowQuestElements() );
		}

		/// <summary>
		/// After 0.3 seconds, shows each quest button's outerContainer, including inactive ones,
		/// and then the line. Render queues are re-sorted only once the background has a material.
		/// </summary>
		protected IEnumerator DelayedShowQuestElements()
		{
			yield return new WaitForSeconds( .3f );

			QuestButtonBindings[] questButtons = questsViewBindings.panelQuests.gameObject.GetComponentsInChildren< QuestButtonBindings >( true );
			foreach( QuestButtonBindings button in questButtons )
			{
				NGUITools.SetActive( button.outerContainer, true );
			}

			NGUITools.SetActive( questsViewBindings.lineRenderQuests.gameObject, true );

			if( questsViewBindings.textureImageBackground.material != null )
			{
				CustomUIParticleSorter.SortAllRenderQueueValues( false );
			}
		}

		/// <summary>
		/// Does nothing if no popup image was requested. Setting the field to null makes a repeat
		/// call harmless.
		/// </summary>
		protected void ClearQuestPopupBackgroundTexture()
		{
			if( imageQuestPopup != null )
			{
				questPopupViewBindings.textureQuestPopupImage.enabled = false;
				textureLoader.RemoveUseReference( imageQuestPopup, this );
				imageQuestPopup = null;
			}
		}

		/// <summary>
		/// Removes every use reference this controller holds in the loader, not only those of
		/// tutorial images.
		/// </summary>
		protected void ClearTutorialBackgroundTexture()
		{
			textureLoader.RemoveAllUseReferencesForObject( this );
		}

		/// <summary>
		/// Virtual so that subclasses can clear more background textures than the single image.
		/// </summary>
		protected virtual void ClearLocationBackgroundAllTextures()
		{
			ClearLocationBackgroundImageTexture();
		}

		protected void ClearLocationBackgroundImageTexture()
		{
			if( imageAlreadyLoadedLocationBackground != null )
			{
				textureLoader.RemoveUseReference( imageAlreadyLoadedLocationBackground, this );
				imageAlreadyLoadedLocationBackground = null;
			}
		}

		/// <summary>
		/// Object.Destroy is deferred to the end of the frame, so imageName can still be read
		/// afterwards to release each thumbnail's reference.
		/// </summary>
		protected void ClearLocationButtons()
		{
			LocationButtonBindings[] locationButtons = questsViewBindings.panelLocations.gameObject.GetComponentsInChildren< LocationButtonBindings >();

			foreach( LocationButtonBindings locationButton in locationButtons )
			{
				UnityEngine.Object.Destroy( locationButton.gameObject );
				locationButton.textureLocation = null;

				textureLoader.RemoveUseReference( locationButton.imageName, this );
			}
		}

		/// <summary>
		/// Disposes every quest button, including inactive ones, and destroys the next-region label
		/// and arrow when they exist.
		/// </summary>
		protected virtual void ClearQuestPanel()
		{
			QuestButtonBindings[] questBindings = questsViewBindings.panelQuests.gameObject.GetComponentsInChildren< QuestButtonBindings >( true );

			foreach( QuestButtonBindings questBinding in questBindings )
			{
				questBinding.DisposeTextureAndGameObject();
			}

			if( nextRegionLabel != null )
			{
				NGUITools.Destroy( nextRegionLabel.gameObject );
			}
			if( nextRegionButton != null )
			{
				NGUITools.Destroy( nextRegionButton.gameObject );
			}
		}

		/// <summary>
		/// The first deck marked as attack deck becomes the selection and its name is shown. If
		/// none is marked, null is passed and the label keeps its text.
		/// </summary>
		protected void InitDeckList( DeckDataVo[] ownedDecks )
		{
			DeckDataVo selectedDeckVo = null;

			foreach( DeckDataVo ownedDeck in ownedDecks )
			{
				if( ownedDeck.isAttackDeck )
				{
					selectedDeckVo = ownedDeck;
					questsViewBindings.labelCurrentDeckName.text = ownedDeck.name;
					break;
				}
			}

			InitDeckList( ownedDecks, selectedDeckVo, OnClickSelectedDeck, false );
		}

		/// <summary>
		/// Registers glass pane, popup click and hover, the three tutorial continue buttons and
		/// backgrounds, tutorial replay, deck drag and mouse-wheel handlers. The whole quest popup
		/// object is the click target that starts a quest.
		/// </summary>
		protected virtual void AddEventListener()
		{
			UIEventListener.Get( globalGUIElementsViewbindings.spriteGlassPane.gameObject ).onClick += OnClickGlassPane;
			UIEventListener.Get( questPopupViewBindings.gameObject ).onClick += OnClickButtonDoQuest;
			UIEventListener.Get( questPopupViewBindings.gameObject ).onHover += OnHoverButtonDoQuest;

			UIEventListener.Get( questsViewBindings.buttonTutorialContinue.gameObject ).onClick += OnClickButtonTutorialContinue;
			UIEventListener.Get( questsViewBindings.buttonTutorialContinue2.gameObject ).onClick += OnClickButtonTutorialContinue;
			UIEventListener.Get( questsViewBindings.buttonTutorialContinue3.gameObject ).onClick += OnClickButtonTutorialContinue;

			UIEventListener.Get( questsViewBindings.textureTutorialEpicBackground.gameObject ).onClick += OnClickButtonTutorialContinue;
			UIEventListener.Get( questsViewBindings.textureTutorialFirstQuestBackground.gameObject ).onClick += OnClickButtonTutorialContinue;
			UIEventListener.Get( questsViewBindings.textureTutorialQuestCompletingBackground.gameObject ).onClick += OnClickButtonTutorialContinue;

			UIEventListener.Get( questsViewBindings.buttonReplayTutorial.gameObject ).onClick += OnClickButtonStartTutorial;

			ClickAndDragContainer containerDecks = questsViewBindings.panelDecksContent.GetComponent< ClickAndDragContainer >();
			containerDecks.onContainerHorizontalDragPositionChange += OnDeckContainerHorizontalDragPositionChange;
			containerDecks.onContainerHorizontalDragComplete += OnDeckContainerHorizontalDragComplete;

			MouseWheelScrollListener mouseWheelScrollListenerLocations = questsViewBindings.panelMouseWheelEvents.GetComponentsInChildren< MouseWheelScrollListener >( true )[ 0 ];
			mouseWheelScrollListenerLocations.onContainerScrollChange += OnMouseWheelChanged;
		}

		/// <summary>
		/// The ten digit buttons and the clear button share one handler, which tells them apart by
		/// sender.
		/// </summary>
		protected virtual void AddBotCheckEventListeners()
		{
			UIEventListener.Get( botCheckViewBindings.buttonNumber0.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber1.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber2.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber3.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber4.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber5.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber6.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber7.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber8.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumber9.gameObject ).onClick += OnClickButtonBotCheckNumber;
			UIEventListener.Get( botCheckViewBindings.buttonNumberClear.gameObject ).onClick += OnClickButtonBotCheckNumber;

			UIEventListener.Get( botCheckViewBindings.buttonRefreshCaptcha.gameObject ).onClick += OnClickButtonRefreshCaptcha;
			UIEventListener.Get( botCheckViewBindings.buttonSendCaptcha.gameObject ).onClick += OnClickButtonSendCaptcha;
		}

		/// <summary>
		/// Removes this handler from the replay button before delegating, so that further clicks on
		/// it do not reach this handler again.
		/// </summary>
		protected override void OnClickButtonStartTutorial( GameObject sender )
		{
			UIEventListener.Get( questsViewBindings.buttonReplayTutorial.gameObject ).onClick -= OnClickButtonStartTutorial;

			base.OnClickButtonStartTutorial( sender );
		}

		///////////////////////////////////////
		// event handler
		///////////////////////////////////////
		protected void OnClickButtonBotCheckNumber( GameObject sender )
		{
			if( sender == botCheckViewBindings.buttonNumberClear.gameObject )
			{
				botCheckViewBindings.labelAnswer.text = string.Empty;
			}
			if( sender == botCheckViewBindings.buttonNumber0.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "0";
			}
			if( sender == botCheckViewBindings.buttonNumber1.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "1";
			}
			if( sender == botCheckViewBindings.buttonNumber2.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "2";
			}
			if( sender == botCheckViewBindings.buttonNumber3.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "3";
			}
			if( sender == botCheckViewBindings.buttonNumber4.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "4";
			}
			if( sender == botCheckViewBindings.buttonNumber5.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "5";
			}
			if( sender == botCheckViewBindings.buttonNumber6.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "6";
			}
			if( sender == botCheckViewBindings.buttonNumber7.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "7";
			}
			if( sender == botCheckViewBindings.buttonNumber8.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "8";
			}
			if( sender == botCheckViewBindings.buttonNumber9.gameObject )
			{
				botCheckViewBindings.labelAnswer.text += "9";
			}
		}

		protected void OnClickButtonRefreshCaptcha( GameObject sender )
		{
			RefreshCaptcha();
		}

		/// <summary>
		/// Empty, non-numeric or out-of-range text fails TryParse and is sent as 0.
		/// </summary>
		protected void OnClickButtonSendCaptcha( GameObject sender )
		{
			int answerCode;
			bool result = int.TryParse( botCheckViewBindings.labelAnswer.text, out answerCode );
			if( !result )
			{
				answerCode = 0;
			}

			AnswerCaptcha( answerCode );
		}

		///////////////////////////////////////
		// resource clearing
		///////////////////////////////////////
		public override void ClearRessourcesBeforeSceneUnload()
		{
			UnityEngine.Object.Destroy( questsViewBindings.lineRenderQuests );

			// - location buttons
			ClearLocationButtons();

			// - quest panel
			ClearQuestPanel();

			// - quest popup
			// - tutorial
			// - location images
			ClearLocationBackgroundAllTextures();
			ClearQuestPopupBackgroundTexture();
			ClearTutorialBackgroundTexture();

			// prefabs
			questsViewBindings.prefabLocationButton = null;
			questsViewBindings.prefabQuestRoundButton = null;
			questsViewBindings.prefabFactionRewardCard = null;

			questScreenData = null;

			base.ClearRessourcesBeforeSceneUnload();
		}

		///////////////////////////////////////
		// deck selection
		///////////////////////////////////////
		protected void UpdateSelectedDeck()
		{
			DeckImageBindings[] allDecksBindings = questsViewBindings.panelDecksContent.GetComponentsInChildren< DeckImageBindings >( true );

			UpdateActiveDeck( allDecksBindings );
		}

		/// <summary>
		/// Shows the glass pane and tweens the popup in from the top, offset 300 units left.
		/// </summary>
		public virtual void ShowQuestPopup()
		{
			ShowGlassPane();

			Vector3 moveCorrection = new Vector3( -300.0f, 0.0f, 0.0f );
			TweenInPanelFromTop( questsViewBindings.panelQuestInfoPopup.gameObject, moveCorrection );
		}

		/// <summary>
		/// Disposes the meshes of reward and loot cards so that the next popup starts empty.
		/// </summary>
		public void HideQuestPopup()
		{
			NGUITools.SetActive( questsViewBindings.panelQuestInfoPopup.gameObject, false );

			RemoveAllRewardCards();
			RemoveBigMaximizedCard();
		}

		/// <summary>
		/// Same entry as the quest popup, but offset 100 units up.
		/// </summary>
		public void ShowFactionRewardsPopup()
		{
			ShowGlassPane();

			Vector3 moveCorrection = new Vector3( 0.0f, 100.0f, 0.0f );
			TweenInPanelFromTop( questsViewBindings.panelFactionRewardsPopup.gameObject, moveCorrection );
		}

		/// <summary>
		/// Faction cards are removed before the panel is deactivated.
		/// </summary>
		public void HideFactionRewardsPopup()
		{
			RemoveAllFactionRewardCards();
			RemoveBigMaximizedCard();

			NGUITools.SetActive( questsViewBindings.panelFactionRewardsPopup.gameObject, false );
		}

		/// <summary>
		/// Disposes and drops the card meshes in both the reward and the loot panels, including
		/// inactive ones.
		/// </summary>
		protected void RemoveAllRewardCards()
		{
			SmallCardViewBindings[] childrenBindings = questPopupViewBindings.panelRewards.GetComponentsInChildren< SmallCardViewBindings >( true );

			foreach( SmallCardViewBindings childBinding in childrenBindings )
			{
				childBinding.cardMeshVo.DisposeMeshes();
				childBinding.cardMeshVo = null;
			}

			SmallCardViewBindings[] childrenLootBindings = questPopupViewBindings.panelLoot.GetComponentsInChildren< SmallCardViewBindings >( true );

			foreach( SmallCardViewBindings childBinding in childrenLootBindings )
			{
				childBinding.cardMeshVo.DisposeMeshes();
				childBinding.cardMeshVo = null;
			}
		}

		/// <summary>
		/// Faction reward cards have their meshes disposed, and then their card objects are
		/// destroyed.
		/// </summary>
		protected void RemoveAllFactionRewardCards()
		{
			SmallCardViewBindings[] childrenBindings = questsViewBindings.panelFactionRewardsPopup.GetComponentsInChildren< SmallCardViewBindings >( true );

			foreach( SmallCardViewBindings childBinding in childrenBindings )
			{
				childBinding.cardMeshVo.DisposeMeshes();
				childBinding.cardMeshVo = null;
			}

			FactionCardViewBindings[] factionChildrenBindings = questsViewBindings.panelFactionRewardsPopup.GetComponentsInChildren< FactionCardViewBindings >( true );

			foreach( FactionCardViewBindings factionChildrenBinding in factionChildrenBindings )
			{
				UnityEngine.Object.Destroy( factionChildrenBinding.gameObject );
			}
		}

		/// <summary>
		/// Runs the base hiding first, then the popups of this screen. HideDecks also hides the
		/// glass pane and restores the menu bars.
		/// </summary>
		public override void HideAllPopups()
		{
			base.HideAllPopups();

			HideFactionRewardsPopup();
			HideQuestPopup();
			HideAllTutorialPopups();
			HideDecks( ANIMATION_TIME_DECKS, MOVED_PIXELS_X_DECKS_PVP_AND_QUESTS );
		}

		public void HideAllPopupsAndGlassPane()
		{
			HideAllPopups();
			HideGlassPane();
		}

		/// <summary>
		/// While decks are open, the glass pane is shown and the menu's top bars and middle button
		/// are turned off. HideDecks below restores the same menu set used in ActivateController.
		/// </summary>
		protected override void ShowDecks( float animationTime, int movedPixelsX )
		{
			base.ShowDecks( animationTime, movedPixelsX );
			ShowGlassPane();

			radialMenuHelper.EnableMenu( MenuTopBars.NONE, MenuMiddleButton.NONE );
		}

		protected override void HideDecks( float animationTime, int movedPixelsX )
		{
			base.HideDecks( animationTime, movedPixelsX );
			HideGlassPane();

			radialMenuHelper.EnableMenu( MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON );
		}

		/// <summary>
		/// Restores the progress and faction menu after a maximised card closes.
		/// OnClickSmallCardMobile turns that menu off again.
		/// </summary>
		protected override void RemoveBigMaximizedCard()
		{
			base.RemoveBigMaximizedCard();

			radialMenuHelper.EnableMenu( MenuTopBars.PROGRESS_AND_LEVEL, MenuMiddleButton.MIDDLE_FACTION_BUTTON );
		}

		/// <summary>
		/// Returns early when no bot-check bindings exist.
		/// </summary>
		protected void HideBotCheckOverlay()
		{
			if( botCheckViewBindings == null )
			{
				return;
			}

			NGUITools.SetActive( botCheckViewBindings.panelBotCheck.gameObject, false );
		}

		/// <summary>
		/// Varies the question's layout on each call. Next(-120, -25) gives an x from -120 to -26.
		/// The font size is 25 to 54, or fixed at 50 on Android and iPhone. Next(1, 4) yields 1 to
		/// 3, picking bold, bold italic or italic.
		/// </summary>
		protected void ShowBotCheckOverlay( string currentQuestion, bool randomPosition )
		{
			botCheckViewBindings.labelAnswer.text = string.Empty;
			System.Random randGen = new System.Random();

			// question
			botCheckViewBindings.labelQuestion.text = currentQuestion;

			Vector3 questionPosition = botCheckViewBindings.labelQuestion.transform.localPosition;
			questionPosition.x = randGen.Next( -120, -25 );
			botCheckViewBindings.labelQuestion.transform.localPosition = questionPosition;

			botCheckViewBindings.labelQuestion.fontSize = randGen.Next( 30 ) + 25;
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
			{
				botCheckViewBindings.labelQuestion.fontSize = 50;
			}

			int fontStyleValue = randGen.Next( 1, 4 );
			switch( fontStyleValue )
			{
				case 1:
					botCheckViewBindings.labelQuestion.fontStyle = FontStyle.Bold;
					break;
				case 2:
					botCheckViewBindings.labelQuestion.fontStyle = FontStyle.BoldAndItalic;
					break;
				case 3:
					botCheckViewBindings.labelQuestion.fontStyle = FontStyle.Italic;
					break;
				case 4:
				default:
					botCheckViewBindings.labelQuestion.fontStyle = FontStyle.Normal;
					break;
			}

			int fontValue = randGen.Next( 1, 2 );
			switch( fontValue )
			{
				case 1:
					botCheckViewBindings.labelQuestion.trueTypeFont = botCheckViewBindings.labelArial.trueTypeFont;
					break;
				case 2:
				default:
					botCheckViewBindings.labelQuestion.trueTypeFont = botCheckViewBindings.labelTimes.trueTypeFont;
					break;
			}

			// When all three channels are 0.3 or below, green and blue are raised by 0.5. Example:
			// (0.1, 0.2, 0.3) becomes (0.1, 0.7, 0.8).
			Color currentFontColor = new Color( ( float )randGen.NextDouble(), ( float )randGen.NextDouble(), ( float )randGen.NextDouble() );
			if( currentFontColor.r <= 0.3f && currentFontColor.g <= 0.3f && currentFontColor.b <= 0.3f )
			{
				currentFontColor.g += 0.5f;
				currentFontColor.b += 0.5f;
			}
			botCheckViewBindings.labelQuestion.color = currentFontColor;

			// Rotation is a whole number of degrees from -20 to 19 around z.
			int rotationValue = randGen.Next( -20, 20 );
			botCheckViewBindings.labelQuestion.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, rotationValue ) );

			// Panel position is randomised only when true is passed, with x from -600 to 699 and y
			// from 0 to 299. Refreshes and answers keep the current position.
			if( randomPosition )
			{
				int xPosition = randGen.Next( -600, 700 );
				int yPosition = randGen.Next( 300 );
				botCheckViewBindings.panelBotCheck.gameObject.transform.localPosition = new Vector3( xPosition, yPosition, 0.0f );
			}

			NGUITools.SetActive( botCheckViewBindings.panelBotCheck.gameObject, true );
		}

		/// <summary>
		/// The slot and name are updated before the server replies. ProcessSetAttackDeckResponse
		/// then refreshes the deck images.
		/// </summary>
		protected void OnClickSelectedDeck( GameObject deck )
		{
			DeckImageBindings deckImageBindings = deck.GetComponentInChildren< DeckImageBindings >();

			if( deckImageBindings != null )
			{
				newSelectedDeckSlot = deckImageBindings.deckDataVo.slot;
				questsViewBindings.labelCurrentDeckName.text = deckImageBindings.deckDataVo.name;

				SetActiveDeck( deckImageBindings.deckDataVo.slot, ProcessSetAttackDeckResponse );
			}
		}

		/// <summary>
		/// The wheel delta is multiplied by 500 and the result clamped to the container bounds.
		/// Example: a delta of 0.1 moves 50 units. With four or fewer locations both bounds are
		/// equal, so the wheel cannot move the container.
		/// </summary>
		protected override void OnMouseWheelChanged( float delta )
		{
			float newX = clickAndDragContainerLocations.transform.localPosition.x + delta * 500;

			if( newX < clickAndDragContainerLocations.containerMinX )
			{
				newX = clickAndDragContainerLocations.containerMinX;
			}
			if( newX > clickAndDragContainerLocations.containerMaxX )
			{
				newX = clickAndDragContainerLocations.containerMaxX;
			}

			clickAndDragContainerLocations.transform.localPosition = new Vector2( newX, clickAndDragContainerLocations.transform.localPosition.y );
		}

		/// <summary>
		/// While the captcha panel is visible, a quest click opens nothing. The panel's animations
		/// are skipped, its design updated, and it pulses to 1.2 times its scale over 0.3 seconds
		/// and back, the second tween delayed by the first's duration.
		/// </summary>
		protected virtual void OnClickQuestButton( GameObject quest )
		{
			if( botCheckViewBindings != null && botCheckViewBindings.panelBotCheck.gameObject.activeSelf )
			{
				Transform botCheckTransform = botCheckViewBindings.panelBotCheck.gameObject.transform;

				AnimationTool.SkipAnimations( botCheckTransform );

				botCheckViewBindings.panelBotCheck.GetComponent< CustomUIDesignSwitch >().UpdateDesign();

				float duration = 0.3f;
				float originalScale = botCheckTransform.localScale.x;

				HOTween.To( botCheckTransform, duration, new TweenParms().Prop( "localScale", new Vector3( 1.2f * originalScale, 1.2f * originalScale, 1.2f * originalScale ) ).Ease( EaseType.EaseInCubic ) );
				HOTween.To( botCheckTransform, duration, new TweenParms().Prop( "localScale", new Vector3( originalScale, originalScale, originalScale ) ).Ease( EaseType.EaseInCubic ).Delay( duration ) );

				return;
			}

			// Popups are hidden before the new popup is built. A clicked object without quest
			// bindings leaves only that effect.
			HideAllPopups();
			QuestButtonBindings questBinding = quest.GetComponentInChildren< QuestButtonBindings >();
			if( questBinding == null )
			{
				return;
			}

			QuestDataVo currentQuest = questBinding.questData;

			playerDataStorageVo.lastSelectedQuestData = currentQuest;

			if( currentQuest.requiredQuest != null )
			{
				NGUITools.SetActiveSelf( questPopupViewBindings.labelInfo.gameObject, true );
				questPopupViewBindings.labelInfo.text = currentQuest.requiredQuest;
			}
			else
			{
				NGUITools.SetActiveSelf( questPopupViewBindings.labelInfo.gameObject, false );
			}

			// Normal, epic (isOptional) and raid visuals are toggled as separate sets. Level
			// sprites show one per level reached for normal quests. Example: level 2 shows sprites
			// 1 and 2.
			bool isNormalQuest = !currentQuest.isOptional && !currentQuest.isRaidQuest;

			NGUITools.SetActiveSelf( questPopupViewBindings.containerEffectMouseOver.gameObject, false );

			if( currentLocation.id == 1 && playerDataStorageVo.playerServerVo.xp == 0 )
			{
				NGUITools.SetActive( questPopupViewBindings.labelClickFirstQuest.gameObject, true );
			}
			else
			{
				NGUITools.SetActive( questPopupViewBindings.labelClickFirstQuest.gameObject, false );
			}

			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupBase.gameObject, isNormalQuest );
			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupOverlay.gameObject, isNormalQuest );
			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupColorRing.gameObject, isNormalQuest );
			NGUITools.SetActiveSelf( questPopupViewBindings.particleSystemNormalPopup, isNormalQuest );

			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupLevel1.gameObject.gameObject, isNormalQuest && currentQuest.questLevel >= 1 );
			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupLevel2.gameObject.gameObject, isNormalQuest && currentQuest.questLevel >= 2 );
			NGUITools.SetActive( questPopupViewBindings.spriteNormalQuestPopupLevel3.gameObject.gameObject, isNormalQuest && currentQuest.questLevel >= 3 );

			NGUITools.SetActive( questPopupViewBindings.spriteEpicQuestPopupBase.gameObject, currentQuest.isOptional );
			NGUITools.SetActive( questPopupViewBindings.spriteEpicQuestPopupOverlay.gameObject, currentQuest.isOptional );
			NGUITools.SetActive( questPopupViewBindings.spriteEpicQuestPopupColorRing.gameObject, currentQuest.isOptional );
			NGUITools.SetActiveSelf( questPopupViewBindings.particleSystemEpicPopup.gameObject, currentQuest.isOptional );

			NGUITools.SetActive( questPopupViewBindings.spriteRaidQuestPopupBase.gameObject, currentQuest.isRaidQuest );
			NGUITools.SetActive( questPopupViewBindings.spriteRaidQuestPopupOverlay.gameObject, currentQuest.isRaidQuest );
			NGUITools.SetActive( questPopupViewBindings.spriteRaidQuestPopupColorRing.gameObject, currentQuest.isRaidQuest );
			NGUITools.SetActiveSelf( questPopupViewBindings.particleSystemRaidPopup.gameObject, currentQuest.isRaidQuest );

			NGUITools.SetActive( questPopupViewBindings.spriteQuestPopupLockedIcon.gameObject, currentQuest.isLocked );
			// Locked quests show the image at half alpha. The stored isLocked flag also stops
			// OnClickButtonDoQuest from sending checkQuest and suppresses the hover effect.
			if( currentQuest.isLocked )
			{
				questPopupViewBindings.textureQuestPopupImage.alpha = 0.5f;
			}
			else
			{
				questPopupViewBindings.textureQuestPopupImage.alpha = 1.0f;
			}

			// set quest name
			questPopupViewBindings.labelQuestName.text = currentQuest.name;

			// set quest rewards and progress
			questPopupViewBindings.labelNumFactionPoints.text = "+" + currentQuest.rewardFactionPoints;
			questPopupViewBindings.labelNumXp.text = "+" + currentQuest.rewardXp;
			questPopupViewBindings.labelNumPearls.text = "+" + currentQuest.rewardPearls;
			questPopupViewBindings.labelLevel.text = G.GetMessageText( "quests.level" ) + " " + currentQuest.questLevel;
			questPopupViewBindings.labelCompleted.text = currentQuest.numSuccessfulQuests + "/" + currentQuest.numRequiredSuccessfulQuests + " " + G.GetMessageText( "quests.completed" );

			questPopupViewBindings.questId = currentQuest.id;
			questPopupViewBindings.isLocked = currentQuest.isLocked;

			// The previous popup image is released, and imageQuestPopup is set before the load, so
			// OnTextureLoadComplete recognises only this quest's image.
			ClearQuestPopupBackgroundTexture();

			string currentImageName = currentQuest.unityImageBig;

			imageQuestPopup = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( currentImageName );
			textureLoader.LoadTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath() + "/questdecks", imageQuestPopup, this, "QUEST_POPUP", null, OnTextureLoadComplete );

			// The faction icon comes from the current location and is not tracked by name, so any
			// completed QUEST_POPUP_FACTION load is displayed.
			currentImageName = AssetFileNameTranslator.TranslateImageFileNameToBundleFileName( currentLocation.factionUnityImageCyan );

			textureLoader.LoadTextureAndAddUseReference( GlobalAppSettings.GetBundleDefaultPath() + "/factions", currentImageName, this, "QUEST_POPUP_FACTION", null, OnTextureLoadComplete );

			ShowGlassPane();
			ShowQuestPopup();

			// Reward cards go in a row 170 units apart starting at x 550, y 170, moved down 60
			// when blood rubies are shown. Example: with rubies, the second card sits at (720,
			// 110).
			int sameRowsMissingXValue = 0;
			int numberBloodRubiesMissingY = 0;

			if( currentQuest.completionRewardRubies > 0 )
			{
				questPopupViewBindings.labelNumBloodRubies.text = "+" + currentQuest.completionRewardRubies.ToString();
				numberBloodRubiesMissingY = -60;
			}

			NGUITools.SetActive( questPopupViewBindings.labelNumBloodRubies.gameObject, ( currentQuest.completionRewardRubies > 0 ) );
			NGUITools.SetActive( questPopupViewBindings.labelBloodRubies.gameObject, ( currentQuest.completionRewardRubies > 0 ) );
			NGUITools.SetActive( questPopupViewBindings.spriteIconBloodRubies.gameObject, ( currentQuest.completionRewardRubies > 0 ) );

			// add the quest rewards
			if( currentQuest.rewardItemQuantityMap.Keys.Count > 0 || currentQuest.completionRewardRubies > 0 )
			{
				NGUITools.SetActive( questPopupViewBindings.panelRewards.gameObject, true );

				foreach( string cardIdString in currentQuest.rewardItemQuantityMap.Keys )
				{
					int currentCardId = Convert.ToInt32( cardIdString );
					CardServerDataVo currentCard = coreDataStorageVo.GetCardDefinition( currentCardId );

					CardMeshVo currentCardMeshVo = new CardMeshVo( questPopupViewBindings.panelRewards.gameObject, textureLoader, currentCard, "SMALL_CARD_2D_GUI_LAYER", true );
					currentCardMeshVo.showLevel = true;
					currentCardMeshVo.SetDepthValue( 20 );
					currentCardMeshVo.smallCardGameObject.transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );

					currentCardMeshVo.smallCardGameObject.transform.localPosition = new Vector3( sameRowsMissingXValue * 170 + 550, 170 + numberBloodRubiesMissingY, 0 );

					AddSmallCardEventListener( currentCardMeshVo );

					sameRowsMissingXValue++;
				}
			}
			else
			{
				NGUITools.SetActive( questPopupViewBindings.panelRewards.gameObject, false );
			}

			sameRowsMissingXValue = 0;
			// The loot row sits at y -230 and restarts at x 550. The loot panel moves up 400 units
			// when the reward panel is hidden.
			if( currentQuest.lootItemQuantityMap.Keys.Count > 0 )
			{
				NGUITools.SetActive( questPopupViewBindings.panelLoot.gameObject, true );

				if( questPopupViewBindings.panelRewards.gameObject.activeSelf )
				{
					questPopupViewBindings.panelLoot.transform.localPosition = new Vector3( 0, 0, 0 );
				}
				else
				{
					questPopupViewBindings.panelLoot.transform.localPosition = new Vector3( 0, 400, 0 );
				}

				foreach( string cardIdString in currentQuest.lootItemQuantityMap.Keys )
				{
					int currentCardId = Convert.ToInt32( cardIdString );
					CardServerDataVo currentCard = coreDataStorageVo.GetCardDefinition( currentCardId );

					CardMeshVo currentCardMeshVo = new CardMeshVo( questPopupViewBindings.panelLoot.gameObject, textureLoader, currentCard, "SMALL_CARD_2D_GUI_LAYER", true );
					currentCardMeshVo.showLevel = true;
					currentCardMeshVo.SetDepthValue( 20 );
					currentCardMeshVo.smallCardGameObject.transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );

					currentCardMeshVo.smallCardGameObject.transform.localPosition = new Vector3( sameRowsMissingXValue * 170 + 550, -230, 0 );

					AddSmallCardEventListener( currentCardMeshVo );

					sameRowsMissingXValue++;
				}
			}
			else
			{
				NGUITools.SetActive( questPopupViewBindings.panelLoot.gameObject, false );
			}
		}

		/// <summary>
		/// Pressing raises four widget depths by 10 only when the texture's depth is 0. Releasing
		/// lowers them by 10 only when it is above 0, so repeated events cannot stack. Example: 0
		/// goes to 10 on press and back to 0 on release.
		/// </summary>
		protected void OnPressLocationButton( GameObject locationButton, bool pressed )
		{
			LocationButtonBindings locationButtonBindings = locationButton.GetComponentInChildren< LocationButtonBindings >();

			int depthChange = pressed ? 10 : -10;


			if( ( pressed && locationButtonBindings.textureLocation.depth == 0 ) || ( !pressed && locationButtonBindings.textureLocation.depth > 0 ) )
			{
				locationButtonBindings.textureLocation.depth += depthChange;
				locationButtonBindings.spriteLocked.depth += depthChange;
				locationButtonBindings.spriteSelected.depth += depthChange;
				locationButtonBindings.labelLocation.depth += depthChange;
			}
		}

		/// <summary>
		/// Travel uses the locationId stored on the button when InitLocations built it.
		/// </summary>
		protected void OnClickLocationButton( GameObject locationButton )
		{
			LocationButtonBindings locationButtonBindings = locationButton.GetComponentInChildren< LocationButtonBindings >();
			TravelToLocation( locationButtonBindings.locationId );
		}

		/// <summary>
		/// The arrow button exists only when nextUnlockedLocationId is not -1.
		/// </summary>
		protected void OnClickButtonNextRegion( GameObject button )
		{
			TravelToLocation( currentLocation.nextUnlockedLocationId );
		}

		protected override void OnClickSmallCardMobile( GameObject clickedCard )
		{
			base.OnClickSmallCardMobile( clickedCard );

			radialMenuHelper.EnableMenu( MenuTopBars.NONE, MenuMiddleButton.NONE );
		}

		protected void OnClickButtonTutorialContinue( GameObject go )
		{
			HideAllTutorialPopups();
		}

		/// <summary>
		/// Id and name are captured before the popup is hidden. The popup closes in every case, but
		/// checkQuest is sent only for unlocked quests.
		/// </summary>
		protected virtual void OnClickButtonDoQuest( GameObject go )
		{
			lastPlayedQuestId = questPopupViewBindings.questId;
			lastPlayedQuestName = questPopupViewBindings.labelQuestName.text;

			HideGlassPane();
			HideInformationPopup();
			HideQuestPopup();

			if( !questPopupViewBindings.isLocked )
			{
				CheckQuest( questPopupViewBindings.questId );
			}
		}

		/// <summary>
		/// The hover effect appears only for unlocked quests, and render queues are re-sorted for
		/// it.
		/// </summary>
		protected void OnHoverButtonDoQuest( GameObject go, bool hover )
		{
			if( !questPopupViewBindings.isLocked )
			{
				NGUITools.SetActiveSelf( questPopupViewBindings.containerEffectMouseOver.gameObject, hover );

				CustomUIParticleSorter.SortAllRenderQueueValues( true );
			}
		}

		/// <summary>
		/// Reward cards are placed 200 units apart from x -400 at y 120. Example: the third card
		/// (index 2) is at x 0. Locked rewards show the lock icon, the dark overlay and the
		/// required faction level.
		/// </summary>
		protected void AddFactionRewards( FactionRewardDataVo[] factionRewards, LocationDataVo currentLocation )
		{
			int valueForMissingX = 0;

			foreach( FactionRewardDataVo factionRewardDataVo in factionRewards )
			{
				CardServerDataVo currentCard = coreDataStorageVo.GetCardDefinition( factionRewardDataVo.cardId );

				GameObject factionCardObject = NGUITools.AddChild( questsViewBindings.panelFactionRewardsPopup.gameObject, questsViewBindings.prefabFactionRewardCard );
				FactionCardViewBindings factionCardViewBindings = factionCardObject.GetComponent< FactionCardViewBindings >();

				factionCardObject.transform.localPosition = new Vector3( valueForMissingX * 200 - 400, 120, 0.0f );
				factionCardObject.name = "RewardCard" + valueForMissingX;

				CreateNewCardMeshVo( valueForMissingX, currentCard, factionCardObject );

				if( factionRewardDataVo.locked )
				{
					G.Message( factionCardViewBindings.labelFactionRequirement, "quests.rewardRequiresFactionLevel.short", factionRewardDataVo.requiredFactionLevelName );
				}

				NGUITools.SetActive( factionCardViewBindings.spriteCardLockedIcon.gameObject, factionRewardDataVo.locked );
				NGUITools.SetActive( factionCardViewBindings.spriteCardLockedBlackOverlay.gameObject, factionRewardDataVo.locked );
				NGUITools.SetActive( factionCardViewBindings.labelFactionRequirement.gameObject, factionRewardDataVo.locked );

				valueForMissingX++;
			}

			G.Message( questsViewBindings.labelFactionHeadline, "quests.factionLevelWithFaction", currentLocation.factionName );

			// While a next level exists, progress is shown within the current level. Example:
			// value 150, current-level requirement 100 and next level 300 give "50/200", with the
			// rank label at y -138. Otherwise the number is cleared and the rank label moves up to
			// y -84.
			if( currentLocation.factionLevelValueNextLevel - currentLocation.factionLevelValue > 0 )
			{
				questsViewBindings.labelFactionNumberValue.text = ( currentLocation.factionLevelValue - currentLocation.requiredFactionLevelValueCurrentLevel ).ToString() + "/" + ( currentLocation.factionLevelValueNextLevel - currentLocation.requiredFactionLevelValueCurrentLevel ).ToString();

				questsViewBindings.labelFactionRank.transform.localPosition = new Vector2( questsViewBindings.labelFactionRank.transform.localPosition.x, -138 );
			}
			else
			{
				questsViewBindings.labelFactionNumberValue.text = string.Empty;

				questsViewBindings.labelFactionRank.transform.localPosition = new Vector2( questsViewBindings.labelFactionRank.transform.localPosition.x, -84 );
			}

			questsViewBindings.labelFactionRank.text = currentLocation.factionLevelName;
		}

		/// <summary>
		/// Virtual so subclasses can build the card differently. It uses scale 0.75, depth 20, a
		/// name carrying the index, and the small-card listener.
		/// </summary>
		protected virtual void CreateNewCardMeshVo( int i, CardServerDataVo currentCard, GameObject factionCardObject )
		{
			CardMeshVo factionCardMeshVo = new CardMeshVo( factionCardObject.gameObject, textureLoader, currentCard, "SMALL_CARD_2D_GUI_LAYER", true );
			factionCardMeshVo.showLevel = true;
			factionCardMeshVo.smallCardGameObject.transform.localScale = new Vector3( 0.75f, 0.75f, 0.75f );
			factionCardMeshVo.SetDepthValue( 20 );
			factionCardMeshVo.smallCardGameObject.gameObject.name = "RewardCardMeshVo" + i;
			AddSmallCardEventListener( factionCardMeshVo );
		}

		/// <summary>
		/// Ignored while the controller is inactive or the faction popup is already open. Old
		/// faction cards are removed before new ones are added from the current location of the
		/// stored response.
		/// </summary>
		public virtual void OnClickButtonMenuTopOpenFaction()
		{
			if( !activeController || questsViewBindings.panelFactionRewardsPopup.gameObject.activeSelf )
			{
				return;
			}

			RemoveAllFactionRewardCards();

			HideInformationPopup();
			HideQuestPopup();

			AddFactionRewards( questScreenData.data.currentLocationVo.factionRewards, questScreenData.data.currentLocationVo );
			ShowFactionRewardsPopup();
		}
	}
}
