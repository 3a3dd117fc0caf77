/*
 * Loads bundles from the bundle server, using file names that carry the version numbers passed in
 * through SetBundleVersionNumbers. Construction fails when the default location mode is the local
 * directory. Activation builds the name-to-file-name map from the stored versions, initializes the
 * base dictionaries, remembers those versions and requests bundles from the server. A later
 * activation repeats this only when one of the four compared version numbers differs, and it
 * unloads everything first. Each request passes the file name, with the logical bundle name as
 * request id, to SimpleBundleLoader and reports to OnLoadBundleComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrefen
{
	public class BundleServerRessourceManager : BaseAtlasAndRessourceManager
	{
		protected MobileAppVersionVo lastUsedAppVersionVo;
		protected MobileAppVersionVo appVersionVo;

		public BundleServerRessourceManager(MonoBehaviour unityComponentForCoroutines, SharedBundleNames  bundleNameObject,bool bundleUnloadMode):
		base(unityComponentForCoroutines, bundleNameObject,bundleUnloadMode)
		{
            if (GlobalAppSettings.GetBundleDefaultLocationMode () == BundleLocationMode.LOCAL_DIRECTORY) {
                Debug.LogError ("You can not Use BundleServerRessourceManager if (GlobalAppSettings.GetBundleDefaultLocationMode()  == BundleLocationMode.LOCAL_DIRECTORY");
                throw new Exception ("You can not Use BundleServerRessourceManager if (GlobalAppSettings.GetBundleDefaultLocationMode()  == BundleLocationMode.LOCAL_DIRECTORY");
            }
		}

		public override void ActivateManagerAndPrepareBundles(ReferenceAtlasBindings referenceAtlasBindings)
		{
            if (disabledWrongStartScene) {
                return;
            }

            // After an activation that had a version object, a repeat call with unchanged versions
            // returns here. If no version object was ever set, lastUsedAppVersionVo stays null and
            // each activation rebuilds everything.
            if (lastUsedAppVersionVo != null) {

                if (CheckIfAppVersionHasChanged (appVersionVo)) {
                    UnloadAllRessources ();
                } else {
                    return;
                }

            }

			bundleNameToVersionFileNameDict = new CustomDictionary<string, string> ();
            bundleNameToVersionFileNameDict = bundleNameObject.GetBundleNameToVersionFileNameDict (appVersionVo);
			InitDictionaries (referenceAtlasBindings);
			lastUsedAppVersionVo = appVersionVo;
			PreloadAllBundlesFromServer ();
		}

		public override bool RequiresServerLoginAndBundleVersionNumbers()
		{
			return false;
		}

		public override void SetBundleVersionNumbers(MobileAppVersionVo appVersionVo)
		{
			this.appVersionVo = appVersionVo;
		}

		protected override void LoadSingleBundle(string bundleName)
		{
			SimpleBundleLoader.LoadBundleFromServer(bundleNameToVersionFileNameDict[bundleName], bundleName, OnLoadBundleComplete );
		}

		/// <summary>
		/// Returns true when any of the four version fields differs from the last used one, for
		/// example otherBundlesVersion 3 against 4. With no earlier versions it returns false.
		/// </summary>
		protected bool CheckIfAppVersionHasChanged (MobileAppVersionVo newAppVersionVo)
		{

			if (lastUsedAppVersionVo != null) {
				if (lastUsedAppVersionVo.battleScreenAnimationVersion != newAppVersionVo.battleScreenAnimationVersion
				   || lastUsedAppVersionVo.localizationMessageVersion != newAppVersionVo.localizationMessageVersion
                    || lastUsedAppVersionVo.otherBundlesVersion != newAppVersionVo.otherBundlesVersion
				   || lastUsedAppVersionVo.procAtlasVersion != newAppVersionVo.procAtlasVersion) {

                    return true;
                }
			}

			return false;
		}




        protected void PreloadAllBundlesFromServer()
        {
            CustomList<string> bundleNames = new CustomList<string>();
            bundleNames.AddRange (bundleNameObject.bundleNames);
            foreach (string bundleName in bundleNames) {
                // Localization is requested unless it is already in memory or hardcoded; any other
                // bundle is requested only while NOT_LOADED_AT_ALL. The state is set before each
                // request, so a later pass does not request the other bundles again.
                if (bundleName == SharedBundleNames.LOCALIZATION_ALWAYS_USED && assetBundleStatesDict[bundleName] != BundleState.IN_MEMORY && assetBundleStatesDict[bundleName] != BundleState.HARDCODED_IN_APP) {
                    assetBundleStatesDict[bundleName] = BundleState.LOADING_RESULT_NEEDED;
                    SimpleBundleLoader.LoadBundleFromServer(bundleNameToVersionFileNameDict[bundleName], bundleName, OnLoadBundleComplete);
                } else if (assetBundleStatesDict[bundleName] == BundleState.NOT_LOADED_AT_ALL) {
                    assetBundleStatesDict[bundleName] = BundleState.LOADING_RESULT_CAN_BE_UNLOADED;
                    SimpleBundleLoader.LoadBundleFromServer(bundleNameToVersionFileNameDict[bundleName], bundleName, OnLoadBundleComplete);
                }
            }
        }


	}
}
