/*
 * Serves bundles from files under the default bundle path, and refuses construction when the
 * default location mode is the bundle server. Activation ignores version numbers, so each file
 * name is the bundle name plus "_<platform>.unity3d". It then initializes the base dictionaries
 * and sets each bundle's state from whether its file exists. Loading goes through
 * SimpleBundleLoader.LoadBundleFromLocaleFile, which calls OnLoadBundleComplete before it returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace Dorrefen
{
	public class LocalDirectoryRessourceManager : BaseAtlasAndRessourceManager
	{


		public LocalDirectoryRessourceManager(MonoBehaviour unityComponentForCoroutines, SharedBundleNames  bundleNameObject,bool bundleUnloadMode):
		base(unityComponentForCoroutines, bundleNameObject,bundleUnloadMode)
		{
			if (GlobalAppSettings.GetBundleDefaultLocationMode () == BundleLocationMode.BUNDLE_SERVER) {
				Debug.LogError("You can not use LocalDirectoryRessourceManager if (GlobalAppSettings.GetBundleDefaultLocationMode()  == BundleLocationMode.BUNDLE_SERVER");
				throw new Exception("You can not use LocalDirectoryRessourceManager if (GlobalAppSettings.GetBundleDefaultLocationMode()  == BundleLocationMode.BUNDLE_SERVER");
			}

		}
		public override void ActivateManagerAndPrepareBundles(ReferenceAtlasBindings referenceAtlasBindings)
		{
            if (disabledWrongStartScene) {
                return;
            }
            
			bundleNameToVersionFileNameDict = new CustomDictionary<string, string> ();
			// Called without a version object, so every version string is empty and file names
			// carry no number.
			bundleNameToVersionFileNameDict = bundleNameObject.GetBundleNameToVersionFileNameDict();
			InitDictionaries (referenceAtlasBindings);
			CheckBundlesInLocalDirectory ();

 		}

		public override bool  RequiresServerLoginAndBundleVersionNumbers()
		{
			return false;
		}

		/// <summary>
		/// Version numbers are dropped here, so local file names stay unversioned.
		/// </summary>
		public override void SetBundleVersionNumbers(MobileAppVersionVo appVersionVo)
		{

		}

		protected override void LoadSingleBundle(string bundleName)
		{
			SimpleBundleLoader.LoadBundleFromLocaleFile (bundleNameToVersionFileNameDict [bundleName], bundleName, OnLoadBundleComplete);
		}

		protected void CheckBundlesInLocalDirectory()
		{
			CustomList<string> bundleNames = new CustomList<string> ();
			bundleNames.AddRange (bundleNameObject.bundleNames);
			foreach (string bundleName in bundleNames) {

				if (assetBundleStatesDict [bundleName] == BundleState.HARDCODED_IN_APP) {
					continue;
				}

				// Localization is marked hardcoded without a file check, so it never reaches the
				// existence test below.
				if (bundleName == SharedBundleNames.LOCALIZATION_ALWAYS_USED)
                {
					assetBundleStatesDict [bundleName] = BundleState.HARDCODED_IN_APP;
					continue;
				}

				// This is the same path that LoadBundleFromLocaleFile builds, so
				// NOT_LOADED_BUT_IN_CACHE points at the file that will be loaded. A missing file
				// is marked ERROR_WHILE_LOADING before any load is tried.
				string expectedFilePath = GlobalAppSettings.GetBundleDefaultPath () + "/" + bundleNameToVersionFileNameDict [bundleName];
				if (File.Exists (expectedFilePath)) {
                    assetBundleStatesDict[bundleName] = BundleState.NOT_LOADED_BUT_IN_CACHE;
				}
				else {
                    assetBundleStatesDict[bundleName] = BundleState.ERROR_WHILE_LOADING;
				}

			}
		}




	}
}
