// Stand-in for UnityEngine.Debug, LogType and UnityException (Unity 4.x): log lines go to the log
// callback registered with Application.RegisterLogCallback and to EngineRuntime.LogWriter.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public sealed class Debug
	{
		static readonly object gate = new object();
		[ThreadStatic] static bool inCallback;

		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		// A line to the log writer only, without the log callback.
		internal static void WriteLine(string line)
		{
			lock (gate)
			{
				try
				{
					EngineRuntime.LogWriter.WriteLine(line);
					EngineRuntime.LogWriter.Flush();
				}
				catch (ObjectDisposedException) { }
			}
		}

		internal static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			WriteLine(type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
			// As in Unity, the callback hears only the main thread (the one running the frames).
			Application.LogCallback callback = Application.logCallback;
			int main = EngineRuntime.mainThread;
			if (callback == null || inCallback || (main != 0 && main != Environment.CurrentManagedThreadId)) return;
			inCallback = true;
			try
			{
				callback(text, stackTrace ?? (type == LogType.Error ? Environment.StackTrace : ""), type);
			}
			catch (Exception e)
			{
				WriteLine("Exception in the log callback: " + e);
			}
			finally
			{
				inCallback = false;
			}
		}
	}
}
