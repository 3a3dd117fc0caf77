/*
 * Holds app-wide static settings: server URLs, the animation speed that drives Unity's time scale,
 * where default bundles are loaded from, a cached platform name, and screen-ratio checks. The
 * bundle getters depend on InitDefaultBundleLocationMode and the matching InitBundle call having
 * run first; until then GetBundleDefaultPath warns and returns null.
 * CheckScreenRationAndUpdateUIRoot uses the ratio checks to size the NGUI root and switch the
 * filler sprites on or off.
 */
using UnityEngine;

namespace Dorrefen
{
/// <summary>
/// The explicit values are not in declaration order: BUNDLE_SERVER is 0 and NOT_INITIALIZED is 2.
/// </summary>
public enum BundleLocationMode
{
    NOT_INITIALIZED = 2, LOCAL_DIRECTORY = 1, BUNDLE_SERVER = 0
}

public class GlobalAppSettings
{
    public static string serverId = string.Empty;

    /// <summary>
    /// GameServerCommunicator joins this with the request path for requests that name no other
    /// server.
    /// </summary>
    public static string fullServerUrl;
    public static string bundlesServerUrl;

    // Payment
    public static string paymentServerUrl = "https://payment.example";

    // TimeScale
    protected static float _animationSpeedScale = 1.0f;
    /// <summary>
    /// Writing this also sets Unity's Time.timeScale.
    /// </summary>
    public static float animationSpeedScale
    {

        get { return _animationSpeedScale; }
        set
        {
            // Time.timeScale is written only when the value changes.
            if (_animationSpeedScale != value)
            {
                _animationSpeedScale = value;
                Time.timeScale = value;
            }

        }
    }

    private static BundleLocationMode defaultBundleLocationMode = BundleLocationMode.NOT_INITIALIZED;

    private static string bundleLocaleDirectory = null;
    private static string bundleServerUrl = null;

    public static string GetBundleServerUrl()
    {
        return bundleServerUrl;
    }

    /// <summary>
    /// Returns the local directory or the server URL depending on the mode; if the mode is
    /// uninitialized or the chosen path was never set, it logs a warning and returns null.
    /// </summary>
    public static string GetBundleDefaultPath()
    {
        string path = null;
        if (defaultBundleLocationMode == BundleLocationMode.LOCAL_DIRECTORY)
        {
            path = bundleLocaleDirectory;
        }
        else if (defaultBundleLocationMode == BundleLocationMode.BUNDLE_SERVER)
        {
            path = bundleServerUrl;
        }
        else
        {
            Debug.LogWarning("DefaultBundle-Location-Mode is not initialized");
        }

        if (path == null)
        {
            Debug.LogWarning("DefaultBundle-Path is not initialized, DefaultBundle-Location-Mode = " + defaultBundleLocationMode);
        }
        return path;
    }

    public static BundleLocationMode GetBundleDefaultLocationMode()
    {
        return defaultBundleLocationMode;
    }
    private static string platformString = null;

    /// <summary>
    /// Computed once and cached; any platform other than Android or iOS reports windows.
    /// </summary>
    public static string GetTechnicalPlatformString()
    {
        if (platformString != null)
        {
            return platformString;
        }


        string returnValue = "windows";
        if (Application.platform == RuntimePlatform.Android)
        {
            returnValue = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            returnValue = "ios";
        }

        platformString = returnValue;

        return returnValue;
    }

    public static void InitDefaultBundleLocationMode(BundleLocationMode defaultBundleLocationMode)
    {
        GlobalAppSettings.defaultBundleLocationMode = defaultBundleLocationMode;
    }

    public static void InitBundleWebServerUrl(string bundleServerUrl)
    {
        // Appends the bundle folder and the platform: a base X becomes
        // X/images/unitybundles/android on Android.
        GlobalAppSettings.bundleServerUrl = bundleServerUrl + "/images/unitybundles/" + GetTechnicalPlatformString();
    }

    public static void InitBundleLocalDirectory(string bundleLocaleDirectory)
    {
        GlobalAppSettings.bundleLocaleDirectory = bundleLocaleDirectory;
    }

    public static bool IsHeigherThan16To9ScreenRatio()
    {
        float ratio = 1f * Screen.width / Screen.height;
        // 16:9 is about 1.778, so below 1.74 the screen is taller than 16:9; 4:3 gives 1.333.
        // Ratios from 1.74 to 1.8 count as 16:9 in both checks.
        if (ratio < 1.74)
        {
            return true;
        }
        return false;
    }

    public static bool IsWiderThan16To9ScreenRatio()
    {
        float ratio = 1f * Screen.width / Screen.height;
        if (ratio > 1.8)
        {
            return true;
        }
        return false;
    }

    public static bool Is4To3ScreenRatio()
    {
        float ratio = 1f * Screen.width / Screen.height;
        // Only ratios below 1.45 pass, such as 4:3 at 1.333 or 5:4 at 1.25; 16:10 at 1.6 does not.
        return ratio < 1.45f;
    }

    public static void CheckScreenRationAndUpdateUIRoot(UIRoot uiRoot, GlobalGUIElementsViewbindings globalGUIElementsViewbindings = null, bool useBlockers = false)
    {

        bool topBottomBlockers;
        bool leftRightBlockers;
        if (IsHeigherThan16To9ScreenRatio())
        {
            var nativeRatio = 1f * Screen.width / Screen.height;

            // Scales the reference height so the 16:9 layout keeps full width: on a 4:3 screen
            // proportion is 1.778 / 1.333 = 1.333, giving manualHeight 1440, and the top and
            // bottom fillers are shown.
            float proportion = (16f / 9f) / nativeRatio;

            uiRoot.manualHeight = (int)(1080f * proportion);
            topBottomBlockers = true;
            leftRightBlockers = false;
        }
        else
        {
            // Screens at 16:9 or wider keep a height of 1080; only clearly wider ones, above 1.8,
            // show the side fillers.
            uiRoot.manualHeight = 1080;
            topBottomBlockers = false;
            leftRightBlockers = IsWiderThan16To9ScreenRatio();
        }

        // Without view bindings only the UI root height changes.
        if (globalGUIElementsViewbindings != null)
        {
            NGUITools.SetActive(globalGUIElementsViewbindings.spriteTopFiller.gameObject, topBottomBlockers);
            NGUITools.SetActive(globalGUIElementsViewbindings.spriteBottomFiller.gameObject, topBottomBlockers);
            NGUITools.SetActive(globalGUIElementsViewbindings.spriteLeftFiller.gameObject, leftRightBlockers);
            NGUITools.SetActive(globalGUIElementsViewbindings.spriteRightFiller.gameObject, leftRightBlockers);
        }
    }

}
}
