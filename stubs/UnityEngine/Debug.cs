// Stands in for the Unity engine: Debug (writes to the console's error stream unless EngineHost.LogEnabled is off,
// and hands each message to the callback of Application.RegisterLogCallback) and LogType.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public sealed class Debug
	{
		internal static void Write(LogType type, string text, string stack)
		{
			if (EngineHost.LogEnabled)
			{
				string prefix = type == LogType.Log ? "" : type + ": ";
				Console.Error.WriteLine(prefix + text);
			}
			Application.Report(text, stack ?? "", type);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
			if (EngineHost.LogEnabled) Console.Error.WriteLine(exception.StackTrace);
		}

		public static void Break() { }
	}
}
