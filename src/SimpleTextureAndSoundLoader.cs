/*
 * Loads a texture or audio clip from an asset bundle, taken either from a local file or from a
 * server URL, and hands it to the caller's delegate together with the caller's request id string
 * and object. The public entry points choose the source from GlobalAppSettings' bundle location
 * mode. The server path runs as a coroutine on the component passed to InitRootUnityComponent. A
 * shared dictionary of pending downloads keeps two requests for the same name from downloading at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/**
 * Es werden hier schlicht die End-Texturen erzeugt. Die gesamte Verwaltung findet im TextureLoader bzw. TextureManager statt
 */
namespace Dorrefen
{
public class SimpleTextureAndSoundLoader
{
		public delegate void TextureLoadedDelegate(Texture loadedTexture, string imageName , string requestIdString , object requestIdObject) ; 
		public delegate void SoundLoadedDelegate(AudioClip loadedSound, string soundName, string requestIdString , object requestIdObject); 
		public delegate void PreloadAssetCompleteDelegate(string requestIdString , object requestIdObject) ; 


		/// <summary>
		/// Hosts the coroutines started by the server loaders, so it must be set before any server
		/// load.
		/// </summary>
		protected static MonoBehaviour unityComponent = null ;
		
		/// <summary>
		/// Keyed by asset name alone, without the path, so two requests with equal names but
		/// different paths also wait for each other.
		/// </summary>
		protected static Dictionary<string, WWW > pendingLoadersDict ;

		public SimpleTextureAndSoundLoader()
		{
		}
		
	
		/// <summary>
		/// Only the first call takes effect, and later calls keep the first component and
		/// dictionary. Until it has been called, the dictionary is null and the server loaders have
		/// no component to run on.
		/// </summary>
		public static void InitRootUnityComponent(MonoBehaviour unityComponentForCoroutines)
		{
			if (unityComponent == null)
			{
				pendingLoadersDict = new Dictionary<string, WWW>() ;
				unityComponent = unityComponentForCoroutines ;
			}
		}
		public static int GetPendingTextureLoadCount()
		{
			return pendingLoadersDict.Count ;
		}
		
		/**
		 * Ablage im File-Bundle
		 */
		public static void LoadTextureFromDefaultBundleLocation(string imagePath, string imageName, TextureLoadedDelegate callBackFunction )
		{
			// Passes null for both request ids, so the callback receives nulls for them.
			LoadTextureFromDefaultBundleLocation(imagePath , imageName , null , null , callBackFunction ) ;
		}
		
		public static void LoadTextureFromServer(string imagePath, string imageName , string requestIdString , object reqestIdObject ,  TextureLoadedDelegate callBackFunction )
		{
			unityComponent.StartCoroutine( LoadAssetFromServerIntern(true, imagePath , imageName , requestIdString , reqestIdObject , callBackFunction , null , null  ) ) ;
		}
		
		public static void LoadSoundFromDefaultBundleLocation(string soundPath, string soundName , string requestIdString , object reqestIdObject ,  SoundLoadedDelegate callBackFunction )
		{
			if (GlobalAppSettings.GetBundleDefaultLocationMode() == BundleLocationMode.LOCAL_DIRECTORY)
			{
				// The local file path runs synchronously, so the callback has run before this
				// method returns.
				LoadAssetFromFileIntern(true, soundPath , soundName , requestIdString , reqestIdObject , null , callBackFunction , null ) ; 
			}
			else
			{
				unityComponent.StartCoroutine( LoadAssetFromServerIntern(true, soundPath , soundName , requestIdString , reqestIdObject , null , callBackFunction , null  ) ) ;
			}
		}
		
		public static void LoadTextureFromDefaultBundleLocation(string imagePath, string imageName , string requestIdString , object reqestIdObject ,  TextureLoadedDelegate callBackFunction )
		{
			if (GlobalAppSettings.GetBundleDefaultLocationMode() == BundleLocationMode.LOCAL_DIRECTORY)
			{
				LoadAssetFromFileIntern(true, imagePath , imageName , requestIdString , reqestIdObject , callBackFunction , null , null  ) ; 
			}
			else
			{
				unityComponent.StartCoroutine( LoadAssetFromServerIntern(true, imagePath , imageName , requestIdString , reqestIdObject , callBackFunction , null , null ) ) ;
			}
		}
		
	
		/**
		 * cached die Texturen im Garbage and ist für das Preloading gedacht
		 */
		public static void PreloadTextureWithoutKeepingFromServer(string imagePath, string imageName, string requestIdString , object reqestIdObject ,  PreloadAssetCompleteDelegate callBackFunction )
		{
			/* only download mode */
			if (GlobalAppSettings.GetBundleDefaultLocationMode() == BundleLocationMode.LOCAL_DIRECTORY)
			{
				// In local-directory mode this returns at once and the preload callback is never
				// invoked.
				return;
			}
			
			// Passing false downloads and caches the bundle without extracting any asset, so only
			// the preload callback receives a result.
			unityComponent.StartCoroutine( LoadAssetFromServerIntern(false, imagePath , imageName , requestIdString , reqestIdObject , null , null  , callBackFunction ) ) ;
		}
		

