using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using com.adjust.sdk;
#if UNITY_ANDROID
#endif
namespace Dorrefen
{
    public abstract class BaseLoadAndLoginController : BaseController
    {

        protected const int TIME_LIMIT_REQUEST_CARD_DATA = 15;

        public const string LOGIN_AFTER_APP_START = "LOGIN_AFTER_APP_START";
        public const string SERVER_SWITCH_LOGIN = "LOGIN_SERVER_SWITCH";

        protected string controllerMode = LOGIN_AFTER_APP_START;

        protected LoadingScreenViewBindings loadViewBindings = null;
        protected BaseAtlasAndRessourceManager atlasAndRessourceLoader;

        protected bool skipLogin = false;

        protected bool stepLoginDataFromDeviceComplete = false;
        protected bool stepGetServerUrlComplete = false;
        protected bool stepServerLoginComplete = false;
        protected bool stepLoadCardsDataComplete = false;
        protected bool stepLoadBundlesComplete = false;

        protected DateTime startTimeLoadCompleteCardData = DateTime.MinValue;
        protected bool fallbackLoadSplittedCardData = false;
        protected int splittedIndex = 0;
        protected bool firstTryGetSplitCardDefinition = true;

        protected string loginType;
        protected string serverUrl;
        protected string localeParameter;

        protected string externalUserId;
        protected string externalAccessToken;
        protected string username;
        protected string password;

        protected int debugConsoleCounter = 0;

        protected bool menuActivatedBecauseOfError = false;

        /// <summary>
        /// The first error of the loading enables the menu, so the player can leave the loading screen.
        /// </summary>
        protected void EnableMenuAfterError()
        {
            if (!menuActivatedBecauseOfError) {
                menuActivatedBecauseOfError = true;
                radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
            }
        }

        protected GameObject permanentGameObject;

        public BaseLoadAndLoginController(GameServerCommunicator gameServerCommunicator , RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader,SoundManager soundManager, BaseAtlasAndRessourceManager atlasAndRessourceLoader, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo, GameObject permanentGameObject) : 
        base(gameServerCommunicator,radialMenuHelper,textureLoader,soundManager, achievementManager, playerDataVo,coreDataStorageVo)
        {
             this.permanentGameObject = permanentGameObject;
            this.atlasAndRessourceLoader = atlasAndRessourceLoader;
        }
        public virtual void ActivateController(BaseViewBindings baseViewBindings, string controllerMode, string newServerUrl, bool skipLogin = false)
        {
            

            Debug.Log("ActivateController controllerMode = " + controllerMode +" skipLogin ="+ skipLogin);

            this.controllerMode = controllerMode;
             

            if (baseViewBindings is LoadingScreenViewBindings)
            {
                loadViewBindings = (LoadingScreenViewBindings)baseViewBindings;

                UIEventListener.Get(loadViewBindings.buttonCloseDebug.gameObject).onClick += OnClickButtonCloseDebug;
                UIEventListener.Get(loadViewBindings.buttonInvisibleOpenDebugConsole.gameObject).onClick += OnClickButtonInvisibleOpenDebugConsole;
            }
            this.na = baseViewBindings;
            CheckScreenRatioAndUpdateUIRoot();
            activeController = true;
            debugConsoleCounter = 0;

            this.skipLogin = skipLogin;
            if (controllerMode == LOGIN_AFTER_APP_START)
            {
                ActivateAfterAppStart();
            } else if (controllerMode == SERVER_SWITCH_LOGIN)
            {
                ActivateAfterServerSwitch(newServerUrl);
            }

        }


        public override SoundName GetMusicName() { return SoundName.NONE; }

        protected void ActivateAfterAppStart()
        {
            ResetProgressFlags();
            ReadLoginSettings();

            PlatformCheckTool.InitUsedLoginType(loginType);

            StartLoginPhase();

        }

        protected void ActivateAfterServerSwitch(string newServerUrl)
        {
            HideSceneChangeOverlay(0f);

            skipLogin = false;
            ResetProgressFlags();

            stepGetServerUrlComplete = true;

            // All User Data and cards data is deleted!
            CleanupOldLoginData();

            serverUrl = newServerUrl;
            StartLoginPhase();
        }


        private void ResetProgressFlags()
        {
            stepGetServerUrlComplete = false;
            stepLoginDataFromDeviceComplete = false;
            stepServerLoginComplete = false;
            stepLoadCardsDataComplete = false;  
            stepLoadBundlesComplete = false;

            fallbackLoadSplittedCardData = false;
            startTimeLoadCompleteCardData = DateTime.MinValue;
        }

