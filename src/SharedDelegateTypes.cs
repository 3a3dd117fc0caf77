/*
 * Holds a delegate type for handlers receiving a GlobalEvent.
 */
namespace Dorrefen
{
	public class SharedDelegateTypes
	{
		public delegate void GlobalEventDelegate(GlobalEvent globalEvent) ;
	}
}
