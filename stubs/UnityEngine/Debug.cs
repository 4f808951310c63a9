// Stand-in for the Unity engine: Debug, whose messages are appended to <persistentDataPath>/Player.log as the Unity player does.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(string line)
        {
            lock (gate)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), line + Environment.NewLine);
            }
        }
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) { Write(Text(message)); }
        public static void Log(object message, Object context) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }
}
