/*
 * Logs the player in through a Google account on an Android device, and on any other platform
 * through a made-up identifier built from the device name. ReadLoginSettings sets the login type
 * and reads the server URL and locale from PlayerPrefs; if no locale was stored yet, it saves the
 * device locale first. On Android, StartPlatformLoginSequence asks the plugin for the device
 * accounts. The listener registered in the constructor then fetches an ID token for the first
 * account, reads its subject claim, and passes the identifier, token and account to
 * ProceedMobileLoginAfterPlatformUserDataReceived. On other platforms that call is made at once,
 * with the fake identifier in all three places.
 */
using Dorrefen;
using System;
using LitJson;
using UnionAssets.FLE;
using UnityEngine;
using System.Text;

namespace Dorrefen
{
	public class AndroidLoginController : BaseLoadAndLoginController
	{
		public AndroidLoginController (GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, 
		                              CachedTextureLoader textureLoader, SoundManager soundManager, BaseAtlasAndRessourceManager atlasAndRessourceLoader, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo,
		                              GameObject permanentGameObject)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, atlasAndRessourceLoader, achievementManager, playerDataVo, coreDataStorageVo, permanentGameObject)
		{
			// Registered once per controller; the handler runs whenever the plugin raises the
			// accounts-loaded event, which StartPlatformLoginSequence triggers on Android.
			GooglePlayManager.instance.addEventListener ("availablee_device_accounts_loaded", ProcessAndroidPluginAvaliableDeviceAccountsLoaded);

		}

		protected override void ReadLoginSettings()
		{
			// The locale is written only on the first run, so a later change of the device
			// language does not change it; GetString below returns an empty string if serverUrl
			// was never stored.
			if (!PlayerPrefs.HasKey ("localeParameter") )
			{
				PlayerPrefs.SetString("localeParameter", this.GetDeviceLocale());
			}

			this.loginType = "ANDROID_GOOGLE_ACCOUNT";			
			this.serverUrl = PlayerPrefs.GetString("serverUrl");		
			this.localeParameter = PlayerPrefs.GetString("localeParameter");	
		}

		protected override string GetDeviceLocale ()
		{
            string deviceLanguage = null;
            string deviceLanguageISO = null;

            if(Application.platform == RuntimePlatform.Android)
			{
                             
                AndroidJavaClass jcLocale = new AndroidJavaClass("java.util.Locale");
                AndroidJavaObject joDefaultLocale = jcLocale.CallStatic<AndroidJavaObject>("getDefault");
            
                deviceLanguage = joDefaultLocale.Call<string>("getDisplayLanguage");
                deviceLanguageISO = joDefaultLocale.Call<string>("getLanguage");
			}
			else // we are on the desktop
			{
				deviceLanguageISO = "en";
			}
		
			string localeParameterString = string.Empty;
			// Only three languages get their own locale, e.g. ISO "de" becomes "de_DE"; any other,
			// such as "fr", is logged by its display name and falls back to "en_US".
			switch (deviceLanguageISO) 
			{
				case "en":
				localeParameterString = "en_US";
					break;
				case "de":
				localeParameterString = "de_DE";
					break;
				case "el":
				localeParameterString = "el_GR";
				break;
				default :
				Debug.LogWarning("Unknown language " + deviceLanguage + ", use en_US");
				localeParameterString = "en_US";
					break;
			}

			return localeParameterString;
		}

		protected override void StartPlatformLoginSequence ()
		{
			if(Application.platform == RuntimePlatform.Android)
			{
                Debug.Log("Start Android login");
                this.DebugIntoStartConsole("Start Android login");

                // Both requests are asynchronous; the login continues in
                // ProcessAndroidPluginAvaliableDeviceAccountsLoaded once the account list has
                // arrived.
                GooglePlayManager.instance.RetrieveDeviceGoogleAccounts();
				GooglePlayManager.instance.LoadToken();
			}
			else // we are on the desktop
			{
				// The same string stands for user id, token and account, so each device name
				// yields one stable desktop account.
				string fakeExternalIntitifierString = "FAKEDEVICELOGIN_" + SystemInfo.deviceName;

                this.DebugIntoStartConsole("fake-login on dektop " + this.serverUrl + "   " + this.loginType + "   " +fakeExternalIntitifierString);
                Debug.Log("fake-androidlogin on s " + this.serverUrl + "   " + this.loginType + "   " + fakeExternalIntitifierString);
				
				this.ProceedMobileLoginAfterPlatformUserDataReceived(fakeExternalIntitifierString, fakeExternalIntitifierString, fakeExternalIntitifierString);
			}
			
		}

        protected void ProcessAndroidPluginAvaliableDeviceAccountsLoaded()
        {
            Debug.Log("Device-Accounts loaded");

            string deviceAccountsAsString = string.Join(",", GooglePlayManager.instance.deviceGoogleAccountList.ToArray());
            // The code expects at least one account in the list; only the first one is used to
            // request the token.
            string firstAccount = GooglePlayManager.instance.deviceGoogleAccountList[0];

            DebugIntoStartConsole("deviceGoogleAccountList: " + deviceAccountsAsString);
            Debug.Log("deviceGoogleAccountList: " + deviceAccountsAsString);

            DebugIntoStartConsole("firstAccount: " + firstAccount);
            Debug.Log("firstAccount: " + firstAccount);

            string AUDIENCE = "audience:server:client_id:GOOGLE_SERVER_CLIENT_ID";

            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass gauClass = new AndroidJavaClass("com.google.android.gms.auth.GoogleAuthUtil");

          
            // The audience string makes getToken return an ID token for the server client id; the
            // call runs against the current Unity activity.
            string tokenX = gauClass.CallStatic<string>( 
                "getToken", 
                currentActivity, 
                firstAccount, 
                AUDIENCE);

            // An ID token is a JWT made of three dot-separated base64url parts; the second part
            // holds the JSON payload.
            string[] tokenXArray = tokenX.Split('.');


            // Converts base64url to standard base64 and pads with '=' to a multiple of four, as
            // Convert.FromBase64String requires; e.g. a 10-character payload gets two pads to
            // reach 12.
            string txt = tokenXArray[1].Replace('-', '+').Replace('_', '/');
            while (txt.Length % 4 != 0)
            {
                txt += "=";
            }
            byte[] data = System.Convert.FromBase64String(txt);
            string decodedString = System.Text.Encoding.UTF8.GetString(data);

            JsonData tokenparsed = JsonMapper.ToObject(decodedString);
            // The payload's sub claim identifies the Google account and becomes the external user
            // id.
            string externalUserId = (String)tokenparsed["sub"];

            Debug.Log("externalUserId = " + externalUserId);
            this.DebugIntoStartConsole("externalUserId = " + externalUserId);

			// Analytics and ads are started only on this Android path, after the token has been
			// read, and not on the desktop path.
			Prime31.FlurryAnalytics.startSession("FLURRY_API_KEY", false);
			
			Prime31.ChartboostAndroid.init("CHARTBOOST_APP_ID", "CHARTBOOST_APP_SIGNATURE", true); //(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)

            // Passes the raw token rather than the decoded payload, with the account name as the
            // third argument.
            this.ProceedMobileLoginAfterPlatformUserDataReceived(externalUserId, tokenX, firstAccount);
        }
	}

}
