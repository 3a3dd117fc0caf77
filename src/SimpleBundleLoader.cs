/*
 * Loads asset bundles either from a file under the default path, synchronously, or from the server
 * URL in a coroutine. In both cases the callback receives the file name, the caller's request id
 * and the bundle, which may be null. Server loads register their loader by file name while in
 * flight, which allows progress queries and makes a second request for the same file wait.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Dorrefen
{
	public class SimpleBundleLoader
	{
		public delegate void BundleLoadedDelegate(string bundleName, string requestId, AssetBundle bundle);
		protected static Dictionary<string,WWW> pendingLoadersDict;

		public SimpleBundleLoader()
		{
			
		}

		protected static MonoBehaviour unityComponent = null;

		/// <summary>
		/// Only the first call has any effect. It also creates pendingLoadersDict, so it must run
		/// before any server load or progress query.
		/// </summary>
		public static void InitRootUnityComponent(MonoBehaviour unityComponentForCoroutines)
		{
			if (unityComponent == null) {
				pendingLoadersDict = new Dictionary<string, WWW>();
				unityComponent = unityComponentForCoroutines;
			}
		}


		/// <summary>
		/// A missing file only logs a warning, and loading is still attempted. The callback runs
		/// before this method returns, with a null bundle on failure.
		/// </summary>
		public static void LoadBundleFromLocaleFile(string bundleName, string requestId, BundleLoadedDelegate callBackFunction )
		{
			string packageFile = GlobalAppSettings.GetBundleDefaultPath()+"/"+bundleName;
			if (!File.Exists(packageFile)) {
				Debug.LogWarning("File does not exist "+packageFile);
			}
			AssetBundle bundle =  AssetBundle.CreateFromFile(packageFile);

			if (bundle == null) {
				Debug.LogError("Fileload contains no asset bundle, packageFile="+packageFile);
			}
			callBackFunction(bundleName, requestId, bundle );

		}

		public static void LoadBundleFromServer(string bundleName, string requestId, BundleLoadedDelegate callBackFunction )
		{
			unityComponent.StartCoroutine(LoadBundleFromServerIntern(bundleName, requestId,callBackFunction));
		}

		public static float GetProgressForBundle(string bundleName)
		{
			WWW bundleLoader;
			pendingLoadersDict.TryGetValue (bundleName,out bundleLoader);
			if(bundleLoader == null)
			{
				// -2 is returned when no server load for this file name is in flight.
				return -2;
			}

			return bundleLoader.progress;
		}



		protected static IEnumerator LoadBundleFromServerIntern(string bundleName, string requestId, BundleLoadedDelegate callBackFunction)
		{
			
			string packageUrl = GlobalAppSettings.GetBundleServerUrl()+"/"+bundleName;
			AssetBundle bundle = null;
			float waitCounter = 0;
			// Waits in 0.1-second steps for up to about 10 seconds, about 100 iterations. If the
			// earlier load is still pending after that, no download is started and the callback
			// gets a null bundle.
			while (pendingLoadersDict.ContainsKey(bundleName) && waitCounter < 10) {
				waitCounter += 0.1f;
				yield return new WaitForSeconds(0.1f);
			}

			if (pendingLoadersDict.ContainsKey(bundleName)) {
			} else {

				// The cache version is fixed at 1. A new bundle version still gets its own URL
				// because the file name already contains the version number.
				WWW loader = WWW.LoadFromCacheOrDownload (packageUrl, 1);
				pendingLoadersDict [bundleName] = loader;

				yield return loader;

				if (loader.error == null) {
					bundle = loader.assetBundle;
				} 
				else {
					Debug.Log (" Loaderror " + bundleName);
				}

					
				pendingLoadersDict.Remove (bundleName);
			}
			callBackFunction(bundleName, requestId, bundle);
		}
	}
}