        protected abstract void ReadLoginSettings();

        protected abstract string GetDeviceLocale();

        protected virtual void StartLoginPhase()
        {
            ShowLoginStepProgress();
            Debug.Log("StartLoginPhase");

            playerDataStorageVo.loginType = loginType;
            

            InitLocalizationMessages();

            StartPlatformLoginSequence();


        }

        protected abstract void StartPlatformLoginSequence();

        protected void CleanupOldLoginData()
        {
             // Alle Karten aus der Sammlung löschen
            coreDataStorageVo.DeleteAllCardData();

            playerDataStorageVo.isLoggedIn = false;
            playerDataStorageVo.playerServerVo = null;

        }



        protected void DebugIntoStartConsole(string newLine)
        {
            if (loadViewBindings == null) { return; }

            loadViewBindings.labelConsole.text += "\n" + newLine;
        }



        #region Download Login Data from Android or External Web account

        public static string CreateFullServerUrl(string currentUrl) {

            if (currentUrl == string.Empty || currentUrl.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) || currentUrl.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
            {
                return currentUrl;
            }
            else
            {
                if (currentUrl.Contains("dorrefen.example"))
                {
                    return "https://"+currentUrl;
                }
                return "http://" + currentUrl;
            }
        }

        protected bool IsServerUrlAvailable()
        {
            if (serverUrl == null || serverUrl == string.Empty) {
                return false;
            }
            return true;
        }

        protected void ProceedMobileLoginAfterServerUrlReceived(string serverUrl, bool urlIsFromAccountServer)
        {
            serverUrl = CreateFullServerUrl(serverUrl);

            Debug.Log("ProceedMobileLoginAfterServerUrlReceived '" + serverUrl + "'");
            DebugIntoStartConsole("ProceedMobileLoginAfterServerUrlReceived '" + serverUrl + "'");

            if (urlIsFromAccountServer)
            {
                PlayerPrefs.SetString("serverUrl", serverUrl);
            }
            this.serverUrl = serverUrl;
            stepGetServerUrlComplete = true;
            GlobalAppSettings.fullServerUrl = serverUrl + "/dorrefen";
             stepGetServerUrlComplete = true;
            ShowLoginStepProgress();
            GlobalAppSettings.InitBundleWebServerUrl(GlobalAppSettings.fullServerUrl);
 
            Login(this.loginType, externalUserId, externalAccessToken, localeParameter, playerDataStorageVo.externalUserAccountName);

          
        }

        protected void ProceedMobileLoginAfterPlatformUserDataReceived(string externalUserId, string externalAccessToken, string externalUserAccountName)
        {
            this.stepLoginDataFromDeviceComplete = true;
            ShowLoginStepProgress();
            this.externalUserId = externalUserId;
            this.externalAccessToken = externalAccessToken;
            playerDataStorageVo.externalUserId = externalUserId;
            playerDataStorageVo.externalUserAccountName = externalUserAccountName;

            if (!IsServerUrlAvailable())
            {
                Debug.Log("Try to locate Server-URL");
                DebugIntoStartConsole("Try to locate Server-URL");
                GetServerForPlatformLogin(this.loginType, externalUserId, localeParameter);
            }
            else
            {

                Debug.Log("Use saved serverurl '"+ serverUrl+"'");
                DebugIntoStartConsole("Use saved serverurl '" + serverUrl + "'");
                ProceedMobileLoginAfterServerUrlReceived(serverUrl, false);
            }

            
        }


        #endregion


        #region Language-/Message-Constants

        public void InitLocalizationMessages()
        {
            var globalPrefabsBindings =  GameObject.FindObjectOfType<GlobalPrefabsBindings>();
            if (! atlasAndRessourceLoader.IsDisabledWrongStartScene()) {
                atlasAndRessourceLoader.TransferDownloadedLocationMessageIntoGlobalPrefabs(globalPrefabsBindings);
            }
            var locale = PlayerPrefs.GetString("localeParameter");
           
            var selectedTextAsset = SelectLocaleTextAsset(globalPrefabsBindings, locale);

            Localization.Load(selectedTextAsset);
            
        }

