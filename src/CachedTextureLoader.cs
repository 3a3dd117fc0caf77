/*
 * Caches loaded textures and movie textures by name and tracks which objects use each one. A
 * request registers its user on the cache entry. An entry that has finished loading answers at
 * once, one still loading queues the callback, and a new entry queues it and starts a single load
 * through SimpleTextureAndSoundLoader. OnTextureLoadComplete stores the result and answers every
 * queued request. Once RemoveUseReference or RemoveAllUseReferencesForObject leaves an entry with
 * no user, its texture is destroyed and the entry is dropped, and a load that finishes after that
 * is destroyed on arrival.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{
public class CachedTextureLoader
{
	/// <summary>
	/// Keyed by image or movie name; texture and movie requests share this one dictionary, so a
	/// name maps to a single entry for both.
	/// </summary>
	protected CustomDictionary<string, TextureCacheDataVo> textureDict;
	
	public CachedTextureLoader() {
		textureDict = new CustomDictionary<string, TextureCacheDataVo>();
	}
	
	// Texture2D
	
	public void LoadTextureAndAddUseReference(string imagePath, string imageName, object usingObject, TextureLoadedDelegate callBackFunction) {
		LoadTextureAndAddUseReference(imagePath, imageName, usingObject, null, null, callBackFunction);
	}
	
	public void LoadTextureAndAddUseReference(string imagePath, string imageName, object usingObject, string requestIdString, object requestIdObject, TextureLoadedDelegate callBackFunction) {
		LoadTextureAndAddUseReferenceIntern(false, imagePath, imageName, usingObject, requestIdString, requestIdObject, callBackFunction);
	}
	
	public void LoadTextureAlwaysFromServerAndAddUseReference(string imagePath, string imageName, object usingObject, string requestIdString, object requestIdObject, TextureLoadedDelegate callBackFunction) {
		LoadTextureAndAddUseReferenceIntern(true, imagePath, imageName, usingObject, requestIdString, requestIdObject, callBackFunction);
	}
	
	/// <summary>
	/// A null name returns without calling back. Requests for the same name share one load: only
	/// the call that creates the entry starts loading, and later calls either get the stored
	/// texture synchronously or wait in pendingRequests. forceDownloadFromServer only matters for
	/// that first call.
	/// </summary>
	protected void LoadTextureAndAddUseReferenceIntern(bool forceDownloadFromServer, string imagePath, string imageName, object usingObject, string requestIdString, object requestIdObject, TextureLoadedDelegate callBackFunction) {
		
		if(imageName == null) {
			return;
		}
		
		TextureCacheDataVo textureData;
		bool newCacheEntry;
		textureData = GetAndPrepareCacheEntry(imageName, usingObject, out newCacheEntry);
		
		if(!newCacheEntry && !textureData.pendingLoadProcess) {
			callBackFunction(textureData.loadedTexture2D, imageName, requestIdString, requestIdObject);
		} else if(!newCacheEntry && textureData.pendingLoadProcess) { // Cache entry exists and load process is running - makes new pending entry
			textureData.pendingRequests.Add(new PendingTextureRequestVo(usingObject, requestIdString, requestIdObject, callBackFunction));
		} else { // New cache entry - make a request
			textureData.pendingRequests.Add(new PendingTextureRequestVo(usingObject, requestIdString, requestIdObject, callBackFunction));
			
			if(forceDownloadFromServer) {
				// The request ids are not handed to the loader; each queued request keeps its own
				// ids and gets them back from OnTextureLoadComplete.
				SimpleTextureAndSoundLoader.LoadTextureFromServer(imagePath, imageName, null, null, OnTextureLoadComplete);
			} else {
				SimpleTextureAndSoundLoader.LoadTextureFromDefaultBundleLocation(imagePath, imageName, OnTextureLoadComplete);
			}
		}
		
	}
	
	/// <summary>
	/// Returns the entry for imageName, creating and adding it when absent, and reports through
	/// newCacheEntry which case happened. It also refreshes lastUsedTimeStamp and adds usingObject
	/// only once, so a user asking twice for the same name still counts as one user.
	/// </summary>
	protected TextureCacheDataVo GetAndPrepareCacheEntry(string imageName, object usingObject, out bool newCacheEntry) {
		TextureCacheDataVo cacheEntry = null;
		newCacheEntry = false;
		if(textureDict.ContainsKey(imageName)) {
			cacheEntry = textureDict[imageName];
		} else {
			cacheEntry = new TextureCacheDataVo();
			newCacheEntry = true;
			textureDict.Add(imageName, cacheEntry);
		}
		
		cacheEntry.lastUsedTimeStamp = System.DateTime.Now;
		if(!cacheEntry.usingObjects.Contains(usingObject)) {
			cacheEntry.usingObjects.Add(usingObject);
		}
		
		return cacheEntry;
	}
	
	// MovieTextures
	
	public void LoadMovieTextureAndAddUseReference(string moviePath, string movieName, object usingObject, MovieTextureLoadedDelegate callBackFunction) {
		LoadMovieTextureAndAddUseReference(moviePath, movieName, usingObject, null, null, callBackFunction);
	}
	
	public void LoadMovieTextureAndAddUseReference(string moviePath, string movieName, object usingObject, string requestIdString, object requestIdObject, MovieTextureLoadedDelegate callBackFunction) {
		LoadMovieTextureAndAddUseReferenceIntern(moviePath, movieName, usingObject, requestIdString, requestIdObject, callBackFunction);
	}
	
	protected void LoadMovieTextureAndAddUseReferenceIntern(string moviePath, string movieName, object usingObject, string requestIdString, object requestIdObject, MovieTextureLoadedDelegate callBackFunction) {
		
		if(movieName == null) {
			return;
		}
		
		TextureCacheDataVo textureData;
		bool newCacheEntry;
		textureData = GetAndPrepareCacheEntry(movieName, usingObject, out newCacheEntry);
		
		if(!newCacheEntry && !textureData.pendingLoadProcess) {
			callBackFunction(textureData.loadedMovieTexture, movieName, requestIdString, requestIdObject);
		} else if(!newCacheEntry && textureData.pendingLoadProcess) { // Cache entry exists and load process is running - makes new pending entry
			textureData.pendingRequests.Add(new PendingTextureRequestVo(usingObject, requestIdString, requestIdObject, callBackFunction));
		} else { // New cache entry - make a request
			textureData.pendingRequests.Add(new PendingTextureRequestVo(usingObject, requestIdString, requestIdObject, callBackFunction));
			// Movies always come from the default bundle location and finish in the same handler
			// as textures.
			SimpleTextureAndSoundLoader.LoadTextureFromDefaultBundleLocation(moviePath, movieName, OnTextureLoadComplete);
		}
	}
	
	// General
	
	protected void OnTextureLoadComplete(Texture loadedTexture, string imageName, string requestIdString, object requestIdObject) {
		
		// The entry is gone when every user released it during the load; the texture arriving now
		// has no owner, so it is destroyed instead of cached.
		if(!textureDict.ContainsKey(imageName)) {
			GameObject.DestroyImmediate(loadedTexture, true);
			return;
		}
		
		TextureCacheDataVo textureData = textureDict[imageName];
		textureData.loadedAbstractTexture = loadedTexture;
		textureData.pendingLoadProcess = false;

        if (textureData.pendingRequests != null)
        {
            // Each queued request receives whichever of its two callbacks is set, with the ids it
            // was queued with.
            foreach (var request in textureData.pendingRequests)
            {
                if (request.texture2dCallBackFunction != null)
                {
                    request.texture2dCallBackFunction(textureData.loadedTexture2D, imageName, request.requestIdString, request.reqestIdObject);
                }
                if (request.movieCallBackFunction != null)
                {
                    request.movieCallBackFunction(textureData.loadedMovieTexture, imageName, request.requestIdString, request.reqestIdObject);
                }
            }
        }

		// Clearing the queue, together with pendingLoadProcess being false, sends later requests
		// down the immediate-callback branch.
		textureData.pendingRequests = null;

        // A failed load still answers the queued callbacks with null first; removing the entry
        // afterwards lets the next request create a fresh entry and load again.
        if (loadedTexture == null)
        {
			textureDict.Remove(imageName);
		}
    }
	
	// General
	
	public void RemoveUseReference(string textureName, object usingObject) {

		if(!textureDict.ContainsKey(textureName)) {
			return;
		}
		
		TextureCacheDataVo textureData = textureDict[textureName];
		textureData.lastUsedTimeStamp = System.DateTime.Now;
		textureData.usingObjects.Remove(usingObject);
		
		// During a load, the released user's queued callbacks are dropped so they are not called
		// when the texture arrives.
		if(textureData.pendingLoadProcess) {			
			textureData.pendingRequests.RemoveAll(x => x.usingObject == usingObject);
		}
		
		// With the last user gone the entry is deleted even while a load is in flight;
		// OnTextureLoadComplete then finds no entry and destroys the late result.
		if(textureData.usingObjects.Count == 0) {
			DestroyTextureAndDeleteCacheEntry(textureName);
		}
	}
	
	/// <summary>
	/// Expects imageName to be present, as the indexer is used without a check.
	/// </summary>
	protected void DestroyTextureAndDeleteCacheEntry(string imageName) {
		TextureCacheDataVo textureData = textureDict[imageName];
		if(textureData.loadedAbstractTexture != null) {
			GameObject.DestroyImmediate(textureData.loadedAbstractTexture, true);
		}
		textureDict.Remove(imageName);
	}
		
	public void RemoveAllUseReferencesForObject(object usingObject) {
		// Keys are collected first because RemoveUseReference can remove entries from textureDict,
		// which must not change while it is being enumerated.
		List<string> keys = new List<string>();
		foreach(KeyValuePair<string, TextureCacheDataVo> pair in textureDict) {
			TextureCacheDataVo textureData = pair.Value;
			if(textureData.usingObjects.Contains(usingObject)) {
				keys.Add(pair.Key);
			}
		}
		
		foreach(var key in keys) {
			RemoveUseReference(key, usingObject);
		}
	}
	
	public delegate void TextureLoadedDelegate(Texture2D loadedTexture, string imageName, string requestIdString, object requestIdObject);
	public delegate void MovieTextureLoadedDelegate(MovieTexture loadedTexture, string imageName, string requestIdString, object requestIdObject);
}
}
