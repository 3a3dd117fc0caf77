/*
 * Picks which login controller the game uses by reading the "loginType" value stored in
 * PlayerPrefs. The constructor first makes sure that value is one of the four accepted strings; if
 * it is not, it writes a default chosen from the current or simulated platform.
 * CreateLoginController then reads the stored value and builds the matching controller, passing
 * every dependency through unchanged. Constructing the factory is therefore what makes the stored
 * value valid before any controller is created.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{
public class LoginControllerFactory
{		
	private static Dictionary<string, int> list;

	public LoginControllerFactory()
	{
		if (!CheckLoginTypeSettings())
		{
			InitDefaultLoginSettings();
		}
	}

    /// <summary>
    /// Returns false when the key is missing or holds any string other than the four accepted ones.
    /// For example, a stored "FOO" gives false, and the constructor then overwrites it with a
    /// platform default. A valid stored value is kept even if it does not match the running
    /// platform.
    /// </summary>
    private bool CheckLoginTypeSettings()
    {
        if (!PlayerPrefs.HasKey("loginType") ||
          (PlayerPrefs.GetString("loginType") != "STEAM" &&
          PlayerPrefs.GetString("loginType") != "DEBUG_PASSWORD_LOGIN" &&		
          PlayerPrefs.GetString("loginType") != "ANDROID_GOOGLE_ACCOUNT" &&
		  PlayerPrefs.GetString("loginType")!= "IOS_GAME_CENTER"))
        {
            return false;
        }
        return true;
    }

	/// <summary>
	/// Writes the default login type: Android maps to "ANDROID_GOOGLE_ACCOUNT", iPhone maps to
	/// "IOS_GAME_CENTER", and every other platform, including desktop and editor, maps to "STEAM".
	/// </summary>
	private void InitDefaultLoginSettings()
	{
			switch (PlatformCheckTool.GetPlatformOrSimulatedPlatform())
			{
			case RuntimePlatform.Android: PlayerPrefs.SetString("loginType", "ANDROID_GOOGLE_ACCOUNT"); break;
			case RuntimePlatform.IPhonePlayer: PlayerPrefs.SetString("loginType", "IOS_GAME_CENTER"); break;
			default: PlayerPrefs.SetString("loginType", "STEAM"); break;
			}
	}

    /// <summary>
    /// Each controller this method builds receives the same nine arguments in the same order and is
    /// returned as the shared base type. The choice depends only on the stored pref, not on the
    /// platform.
    /// </summary>
    public BaseLoadAndLoginController CreateLoginController(GameServerCommunicator gameServerCommunicator,
                                                            RadialMenuHelper radialMenuHelper,
                                                             CachedTextureLoader textureLoader,
                                                            SoundManager soundManager,
                                                            BaseAtlasAndRessourceManager atlasAndRessourceLoader,
                                                            IAchievementManager achievementManager,
                                                            PlayerDataStorageVo playerDataVo,
                                                            CoreDataStorageVo coreDataStorageVo,
                                                            GameObject permanentGameObject)
    {		
		string loginType = PlayerPrefs.GetString("loginType");

        switch (loginType)
        {
			case "DEBUG_PASSWORD_LOGIN" :
	            return new DebugPasswordLoginController(gameServerCommunicator,
	                                                    radialMenuHelper,
	                                                    textureLoader,
	                                                    soundManager,
	                                                    atlasAndRessourceLoader,
	                                                    achievementManager,
	                                                    playerDataVo,
	                                                    coreDataStorageVo,
	                                                    permanentGameObject);
			case "STEAM" :
				return new SteamLoginController(gameServerCommunicator,
													radialMenuHelper,
                                                    textureLoader,
													soundManager,
													atlasAndRessourceLoader,
													achievementManager,
													playerDataVo,
                                                    coreDataStorageVo,
													permanentGameObject);
			case "ANDROID_GOOGLE_ACCOUNT" :
				return new AndroidLoginController(gameServerCommunicator,
													radialMenuHelper,
                                                    textureLoader,
													soundManager,
													atlasAndRessourceLoader,
													achievementManager,
													playerDataVo,
                                                    coreDataStorageVo,
													permanentGameObject);
			// This value is accepted by CheckLoginTypeSettings, but no controller is built for it.
			// The call throws InvalidOperationException with the type in the message.
			case "IOS_GAME_CENTER" :
				throw new System.InvalidOperationException("Not implemented loginType " + loginType);
            // The constructor has already forced the pref to a known string, so this branch is
            // reached only if the pref changed after this factory was constructed.
            default :                
	            throw new System.InvalidOperationException("Unknown loginType " + loginType);
        }
    }   
	


}
}
