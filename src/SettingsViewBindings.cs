/*
 * Binds the settings screen: a view selection panel switching between settings, accounts and a
 * debug console, account listing and switching, and a two-step mobile account transfer with
 * passwords. It also holds graphics, sound, game speed and language controls and debug login
 * fields. Several fields share one declaration line, but each name is still its own scene slot.
 */
using UnityEngine;


namespace Dorrefen
{
    public class SettingsViewBindings : BaseViewBindings
    {

        // --- PANELS ---
        public UIPanel panelViewSelection;
        public UIPanel panelSettings;
        public UIPanel panelDebugConsole;
        public UIPanel panelAccounts;
        public UIPanel panelConnectMobile;
        public ConfirmPopupViewBindings confirmPopup;


        /// <summary>
        /// buttonInvisibleActivator sits with the view buttons. The debug console also has its own
        /// password input below.
        /// </summary>
        public UIButton buttonSettings, buttonAccounts, buttonDebugConsole, buttonInvisibleActivator;
        public UIInput inputDebugConsolePassword;
        public UIPopupList popupListExistingAccounts;
        public UIPopupList popupListOtherServers;
        public UILabel labelCurrentAccount;
        public UILabel labelPlatformAccount;
        public UIButton buttonSwitchAccount;
        public UIButton buttonCreateNewAccount;
        public UILabel labelChangingLanguage;

        public UIButton buttonOpenAccountTransferPopup;

        public UIButton buttonResetAllSettings;

        /// <summary>
        /// Account transfer popup fields. Step one sets or removes a transfer password. Step two
        /// takes a transfer password, an account name and a server chosen from popupListAllServers.
        /// </summary>
        public UIPanel panelMobileAccountTransfer;
        public UIButton buttonTransferStep1;
        public UIButton buttonTransferStep2;
        public UIPanel panelSetPasswords;
        public UIPanel panelConnectsAccounts;
        public UIButton buttonCloseTransferPopup;
        public UILabel labelDescriptionStepOne;
        public UILabel labelDescriptionPasswordState;
        public UIInput inputNewTransferPassword;
        public UIButton buttonRemoveTransferPassword;
        public UIButton buttonSetTransferPassword;
        public UILabel labelDescriptionStepTwo;
        public UIInput inputTransferPassword;
        public UIInput inputAccountName;

        public UIPopupList popupListAllServers;
        public UIButton buttonConnectToOtherAccount;

        public UIButton buttonDebugChangeLoginData;
        public UIButton buttonHideDebugConsole;
        public UIButton buttonDebugClearCache;

        /// <summary>
        /// Login mode checkboxes. The inputs on the next line hold the matching debug login data.
        /// </summary>
        public UIToggle checkBoxPasswordLogin, checkBoxAndroidAccountLogin, checkBoxSteamAccountLogin;

        public UIInput inputLocaleParameter, inputPassword, inputServerUrl, inputUserName;

        public UILabel labelQualitySettingsDebug;

        public UILabel labelDebugPreloading;

        /// <summary>
        /// Standard settings plus separate mobile and desktop containers.
        /// </summary>
        public GameObject containerStandardSettings;
        public GameObject containerMobileSettings, containerDesktopSettings;
        public UIPopupList popupListResolution;
        /// <summary>
        /// Quality is picked by three toggles and the model by bright and dark toggles.
        /// radioButtonAchievements shares this line.
        /// </summary>
        public UIToggle radioButtonLowQuality, radioButtonMiddleQuality, radioButtonHighQuality, radioButtonBrightModel, radioButtonDarkModel, radioButtonAchievements;
        public UISlider sliderSound, sliderMusic;
        public UIToggle checkBoxFullScreen;

        /// <summary>
        /// Four toggles, one per game speed step.
        /// </summary>
        public UIToggle radioButtonGamespeedOne, radioButtonGamespeedTwo, radioButtonGamespeedThree, radioButtonGamespeedFour;

        public UIPopupList popupLanguages;
        public UISprite spriteLanguageLocale;

        public UILabel labelStep1;

        public UILabel labelStep2;

    }
}