        protected TextAsset SelectLocaleTextAsset(GlobalPrefabsBindings globalPrefabs, string localeParameter)
        {
            switch(localeParameter)
            {
                case "de_DE":
                    return globalPrefabs.prefabEmbbedMessagePropsDE; 
                case "el_GR":
                    return globalPrefabs.prefabEmbbedMessagePropsEL; 
                case "ru_RU":
                    return globalPrefabs.prefabEmbbedMessagePropsRU; 
                default:
                    return globalPrefabs.prefabEmbbedMessagePropsEN;
                
             }
        }

        #endregion
 
        #region Login Callbacks
        #region Load Card Definition from server

        protected IEnumerator WaitForBundlesAndCardDefinitions()
        {
            while (!stepLoadBundlesComplete || !stepLoadCardsDataComplete)
            {
				yield return new WaitForSeconds(0.1f);
                ShowLoginStepProgress();
                if (atlasAndRessourceLoader.IsDisabledWrongStartScene()) { 
                    stepLoadBundlesComplete = true; 
                } else { 
                    stepLoadBundlesComplete = atlasAndRessourceLoader.IsPreloadingComplete(); 
                }

			}
            ShowLoginStepProgress();
            


            InitLocalizationMessages();

            if (_preloadDataRequired)
            {
                GetPreloadingData();
            }
            else
            {
                DispatchLoginCompleteEvent();
            }

        }

        protected void DispatchLoginCompleteEvent()
        {
            if (controllerMode == LOGIN_AFTER_APP_START)
            {
                DispatchGlobalEvent("LOGIN_COMPLETE_AFTER_APP_START");

            } else if (controllerMode == SERVER_SWITCH_LOGIN)
            {
                DispatchGlobalEvent("LOGIN_COMPLETE_AFTER_SERVER_SWITCH");
            }
        }

        protected override string CheckErrorDetailsForLowLevel(Response response)
        {
            string errorDetail = base.CheckErrorDetailsForLowLevel(response);
            if (errorDetail != null)
            {
                string serverToConnect;
                if (GlobalAppSettings.fullServerUrl != null && GlobalAppSettings.fullServerUrl != string.Empty && response.calledUrl.StartsWith(GlobalAppSettings.fullServerUrl)) {

                    serverToConnect = GlobalAppSettings.fullServerUrl;
                    if (serverToConnect != null)
                    {
                        serverToConnect = serverToConnect.Replace("/dorrefen", string.Empty);
                    }
                }
                else
                {
                    serverToConnect = response.calledUrl;
                    int serverEndPos = serverToConnect.IndexOf("/", 10);
                    if (serverEndPos > 0)
                    {
                        serverToConnect = serverToConnect.Substring(0, serverEndPos);
                    }
                }
                errorDetail += "\n\n Server: '"+ serverToConnect + "'";
            }
            return errorDetail;
        }

        protected int loginRepeatCounter = 0;
        protected int loginMaxRepeatCount = 10;

