// Plain stand-in for the Unity engine written for this project: the log goes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            var line = level + (message == null ? "Null" : message.ToString());
            lock (Console.Out)
                Console.Out.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        /// <summary>
        /// The context argument is ignored here; in Unity it links the log entry to that object in
        /// the editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(string.Empty, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            var where = ReferenceEquals(context, null) ? string.Empty : " (in " + context.GetType().Name + " on '" + context.name + "')";
            Write("Exception" + where + ": ", exception);
        }
    }
}
