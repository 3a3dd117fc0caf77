using System;
using System.Collections.Generic;

using UnityEngine;

namespace Dorrefen
{
/**
 * Roher Texturen Speicher 
 */
public class TextureCacheDataVo
{
	/// <summary>
	/// Raw cache entry for one texture; starts as pending until its load finishes.
	/// </summary>
	public bool pendingLoadProcess ;  // wird gesetzt , wenn die textur derzeit in der Pipeline zum Laden ist aber noch nicht geladen ist
	
	public Texture loadedAbstractTexture ;
	
	/// <summary>
	/// Both casts throw InvalidCastException if the stored texture is of the other type.
	/// </summary>
	public Texture2D loadedTexture2D
	{
		get
		{
			return (Texture2D)loadedAbstractTexture ;
		}
	}
	
	public MovieTexture loadedMovieTexture
	{
		get
		{
			return (MovieTexture)loadedAbstractTexture ;
		}
	}
	
	
	/// <summary>
	/// Reset by the constructor to creation time.
	/// </summary>
	public DateTime lastUsedTimeStamp ; // dient dem Garbage als Herausfinden wer am längsten nicht mehr benutzt wurde
	
	public List<object> usingObjects ;
	public List<PendingTextureRequestVo> pendingRequests ;
	
	public TextureCacheDataVo()
	{
		usingObjects = new List<object>() ;
		pendingRequests = new List<PendingTextureRequestVo>() ;
		lastUsedTimeStamp = DateTime.Now ; 
		
		pendingLoadProcess = true ;				
	}
}	

}
