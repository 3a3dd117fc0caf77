/*
 * Holds one pending texture request: the requesting object, its id as a string and as an object,
 * and its callback. Each constructor sets exactly one callback, for a 2D texture or for a movie
 * texture, and leaves the other null.
 */
namespace Dorrefen
{
	public class PendingTextureRequestVo
	{
		public object usingObject ;
		public string requestIdString ;
		public object reqestIdObject ;
		public CachedTextureLoader.TextureLoadedDelegate texture2dCallBackFunction ;
		public CachedTextureLoader.MovieTextureLoadedDelegate movieCallBackFunction ;

		public PendingTextureRequestVo (object usingObject, string requestIdString, object reqestIdObject, CachedTextureLoader.TextureLoadedDelegate texture2dCallBackFunction)
		{
			this.usingObject = usingObject;
			this.requestIdString = requestIdString;
			this.reqestIdObject = reqestIdObject;
			this.texture2dCallBackFunction = texture2dCallBackFunction;
			this.movieCallBackFunction = null ;
		}

		public PendingTextureRequestVo (object usingObject, string requestIdString, object reqestIdObject, CachedTextureLoader.MovieTextureLoadedDelegate movieCallBackFunction)
		{
			this.usingObject = usingObject;
			this.requestIdString = requestIdString;
			this.reqestIdObject = reqestIdObject;
			this.texture2dCallBackFunction = null ;
			this.movieCallBackFunction = movieCallBackFunction;
		}
	}
}
