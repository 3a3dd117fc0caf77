/*
 * Keeps a load state for each named asset bundle and uses it to switch reference atlases between a
 * placeholder empty atlas and the atlases they download. A subclass must call InitDictionaries
 * first. It sets each state from the Unity cache and the reference atlas bindings, and it supplies
 * LoadSingleBundle. UpdateRequiredBundles moves states to LOADING_RESULT_REQUIRED, can release
 * bundles that are not needed, and starts the loads. OnLoadBundleComplete is the completion path:
 * it reads the state at that moment to keep, extract or free the result. The progress and
 * completion queries read the same state dictionary, so they give meaningful results only after
 * initialization.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Dorrefen
{
	public abstract class BaseAtlasAndRessourceManager
	{

		// Bundle names

		protected SharedBundleNames bundleNameObject;
		/// <summary>
		/// When true, UpdateRequiredBundles first releases loaded or loading bundles missing from
		/// the required list, before it starts any new loads.
		/// </summary>
		protected bool bundleUnloadMode ;
		/// <summary>
		/// Set by InitDictionaries when no reference atlas bindings are given. While it is set,
		/// UpdateRequiredBundles does nothing and IsSpecificBundleLoadingComplete reports true.
		/// </summary>
		protected bool disabledWrongStartScene;
		//Key  assetBundlePath
		//Value bundleReference
		protected Dictionary<string, string> bundleNameToVersionFileNameDict;

		//Key  assetBundlePath
		// IN_MEMORY = Texture loaded, can be used, loaded.replacement actvie
		//LOADING_RESULT_REQUIRED = Still loading, but when loading is complete still required, loaded.replacement active
		//LOADING_RESULT_CAN_BE_UNLOADED = Still loading, but when loading is complete not required anymore, directly unload bundle, loaded.replacement inactive
		//HARDCODED_IN_APP = Keep atlas embbed textures where not downloaded,  loaded.replacement inactive
		// NOT_LOADED_AT_ALL, NOT_LOADED_BUT_IN_CACHE, ERROR_WHILE_LOADING
		//assetBundleStatesDict = Key Bundlename    value state
		protected Dictionary<string, string> assetBundleStatesDict;

		//Reference atlasses with empty textures attached
		//refAtlasEmpty = Key Bundlename   Ref= instance of refAtlasEmpty
		protected Dictionary<string, UIAtlas> referenceAtlasDict;

		/// <summary>
		/// Placeholder that reference atlases point at while their bundle is not loaded. A
		/// reference atlas whose replacement is anything else counts as embedded in the app.
		/// </summary>
		protected UIAtlas atlasEmptyRealAtlas ;


		//loadedImageAtlases  = Key Bundlename  Vaue = instance of downloaded or cached assetbundle pointing to loaded, disconnected UIAtlas with  texture attached
		protected CustomDictionary<string, UIAtlas> loadedImageAtlasDict;

		//Special material bundles like poker card sheets are no texture atlases and cannot be handled like this
		//loadedImageAtlases  = Key Bundlename  Vaue = instance of downloaded or cached assetbundle pointing to some loaded GameObjec
		protected CustomDictionary<string, GameObject> loadedSpecialRessourcesDict;

		//Other loaded assets, currently only text for translation
		protected CustomList<TextAsset> prefabLocalization ;

		public abstract bool RequiresServerLoginAndBundleVersionNumbers();
		public abstract void SetBundleVersionNumbers(MobileAppVersionVo appVersionVo);
		public abstract void ActivateManagerAndPrepareBundles(ReferenceAtlasBindings referenceAtlasBindings);
		protected abstract void LoadSingleBundle (string bundleName);



		/// <summary>
		/// Only stores settings and hands the coroutine host to SimpleBundleLoader. All
		/// dictionaries stay null until a subclass calls InitDictionaries.
		/// </summary>
		public BaseAtlasAndRessourceManager (MonoBehaviour unityComponentForCoroutines, SharedBundleNames bundleNameObject, bool bundleUnloadMode)
		{
			this.bundleNameObject = bundleNameObject;
			SimpleBundleLoader.InitRootUnityComponent (unityComponentForCoroutines);
			this.bundleUnloadMode = bundleUnloadMode;
		}


		public bool IsBundleUnloadMode()
		{
			return bundleUnloadMode ;
		}


		protected void UnloadAllRessources()
		{
			//Most textures are deleted automattically since their observer object is deactivated
			DisconnectAllReferenceAtlases();

			// The reference atlases were pointed back to the placeholder just above, before the
			// atlases are destroyed, so no reference keeps a destroyed replacement. Passing true
			// to DestroyImmediate allows destroying assets.
			foreach(string currentBundle in bundleNameObject.bundleNames) {
				if (loadedImageAtlasDict.ContainsKey(currentBundle)) {
					UnityEngine.Object.DestroyImmediate(loadedImageAtlasDict[currentBundle], true) ;
				}				
			}
			// The dictionary is replaced, not cleared. Bundle states are left as they were.
			loadedImageAtlasDict = new CustomDictionary<string, UIAtlas>() ;

			foreach(string currentBundle in bundleNameObject.specialRessourceNames) {
				if (loadedSpecialRessourcesDict.ContainsKey(currentBundle)) {
					UnityEngine.Object.DestroyImmediate(loadedSpecialRessourcesDict[currentBundle], true) ;
				}				
			}
			loadedSpecialRessourcesDict = new CustomDictionary<string, GameObject>() ;
		}

		/// <summary>
		/// Returns null when no main asset was extracted for that name.
		/// </summary>
		public GameObject GetLoadedSpecialRessources(string bundleName)
		{
			if (loadedSpecialRessourcesDict.ContainsKey(bundleName)) {
				return loadedSpecialRessourcesDict[bundleName] ;
			}
			return null ;
		}

		public bool IsDisabledWrongStartScene()
		{
			return disabledWrongStartScene ;
		}

		/// <summary>
		/// Checks every bundle name. Here a bundle that is only cached counts as done, unlike in
		/// IsSpecificBundleLoadingComplete. A name missing from the state dictionary throws
		/// KeyNotFoundException.
		/// </summary>
		public bool IsPreloadingComplete()
		{
			foreach (string currentBundle in bundleNameObject.bundleNames) {
				if (assetBundleStatesDict [currentBundle] != "IN_MEMORY" &&
				    assetBundleStatesDict [currentBundle] != "HARDCODED_IN_APP" &&
				    assetBundleStatesDict [currentBundle] != "NOT_LOADED_BUT_IN_CACHE"
				) {
					return false;
				}

			}
			return true;
		}

		/// <summary>
		/// Stricter than IsPreloadingComplete: only IN_MEMORY or HARDCODED_IN_APP count, so a
		/// merely cached bundle returns false. Disabled mode and uninitialized states both report
		/// true.
		/// </summary>
		public bool IsSpecificBundleLoadingComplete(CustomList<string> bundlesToCheck)
		{
			//Setup mode is true -> no bundles required
			if (IsDisabledWrongStartScene())
			{
				return true ;
			}

			if (assetBundleStatesDict == null) {
				Debug.LogWarning("assetBundleStatesDict is null in assetBundleStatesDict") ;
				return true ;
			}


			foreach (string currentBundle in bundlesToCheck) {
				if (assetBundleStatesDict [currentBundle] != "IN_MEMORY" && 
				    assetBundleStatesDict [currentBundle] != "HARDCODED_IN_APP" 
				) {
					return false;
				}
				
			}
			return true;
			
		}

		/// <summary>
		/// Returns 0–100 as the rounded mean of the per-bundle progress. Example with three
		/// bundles: one IN_MEMORY (1.0), one loading at 0.5 and one NOT_LOADED_AT_ALL (0) gives
		/// (100+50+0)/3 = 50. errorString stays null unless some bundle is in ERROR_WHILE_LOADING.
		/// </summary>
		public int GetProgressForPreloading(out string debugString, out string errorString)
		{
			errorString = null ;
			string[] bundleCompleteNames = bundleNameObject.bundleNames ; 
			debugString = string.Empty ;

			if (bundleCompleteNames == null || bundleCompleteNames.Length == 0) {
				debugString = "no bundle required";
				return 100 ;
			}

			//assetBundleStatesDict has not yet been initialized, cause by error while updating
			Dictionary<string, float> progressPerBundle = new Dictionary<string, float>() ;
			// Returns before the loop, because every state lookup below would fail on a null
			// dictionary.
			if (assetBundleStatesDict == null)
			{
				debugString = "Loading not started yet" ;
				return 0;
			}

			//Get progress for current bundles states
			foreach (string bundleCompleteName in bundleCompleteNames) {
				if (assetBundleStatesDict[bundleCompleteName] == "LOADING_RESULT_REQUIRED" ||
				    assetBundleStatesDict[bundleCompleteName] == "LOADING_RESULT_CAN_BE_UNLOADED") {

					//Contains return 0.0 <= result < 1.0 for requested bundle
					progressPerBundle[bundleCompleteName] = SimpleBundleLoader.GetProgressForBundle(bundleNameToVersionFileNameDict[bundleCompleteName]);
				} else if (assetBundleStatesDict[bundleCompleteName] == "IN_MEMORY" ||
				           assetBundleStatesDict[bundleCompleteName] == "HARDCODED_IN_APP" ||
				           assetBundleStatesDict[bundleCompleteName] == "NOT_LOADED_BUT_IN_CACHE"
				           ) { 
					progressPerBundle[bundleCompleteName] = 1.0f;
				}
				else if (assetBundleStatesDict[bundleCompleteName] == "ERROR_WHILE_LOADING") {
					// Concatenating onto the initial null gives just the file name. Each failed
					// bundle adds its version file name followed by a space.
					errorString = errorString + bundleNameToVersionFileNameDict[bundleCompleteName]  + " ";
					progressPerBundle[bundleCompleteName] = 0 ;
				}
				else {
					progressPerBundle[bundleCompleteName] = 0;
				}
			}

			//Calculate progress
			float overallProgress = 0.0f ;
			int preloadPercent = 0 ;
			debugString = string.Empty ;
			foreach (string currentBundle in bundleCompleteNames) {
				// -1 appears only in the debug text, for bundles with no progress yet. It is not
				// added to the total.
				float percent = -1.0f;
				if (progressPerBundle.ContainsKey (currentBundle) && progressPerBundle [currentBundle] > 0) {
					percent = progressPerBundle [currentBundle] * 100.0f;
					overallProgress += percent;
				} 
				debugString = debugString + currentBundle + " " + percent + "   " + assetBundleStatesDict[currentBundle] + "\n" ;
			}
			// Divides by the count of all bundle names, so bundles that have not started pull the
			// average down.
			preloadPercent = (int) (Math.Round ((overallProgress / (float)bundleCompleteNames.Length))) ;

			return preloadPercent;

		}




		/// <summary>
		/// Must run before any state query or UpdateRequiredBundles. Every bundle name needs an
		/// entry in bundleNameToVersionFileNameDict, because the cache check below reads it through
		/// the indexer.
		/// </summary>
		protected void InitDictionaries(ReferenceAtlasBindings referenceAtlasBindings)
		{
			assetBundleStatesDict = new CustomDictionary<string, string>();
			loadedImageAtlasDict = new CustomDictionary<string, UIAtlas>() ;
			loadedSpecialRessourcesDict = new CustomDictionary<string, GameObject>() ;

			//Update NOT_LOADED_BUT_IN_CACHE state
			foreach (string currentBundle in bundleNameObject.bundleNames) {
				if (bundleNameToVersionFileNameDict.ContainsKey(currentBundle) == false) {
					Debug.Log ("currentBundle = " + currentBundle);
				}	
				// The Unity cache is checked with version 1 for the bundle's version file name. A
				// hit only records NOT_LOADED_BUT_IN_CACHE; nothing is loaded here.
				if (Caching.IsVersionCached(bundleNameToVersionFileNameDict[currentBundle], 1)) {
					assetBundleStatesDict.Add (currentBundle, "NOT_LOADED_BUT_IN_CACHE");
				} else {
					assetBundleStatesDict.Add (currentBundle, "NOT_LOADED_AT_ALL");
				}
			}

			// Without bindings, referenceAtlasDict and the placeholder stay unset, and the manager
			// runs in disabled mode.
			if (referenceAtlasBindings == null) {
				disabledWrongStartScene = true;
			}
			else {
				disabledWrongStartScene = false;

				atlasEmptyRealAtlas = referenceAtlasBindings.atlasEmptyRealAtlas ;


				InitDictionaryNotEmbeddedRefAtlases (referenceAtlasBindings);
				// The bindings object is destroyed only after its atlases have been captured.
				// UnloadUnusedAssets then frees whatever it alone referenced.
				UnityEngine.Object.Destroy(referenceAtlasBindings.gameObject) ;
				Resources.UnloadUnusedAssets() ;
			}
		}

		/// <summary>
		/// Afterwards referenceAtlasDict holds only bundles whose reference atlas points at the
		/// placeholder. The others are marked HARDCODED_IN_APP and removed, so they are never
		/// swapped or connected.
		/// </summary>
		protected void InitDictionaryNotEmbeddedRefAtlases(ReferenceAtlasBindings referenceAtlasBindings)
		{
			referenceAtlasDict = bundleNameObject.GetBundleNameToRefAtlasDict (referenceAtlasBindings);

			// The keys are copied first, because removing entries while enumerating Keys directly
			// would throw.
			List<string> allKeys = referenceAtlasDict.Keys.ToList() ;
			foreach (string currentBundleKey in allKeys) {
				if (referenceAtlasDict[currentBundleKey].replacement != atlasEmptyRealAtlas) {
					assetBundleStatesDict[currentBundleKey] = "HARDCODED_IN_APP" ;
					referenceAtlasDict.Remove(currentBundleKey) ;
				}
			}


		}

		/// <summary>
		/// Returns a new list: the given names in their order, then each always-used name not
		/// already present. Duplicates inside requiredBundles are kept.
		/// </summary>
		public virtual CustomList<string> AddAlwaysUsedDefaultBundles(string[] requiredBundles)
		{
			//Always add defaults bundles  
			CustomList<string> requiredBundlesWithDefaults = new CustomList<string>() ;
			requiredBundlesWithDefaults.AddRange(requiredBundles) ;

			foreach (string alwaysBundle in bundleNameObject.alwaysUsedBundleNames) {
				if (requiredBundlesWithDefaults.Contains(alwaysBundle) == false) {
					requiredBundlesWithDefaults.Add(alwaysBundle) ;
				}
			}
			return requiredBundlesWithDefaults ;
		}

		/// <summary>
		/// Only bundles still in referenceAtlasDict are reset. Loaded atlases stay in
		/// loadedImageAtlasDict.
		/// </summary>
		public void DisconnectAllReferenceAtlases ()
		{
			if (referenceAtlasDict == null) {
				return ;
			}

			foreach (string currentBundle in bundleNameObject.bundleNames) {
				if (referenceAtlasDict.ContainsKey(currentBundle)) {
					referenceAtlasDict[currentBundle].replacement = atlasEmptyRealAtlas;
				}					
			}
		}

		/// <summary>
		/// Loads bundles.
		/// Loads required bundles, unloads if bundleunload mode is activated memory consumming not required bundles
		/// </summary>
		/// <param name="requiredBundles">Required bundles.</param>
		public void UpdateRequiredBundles(CustomList<string> requiredBundles)
		{
			// No-op in disabled mode or before InitDictionaries has run.
			if (disabledWrongStartScene)
			{
				return ;
			}
			
			if (assetBundleStatesDict == null)
			{
				Debug.LogWarning("assetBundleStatesDict is null") ;
				return ;
			}
			
			//New Fullfill requirements
			if (bundleUnloadMode) {
				UnloadNotRequiredBundles (requiredBundles);
			}
			
			foreach (string currentBundle in requiredBundles) {
				if (assetBundleStatesDict.ContainsKey(currentBundle) == false) {
					Debug.LogError("Error: Bundle not in assetBundleStatesDict : " + currentBundle) ;
					continue ;
				}
				// CAN_BE_UNLOADED becomes REQUIRED without a new load, because a load is already
				// running. Error, not-loaded and cached states become REQUIRED and start a load.
				// IN_MEMORY, REQUIRED and HARDCODED_IN_APP stay as they are. The state is set
				// before LoadSingleBundle, so OnLoadBundleComplete finds LOADING_RESULT_REQUIRED
				// whenever it runs.
				switch (assetBundleStatesDict[currentBundle]) {
				case "LOADING_RESULT_CAN_BE_UNLOADED":
					assetBundleStatesDict[currentBundle] = "LOADING_RESULT_REQUIRED" ;
					break;

				case "ERROR_WHILE_LOADING":
				case "NOT_LOADED_AT_ALL":
				case "NOT_LOADED_BUT_IN_CACHE":
					assetBundleStatesDict[currentBundle] = "LOADING_RESULT_REQUIRED" ;
					LoadSingleBundle (currentBundle);
					break;
				}
			}
			
		}

		/// <summary>
		/// For bundles not in the required list, an in-memory atlas is destroyed and its state
		/// becomes NOT_LOADED_BUT_IN_CACHE. A load still running is flagged CAN_BE_UNLOADED so its
		/// result is freed on completion. Special resources are not in loadedImageAtlasDict, so
		/// they stay IN_MEMORY.
		/// </summary>
		protected void UnloadNotRequiredBundles(CustomList<string> requiredBundles)
		{
			CustomList<string> notRequiredBundles = new CustomList<string>() ;
			foreach(string currentBundle in bundleNameObject.bundleNames) {
				if (requiredBundles.Contains(currentBundle) == false) {
					notRequiredBundles.Add(currentBundle) ;
				}
			}
			
			bool unloadedAnything = false;
			foreach (string currentBundle in notRequiredBundles) {
				
				if (assetBundleStatesDict[currentBundle] == "IN_MEMORY") {
					if (loadedImageAtlasDict.ContainsKey(currentBundle)) {
						UnloadBundleContent (currentBundle);
						assetBundleStatesDict[currentBundle] = "NOT_LOADED_BUT_IN_CACHE" ;
						unloadedAnything = true ;
					}
				} else if (assetBundleStatesDict[currentBundle] == "LOADING_RESULT_REQUIRED") {
					assetBundleStatesDict[currentBundle] = "LOADING_RESULT_CAN_BE_UNLOADED" ;
				}
				
			}
			// UnloadUnusedAssets runs at most once per call, and only if an atlas was destroyed.
			if (unloadedAnything == true) {
				Resources.UnloadUnusedAssets() ;
			}
		}

		protected void DebugDictionary(CustomDictionary<string,string> testDict, bool nguiOutput)
		{
			string debugString = String.Empty ;

			foreach (string currentBundle in bundleNameObject.bundleNames) {
				debugString = debugString + currentBundle + "=" + assetBundleStatesDict[currentBundle] + "\n" ;
			}
			Debug.Log(debugString) ;
			if (nguiOutput) {
				NGUIDebug.Log (debugString) ;
			}
		}



		/// <summary>
		/// Every TextAsset in the bundle is copied into prefabLocalization. Unload(false) releases
		/// the bundle but keeps those objects. A null bundle leaves the embedded texts in use by
		/// marking the state HARDCODED_IN_APP.
		/// </summary>
		protected void OnLoadLocalizationBundleComplete(AssetBundle bundle)
		{
			if (bundle != null) {
				//Load individual images from bundle
				UnityEngine.Object[] assetList = bundle.LoadAll(typeof(TextAsset));                

				prefabLocalization = new CustomList<TextAsset>() ;
				for (int i = 0 ; i < assetList.Length ; ++i) {
					prefabLocalization.Add((TextAsset) assetList[i]);
				}

				bundle.Unload(false);
				assetBundleStatesDict["Localization"] = "IN_MEMORY" ;
			}
			else {
				assetBundleStatesDict["Localization"] = "HARDCODED_IN_APP" ;
			}
		}

		/// <summary>
		/// Completion callback for LoadSingleBundle. The outcome depends on the state the bundle is
		/// in when loading finishes, not when it started.
		/// </summary>
		protected void OnLoadBundleComplete(string bundleCompleteFileName, string bundleName, AssetBundle bundle)
		{
			if (bundleName == "Localization") {
				OnLoadLocalizationBundleComplete(bundle);
				return ;
			}
			string bundleState = assetBundleStatesDict[bundleName];
			if (bundleState == "LOADING_RESULT_CAN_BE_UNLOADED") {
				//Free memory of loaded bundle, no more time for caching
				if (bundle != null) {
					// Unload(true) also destroys every object loaded from the bundle. The cached
					// state means a later request loads it again.
					bundle.Unload (true);
					assetBundleStatesDict [bundleName] = "NOT_LOADED_BUT_IN_CACHE";
				} else {
					assetBundleStatesDict [bundleName] = "ERROR_WHILE_LOADING";
				}

			} else if (bundleState == "LOADING_RESULT_REQUIRED") {
				//Save loaded material in cache 
				if (bundle == null) {
					Debug.LogWarning ("bundle is null " + bundleCompleteFileName);
					assetBundleStatesDict [bundleName] = "ERROR_WHILE_LOADING";
				} 
				else {
					// Names listed as special resources are kept as a GameObject. Every other
					// bundle is treated as an atlas and connected to its reference atlas.
					if (bundleNameObject.specialRessourceNames.Contains(bundleName)) {
						ExtractSpecialRessourceAsset(bundleName, bundle);
					}
					else {
						ExtractAndConnectImageAtlas(bundleName, bundle);
					}
						
					
					assetBundleStatesDict [bundleName] = "IN_MEMORY";
					// Unload(false) runs after extraction, so the extracted atlas or GameObject
					// stays alive while the bundle itself is released.
					bundle.Unload(false);
				}


			} else {
				// Any other state, such as IN_MEMORY, leaves the state unchanged and discards the
				// whole result.
				Debug.LogWarning("Unexpected state " + bundleState + " when asset bundle loaded complete " + bundleName);
				if (bundle != null) {
					bundle.Unload(true) ;
				}
			}
		}




		//Bundle can be null, since load can fail an still return background loading as complete
		protected void ExtractAndConnectImageAtlas(string bundleName, AssetBundle bundle)
		{
			if (bundle != null)
			{
				// The main asset is cast to GameObject and must carry a UIAtlas. A different main
				// asset type makes the cast throw.
				GameObject atlasGameObject = (GameObject) bundle.mainAsset;
				UIAtlas currentAtlas = atlasGameObject.GetComponent<UIAtlas>() ;

				TextureSize exspectedTextureSize = bundleNameObject.GetExspectedTextureSize(bundleName) ;
				if (IsScaledTexture (currentAtlas, exspectedTextureSize)) {
					RepairSpriteCoordsForScaledTextures (currentAtlas, exspectedTextureSize);
				}

				loadedImageAtlasDict.Add(bundleName, currentAtlas) ;
				// From here on, the reference atlas renders with the downloaded atlas. The bundle
				// must still be in referenceAtlasDict, so bundles marked HARDCODED_IN_APP cannot
				// reach this line without throwing.
				referenceAtlasDict[bundleName].replacement = currentAtlas;
			}

		}

		/// <summary>
		/// False when no expected size is known or both dimensions match. Any difference in width
		/// or height counts as scaled.
		/// </summary>
		protected bool IsScaledTexture(UIAtlas currentAtlas, TextureSize exspectedTextureSize)
		{
			if (exspectedTextureSize == null || (exspectedTextureSize.width == currentAtlas.texture.width && exspectedTextureSize.height == currentAtlas.texture.height)) {
				return false ;
			}

			return true ;
		}

		/// <summary>
		/// Example: expected 2048x2048, delivered 1024x1024, so both scales are 0.5. A sprite at
		/// 100,300 of size 64x42 becomes 50,150 of size 32x21. Math.Round rounds halves to the even
		/// number.
		/// </summary>
		protected void RepairSpriteCoordsForScaledTextures (UIAtlas currentAtlas, TextureSize exspectedTextureSize)
		{
			float sizeScaleX = (1.0f * currentAtlas.texture.width ) / exspectedTextureSize.width ;
			float sizeScaleY = (1.0f * currentAtlas.texture.height ) / exspectedTextureSize.height ;

			foreach (UISpriteData currentSprite in currentAtlas.spriteList) {
				int xMinScaled = (int) Math.Round((sizeScaleX * currentSprite.x));
				int yMinScaled = (int) Math.Round((sizeScaleY * currentSprite.y));
				int widthScaled = (int)  Math.Round((sizeScaleX * currentSprite.width));
				int heightScaled =(int) Math.Round((sizeScaleY * currentSprite.height));
				currentSprite.SetRect(xMinScaled, yMinScaled, widthScaled, heightScaled);
			}
		}


		/// <summary>
		/// Only the four known file names fill a language slot; other texts are renamed but not
		/// assigned. The _download suffix changes the names, so a second call matches none of them.
		/// </summary>
		public void TransferDownloadedLocationMessageIntoGlobalPrefabs(GlobalPrefabsBindings globalPrefabs)
		{
			if (prefabLocalization == null) {
				Debug.LogWarning("No locale file from server was loaded");
				return ;
			}

			for (int i = 0 ; i < prefabLocalization.Count ; ++i) {
				switch(prefabLocalization[i].name) {
				case "flexMessages.properties":
					globalPrefabs.prefabEmbbedMessagePropsEN = prefabLocalization[i] ;
					break;

				case "flexMessages_de.properties":
					globalPrefabs.prefabEmbbedMessagePropsDE = prefabLocalization[i] ;
					break;
					
				case "flexMessages_el.properties":
					globalPrefabs.prefabEmbbedMessagePropsEL = prefabLocalization[i] ;
					break;

				case "flexMessages_ru.properties":
					globalPrefabs.prefabEmbbedMessagePropsRU = prefabLocalization[i] ;
					break;
					
				}
				prefabLocalization[i].name = prefabLocalization[i].name + "_download" ;
			}

		}


		/// <summary>
		/// Without a bundle or main asset, nothing is stored. An existing entry for the name is
		/// overwritten.
		/// </summary>
		protected void ExtractSpecialRessourceAsset(string bundleName, AssetBundle bundle)
		{
			if (bundle == null || (bundle != null && bundle.mainAsset == null)) {
				return ;
			}

			loadedSpecialRessourcesDict[bundleName] = (GameObject) bundle.mainAsset ;
		}

		/// <summary>
		/// The reference atlas is pointed at the placeholder first, then the texture, material and
		/// atlas are destroyed. The reference never holds a destroyed atlas.
		/// </summary>
		protected void UnloadBundleContent(string bundleName)
		{
			if (loadedImageAtlasDict.ContainsKey(bundleName)) {					
				UIAtlas atlasToUnload = loadedImageAtlasDict[bundleName] ;
				referenceAtlasDict[bundleName].replacement = atlasEmptyRealAtlas ;
				UnityEngine.Object.DestroyImmediate(atlasToUnload.texture, true) ;
				UnityEngine.Object.DestroyImmediate(atlasToUnload.spriteMaterial, true) ;
				UnityEngine.Object.DestroyImmediate(atlasToUnload, true) ;					
				loadedImageAtlasDict.Remove(bundleName) ;
			}
		}



	}
}