        protected void ShowLoginStepProgress()
        {
            if (loadViewBindings == null) {return;}
            var loadProgressText = string.Empty;
            int percentProgress = 0;
            int percentPreload = 0;
            var errorText = string.Empty;
            if (loginRepeatCounter > 0)
            {
                errorText = G.GetMessageText("loading.problem.tryLogin", loginRepeatCounter.ToString() + "/" + loginMaxRepeatCount.ToString());
            }

            if (!stepLoginDataFromDeviceComplete)
            {
                loadProgressText = G.GetMessageText("loading.login") + " 1/3  " + errorText;
            }
            else if (!stepGetServerUrlComplete) {
                loadProgressText = G.GetMessageText("loading.login") + " 2/3  " + errorText;
            }
            else if (!stepServerLoginComplete)
            {
                loadProgressText = G.GetMessageText("loading.login") + " 3/3  " + errorText; ;
            } else if (!stepLoadCardsDataComplete && !stepLoadBundlesComplete)
            {
                loadProgressText = G.GetMessageText("loading.cardAndAsset", String.Empty);
            } else if (!stepLoadCardsDataComplete)
            {
                loadProgressText = G.GetMessageText("loading.cards",String.Empty);
            } else if (!stepLoadBundlesComplete)
            {
                loadProgressText = G.GetMessageText("loading.assets", String.Empty);
            }
            loadProgressText = loadProgressText.Replace(":", String.Empty);
            percentProgress += stepLoginDataFromDeviceComplete ? 5 : 0;
            percentProgress += stepGetServerUrlComplete ? 5 : 0;
			percentProgress += stepServerLoginComplete ? 10 : 0;

            if (stepLoadCardsDataComplete)
            {
                percentProgress += 20;
            }
            else if (this.startTimeLoadCompleteCardData != DateTime.MinValue && !fallbackLoadSplittedCardData) {

                var loadTimeCardData = DateTime.Now - startTimeLoadCompleteCardData;
                percentProgress += (int) ((loadTimeCardData.TotalSeconds / TIME_LIMIT_REQUEST_CARD_DATA) * 10);
            } else if (fallbackLoadSplittedCardData)
            {
                percentProgress += 10 + splittedIndex;
             }
                
			if (stepServerLoginComplete)
            {  
                if (stepLoadBundlesComplete){
                    percentProgress += 60;
                } else { 
                    string message;
                    string error;
                    percentPreload = atlasAndRessourceLoader.GetProgressForPreloading(out message,out error);
                    percentProgress += (int)(percentPreload * 60.0f / 100.0f);
                    loadViewBindings.labelDownloadDetails.text = message;
                    if (error!= null)
                    {
                        G.Message(loadViewBindings.labelFileDownloadError, "loading.errorMessage",error);
                        NGUITools.SetActive(loadViewBindings.labelFileDownloadError.gameObject,true);
                      
                        EnableMenuAfterError();
                    } else
                    {
                        NGUITools.SetActive(loadViewBindings.labelFileDownloadError.gameObject, false);
                    }
                }
                 
            }

            loadViewBindings.labelDownloadProgress.text = percentProgress + " %";
            loadViewBindings.textureProgressBar.SetDimensions(10 * percentProgress, 100);
            loadViewBindings.labelLoadPhase.text = loadProgressText;

            loadViewBindings.labelProgressFlags.text = "stepLoginDataFromDeviceComplete  " + stepLoginDataFromDeviceComplete.ToString() + "\nstepGetServerUrlComplete  "+ stepGetServerUrlComplete.ToString() + "\nstepServerLoginComplete  " + stepServerLoginComplete.ToString() + "\nstepLoadBundlesComplete  " + stepLoadBundlesComplete.ToString() +
            "\nstepLoadCardsDataComplete  " + stepLoadCardsDataComplete.ToString()+"\n";
        }

        #endregion



        #region UI-Callback Methoden
        protected void OnClickButtonInvisibleOpenDebugConsole(GameObject sender)
        {
            debugConsoleCounter++;
            if (debugConsoleCounter >= 3)
            {
                NGUITools.SetActive(loadViewBindings.panelDebugStart.gameObject, true);
                
            }
        }

        protected void OnClickButtonCloseDebug(GameObject sender)
        {
            NGUITools.SetActive(loadViewBindings.panelDebugStart.gameObject, false);
        }

        #endregion

        #endregion


        protected void LoadHardCodedDefinitionDataForAllCards()
        {
            TextAsset bindata = Resources.Load("HardcodedCardData") as TextAsset;
            Response response = new Response();
            response.errorLowLevel = false;
			response.jsonString = bindata.text;
			ProcessGetDefinitionDataForAllCardsAsJsonResponse(response);

        }

        #region Server Communication

        protected void GetServerForPlatformLogin(string loginType, string externalUserId, string localeParameter)
        {
            
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("loginType", loginType);
            parameters.Add("externalUserId", externalUserId);
            parameters.Add("localeParameter", localeParameter);

            string accountServerUrl = "https://www.dorrefen.example/dorrefenmobileaccountdirectory";
            string serverMethod = "client/getServerForPlatformLogin";

            gameServerCommunicator.ProcessJSONHttpQueryForOtherServer(accountServerUrl, serverMethod, parameters, ProcessGetServerForPlatformLogin,true);
        }
        protected void ProcessGetServerForPlatformLogin(Response response)
        {
            Debug.Log("ProcessGetServerForPlatformLogin " + response.jsonString);

            GetServerForPlatformLoginVo getServerForPlatformLogin = null;
            if (!CheckResponseError(response, out getServerForPlatformLogin))
            {

                ProceedMobileLoginAfterServerUrlReceived(getServerForPlatformLogin.data.serverUrl, urlIsFromAccountServer: true);
            } else
            {
                EnableMenuAfterError();
            }
        }



