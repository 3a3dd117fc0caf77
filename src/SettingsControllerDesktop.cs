/*
 * Adapts the shared settings controller to desktop: it shows the desktop panel, adds a fullscreen
 * checkbox and fills the resolution popup from Screen.resolutions. It also ties the low, medium
 * and high quality choices to quality levels 3, 4 and 5. GetQualityLevelIndex is the single
 * mapping that the constructor check, the radio-button handlers and UpdateGraphicSettingsView all
 * agree on.
 */
namespace Dorrefen
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	public class SettingsControllerDesktop : SettingsController
	{

		#region Implement
		public SettingsControllerDesktop(GameServerCommunicator gameServerCommunicator, RadialMenuHelper radialMenuHelper, CachedTextureLoader textureLoader, SoundManager soundManager, IAchievementManager achievementManager, PlayerDataStorageVo playerDataVo, CoreDataStorageVo coreDataStorageVo)
			: base(gameServerCommunicator, radialMenuHelper, textureLoader, soundManager, achievementManager, playerDataVo, coreDataStorageVo, null)
		{
			// Runs before any view update, so the quality radio buttons start out matching a level
			// they can show.
			CheckQualityLevel();
		}

		override protected void UpdateNormalSettingsView()
		{
			base.UpdateNormalSettingsView();

			// The checkbox takes the real fullscreen state on every refresh.
			settingsViewBindings.checkBoxFullScreen.value = Screen.fullScreen;
		}

		override protected void AddEventListeners()
		{
			base.AddEventListeners();

			UIEventListener.Get(settingsViewBindings.checkBoxFullScreen.gameObject).onClick += OnClickBoxFullScreen;
		}


		#endregion


		#region Protected

		protected virtual void CheckQualityLevel()
		{
			int qualityLevelIndex = QualitySettings.GetQualityLevel();
			// Only 3, 4 and 5 have a radio button; any other level, such as 0, is replaced by 4,
			// the medium index.
			if (qualityLevelIndex != 3 && qualityLevelIndex != 4 && qualityLevelIndex != 5)
			{
				qualityLevelIndex = GetQualityLevelIndex(SettingsController.QUALITY_MEDIUM);
				QualitySettings.SetQualityLevel( qualityLevelIndex );
			}
		}

		override protected void UpdateGraphicSettingsView()
		{
			Int32 currentlevel = QualitySettings.GetQualityLevel();
			settingsViewBindings.labelQualitySettingsDebug.text = "Quality : " + QualitySettings.names[ currentlevel ];

			// At most one button is set, because currentlevel equals at most one of 3, 4 and 5.
			settingsViewBindings.radioButtonLowQuality.value = (currentlevel == 3);
			settingsViewBindings.radioButtonMiddleQuality.value =(currentlevel == 4);
			settingsViewBindings.radioButtonHighQuality.value = (currentlevel == 5);
		}

		override protected void InitResolutionList()
		{
			List<string> resolutionStringList = new List<string> ();
			Resolution[] resolutions = Screen.resolutions;
			// Reversing the array puts the last entry of Screen.resolutions first, which is the
			// entry the fullscreen handler applies.
			Array.Reverse( resolutions );
		
			string currentResolution = Screen.width + " x " + Screen.height; //default 
			foreach( Resolution resolution in resolutions )
			{
				String resString = resolution.width.ToString() + " x " + resolution.height.ToString() + "   " + GetRatioString( resolution ) ;
				resolutionStringList.Add( resString );
			}
			settingsViewBindings.popupListResolution.items = resolutionStringList;
			// The value is the current window size in plain "W x H" form, without the ratio suffix
			// that the items carry.
			settingsViewBindings.popupListResolution.value = currentResolution;
		}

		protected string GetRatioString( Resolution currentResolution )
		{
			// The ranges are checked in order and the first match wins; for example 1920/1080 ≈
			// 1.778 gives "(16:9)" and 1280/1024 = 1.25 gives "(5:4)". A ratio such as 2560/1080 ≈
			// 2.37 matches none of them and gives an empty string.
			float ratio = (float) currentResolution.width / currentResolution.height;
			if( ratio > 0.99 && ratio < 1.01) return "(1:1)";
			else if(  ratio > 1.24 && ratio < 1.26 ) return "(5:4)";
			else if(  ratio > 1.32 && ratio < 1.34 ) return "(4:3)";
			else if(  ratio > 1.49 && ratio < 1.51 ) return "(3:2)";
			else if(  ratio > 1.76 && ratio < 1.79 ) return "(16:9)";
			else if(  ratio > 1.59 && ratio < 1.61 ) return "(16:10)";
			else if(  ratio > 1.65 && ratio < 1.68 ) return "(5:3)";
			return string.Empty;
		}

		override protected void UpdatePanelVisibility()
		{
			NGUITools.SetActiveSelf(settingsViewBindings.containerDesktopSettings.gameObject, true);
			NGUITools.SetActiveSelf(settingsViewBindings.containerMobileSettings.gameObject, false);
			// The connect-mobile panel stays visible on desktop.
			NGUITools.SetActiveSelf(settingsViewBindings.panelConnectMobile.gameObject, true);
		}

		override protected int GetQualityLevelIndex(string quality)
		{
			if (quality == QUALITY_LOW)
			{
				return 3;
			}
			else
			if (quality == QUALITY_MEDIUM)
			{
				return 4;
			}
			else
			if (quality == QUALITY_HIGH)
			{
				return 5;
			}
			// Unknown quality names fall back to medium.
			return 4;
		}
		#endregion // Protected


		#region Listner
		private void OnClickBoxFullScreen(GameObject sender)
		{
			if (settingsViewBindings.checkBoxFullScreen.value == true)
			{
				// Needs Screen.resolutions to have at least one entry; its last entry is set in
				// the popup and applied fullscreen, and the layout coroutine runs on the bindings
				// component.
				Resolution fullScreenResolution = Screen.resolutions[Screen.resolutions.Length - 1];
				String currentResolution = fullScreenResolution.width + " x " + fullScreenResolution.height;
				settingsViewBindings.popupListResolution.value = currentResolution;
				Screen.SetResolution(fullScreenResolution.width, fullScreenResolution.height, true);
				settingsViewBindings.StartCoroutine(UpdateScreenLayout());
			}
			else
			{
				// Unchecking leaves fullscreen but does not change the resolution.
				Screen.fullScreen = false;
			}
		}

		override protected void OnClickRadioButtonLowQuality(GameObject sender)
		{
			QualitySettings.SetQualityLevel( GetQualityLevelIndex( QUALITY_LOW ), true );
		}

		override protected void OnClickRadioButtonMiddleQuality(GameObject sender)
		{
			QualitySettings.SetQualityLevel( GetQualityLevelIndex( QUALITY_MEDIUM ), true );
		}

		override protected void OnClickRadioButtonHighQuality(GameObject sender)
		{
			QualitySettings.SetQualityLevel( GetQualityLevelIndex( QUALITY_HIGH ), true );
		}
		#endregion // Listner
	}
}
