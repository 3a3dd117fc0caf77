/*
 * Runs the settings screen. On activation it binds handlers to the view and shows the general
 * settings panel. That panel is filled from the player's server-side profile and local
 * PlayerPrefs, and the game server is then asked whether a transfer password exists. Click
 * handlers either switch which of the settings, accounts, transfer and debug panels is active, or
 * send a request through gameServerCommunicator; the callback stores the result and usually calls
 * UpdateAccountSettingsView again. Callbacks share state: accountsAndServersVo, whose list order
 * must match the popup items; selectedNewServerUrl, set before a cross-server request and read by
 * its callback; hasTransferPassword; and confirmPopup.confirmData, which tags what the OK button
 * will do.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// Several methods are virtual hooks (listener registration, panel visibility, resolution list,
	/// graphics view, quality mapping, quality radio handlers), and the base versions set up the
	/// mobile layout.
	/// </summary>
	public class SettingsController : BaseController
	{
		/// <summary>
		/// Mapped by GetQualityLevelIndex to QualitySettings indices 0, 1 and 2; any other string
		/// maps to 1.
		/// </summary>
		protected const string					QUALITY_LOW = "LOW";
		protected const string					QUALITY_MEDIUM = "MEDIUM";
		protected const string					QUALITY_HIGH = "HIGH";
		
		protected SettingsViewBindings 			settingsViewBindings;
		/// <summary>
		/// Counts taps on the invisible activator. It is reset to zero on each activation and
		/// whenever the debug button is hidden, so three fresh taps are needed each time.
		/// </summary>
		protected int 							debugConsoleActivationCounter;
		/// <summary>
		/// Last successful directory response; null until ProcessGetAllAccountsAndServers parses
		/// one. Its servers array is indexed by the position of the selected popup item, so popup
		/// items must be built from it in the same order.
		/// </summary>
		protected GetAllAccountsAndServersVo 		accountsAndServersVo;
		/// <summary>
		/// Reset to false on activation and overwritten by every settings, set-password or
		/// remove-password response; it drives the password state label and the remove button.
		/// </summary>
		protected bool							hasTransferPassword;
		/// <summary>
		/// Full URL of the server a pending cross-server request targets. The online-check and
		/// add-login callbacks read it; the online-check callback resets it to null whatever the
		/// outcome.
		/// </summary>
		protected string 						selectedNewServerUrl;
		/// <summary>
		/// Rows of [locale code, localized display name, flag sprite name]. The array is built in
		/// ActivateController, so it must exist before UpdateNormalSettingsView or the language
		/// popup handlers run.
		/// </summary>
		protected string[][]					localeOptionsData;
		/// <summary>
		/// May be null; it is only used to fill the debug preloading label.
		/// </summary>
		protected ContentPreloaderTool			preloaderTool;
		
		public SettingsController( GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager,
			IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo, ContentPreloaderTool preloaderTool )
			:base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo )
		{
			// The other dependencies are stored by the base class; only the preloader is kept
			// here.
			this.preloaderTool = preloaderTool;
		}
		
		public override string[] GetNeededAssetBundles()
		{
			// The screen's sprites come from this single atlas bundle.
			return new string[]{ "SettingsAtlas" };
		}
		
		public void ActivateController( SettingsViewBindings settingsViewBindings )
		{
			// Starting each activation at zero means taps from an earlier visit do not count
			// toward opening the password input.
			debugConsoleActivationCounter = 0;
			NGUIDebug.Clear();		
			
			radialMenuHelper.EnableMenu( MenuTopBars.NONE, MenuMiddleButton.NONE );
			UpdatePlayerDataAndMenuBars( playerDataStorageVo.playerServerVo , true );
			
			// Stored before AddEventListeners and HideDebugConsoleButton run, because both read
			// this field.
			this.settingsViewBindings = settingsViewBindings;
			base.ActivateSharedControllerFunctions(settingsViewBindings);
			hasTransferPassword = false;
			selectedNewServerUrl = null;
			
			AddEventListeners();		
		
			// The debug button stays visible only when the preference exists with value 1.
			// Otherwise HideDebugConsoleButton also hides the debug panel and password input and
			// switches to the settings panel through OnClickButtonSettings.
			if(!PlayerPrefs.HasKey("debugConsoleVisible") || PlayerPrefs.GetInt("debugConsoleVisible") != 1 )
				HideDebugConsoleButton();
			else
				NGUITools.SetActive( settingsViewBindings.buttonDebugConsole.gameObject, true );
			
			// The activation shows the general settings panel and hides the accounts and transfer
			// panels, whatever state the view was left in.
			NGUITools.SetActiveSelf( settingsViewBindings.panelSettings.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelMobileAccountTransfer.gameObject, false );
			
			// Row order is also the order of the language popup items; OnClickPopupListLanguages
			// picks flag sprites by label index and relies on that.
			localeOptionsData = new string[4][];
			localeOptionsData[0] = new string[]{ "en_US", G.GetMessageText("settings.unity.locale.english"), "United-Kingdom" };
			localeOptionsData[1] = new string[]{ "de_DE", G.GetMessageText("settings.unity.locale.german"), "Germany" };
			localeOptionsData[2] = new string[]{ "ru_RU", G.GetMessageText("settings.unity.locale.russian"), "Russia" };
			localeOptionsData[3] = new string[]{ "el_GR", G.GetMessageText("settings.unity.locale.greek"), "Greece" };
			// The label is preset with an empty argument and only becomes visible while a locale
			// change reloads card data.
			G.Message( settingsViewBindings.labelChangingLanguage, "loading.cards", new object[]{string.Empty} );
			//adjust labels for android
			if( Application.platform == RuntimePlatform.Android )
			{
				G.Message( settingsViewBindings.labelStep1, "account.unity.firstStepAndroid" );
				G.Message( settingsViewBindings.labelStep2, "account.unity.secondStepAndroid" );
			}
			// The view is filled from local data first; GetSettingsForMobileApp then fetches the
			// transfer password state asynchronously and re-renders the account part.
			UpdateNormalSettingsView();
			GetSettingsForMobileApp();
		}
		
		protected virtual void AddEventListeners()
		{
			// Every color and game speed radio button and both slider drag ends go to
			// OnClickGenericSettingsButton, which always sends the full set of settings in one
			// request rather than the changed value alone.
			UIEventListener.Get( this.settingsViewBindings.buttonSettings.gameObject ).onClick += OnClickButtonSettings;
			
			//close glasspane
			UIEventListener.Get( this.globalGUIElementsViewbindings.spriteGlassPane.gameObject ).onClick += OnClickGlassPane;

			//graphic settings radio buttons
			UIEventListener.Get( this.settingsViewBindings.radioButtonLowQuality.gameObject ).onClick += OnClickRadioButtonLowQuality;
			UIEventListener.Get( this.settingsViewBindings.radioButtonMiddleQuality.gameObject ).onClick += OnClickRadioButtonMiddleQuality;
			UIEventListener.Get( this.settingsViewBindings.radioButtonHighQuality.gameObject ).onClick += OnClickRadioButtonHighQuality;

			//normal settings
			UIEventListener.Get( settingsViewBindings.radioButtonDarkModel.gameObject ).onClick += OnClickGenericSettingsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonBrightModel.gameObject ).onClick += OnClickGenericSettingsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonAchievements.gameObject ).onClick += OnClickAchievementsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonGamespeedOne.gameObject ).onClick += OnClickGenericSettingsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonGamespeedTwo.gameObject ).onClick += OnClickGenericSettingsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonGamespeedThree.gameObject ).onClick += OnClickGenericSettingsButton;
			UIEventListener.Get( settingsViewBindings.radioButtonGamespeedFour.gameObject ).onClick += OnClickGenericSettingsButton;
			// Sliders report only when a drag finishes, so volume is not sent to the server on
			// every intermediate value.
			settingsViewBindings.sliderMusic.onDragFinished += OnDragFinishedGenericSettingHandler;
			settingsViewBindings.sliderSound.onDragFinished += OnDragFinishedGenericSettingHandler;
			// Selection changes in the language popup and the resolution popup are handled through
			// NGUI onChange delegates rather than click listeners.
			settingsViewBindings.popupLanguages.onChange.Add( new EventDelegate(OnChangePopupLanguage) );
			UIEventListener.Get( this.settingsViewBindings.popupLanguages.gameObject ).onClick += OnClickPopupListLanguages;
			settingsViewBindings.popupListResolution.onChange.Add( new EventDelegate(OnChangePopupResolution) );

			//accounts			
			UIEventListener.Get( this.settingsViewBindings.buttonAccounts.gameObject ).onClick += OnClickButtonAccounts;
			UIEventListener.Get( this.settingsViewBindings.buttonSetTransferPassword.gameObject ).onClick += OnClickButtonSetTransferPassword;
			UIEventListener.Get( this.settingsViewBindings.buttonRemoveTransferPassword.gameObject ).onClick += OnClickButtonRemoveTransferPassword;
			UIEventListener.Get( this.settingsViewBindings.buttonOpenAccountTransferPopup.gameObject ).onClick += OnClickButtonOpenAccountTransferPopup;
			UIEventListener.Get( this.settingsViewBindings.buttonTransferStep1.gameObject ).onClick += OnClickButtonButtonTransferStep1;
			UIEventListener.Get( this.settingsViewBindings.buttonTransferStep2.gameObject ).onClick += OnClickButtonButtonTransferStep2;
			UIEventListener.Get( this.settingsViewBindings.buttonConnectToOtherAccount.gameObject ).onClick += OnClickButtonConnectToOtherAccount;
			UIEventListener.Get( this.settingsViewBindings.buttonCloseTransferPopup.gameObject ).onClick += OnClickButtonCloseTransferPopup;
			
			//confirm popup
			UIEventListener.Get( this.settingsViewBindings.confirmPopup.buttonOk.gameObject ).onClick += OnClickButtonOkConfirmPopup;
			UIEventListener.Get( this.settingsViewBindings.confirmPopup.buttonCancel.gameObject ).onClick += OnClickButtonCancelConfirmPopup;
			// Clicking the server popup only enlarges the colliders of the opened drop-down.
			UIEventListener.Get( this.settingsViewBindings.popupListAllServers.gameObject ).onClick += OnClickPopupListAccountsOrServers;
			
			UIEventListener.Get( settingsViewBindings.buttonResetAllSettings.gameObject ).onClick += OnClickButtonResetAllSettings;
			
			UIEventListener.Get( settingsViewBindings.buttonDebugConsole.gameObject ).onClick += OnClickButtonDebugConsole;
			// The invisible activator and the password input together gate the debug console
			// button.
			UIEventListener.Get( settingsViewBindings.buttonInvisibleActivator.gameObject ).onClick += OnClickButtonInvisibleActivator;			
			settingsViewBindings.inputDebugConsolePassword.onSubmit.Add( new EventDelegate(OnSubmitInputDebugConsolePassword));
			
			UIEventListener.Get( settingsViewBindings.buttonDebugChangeLoginData.gameObject ).onClick += OnClickButtonDebugChangeLoginData;
			UIEventListener.Get( settingsViewBindings.buttonHideDebugConsole.gameObject ).onClick += OnClickButtonHideDebugConsole;
			UIEventListener.Get( settingsViewBindings.buttonDebugClearCache.gameObject ).onClick += OnClickButtonDebugClearCache;
		}
		
		/// <summary>
		/// Finds the opened drop-down by its object name, so it is meant to run from a popup click
		/// while that list exists.
		/// </summary>
		protected void AdjustPopupListColliders(bool adjustHorizonal=false)
		{
			GameObject dropDownList = GameObject.Find("Drop-down List");
			BoxCollider[] boxColliders = dropDownList.GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider bc in boxColliders )
			{				
				Vector3 v = bc.size;
				// Each collider grows 10 units in height. With adjustHorizonal it also grows 50 in
				// width and moves 50 left: a 200×30 collider at x 0 becomes 250×40 at x -50.
				v.y = v.y + 10f;
				
				//add more width
				if( adjustHorizonal )
				{
					v.x = v.x + 50f;
					Vector3 p = bc.transform.localPosition;
					p = new Vector3( p.x - 50f, p.y, p.z );
					bc.transform.localPosition = p;
				}
				
				bc.size = v;
			}
		}
		
		protected void ShowDebugConsolePanel()
		{
			// Refreshes the quality radio buttons and debug label before the panel is shown.
			UpdateGraphicSettingsView();
			NGUITools.SetActiveSelf( settingsViewBindings.panelDebugConsole.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelSettings.gameObject, false );
			
			// The preloader is optional, so the preloading label stays unchanged when it is null.
			if( preloaderTool != null )
				settingsViewBindings.labelDebugPreloading.text = preloaderTool.GetDebugPreloadingMessage();
			
			// LOGIN VIA DEBUG PASSWORD
			settingsViewBindings.inputLocaleParameter.value = PlayerPrefs.GetString("localeParameter");
			settingsViewBindings.inputServerUrl.value = PlayerPrefs.GetString("serverUrl");
			settingsViewBindings.inputUserName.value = PlayerPrefs.GetString("username");
			settingsViewBindings.inputPassword.value = PlayerPrefs.GetString("password");
			
			
			// Exactly one login checkbox ends up checked. Any stored login type other than the two
			// named, including a missing key, selects password login.
			if( PlayerPrefs.GetString("loginType") == "ANDROID_GOOGLE_ACCOUNT" )
			{
				settingsViewBindings.checkBoxAndroidAccountLogin.value = true;
				settingsViewBindings.checkBoxPasswordLogin.value = false;
				settingsViewBindings.checkBoxSteamAccountLogin.value = false;
			}
			else if( PlayerPrefs.GetString("loginType") == "STEAM" )
			{
				settingsViewBindings.checkBoxAndroidAccountLogin.value = false;
				settingsViewBindings.checkBoxPasswordLogin.value = false;
				settingsViewBindings.checkBoxSteamAccountLogin.value = true;
			}
			else
			{
				settingsViewBindings.checkBoxAndroidAccountLogin.value = false;
				settingsViewBindings.checkBoxPasswordLogin.value = true;
				settingsViewBindings.checkBoxSteamAccountLogin.value = false;
			}
		}
		
		protected virtual void UpdatePanelVisibility()
		{
			// The base layout hides the desktop container and shows the mobile settings and mobile
			// connection panels.
			NGUITools.SetActiveSelf( settingsViewBindings.containerDesktopSettings.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.containerMobileSettings.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelConnectMobile.gameObject, true );
		}
		
		protected virtual void UpdateNormalSettingsView()
		{
			// The panel switch runs even when logged out; only the later steps depend on the
			// profile.
			UpdatePanelVisibility();
			
			NGUITools.SetActiveSelf( settingsViewBindings.panelDebugConsole.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelSettings.gameObject, true );
			
			// Everything below reads playerServerVo, so when logged out the controls keep whatever
			// values they had.
			if( !playerDataStorageVo.isLoggedIn )	return;
			
			UpdateGraphicSettingsView();
			
			// Any color value other than the bright one, including null, selects the dark radio
			// button.
			if(playerDataStorageVo.playerServerVo.battleScreenColor == "BRIGHT_BATTLE_SCREEN")
				settingsViewBindings.radioButtonBrightModel.value = true;
			else
				settingsViewBindings.radioButtonDarkModel.value = true;
			
			// Volumes are stored as 0–100 and sliders use 0–1: a stored volume of 75 becomes 0.75.
			// A disabled channel shows 0 whatever volume is stored.
			if(!playerDataStorageVo.playerServerVo.musicEnabled)
				settingsViewBindings.sliderMusic.value = 0f;
			else
				settingsViewBindings.sliderMusic.value = playerDataStorageVo.playerServerVo.musicVolume / 100.0f;
			
			if(!playerDataStorageVo.playerServerVo.soundEnabled)
				settingsViewBindings.sliderSound.value = 0f;
			else
				settingsViewBindings.sliderSound.value = playerDataStorageVo.playerServerVo.soundVolume / 100.0f;
			
			// A stored speed outside 1–4 leaves all four radio buttons unchecked.
			int gameSpeed = playerDataStorageVo.playerServerVo.gameSpeed;
			settingsViewBindings.radioButtonGamespeedOne.value = (gameSpeed == 1);
			settingsViewBindings.radioButtonGamespeedTwo.value = (gameSpeed == 2);
			settingsViewBindings.radioButtonGamespeedThree.value = (gameSpeed == 3);
			settingsViewBindings.radioButtonGamespeedFour.value = (gameSpeed == 4);
			
			string localeParameter = PlayerPrefs.GetString("localeParameter");

			// Popup items are rebuilt in row order on every call. The value and flag are set only
			// when the stored locale equals a row's code; an unknown or missing locale leaves the
			// popup value as it was.
			List<string> locales = new List<string>();
			foreach( string[] localRow in localeOptionsData )
			{
				locales.Add( localRow[1]);
					
				if( localeParameter == localRow[0] )
				{
					settingsViewBindings.popupLanguages.value = localRow[1];
					settingsViewBindings.spriteLanguageLocale.spriteName = localRow[2];
				}
			}
			settingsViewBindings.popupLanguages.items = locales;
			
			// The achievements toggle is shown only on Android and iOS; a missing key or 0 means
			// off.
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
			{
				NGUITools.SetActive( settingsViewBindings.radioButtonAchievements.gameObject, true );
				if(!PlayerPrefs.HasKey("useAchievements") || PlayerPrefs.GetInt("useAchievements") == 0)
					settingsViewBindings.radioButtonAchievements.value = false;
				else
					settingsViewBindings.radioButtonAchievements.value = true;				
			}
			
			// Empty in the base class; overrides fill the resolution popup.
			InitResolutionList();
		}
		
		/// <summary>
		/// The empty body means the resolution popup is left untouched unless a subclass fills it.
		/// </summary>
		protected virtual void InitResolutionList()
		{}
		
		protected virtual void UpdateGraphicSettingsView()
		{
			// The radio buttons assume quality indices 0, 1 and 2; a current level above 2 leaves
			// all three unchecked while the label still shows its name.
			int index = QualitySettings.GetQualityLevel();
			settingsViewBindings.labelQualitySettingsDebug.text = "Quality : " + QualitySettings.names[index];
			settingsViewBindings.radioButtonLowQuality.value = (index == 0);
			settingsViewBindings.radioButtonMiddleQuality.value = (index == 1);
			settingsViewBindings.radioButtonHighQuality.value = (index == 2);
		}
		
		/// <summary>
		/// Re-renders the account panel from login state, hasTransferPassword and
		/// accountsAndServersVo. It runs both before and after the directory response, so it must
		/// handle accountsAndServersVo being null.
		/// </summary>
		protected void UpdateAccountSettingsView()
		{
			if( playerDataStorageVo.isLoggedIn )
				G.Message( settingsViewBindings.labelCurrentAccount, "account.unity.currentAccount", playerDataStorageVo.playerServerVo.name, GlobalAppSettings.serverId );
			else
				G.Message( settingsViewBindings.labelCurrentAccount, "account.unity.notLoggedIn" );
			
			// External logins show the account name with the external id in parentheses. Login
			// types not listed here leave the platform label unchanged.
			if( playerDataStorageVo.loginType == "ANDROID_GOOGLE_ACCOUNT" )
				G.Message( settingsViewBindings.labelPlatformAccount, "account.unity.googleAccount", playerDataStorageVo.externalUserAccountName + " ("+playerDataStorageVo.externalUserId+")" );
			else if( playerDataStorageVo.loginType == "STEAM" )
				G.Message( settingsViewBindings.labelPlatformAccount, "account.unity.steamAccount", playerDataStorageVo.externalUserAccountName + " ("+playerDataStorageVo.externalUserId+")" );
			else if( playerDataStorageVo.loginType == "DEBUG_PASSWORD_LOGIN" )
			{
				G.DisableUILocalize(settingsViewBindings.labelCurrentAccount);
				settingsViewBindings.labelPlatformAccount.text = "DEBUG_PASSWORD_LOGIN";
			}
			
			// Step descriptions and the visible remove button exist only for the two external
			// login types; the existing trailing comment covers why other clients hide it.
			if( playerDataStorageVo.loginType == "ANDROID_GOOGLE_ACCOUNT" || playerDataStorageVo.loginType == "STEAM" )
			{
				string platformMessage = string.Empty;
				if (playerDataStorageVo.loginType == "ANDROID_GOOGLE_ACCOUNT")
				    platformMessage = G.GetMessageText("account.unity.mobileNonAndroid");
				else if(playerDataStorageVo.loginType == "IOS_GAME_CENTER")
					platformMessage = G.GetMessageText("account.unity.mobileNonApple");
				else if(playerDataStorageVo.loginType == "STEAM")
					platformMessage = G.GetMessageText("account.unity.nonSteam");

				G.Message(settingsViewBindings.labelDescriptionStepOne, "account.unity.firstStepDescription", platformMessage);
				G.Message(settingsViewBindings.labelDescriptionStepTwo, "account.unity.secondStepDescription", platformMessage);
				
				NGUITools.SetActive( settingsViewBindings.buttonRemoveTransferPassword.gameObject, true );
			}
			else NGUITools.SetActive( settingsViewBindings.buttonRemoveTransferPassword.gameObject, false );//so web browsers clients can not delete the transfer password
			
			// With a password defined, the label names the server id and player, and removal is
			// enabled; otherwise the remove button stays disabled.
			if( hasTransferPassword )
			{
				G.Message( settingsViewBindings.labelDescriptionPasswordState, "account.unity.passwordState.transferPasswordDefined", GlobalAppSettings.serverId, playerDataStorageVo.playerServerVo.name );
				settingsViewBindings.buttonRemoveTransferPassword.isEnabled = true;
			}
			else
			{
				G.Message( settingsViewBindings.labelDescriptionPasswordState, "account.unity.passwordState.noTransferPassword" );
				settingsViewBindings.buttonRemoveTransferPassword.isEnabled = false;
			}
			
			// Server items follow data.servers order, which OnClickButtonConnectToOtherAccount
			// indexes by item position. A test server with id 3 appears as "Server 3 -
			// TESTSERVER". Two servers with the same label would both resolve to the first one's
			// index through IndexOf.
			if( accountsAndServersVo != null )
			{
				CustomList<string> popupList = new CustomList<string>();
				foreach( PlayerMobileLoginVo login in accountsAndServersVo.data.accounts )
				{
					string message = G.GetMessageText("account.unity.accountCreated", login.playerName, login.serverId, login.dateCreated );
					popupList.Add( message );
				}
				
				CustomList<string> popupListServer = new CustomList<string>();
				foreach( MobileGameWorldVo game in accountsAndServersVo.data.servers )
				{
					string message = "Server " + game.serverId;
					if( game.testServer ) message += " - TESTSERVER";
					
					popupListServer.Add( message );
				}
				
				
				// Assigning the items replaces the popup's whole server list each time the
				// directory data is rendered.
				settingsViewBindings.popupListAllServers.items = popupListServer;
			}
		}
		
		protected void HideDebugConsoleButton()
		{
			// Hiding resets the tap counter, so the activator again needs three taps.
			debugConsoleActivationCounter = 0;
			NGUITools.SetActiveSelf( settingsViewBindings.panelDebugConsole.gameObject, false );
			NGUITools.SetActive( settingsViewBindings.buttonDebugConsole.gameObject, false );
			NGUITools.SetActive( settingsViewBindings.inputDebugConsolePassword.gameObject, false );
			
			// Passing null is acceptable because OnClickButtonSettings ignores its sender; the
			// call also refreshes the account view.
			OnClickButtonSettings(null);
		}
		
		public override void ClearRessourcesBeforeSceneUnload()
		{
			// Nothing screen-specific is released here; cleanup is left to the base class.
			base.ClearRessourcesBeforeSceneUnload();
		}
		
		public override void HideAllPopups()
		{
			base.HideAllPopups();
			// Also closes the confirmation popup, which the base class does not know about.
			HideConfirmPopup();
		}
		
		protected void ShowConfirmPopup()
		{
			// The glass pane is shown together with the popup; HideConfirmPopup hides both again.
			ShowGlassPane();
			TweenInPanelFromTop( settingsViewBindings.confirmPopup.gameObject, settingsViewBindings.confirmPopup.transform.localPosition );
		}
		
		protected void HideConfirmPopup()
		{
			HideGlassPane();
			NGUITools.SetActiveSelf( settingsViewBindings.confirmPopup.gameObject, false );
		}
		
		
		//
		//CLICK HANDLERS
		//
		
		protected void OnClickButtonDebugConsole( GameObject sender )
		{
			// The debug panel is filled from stored preferences every time it opens.
			ShowDebugConsolePanel();
		}
		
		protected void OnClickButtonHideDebugConsole( GameObject sender )
		{
			// Deleting the key makes later activations start with the button hidden again.
			PlayerPrefs.DeleteKey( "debugConsoleVisible" );
			HideDebugConsoleButton();
		}
		
		protected void OnClickButtonDebugClearCache( GameObject sender )
		{
			// Clears the engine's cached downloaded asset bundles.
			Caching.CleanCache();
		}
		
		protected void OnClickButtonDebugChangeLoginData( GameObject sender )
		{			
			// The default covers no checkbox being checked; otherwise checkboxes win in the order
			// password, Android, Steam.
			string loginType = "DEBUG_PASSWORD_LOGIN";
			if( settingsViewBindings.checkBoxPasswordLogin.value == true )
				loginType = "DEBUG_PASSWORD_LOGIN";
			else if( settingsViewBindings.checkBoxAndroidAccountLogin.value == true )
				loginType = "ANDROID_GOOGLE_ACCOUNT";
			else if( settingsViewBindings.checkBoxSteamAccountLogin.value == true )
				loginType = "STEAM";
			
			// The entered URL is normalized and written back into the input, so the user sees the
			// form that gets stored.
			string serverUrl = settingsViewBindings.inputServerUrl.value;
			serverUrl = BaseLoadAndLoginController.CreateFullServerUrl( serverUrl );
			settingsViewBindings.inputServerUrl.value = serverUrl;
			
			// The method only saves these preferences; it does not log in again.
			PlayerPrefs.SetString( "localeParameter", settingsViewBindings.inputLocaleParameter.value );
			PlayerPrefs.SetString( "serverUrl", BaseLoadAndLoginController.CreateFullServerUrl( serverUrl ) );
			PlayerPrefs.SetString( "loginType", loginType );
			PlayerPrefs.SetString( "username", settingsViewBindings.inputUserName.value );
			PlayerPrefs.SetString( "password", settingsViewBindings.inputPassword.value );
		}
		
		protected void OnClickButtonAccounts( GameObject sender )
		{
			// The panel is shown and rendered from current data at once; the directory request
			// then triggers a second render when its response arrives. Test servers are requested
			// too.
			NGUITools.SetActiveSelf( settingsViewBindings.panelDebugConsole.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelSettings.gameObject, false );
			
			UpdateAccountSettingsView();
			GetAllAccountsAndServers( playerDataStorageVo.loginType, playerDataStorageVo.externalUserId, true );
		}
		
		protected void OnClickButtonSwitchAccount( GameObject sender )
		{
			// The selected item's position indexes data.accounts, so this popup's items must be in
			// account order. Nothing happens when no item matches or the account is on the current
			// server.
			int index = settingsViewBindings.popupListExistingAccounts.items.IndexOf( settingsViewBindings.popupListExistingAccounts.value );
			if( index >= 0 )
			{
				PlayerMobileLoginVo loginVo = accountsAndServersVo.data.accounts[index];
				if( loginVo.serverId != GlobalAppSettings.serverId )
				{
					// The URL is kept for the callback, which dispatches the server switch only if
					// the target answers without error.
					selectedNewServerUrl = BaseLoadAndLoginController.CreateFullServerUrl( loginVo.serverUrl );					
					CheckIfMobileServerIsOnline( selectedNewServerUrl );
				}
			}
		}
		
		protected void OnClickButtonCreateNewAccount( GameObject sender )
		{
			// Works like account switching but indexes data.unusedServers, so those popup items
			// must follow that array's order.
			int index = settingsViewBindings.popupListOtherServers.items.IndexOf( settingsViewBindings.popupListOtherServers.value );
			if( index >= 0 )
			{
				MobileGameWorldVo gameVo = accountsAndServersVo.data.unusedServers[index];
				if( gameVo.serverId != GlobalAppSettings.serverId )
				{
					selectedNewServerUrl = BaseLoadAndLoginController.CreateFullServerUrl( gameVo.serverUrl );
					CheckIfMobileServerIsOnline( selectedNewServerUrl );
				}
			}
		}
		
		protected void OnClickButtonSetTransferPassword( GameObject sender )
		{
			// The raw input value is sent; the password state shown afterwards comes from the
			// server's response.
			SetTransferPassword( settingsViewBindings.inputNewTransferPassword.value );
		}
		
		protected void OnClickButtonRemoveTransferPassword( GameObject sender )
		{
			RemoveTransferPassword();
		}
		
		protected void OnClickButtonButtonTransferStep1( GameObject sender )
		{
			// The two transfer steps switch between the set-password subpanel and the
			// connect-accounts subpanel.
			NGUITools.SetActiveSelf( settingsViewBindings.panelSetPasswords.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelConnectsAccounts.gameObject, false );
		}
		
		protected void OnClickButtonButtonTransferStep2( GameObject sender )
		{
			NGUITools.SetActiveSelf( settingsViewBindings.panelSetPasswords.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelConnectsAccounts.gameObject, true );
		}
		
		protected void OnClickButtonOpenAccountTransferPopup( GameObject sender )
		{
			// The transfer popup replaces the accounts panel and starts on step 1; closing it
			// restores the accounts panel.
			NGUITools.SetActiveSelf( settingsViewBindings.panelMobileAccountTransfer.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelSetPasswords.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelConnectsAccounts.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, false );
		}
		
		protected void OnClickButtonConnectToOtherAccount( GameObject sender )
		{
			// Only a call from the confirmation OK button sets the override flag. The first
			// attempt therefore asks the server without override, and a confirmed retry sends it
			// with override.
			bool overrideWithSameLogin = false;
			if( sender == settingsViewBindings.confirmPopup.buttonOk.gameObject )
				overrideWithSameLogin = true;
			
			
			int index = settingsViewBindings.popupListAllServers.items.IndexOf( settingsViewBindings.popupListAllServers.value );
			// Without a selected server the method returns silently.
			if( index == - 1 ) { return; }
			
			string serverUrl = BaseLoadAndLoginController.CreateFullServerUrl(accountsAndServersVo.data.servers[index].serverUrl);
			string accountName = settingsViewBindings.inputAccountName.value;
			string transferPassword = settingsViewBindings.inputTransferPassword.value;
			
			// Stored for ProcessAddOtherPlatformLoginToAccount, which passes it on in the server
			// switch event.
			selectedNewServerUrl = serverUrl;
			AddOtherPlatformLoginToAccount( serverUrl, accountName, transferPassword, playerDataStorageVo.loginType, playerDataStorageVo.externalUserId, overrideWithSameLogin );
		}
		
		protected void OnClickButtonOkConfirmPopup( GameObject sender )
		{
			// confirmData2 holds the quality index set by a quality radio handler. The level is
			// applied with expensive changes and the app quits, so it takes effect on the next
			// start.
			if((string)settingsViewBindings.confirmPopup.confirmData == "CONFIRM_RESTART_APP" )
			{
				Debug.Log("setting quality level index to " + (int)settingsViewBindings.confirmPopup.confirmData2);
				QualitySettings.SetQualityLevel((int)settingsViewBindings.confirmPopup.confirmData2,true);				   
				Application.Quit();
				HideConfirmPopup();
				Debug.LogWarning("Appliction.Quit() geht im Editor nicht");
			}
			else if ((string)settingsViewBindings.confirmPopup.confirmData == "CONFIRM_ADD_LOGIN")
			{
				// The sender is the OK button, which makes the connect handler send the override
				// flag.
				OnClickButtonConnectToOtherAccount(sender);
			}
			else
			{
				Debug.LogError("Unkown confirm data set "+settingsViewBindings.confirmPopup.confirmData);
			}
			
			// Clearing the tag stops a later OK from repeating an old action.
			settingsViewBindings.confirmPopup.confirmData = null;
		}
		
		protected void OnClickButtonCancelConfirmPopup( GameObject sender )
		{
			// Cancelling a restart re-renders the settings, which puts the quality radio buttons
			// back on the current level; this happens only when logged in.
			if((string)settingsViewBindings.confirmPopup.confirmData == "CONFIRM_RESTART_APP" )
			{
				UpdateNormalSettingsView();
			}
			
			settingsViewBindings.confirmPopup.confirmData = null;
			// The transfer popup is closed on any cancel, whatever the tag was.
			NGUITools.SetActiveSelf( settingsViewBindings.panelMobileAccountTransfer.gameObject, false );
			HideConfirmPopup();
		}
		
		protected void OnClickButtonCloseTransferPopup( GameObject sender )
		{
			NGUITools.SetActiveSelf( settingsViewBindings.panelMobileAccountTransfer.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, true );
		}
		
		protected void OnClickButtonSettings( GameObject sender )
		{
			// Shows only the general panel and refreshes the account view; the sender is ignored.
			NGUITools.SetActiveSelf( settingsViewBindings.panelSettings.gameObject, true );
			NGUITools.SetActiveSelf( settingsViewBindings.panelAccounts.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelMobileAccountTransfer.gameObject, false );
			NGUITools.SetActiveSelf( settingsViewBindings.panelDebugConsole.gameObject, false );
			
			UpdateAccountSettingsView();
		}
		
		protected void OnClickButtonInvisibleActivator( GameObject sender )
		{
			// The counter keeps increasing: the third tap shows the password input, and later taps
			// submit its current text.
			debugConsoleActivationCounter++;
			if( debugConsoleActivationCounter >= 3 )
			{
				if( !settingsViewBindings.inputDebugConsolePassword.gameObject.activeSelf )
					NGUITools.SetActive( settingsViewBindings.inputDebugConsolePassword.gameObject, true );
				else
					OnSubmitInputDebugConsolePassword();
			}
		}
		
		protected void OnSubmitInputDebugConsolePassword()
		{
			// Only an exact match counts; wrong input does nothing. On success the flag is
			// persisted, so the button also appears on later activations.
			if( settingsViewBindings.inputDebugConsolePassword.value == "DEBUG_CONSOLE_PASSWORD" )
			{
				PlayerPrefs.SetInt( "debugConsoleVisible", 1 );
				NGUITools.SetActive( settingsViewBindings.buttonDebugConsole.gameObject, true );
			}
		}
		
		
		protected void OnDragFinishedGenericSettingHandler()
		{
			// A finished drag sends the same full settings request as a button click.
			OnClickGenericSettingsButton(null);
		}
		
		protected void OnChangePopupResolution()
		{
			// Popup items list resolutions in reverse of Screen.resolutions: with 5 entries, item
			// 1 maps to resolutions[3]. The resolution changes only when it differs from the
			// current screen size.
			int index = settingsViewBindings.popupListResolution.items.IndexOf( settingsViewBindings.popupListResolution.value );
			//reverse order of resolution
			if( index >= 0 )
			{
				Resolution resolution = Screen.resolutions[ Screen.resolutions.Length - 1 - index ];
				if( resolution.width != Screen.width || resolution.height != Screen.height )
				{
					Screen.SetResolution( resolution.width, resolution.height, Screen.fullScreen );
					settingsViewBindings.StartCoroutine(UpdateScreenLayout());	
				}
			}
		}
		
		protected IEnumerator UpdateScreenLayout()
		{
			// The wait gives the new resolution time to take effect before the UI root and menu
			// are recalculated.
			yield return new WaitForSeconds(0.5f);
			GlobalAppSettings.CheckScreenRationAndUpdateUIRoot( na.uiRoot2d, radialMenuHelper.GetGlobalGUIElementsViewbindings(), true );
			radialMenuHelper.CheckScreenResultionAndUpdateMenuRoot();
		}
		
		protected void OnChangePopupLanguage()
		{
			// A popup value that matches no row falls back to en_US.
			string currentLocale = PlayerPrefs.GetString("localeParameter");
			string selectedLocale = "en_US";
			foreach( string[] localRow in localeOptionsData )
			{
				//find locale for language
				if( settingsViewBindings.popupLanguages.value == localRow[1] )
				{
					settingsViewBindings.spriteLanguageLocale.spriteName = localRow[2];
					selectedLocale = localRow[0];
				}
			}
			
			// Re-selecting the current locale sends nothing.
			if( currentLocale == selectedLocale ) { return; }
			
			PlayerPrefs.SetString("localeParameter", selectedLocale);
			
			// The new locale is saved and announced first; the server request then reloads card
			// definitions in that language.
			DispatchGlobalEvent( "LOCALE_CHANGE" );
			ChangeLocale( selectedLocale );
		}
		
		protected void OnClickAchievementsButton(GameObject sender)
		{
			// Turning on subscribes and initializes the manager but writes no preference here; the
			// radio state is set from the preference when the manager reports back. Turning off
			// writes 0 immediately.
			if (settingsViewBindings.radioButtonAchievements.value)
			{
				achievementManager.onConnectionResultReceived += OnAchievementConnectionResultReceived;
				achievementManager.InitAchievementManager(coreDataStorageVo.achievements);
			}
			else
			{
				PlayerPrefs.SetInt("useAchievements", 0);
			}
		}
		
		public void OnAchievementConnectionResultReceived()
		{
			// A missing key reads as 0, so the toggle stays off unless the preference was set to a
			// non-zero value.
			if( PlayerPrefs.GetInt("useAchievements") == 0 )
				settingsViewBindings.radioButtonAchievements.value = false;
			else
				settingsViewBindings.radioButtonAchievements.value = true;
			
			// Unsubscribing after each result keeps each enable to one callback.
			achievementManager.onConnectionResultReceived -= OnAchievementConnectionResultReceived;
		}
		
		protected void OnClickGenericSettingsButton( GameObject sender )
		{
			// A slider value above 0.01 counts as enabled, and the volume is truncated: 0.756
			// gives 75, while 0.005 gives disabled with volume 0. The local profile and sound
			// manager change before the request, so they keep the change even if the request
			// fails.
			playerDataStorageVo.playerServerVo.soundEnabled = settingsViewBindings.sliderSound.value > 0.01;
			playerDataStorageVo.playerServerVo.soundVolume = (int)(settingsViewBindings.sliderSound.value * 100);
			playerDataStorageVo.playerServerVo.musicEnabled = settingsViewBindings.sliderMusic.value > 0.01;
			playerDataStorageVo.playerServerVo.musicVolume = (int)(settingsViewBindings.sliderMusic.value * 100);
			soundManager.UpdateVolumeSettings( playerDataStorageVo.playerServerVo.soundVolume,
												playerDataStorageVo.playerServerVo.musicVolume );
			
			playerDataStorageVo.playerServerVo.battleScreenColor = ( settingsViewBindings.radioButtonBrightModel.value )? "BRIGHT_BATTLE_SCREEN" : "DARK_BATTLE_SCREEN";
			
			int gameSpeed = 1;
			// The first checked speed wins; with none checked the speed is 1.
			if(settingsViewBindings.radioButtonGamespeedOne.value)
				gameSpeed = 1;
			else if(settingsViewBindings.radioButtonGamespeedTwo.value)
				gameSpeed = 2;
			else if(settingsViewBindings.radioButtonGamespeedThree.value)
				gameSpeed = 3;
			else if(settingsViewBindings.radioButtonGamespeedFour.value)
				gameSpeed = 4;			
			playerDataStorageVo.playerServerVo.gameSpeed = gameSpeed;
			
			ChangeMobileSettings( playerDataStorageVo.playerServerVo.soundEnabled,
									playerDataStorageVo.playerServerVo.musicEnabled,
									playerDataStorageVo.playerServerVo.soundVolume,
									playerDataStorageVo.playerServerVo.musicVolume,
									playerDataStorageVo.playerServerVo.battleScreenColor,
									playerDataStorageVo.playerServerVo.gameSpeed);
		}
		
		protected virtual int GetQualityLevelIndex( string quality )
		{
			// Any unknown name falls back to index 1.
			if( quality == QUALITY_LOW ) return 0;
			if( quality == QUALITY_MEDIUM ) return 1;
			if( quality == QUALITY_HIGH ) return 2;
			return 1;
		}
		
		protected virtual void OnClickRadioButtonLowQuality( GameObject sender )
		{
			// The tag and index are only stored here; the quality changes on OK.
			settingsViewBindings.confirmPopup.confirmData = "CONFIRM_RESTART_APP";
			settingsViewBindings.confirmPopup.confirmData2 = GetQualityLevelIndex( QUALITY_LOW );
			G.Message( settingsViewBindings.confirmPopup.labelTitle, "settings.unity.restart.short" );
			G.Message( settingsViewBindings.confirmPopup.labelText, "settings.unity.qualityChangeWarning" );
			ShowConfirmPopup();
		}
		
		protected virtual void OnClickRadioButtonMiddleQuality( GameObject sender )
		{
			settingsViewBindings.confirmPopup.confirmData = "CONFIRM_RESTART_APP";
			settingsViewBindings.confirmPopup.confirmData2 = GetQualityLevelIndex( QUALITY_MEDIUM );
			G.Message( settingsViewBindings.confirmPopup.labelTitle, "settings.unity.restart.short" );
			G.Message( settingsViewBindings.confirmPopup.labelText, "settings.unity.qualityChangeWarning" );
			ShowConfirmPopup();
		}
		
		protected virtual void OnClickRadioButtonHighQuality( GameObject sender )
		{
			settingsViewBindings.confirmPopup.confirmData = "CONFIRM_RESTART_APP";
			settingsViewBindings.confirmPopup.confirmData2 = GetQualityLevelIndex( QUALITY_HIGH );
			G.Message( settingsViewBindings.confirmPopup.labelTitle, "settings.unity.restart.short" );
			G.Message( settingsViewBindings.confirmPopup.labelText, "settings.unity.qualityChangeWarning" );
			ShowConfirmPopup();
		}
		
		protected void OnClickPopupListAccountsOrServers(GameObject sender)
		{
			// Uses the default collider adjustment, which adds height only.
			AdjustPopupListColliders();
		}
		
		protected void OnClickPopupListLanguages(GameObject sender)
		{
			// Each collider grows 10 taller and 200 wider and moves 200 left, so the flags added
			// below stay clickable.
			GameObject dropDownList = GameObject.Find("Drop-down List");
			BoxCollider[] boxColliders = dropDownList.GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider bc in boxColliders )
			{				
				Vector3 v = bc.size;
				v.y = v.y + 10f;
				v.x = v.x + 200f;
				bc.size = v;
			
				Vector3 p = bc.transform.localPosition;
				p = new Vector3( p.x - 200f, p.y, p.z );
				bc.transform.localPosition = p;
			}
			
			// Label i gets the flag of localeOptionsData row i, so the drop-down labels must come
			// in row order. Flags are added to the list created by this click.
			UILabel[] labels = dropDownList.GetComponentsInChildren<UILabel>();
			for( int i = 0; i < labels.Length; i++ )
			{
				UILabel label = labels[i];
				GameObject flagSprite = NGUITools.AddChild(label.gameObject, settingsViewBindings.spriteLanguageLocale.gameObject );
				UISprite flagLabel = flagSprite.GetComponent<UISprite>();
				flagLabel.spriteName = localeOptionsData[i][2];
				flagLabel.depth = (label.depth + 1);
				flagLabel.transform.localPosition = new Vector3(-40, -20, 0 );
			}
		}
		
		protected void OnClickButtonResetAllSettings( GameObject sender )
		{
			// Removes every preference, including the debug flag and stored login data, resets
			// quality to medium and quits.
			PlayerPrefs.DeleteAll();
			QualitySettings.SetQualityLevel(GetQualityLevelIndex(QUALITY_MEDIUM));
			Application.Quit();
		}
		
		
		
		//
		// SERVER REQUESTS
		//
		protected void GetSettingsForMobileApp()
		{
			// A null payload sends the command without parameters.
			string command = "mobileAccount/getSettingsForMobileApp";
			Dictionary<string, string> data = null;
			gameServerCommunicator.ProcessJSONHttpQuery(command, data, ProcessGetSettingsForMobileApp, true);
		}
		
		protected void ProcessGetSettingsForMobileApp( Response response )
		{
			GetSettingsForMobileAppVo responseVo = null;
			// A response that arrives after logout is ignored.
			if( !playerDataStorageVo.isLoggedIn )
				return;
			
			if( !CheckResponseError( response, out responseVo ) )
			{
				// On success the overlay is hidden immediately, after the account view shows the
				// password state.
				hasTransferPassword = responseVo.data.hasTransferPassword;
				UpdateAccountSettingsView();
				HideSceneChangeOverlay(0.0f);
			}
		}
		
		protected void RemoveTransferPassword()
		{
			// Remove and set share the response shape of the settings request, so the same state
			// update follows each.
			string command = "mobileAccount/removeTransferPassword";
			Dictionary<string, string> data = null;
			gameServerCommunicator.ProcessJSONHttpQuery(command, data, ProcessRemoveTransferPassword, true);
		}
		
		protected void ProcessRemoveTransferPassword( Response response )
		{
			GetSettingsForMobileAppVo responseVo = null;			
			if( !CheckResponseError( response, out responseVo ) )
			{
				hasTransferPassword = responseVo.data.hasTransferPassword;
				UpdateAccountSettingsView();
			}
		}
		
		protected void SetTransferPassword(string transferPassword)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			// The value is sent as entered.
			data.Add( "transferPassword", transferPassword );
			
			string command = "mobileAccount/setTransferPassword";
			gameServerCommunicator.ProcessJSONHttpQuery(command, data, ProcessSetTransferPassword, true);
		}
		
		protected void ProcessSetTransferPassword(Response response)
		{
			GetSettingsForMobileAppVo responseVo = null;
			if( !CheckResponseError( response, out responseVo ) )
			{
				hasTransferPassword = responseVo.data.hasTransferPassword;
				UpdateAccountSettingsView();
			}
		}
		
		
		protected void CheckIfMobileServerIsOnline( string serverUrl )
		{
			// The success response carries no data; only an error-free answer matters.
			string command = "mobileAccount/checkIfMobileServerIsOnline";
			// Requests to another server go to serverUrl with /dorrefen appended.
			gameServerCommunicator.ProcessJSONHttpQueryForOtherServer( serverUrl + "/dorrefen", command, null, ProcessCheckIfMobileServerIsOnline, true );
		}
		
		protected void ProcessCheckIfMobileServerIsOnline( Response response )
		{
			//sometimes the app gets restartet while waiting for a response
			if(!activeController) return;
			
			ResponseWithoutDataVo responseVo = null;
			if( !CheckResponseError( response, out responseVo ) )
			{
				// The server switch is dispatched only on success; the URL is cleared afterwards
				// in every case.
				GlobalEvent globalEvent = new GlobalEvent("SERVER_SWITCH_LOGIN",null);
				globalEvent.newServerUrl = selectedNewServerUrl;
				DispatchGlobalEvent(globalEvent);
			}
			
			selectedNewServerUrl = null;
		}
		
		protected void AddOtherPlatformLoginToAccount( string serverUrl, string accountName, string transferPassword, string newLoginType, string newExternalUserId, bool overrideAccountWithSameLogin )
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add( "accountName", accountName );
			data.Add( "transferPassword", transferPassword );
			data.Add( "newLoginType", newLoginType );
			data.Add( "newExternalUserId", newExternalUserId );
			// Booleans are sent as their ToString form, "True" or "False".
			data.Add( "overrideAccountWithSameLogin", overrideAccountWithSameLogin.ToString() );
			
			string command = "mobileAccount/addOtherPlatformLoginToAccount";
			gameServerCommunicator.ProcessJSONHttpQueryForOtherServer( serverUrl + "/dorrefen", command, data, ProcessAddOtherPlatformLoginToAccount, true );
		}
		
		protected void ProcessAddOtherPlatformLoginToAccount( Response response )
		{
			AddOtherPlatformLoginToAccountVo responseVo = null;
			if( !CheckResponseError( response, out responseVo ) )
			{
				// A request that needs confirmation shows the server's message with the add-login
				// tag; OK then repeats the connect with override. An added login triggers the same
				// switch event as the online check.
				if( responseVo.data.needsConfirmation )
				{
					settingsViewBindings.confirmPopup.confirmData = "CONFIRM_ADD_LOGIN";
					settingsViewBindings.confirmPopup.labelText.text = responseVo.data.message;
					ShowConfirmPopup();
				}
				else if( responseVo.data.loginAdded )
				{
					//we need to refetch playerlist, since a login could also be overriden					
					GlobalEvent globalEvent = new GlobalEvent("SERVER_SWITCH_LOGIN",null);
					globalEvent.newServerUrl = selectedNewServerUrl;
					DispatchGlobalEvent(globalEvent);
				}
			}
		}
		
		protected void GetAllAccountsAndServers(string loginType, string externalUserId, bool includeTestServersInList)
		{
			// Queries the account directory service with the current login type and external id;
			// the flag string follows the same ToString form.
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add( "loginType", loginType );
			data.Add( "externalUserId", externalUserId );
			data.Add( "includeTestServersInList", includeTestServersInList.ToString());

			string command = "client/getAllAccountsAndServers";
			gameServerCommunicator.ProcessJSONHttpQueryForOtherServer( "https://www.game-accounts.example/mobileaccountdirectory", command, data, ProcessGetAllAccountsAndServers, true );
		}
		
		protected void ProcessGetAllAccountsAndServers( Response response )
		{
			// Cleared before parsing, so a failed response leaves null and skips the re-render.
			accountsAndServersVo = null;
			if( !CheckResponseError( response, out accountsAndServersVo ) )
			{
				UpdateAccountSettingsView();
			}
		}
		
		protected void ChangeMobileSettings(bool soundEnabled, bool musicEnabled, int soundVolume, int musicVolume, string battleScreenColor, int gameSpeed)
		{
			// Carries every setting on each call, so the server always receives a complete set.
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add( "soundEnabled", soundEnabled.ToString() );
			data.Add( "musicEnabled", musicEnabled.ToString() );
			data.Add( "soundVolume", soundVolume.ToString() );
			data.Add( "musicVolume", musicVolume.ToString() );
			data.Add( "battleScreenColor", battleScreenColor.ToString() );
			data.Add( "gameSpeed", gameSpeed.ToString() );
			
			string command = "mobileAccount/changeMobileSettings";
			gameServerCommunicator.ProcessJSONHttpQuery(command, data, ProcessChangeMobileSettings, true);
		}
		
		protected void ProcessChangeMobileSettings(Response response)
		{
			// Only the error check runs; a successful response needs no further action.
			ResponseWithoutDataVo responseVo = null;
			if( !CheckResponseError(response, out responseVo))
			{
			}
		}
		
		protected void ChangeLocale(string localeParameter)
		{
			// The loading label and request marker stay visible until the card definitions
			// response succeeds.
			NGUITools.SetActive(settingsViewBindings.labelChangingLanguage.gameObject, true );
			NGUITools.SetActive(radialMenuHelper.GetGlobalGUIElementsViewbindings().spriteWebRequestMarker.gameObject, true );
			
			string command = "account/changeLocale";
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add( "localeParameter", localeParameter.ToString() );
			
			gameServerCommunicator.ProcessJSONHttpQuery(command, data, ProcessChangeLocale, true);
		}
		
		protected void ProcessChangeLocale(Response response)
		{
			// Card reloading starts whether or not the locale response reported an error.
			GetDefinitionDataForAllCardsAsJson();
			G.Message( settingsViewBindings.labelChangingLanguage, "loading.cards", new object[]{string.Empty} );
		}
		
		protected void GetDefinitionDataForAllCardsAsJson()
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			
			string commandName = "deckManager/getDefinitionDataForAllCardsAsJson";
			// Sent as a long-polling request with an empty payload.
			gameServerCommunicator.ProcessLongPollingJSONHttpQuery(commandName, data, 20, ProcessGetDefinitionDataForAllCardsAsJsonResponse);
		}
		
		protected void ProcessGetDefinitionDataForAllCardsAsJsonResponse(Response response)
		{
			GetDefinitionDataForAllCardsAsJsonVo responseVo = null;
			if( !CheckResponseError( response, out responseVo ) )
			{				
				// Each returned card definition is added to coreDataStorageVo. On error the label
				// and marker stay visible.
				for(int i = 0; i < responseVo.data.cards.Length; i++)
				{
					coreDataStorageVo.AddCardDefinition(responseVo.data.cards[i]);
				}
				
				NGUITools.SetActive(radialMenuHelper.GetGlobalGUIElementsViewbindings().spriteWebRequestMarker.gameObject, false );
				NGUITools.SetActive(settingsViewBindings.labelChangingLanguage.gameObject, false );
			}
		}
	}
}
