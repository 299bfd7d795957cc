// Stand-in for the Unity engine: the log, written to standard error and raised through
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + type + "] " + text);
			Application.RaiseLog(text, stackTrace ?? string.Empty, type);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message, null);
		}

		/// <summary>
		/// The context object is ignored in this stub; Unity uses it to link the message to that
		/// object in the editor.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message, null);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, null);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message, null);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, null);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message, null);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		}
	}
}
