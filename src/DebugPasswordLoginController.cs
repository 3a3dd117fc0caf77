/*
 * Supplies the debug variant of the loading and login flow, logging in with a username and
 * password kept in PlayerPrefs instead of a platform account. ReadLoginSettings fills PlayerPrefs
 * defaults and copies them into the base fields, and StartPlatformLoginSequence then runs once the
 * base has reset its progress flags. A successful login reply goes through the shared
 * ProcessLoginResponse, which starts card loading and the wait for bundles.
 */
using System.Collections.Generic;

using UnityEngine;
namespace Dorrefen
{
    public class DebugPasswordLoginController : BaseLoadAndLoginController
    {
        
        public DebugPasswordLoginController(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, BaseAtlasAndRessourceManager atlasAndRessourceLoader, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo,GameObject permanentGameObject) :
        base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, atlasAndRessourceLoader, achievementManager, playerDataVo,coreDataStorageVo, permanentGameObject)
        {
            // Makes WaitForBundlesAndCardDefinitions call GetPreloadingData before the
            // login-complete event is dispatched.
            _preloadDataRequired = true;
         
        }




        protected override void ReadLoginSettings()
        {
             // Defaults are written only when a key is absent, so values saved earlier, such as a
             // server URL stored after a server switch, are kept.
             if (!PlayerPrefs.HasKey("serverUrl")) {
                PlayerPrefs.SetString("serverUrl", "test1.dorrefen.example");
             }
            if (!PlayerPrefs.HasKey("username"))
            {
                PlayerPrefs.SetString("username", "DebugUser");
            }
            if (!PlayerPrefs.HasKey("password"))
            {
                PlayerPrefs.SetString("password", string.Empty);
            }


            username = PlayerPrefs.GetString("username");
            password = PlayerPrefs.GetString("password");


            if (!PlayerPrefs.HasKey("localeParameter"))
            {
                // On a first run this stores en_US, which SelectLocaleTextAsset maps to the
                // English default asset.
                PlayerPrefs.SetString("localeParameter", GetDeviceLocale());
            }

            loginType = "DEBUG_PASSWORD_LOGIN";
            serverUrl = PlayerPrefs.GetString("serverUrl");
            localeParameter = PlayerPrefs.GetString("localeParameter");

 

           
        }

        protected override string GetDeviceLocale()
        {
            return "en_US";
        }
        protected override void StartPlatformLoginSequence()
        {
            NGUIDebug.Log("Debug-Login with Password");


            Debug.Log("StartDebugLoginSequence");
            DebugIntoStartConsole("StartDebugLoginSequence");

            if (skipLogin) {
                // Skip path: ProcessGetDefinitionDataForAllCardsAsJsonResponse runs synchronously
                // on the bundled card data and sets stepLoadCardsDataComplete on success, so the
                // coroutine only waits for bundles.
                stepServerLoginComplete = true;
                LoadHardCodedDefinitionDataForAllCards();
                na.StartCoroutine(WaitForBundlesAndCardDefinitions());
                
            }
            else if (loginType== "DEBUG_PASSWORD_LOGIN")
            {
                if (!IsServerUrlAvailable())
                {
                    ShowInformationPopup("Error", "DEBUG_PASSWORD_LOGIN needs a server url");
                    // Without a URL the login-complete event is sent at once, leaving the loading
                    // screen with no login done.
                    DispatchGlobalEvent(new GlobalEvent("LOGIN_COMPLETE_AFTER_APP_START", null));
                    return;
                }
                // A host without an http prefix gets a scheme, then "/dorrefen" is appended for
                // the game server base URL.
                serverUrl = CreateFullServerUrl(serverUrl);
                GlobalAppSettings.fullServerUrl = serverUrl + "/dorrefen";
                GlobalAppSettings.InitBundleWebServerUrl(GlobalAppSettings.fullServerUrl);

                DebugLoginWithPassword(username, password, localeParameter);
            } else
            {
                Debug.LogError("StartDebugLoginSquence ungültiger Aufruf");
            }

        }



        protected void DebugLoginWithPassword(string email, string password, string localeParameter)
        {
          Dictionary<string, string> parameters = new Dictionary<string, string>();

          parameters.Add("email", email);
          parameters.Add("password", password);
          parameters.Add("localeParameter", localeParameter);

          string serverMethod = "mobileAccount/debugLoginWithPassword";

          Debug.Log("DebugLoginWithPassword   server="+GlobalAppSettings.fullServerUrl+"   email="+email);
          DebugIntoStartConsole("DebugLoginWithPassword   server=" + GlobalAppSettings.fullServerUrl + "   email=" + email);
          // The reply goes to the same ProcessLoginResponse as a platform login, with a limit of
          // 20 passed to the long-polling query.
          gameServerCommunicator.ProcessLongPollingJSONHttpQuery(serverMethod, parameters,20, ProcessLoginResponse);
        }
    }
}
