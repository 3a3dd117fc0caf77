using UnityEngine;

using System;
using Dorrefen;

/// <summary>
/// Global controller script which creates the global game-object,
/// which is persistent across scenes and takes track of controller-methods
/// (initialization, login) and manages api-requests and menu navigation.
/// </summary>
public class GlobalControllerStarter : MonoBehaviour
{
	//
	// fields
	//

	/// <summary>
	/// The skip login process, directly forward to scene (debug)
	/// </summary>
	public bool debugSkipLogin;

	/// <summary>
	/// The controller object, which contains methods (not a monobehaviour)
	/// </summary>
	private GlobalControllerBase globalController;


	/// <summary>
	/// The initial state.
	/// <param>SCENE_INACTIVE</param>
	/// <param>LOGIN_VISIBLE</param>
	/// <param>HOME_SCREEN_MODE</param>
	/// <param>DECKEDITOR_MODE</param>
	/// <param>PVP_SCREEN_MODE</param>
	/// <param>RAID_SCREEN_MODE</param>
	/// <param>BATTLE_SCREEN_MODE</param>
	/// <param>CHARACTER_CREATION_SCREEN</param>
	/// <param>REGISTER_SCREEN_MODE</param>
	/// </summary>
	public string initialState = "HOME_SCREEN_MODE";
	
	
	/// <summary>
	/// Prevents Scene recreation when attempting to
	/// continuously reload the scene.
	/// </summary>
	private static bool alreadyCreated = false;
	
	/// <summary>
	/// Awake this script instance.
	/// </summary>
	void Awake()
	{
		// A second starter in a reloaded scene removes itself so that only the first one, which
		// persists across scenes, keeps the global controller.
		if( alreadyCreated )
		{
			UnityEngine.Object.DestroyObject( gameObject ); //Use DestroyImmediate() if you need to have the object deleted immediately.
			UnityEngine.Object.DestroyImmediate(this);
			return;
		}
	}
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// Guards against a second Start on an instance that survived the Awake check; the flag is
		// static, so it outlives scene loads.
		if( alreadyCreated )
		{
			Debug.LogError("GlobalController wurde bereits erzeugt, Start() sollte nicht zweimal ausführen werden");
			return;
		}
		// The flag is set before the controller is built, so a duplicate starter is rejected even
		// if construction fails.
		alreadyCreated = true;
		
		//Default App start scene only in the editor (!= the build won't read the correct states)
		if (!UnityEngine.Application.isEditor && initialState != "LOADING_SCREEN")
		{
			//production build always starts with the loading screen
			initialState = "LOADING_SCREEN";

			// Any other initial state is forced to the loading screen outside the editor; states
			// other than the loading screen only take effect in the editor.
			NGUIDebug.Log("INVALID BUILD <=> loadingScene GlobalController has invalid initial state value"); 
		}

		//app controller for platform specific adjustments, the base class GlobalControllerBase contains all core functionality
		if (PlatformCheckTool.IsDesktop())
		{
			globalController = new GlobalControllerDesktop(this, initialState, debugSkipLogin); //provide this as MonoBehaviour for starting coroutines
		}
		else
		{
			globalController = new GlobalControllerMobile(this, initialState, debugSkipLogin); //provide this as MonoBehaviour for starting coroutines
		}
	}
	
	public void OnApplicationQuit()
	{
		// The Unity callbacks can fire before Start has created the controller, or on an instance
		// that skipped creation, so they are forwarded only when it exists.
		if (globalController != null)
		{
			globalController.OnApplicationQuit();
		}
	}
	
	public void OnApplicationPause()
	{
		if (globalController != null)
		{
			globalController.OnApplicationPause();
		}
	}
	
	public void OnLevelWasLoaded()
	{
		if (globalController != null)
		{
			globalController.OnLevelWasLoaded();
		}
	}
}