		/** http://docs.unity3d.com/Documentation/ScriptReference/WWW.LoadFromCacheOrDownload.html
		 * cached = true dann wird ein Textur nicht unuteigt geladen und neu runtergeladen sondern ist aus dem Speichercache zu laden
		 * er wird also nciht im karbage auigento gelöscht
		 */
		protected static IEnumerator LoadAssetFromServerIntern(bool realTextureLoad, string imagePath, string imageName, string requestIdString , object reqestIdObject ,  TextureLoadedDelegate callbackTextureFunction ,  SoundLoadedDelegate callbackSoundFunction ,  PreloadAssetCompleteDelegate callBackOnlyPreloadFunction )
		{
			string packageUrl = imagePath + "/" + imageName ;
			
			float waitCounter = 0 ;
			
			// Polls every 0.1 seconds while another load of the same name is pending, stopping
			// when it finishes or waitCounter reaches 10, which is about 100 polls or 10 seconds.
			while (pendingLoadersDict.ContainsKey(imageName) && waitCounter < 10)
			{
				 waitCounter += 0.1f ; 
				 yield return new WaitForSeconds(0.1f);
			}
			
			Texture resultTexture = null ;
			AudioClip resultSoundClip = null ;
			
			// If the other load is still pending after the wait, nothing is downloaded, and the
			// callbacks below still run with null results.
			if (pendingLoadersDict.ContainsKey(imageName))
			{
				Debug.LogError("SimpleTextureLoader.LoadTextureFromServerIntern parallel loading of ressource bundle failed because request for same file was not finished after 10 seconds") ;
			}
			else
			{			
			
				// Bundles come from Unity's cache for this URL at version 1 when present, and are
				// otherwise downloaded and stored there.
				WWW loader = WWW.LoadFromCacheOrDownload (packageUrl , 1);

				// The entry is added before yielding, so requests for the same name that start
				// during the download wait in the loop above.
				pendingLoadersDict[imageName] = loader ;
				
				yield return loader;
				
				if (loader.error == null)
				{
					AssetBundle bundle = loader.assetBundle ;
					if (bundle != null)
					{
						if (realTextureLoad)
						{
							// Only the first asset in the bundle is used. It becomes the texture
							// or the sound depending on its type, and any other type leaves both
							// null.
							UnityEngine.Object[] loadedTextures = bundle.LoadAll() ;
							
							if (loadedTextures.Length > 0 && loadedTextures[0] is Texture)
							{
								resultTexture = loadedTextures[0] as Texture ;
							}
							
							if (loadedTextures.Length > 0 && loadedTextures[0] is AudioClip)
							{
								resultSoundClip = loadedTextures[0] as AudioClip ;
							}
						}
						
						// Unload(false) frees the bundle while keeping the already extracted asset
						// alive for the callback.
						bundle.Unload(false) ;	
					}
				}
				else
				{
					Debug.LogWarning("Could not load bundle " + packageUrl) ;
				}
			
				// Removed on success and on error alike, so waiting requests for this name can
				// proceed.
				pendingLoadersDict.Remove(imageName) ;
			}
			
			// Every supplied callback is invoked, even when loading failed, so callers must handle
			// a null texture or sound.
			if (callbackTextureFunction != null)
			{
				callbackTextureFunction(resultTexture , imageName , requestIdString , reqestIdObject) ; 
			}
			
			if (callbackSoundFunction != null)
			{
				callbackSoundFunction(resultSoundClip , imageName , requestIdString , reqestIdObject) ; 
			}
			
			if (callBackOnlyPreloadFunction  != null)
			{
				callBackOnlyPreloadFunction(requestIdString , reqestIdObject) ;
			}
		}
		
		protected static void LoadAssetFromFileIntern (bool realTextureLoad, string audioPath ,  string audioName , string requestIdString , object reqestIdObject  , TextureLoadedDelegate callBackFunction ,  SoundLoadedDelegate callbackSoundFunction , PreloadAssetCompleteDelegate callBackOnlyPreloadFunction)
		{
		    string packageFile = audioPath + "/" + audioName;
			
			Texture resultTexture = null ;
			AudioClip resultSoundClip = null ;
			
			if (!File.Exists(packageFile)) 
			{
				Debug.LogWarning("File does not exist " + packageFile)  ;         
			}

			// This is reached even when the file was reported missing, and then no bundle is
			// created.
			AssetBundle bundle = AssetBundle.CreateFromFile(packageFile);
			if (bundle != null)
			{
				// Each asset is kept only when its callback is supplied and the first asset has
				// the matching type. Otherwise a warning is logged and the result stays null.
				if (realTextureLoad)
				{
					UnityEngine.Object[] loadedAssets = bundle.LoadAll() ;
				
					if (callBackFunction != null)
					{
						if (loadedAssets.Length > 0 && loadedAssets[0] is  Texture)
						{
							resultTexture = loadedAssets[0] as Texture ;
						}
						else
						{
							Debug.LogWarning("SimpleAndSoundTextureLoader.LoadAssetFromFileIntern Texture exspected  loadedAssets.Length=" + loadedAssets.Length) ; 
						}
					}
					
					if (callbackSoundFunction != null)
					{
						if (loadedAssets.Length > 0 && loadedAssets[0] is  AudioClip)
						{
							resultSoundClip = loadedAssets[0] as AudioClip ;
						}
						else
						{
							Debug.LogWarning("SimpleAndSoundTextureLoader.LoadAssetFromFileIntern Audioclip exspected  loadedAssets.Length=" + loadedAssets.Length) ; 
						}
					}
				}
				
				bundle.Unload(false) ;	
			}
			else
			{
				Debug.LogWarning("Fileload contains no asset bundle, versucht ohne Cache, packageFile=" + packageFile) ; 
			}
			
			// As in the server path, the callbacks run whether or not an asset was found.
			if (callBackFunction != null)
			{
				callBackFunction(resultTexture , audioName , requestIdString , reqestIdObject ) ; 
			}
			
			if (callbackSoundFunction != null)
			{
				callbackSoundFunction(resultSoundClip , audioName , requestIdString , reqestIdObject ) ; 
			}
			
			if (callBackOnlyPreloadFunction != null)
			{
				callBackOnlyPreloadFunction(requestIdString , reqestIdObject ) ; 
			}
		}	
	}
}
