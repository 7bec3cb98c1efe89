// Stand-in for Unity's Debug (UnityEngine is not here): the log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static Action<string> Output = s => Console.WriteLine(s);

        public static void Log(object message) => Output(Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        /// <summary>
        /// Warnings and errors only get a text prefix on the same output here, whereas Unity logs
        /// them under their own log types.
        /// </summary>
        public static void LogWarning(object message) => Output("Warning: " + Text(message));
        public static void LogError(object message) => Output("Error: " + Text(message));
        public static void LogException(Exception exception) => Output($"Exception: {exception.GetType().Name}: {exception.Message}\n{exception.StackTrace}");

        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