        // Punkt 1 Login
        protected void Login(string loginType, string externalUserId, string externalAccessToken, string localeParameter, string playerName = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("loginType", loginType);
            parameters.Add("externalUserId", externalUserId);
            parameters.Add("externalAccessToken", externalAccessToken);
            parameters.Add("localeParameter", localeParameter);
            parameters.Add("playerName", playerName);

            string serverMethod = "mobileAccount/login";

            gameServerCommunicator.ProcessLongPollingJSONHttpQuery(serverMethod, parameters, 20, ProcessLoginResponse);
        }

        private void TrackUserLogin(bool newInstall)
        {
            if (PlatformCheckTool.IsMobile())
            {
                if (newInstall)
                {
                    if (Application.platform == RuntimePlatform.Android) { 
                        // nur am Android
                        AdjustEvent eventStartFirst = new AdjustEvent("ADJUST_EVENT_TOKEN_FIRST_START");
                        Adjust.trackEvent(eventStartFirst);
                    }
                
                }
                else
                {
                    if (Application.platform == RuntimePlatform.Android) { 
                        AdjustEvent eventStartSecond = new AdjustEvent("ADJUST_EVENT_TOKEN_START");
                        Adjust.trackEvent(eventStartSecond);
                    }
                }


            }
        }
        protected virtual void ProcessLoginResponse(Response response)
        {
            LoginVo loginVo = null;
            if (!CheckResponseError(response, out loginVo))
            {

                playerDataStorageVo.UpdateTutorialSteps(loginVo.data.tutorialSteps);

                stepServerLoginComplete = true;
                ShowLoginStepProgress();

                DebugIntoStartConsole("Login Done   playerName=" + loginVo.data.playerVo.name);
                Debug.Log("Login Done   playerName=" + loginVo.data.playerVo.name);

                

                if (controllerMode == SERVER_SWITCH_LOGIN)
                {
                    PlayerPrefs.SetString("serverUrl", serverUrl);
                }

                playerDataStorageVo.isLoggedIn = true;
                playerDataStorageVo.playerServerVo = loginVo.data.playerVo;
                playerDataStorageVo.chatUserId = loginVo.data.chatUserId;
                playerDataStorageVo.chatAccessToken = loginVo.data.chatAccessToken;
                playerDataStorageVo.chatGuildId = loginVo.data.chatGuildId;

                TrackUserLogin(loginVo.data.newInstall);

                if (loginVo.data.playerVo.specialData != null)
                    {
                    if (loginVo.data.playerVo.specialData.Contains("TESTFUNCTION_REPLAYS"))
                        {
                            playerDataStorageVo.testFunctionReplays = true;
                        }
                    if (loginVo.data.playerVo.specialData.Contains("TESTFUNCTION_HAND_CARD_CHEAT"))
                        {
                            playerDataStorageVo.testFunctionHandCardCheat = true;
                        }
                    }


                gameServerCommunicator.SetSessionId(playerDataStorageVo.playerServerVo.sessionId);
                if (loginVo.data.bundles == null) { 
                    loginVo.data.bundles = MobileAppVersionVo.GetHardCodedVersionObject();
                }
                GlobalAppSettings.serverId = loginVo.data.serverId;
                var globalEvent = new GlobalEvent("LOGIN_BUNDLE_VERSIONS_RECEIVED", null);
               
                globalEvent.bundleVersionInfo = loginVo.data.bundles;
                DispatchGlobalEvent(globalEvent);


                
                soundManager.UpdateVolumeSettings(playerDataStorageVo.playerServerVo.soundVolume, playerDataStorageVo.playerServerVo.musicVolume);

                GetDefinitionDataForAllCardsAsJson();

 
                na.StartCoroutine(WaitForBundlesAndCardDefinitions());

            } else
            {
                EnableMenuAfterError();
            }
        }


        protected void GetSplittedDefinitionDataForCardsAsJson(int splitIndex)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
 
            parameters.Add("splitIndex", splitIndex.ToString());

            string serverMethod = "deckManager/getSplittedDefinitionDataForCardsAsJson";

            gameServerCommunicator.ProcessLongPollingJSONHttpQuery(serverMethod, parameters, TIME_LIMIT_REQUEST_CARD_DATA, ProcessGetSplittedDefinitionDataForCardsAsJsonResponse);
        }

