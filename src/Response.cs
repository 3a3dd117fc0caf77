/*
 * Holds a low-level error flag with the JSON text, called URL and message kept for error details.
 */
namespace Dorrefen
{
	public class Response
	{
		public bool errorLowLevel;

		// error infomation
		public string jsonString;
		public string calledUrl;
		public string messageLowLevel = string.Empty;
	}
}
