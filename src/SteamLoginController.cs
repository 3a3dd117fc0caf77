/*
 * Logs in through Steamworks. The constructor attaches a SteamManager and, if Steam reports itself
 * initialized, registers a callback for auth session ticket responses. Activation can play an
 * intro video; StartPlatformLoginSequence then waits up to 7.5 seconds, which the player can skip,
 * and requests an auth ticket into a buffer. The registered callback hex-encodes that buffer and
 * hands the Steam id, token and persona name to the base login flow. Failed login responses
 * restart the sequence until loginMaxRepeatCount is reached, and the locale is derived from the
 * system language.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Steamworks;
using System.Text;
using System.IO;
//-------------------------------------------------------
namespace Dorrefen
{
    //-------------------------------------------------------
    public class SteamLoginController : BaseLoadAndLoginController
    {
        public const string PREF_SKIP_VIDEO = "SKIP_VIDEO";

        /// <summary>
        /// Filled by GetAuthSessionTicket and trimmed to the real ticket length. The auth-ticket
        /// callback later reads it, so it must hold the ticket by the time that callback runs.
        /// </summary>
        private byte[] steamTokenByteArray;
        private Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;

        //-------------------------------------------------------
        public SteamLoginController(GameServerCommunicator gameServerCommunicator,
                                     RadialMenuHelper radialMenuHelper,
                                     CachedTextureLoader textureLoader,
                                     SoundManager soundManager,
                                     BaseAtlasAndRessourceManager atlasAndRessourceLoader,
                                     IAchievementManager achievementManager,
                                     PlayerDataStorageVo playerDataVo,
                                     CoreDataStorageVo coreDataStorageVo,
                                     GameObject permanentGameObject)
            : base(gameServerCommunicator,
                     radialMenuHelper,
                     textureLoader,
                     soundManager,
                     atlasAndRessourceLoader,
                     achievementManager,
                     playerDataVo,
                     coreDataStorageVo,
                     permanentGameObject)
        {
            this.permanentGameObject.AddComponent<SteamManager>();
            if (SteamManager.Initialized)
            {
                // If Steam is not initialized at this point, no callback is registered, and the
                // login sequence later takes its error branch instead of requesting a ticket.
                m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(ProcessSteamGetAuthSessionTicketResponse);
            }
        }

       //-------------------------------------------------------
        public override void ActivateController(BaseViewBindings baseViewBindings, string controllerMode, string newServerUrl, bool skipLogin = false)
        {			
        	// The retry counter is reset before the base activation so that a fresh activation
        	// starts with the delay-and-skip phase, which runs only while the counter is zero.
        	loginRepeatCounter = 0;		
        	
            base.ActivateController(baseViewBindings, controllerMode, newServerUrl, skipLogin);
            
            		int openingState = PlayerPrefs.GetInt(PREF_SKIP_VIDEO, 0);
            		
		            if (loadViewBindings == null)
		            {
		                openingState = 1;
		            }
		            else if (controllerMode == LOGIN_AFTER_APP_START && openingState == 0)
		            {
		                ((UIKeyBinding)GameObject.Find("buttonShowExitGame").GetComponent(typeof(UIKeyBinding))).enabled = false;
		                // The intro video is prepared only on the first login after app start,
		                // when SKIP_VIDEO is 0 and a load view exists. The exit button's key
		                // binding is disabled until StartSteamLoginSequenceIntern enables it
		                // again.
		                NGUITools.SetActive(loadViewBindings.textureIntroVideoBackground.gameObject, true);
		                textureLoader.LoadMovieTextureAndAddUseReference(GlobalAppSettings.GetBundleDefaultPath()+"/otherVideos", "Intro_8sec_V1_windows.unity3d", this, OnMovieTextureLoadComplete);
		            }
        }
		//-------------------------------------------------------
        protected void OnMovieTextureLoadComplete(MovieTexture loadedTexture, string imageName, string requestIdString, System.Object requestIdObject)
        {			
			
            // The movie plays only if it loaded and its background is still active. If the login
            // sequence has already hidden the background, the loaded texture is not started.
            if (loadedTexture != null && loadViewBindings.textureIntroVideoBackground.gameObject.activeSelf)
            {
                loadedTexture.loop = false;
                loadedTexture.Play();
                loadViewBindings.textureIntroVideoBackground.mainTexture = loadedTexture;
            }
        }
        //-------------------------------------------------------
        public override void ClearRessourcesBeforeSceneUnload()
        {
            base.ClearRessourcesBeforeSceneUnload();
            // Releases the movie texture reference that was registered with this object as its
            // owner.
            textureLoader.RemoveAllUseReferencesForObject(this);


        }
        //-------------------------------------------------------
        protected override void ReadLoginSettings()
        {
            // The device locale is written only when no locale is stored, so a previously saved
            // locale takes precedence.
            if (!PlayerPrefs.HasKey("localeParameter"))
            {
                PlayerPrefs.SetString("localeParameter", GetDeviceLocale());
            }

            loginType = "STEAM";
            serverUrl = PlayerPrefs.GetString("serverUrl");
            localeParameter = PlayerPrefs.GetString("localeParameter");
        }
        //-------------------------------------------------------
        protected override string GetDeviceLocale()
        {
            // The Steam game language is only logged; the returned locale comes from
            // Application.systemLanguage alone.
            string gameLanguage = SteamApps.GetCurrentGameLanguage();
            SystemLanguage systemLanguage = Application.systemLanguage;

            Debug.Log("game language is " + gameLanguage + ", system language is " + systemLanguage.ToString());
            string systemLanguageConvertedToLocale = convertSystemLanguageToLocale(systemLanguage.ToString());
            return systemLanguageConvertedToLocale;

        }
        //-------------------------------------------------------
        protected override void StartPlatformLoginSequence()
        {
            float startDelay;
            int openingState = PlayerPrefs.GetInt(PREF_SKIP_VIDEO, 0);
            // Uses the same condition as the intro-video branch in ActivateController, so the
            // 7.5-second wait applies only when the video was started; otherwise the delay is 0.01
            // seconds.
            if (controllerMode == LOGIN_AFTER_APP_START && openingState == 0)
            {
                startDelay = 7.5f;
            }
            else
            {
                startDelay = 0.01f;
            }

            na.StartCoroutine(StartSteamLoginSequenceIntern(startDelay));
        }
        //-------------------------------------------------------
        protected IEnumerator StartSteamLoginSequenceIntern(float startDelay)
        {
        	// Retries skip the wait entirely. On the first try, input is checked every 0.05
        	// seconds, so a 7.5-second delay allows up to 150 checks before the ticket request
        	// proceeds.
        	if (loginRepeatCounter == 0 ) { //only start steam login sequence on first try
	        	
	            float counterTime = 0f;
	            int skipVideo = PlayerPrefs.GetInt(PREF_SKIP_VIDEO, 0);
	            while (counterTime < startDelay && skipVideo == 0)
	            {
	                if (UnityEngine.Input.anyKey || Input.GetMouseButton(0))
	                {
	                    // A key press or left click only ends this wait; the SKIP_VIDEO pref is
	                    // not written.
	                    skipVideo = 1;
	                }
	
	                float waitTime = 0.05f;
	                yield return new WaitForSeconds(waitTime);
	                counterTime += waitTime;
	            }
        	} //end if loginRepeatCounter == 0
            Debug.Log("Start Steam login");

            // The video background is hidden and the exit key binding enabled again whether the
            // wait ran out or was skipped.
            if (loadViewBindings != null)
            {
                NGUITools.SetActive(loadViewBindings.textureIntroVideoBackground.gameObject, false);
                ((UIKeyBinding)GameObject.Find("buttonShowExitGame").GetComponent(typeof(UIKeyBinding))).enabled = true;
            }


            if (SteamManager.Initialized)
            {
                uint steamTokenLength;
                // The ticket is written into a 1024-byte buffer and then resized to the reported
                // length; for example, a 234-byte ticket leaves a 234-element array.
                steamTokenByteArray = new Byte[1024];
                SteamUser.GetAuthSessionTicket(steamTokenByteArray, 1024, out steamTokenLength);
                Array.Resize(ref steamTokenByteArray, (int)steamTokenLength);
            }
            else
            {
                // Without Steam no ticket is requested and the callback never runs, so only the
                // error log appears and the menu bars are cleared.
                NGUIDebug.Log("ERROR: SteamManager is not initialized");
            	radialMenuHelper.EnableMenu(MenuTopBars.NONE, MenuMiddleButton.NONE);
            }

        }
        //-------------------------------------------------------
        void ProcessSteamGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback)
        {
            if (SteamManager.Initialized)
            {
                CSteamID id = SteamUser.GetSteamID();
                string userName = SteamFriends.GetPersonaName();
                // Hex-encodes the ticket bytes, giving a string of two characters per byte such as
                // "0A1B..." once the dashes are removed below.
                string steamToken = BitConverter.ToString(steamTokenByteArray);
                steamToken = steamToken.Replace("-", string.Empty);

                Debug.Log("Steam id is: " + id);
                DebugIntoStartConsole("Steam id is: " + id + " m_eResult = " + pCallback.m_eResult);

                // The Steam id string, the hex token and the persona name are what the base login
                // flow sends on.
                ProceedMobileLoginAfterPlatformUserDataReceived(id.ToString(), steamToken, userName);
            }
        }

		protected override void ProcessLoginResponse(Response response)
        {
        	LoginVo loginVo = null;
            // A true result means the login response was an error. Each error raises the counter
            // and, while it stays below loginMaxRepeatCount, restarts the platform sequence
            // without the delay phase. For example, with a maximum of 3, the first two errors
            // retry and the third falls through to base handling.
            if (CheckResponseError(response, out loginVo, false) == true)
            {
	        	loginRepeatCounter++;
	        	ShowLoginStepProgress();
	        	
	        	if (loginRepeatCounter < loginMaxRepeatCount)
	        	{
	        		StartPlatformLoginSequence();
	        		return;
	        	}        	
            }
            
            // Successful responses, and the final failed attempt, are handled by the base class.
            base.ProcessLoginResponse(response);
        }

        //-------------------------------------------------------
        private string convertSteamGameLanguageToLocale(string gameLanguage)
        {
            // names returned by SteamApps.GetCurrentGameLanguage() are english, german, greek, russian
            if (gameLanguage == "english")
            {
                return "en_US";
            }
            else if (gameLanguage == "german")
            {
                return "de_DE";
            }
            else if (gameLanguage == "greek")
            {
                return "el_GR";
            }
            else if (gameLanguage == "russian")
            {
                return "ru_RU";
            }
            return "en_US";
        }
        //-----------------------------------------------------		
        private string convertSystemLanguageToLocale(string gameLanguage)
        {
            // names returned by Application.SystemLanguage are English, German, Greek, Russian
            if (gameLanguage == "English")
            {
                return "en_US";
            }
            else if (gameLanguage == "German")
            {
                return "de_DE";
            }
            else if (gameLanguage == "Greek")
            {
                return "el_GR";
            }
            else if (gameLanguage == "Russian")
            {
                return "ru_RU";
            }
            return "en_US";
        }
    }
}