        protected void ProcessGetSplittedDefinitionDataForCardsAsJsonResponse(Response response)
        {
            if (firstTryGetSplitCardDefinition &&response.errorLowLevel) { 
                firstTryGetSplitCardDefinition = false;
                GetSplittedDefinitionDataForCardsAsJson(splittedIndex);
                return;
            }
            GetDefinitionDataForAllCardsAsJsonVo getDefinitionDataForAllCardsAsJsonVo;
            if (CheckResponseError(response, out getDefinitionDataForAllCardsAsJsonVo))
            {
                EnableMenuAfterError();
            }
            else
            {
                DebugIntoStartConsole("Load "+splittedIndex+"/10   Card Data Done   cards=" + getDefinitionDataForAllCardsAsJsonVo.data.cards.Length);

                for (int i = 0; i < getDefinitionDataForAllCardsAsJsonVo.data.cards.Length; i++)
                {
                    coreDataStorageVo.AddCardDefinition(getDefinitionDataForAllCardsAsJsonVo.data.cards[i]);
                }

                if (splittedIndex == 0)
                {
                    coreDataStorageVo.achievements = getDefinitionDataForAllCardsAsJsonVo.data.steamAchievements;
                    if (loginType == "STEAM") { 
                        achievementManager.InitAchievementManager(getDefinitionDataForAllCardsAsJsonVo.data.steamAchievements);
                    }
                }
                

                splittedIndex++;
                if (splittedIndex < 10) {
                    firstTryGetSplitCardDefinition = true;
                    GetSplittedDefinitionDataForCardsAsJson(splittedIndex);
                }
                else
                {
                    stepLoadCardsDataComplete = true;
                    ShowLoginStepProgress();
                }

            }

        }


        // Punkt 2 Karten holen
        protected void GetDefinitionDataForAllCardsAsJson()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string serverMethod = "deckManager/getDefinitionDataForAllCardsAsJson";
            startTimeLoadCompleteCardData = DateTime.Now;
          gameServerCommunicator.ProcessLongPollingJSONHttpQuery(serverMethod, parameters, TIME_LIMIT_REQUEST_CARD_DATA, ProcessGetDefinitionDataForAllCardsAsJsonResponse);
        }

        protected void ProcessGetDefinitionDataForAllCardsAsJsonResponse(Response response)
        {
            if (response.errorLowLevel)
            {
                fallbackLoadSplittedCardData = true;
                firstTryGetSplitCardDefinition = true;
                splittedIndex = 0;
                GetSplittedDefinitionDataForCardsAsJson(splittedIndex);
                return;
            }
            GetDefinitionDataForAllCardsAsJsonVo getDefinitionDataForAllCardsAsJsonVo;
            if (CheckResponseError(response, out getDefinitionDataForAllCardsAsJsonVo))
            {
                EnableMenuAfterError();
            }
            else
            {
                DebugIntoStartConsole("Load Card Data Done   cards=" + getDefinitionDataForAllCardsAsJsonVo.data.cards.Length);

                for (int i = 0; i < getDefinitionDataForAllCardsAsJsonVo.data.cards.Length; i++)
                {
                    coreDataStorageVo.AddCardDefinition(getDefinitionDataForAllCardsAsJsonVo.data.cards[i]);
                }

                #region Feherlsuche
                var cardids = coreDataStorageVo.GetCardIdList();
                Debug.Log("Total loaded cards " + cardids.Count+"   maxId "+ cardids[cardids.Count-1]);
                #endregion

                if (loginType == "STEAM") {
                    achievementManager.InitAchievementManager(getDefinitionDataForAllCardsAsJsonVo.data.steamAchievements);
                }
                coreDataStorageVo.achievements = getDefinitionDataForAllCardsAsJsonVo.data.steamAchievements;

                stepLoadCardsDataComplete = true;
                ShowLoginStepProgress();


            }

        }

        protected bool _preloadDataRequired = false;
        public bool PreloadDataRequired
        {
            get { return _preloadDataRequired; }
            set { _preloadDataRequired = value; }
        }

        protected GetPreloadingDataVo preloadingDataVo;
        public GetPreloadingDataVo PreloadingDataVo
        {
            get { return preloadingDataVo; }
        }

        protected void GetPreloadingData()
        {
            _preloadDataRequired = false;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string serverMethod = "home/getPreloadingData";

            gameServerCommunicator.ProcessJSONHttpQuery(serverMethod, parameters, ProcessGetPreloadingData);
        }

        protected void ProcessGetPreloadingData(Response response)
        {
 
            preloadingDataVo = null;
            if (!CheckResponseError(response, out preloadingDataVo))
            {
                Debug.Log("Preloaddata geladen");
            }
            DispatchLoginCompleteEvent();
        }
        #endregion
    }
}
