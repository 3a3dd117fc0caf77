/*
 * Fills UILabel text from localized message codes, optionally formatted with parameters. Message
 * first disables the label's UILocalize component so that component does not replace the text set
 * here.
 */
namespace Dorrefen
{
	public class G
	{
		public static void Message (UILabel targetLabel, string messageCode)
		{
			// The null argument binds as the params array itself, so parameters is null, no
			// string.Format runs and any braces in the message stay untouched.
			Message (targetLabel, messageCode, null);
		}
		
		public static void Message (UILabel targetLabel, string messageCode, params object[] parameters)
		{
			DisableUILocalize (targetLabel);
			
			var message = Localization.Get (messageCode);
			
			if (parameters != null) {
				message = string.Format (message, parameters);
			}
			targetLabel.text = message;
		}
		
		public static string GetMessageText (string messageCode)
		{
			var messageText = Localization.Get (messageCode);
			
			return messageText;
		}
		
		public static string GetMessageText (string messageCode, params object[] parameters)
		{
			
			var messageText = Localization.Get (messageCode);
			
			if (parameters != null) {
				messageText = string.Format (messageText, parameters);
			}
			
			return messageText;
		}
		
		public static void DisableUILocalize (UILabel targetLabel)
		{
			// The true argument includes inactive children. Only the first component found is
			// disabled.
			var localizeScripts = targetLabel.gameObject.GetComponentsInChildren<UILocalize> (true);
			
			if (localizeScripts != null && localizeScripts.Length >= 1) {
				var localizeScript = localizeScripts [0];
				localizeScript.enabled = false;
			}
		}
	}
}
