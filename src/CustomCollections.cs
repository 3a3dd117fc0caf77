using System.Collections.Generic;


namespace Dorrefen
{
	// WebPlayer and Metro can't execute very simple generic code using Dictionary and List
	// more complex generice code using e.g. LINQ also don't work
	// since XBox did not have this bug (and Windows Phone supported no Webplayer) 
	// the only place where this renamed generic classes are only needed is on the WebPlayer
	// simplest solution is to rename the generic classes (useful also for optmizations)
	// however in Unitys man page for AOT this is recommended, but its does not help
	// also for unknown reason the the exceptions stack trace does not output any info, which function is the culprit (WebPlayer)

	public class CustomDictionary<K,V>:Dictionary<K,V> {}

	/// <summary>
	/// Empty subclasses, so the generic types get their own names as described above.
	/// </summary>
	public class CustomList<T> : List<T> {}
}
