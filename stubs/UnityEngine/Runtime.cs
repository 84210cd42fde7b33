// Stand-in for Unity's Time (simulated 60 fps clock), Debug (to standard error), Application, Screen and Caching.
using System;

namespace UnityEngine
{
    public class Time
    {
        public const float FrameStep = 1f / 60f;
        internal static double timeNow, unscaledNow, realtimeNow;
        public static float time => (float)timeNow;
        /// <summary>
        /// Advances a fixed 1/60 s per frame, not with the wall clock as in Unity;
        /// unscaledDeltaTime below is likewise always 1/60.
        /// </summary>
        public static float realtimeSinceStartup => (float)realtimeNow;
        public static float deltaTime { get; private set; } = FrameStep;
        public static float unscaledDeltaTime => FrameStep;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameStep * timeScale;
            timeNow += deltaTime;
            unscaledNow += FrameStep;
            realtimeNow += FrameStep;
        }

        internal static void Reset()
        {
            timeNow = unscaledNow = realtimeNow = 0;
            frameCount = 0;
            timeScale = 1f;
            deltaTime = FrameStep;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public void Log(object message) => Write(LogType.Log, message);
        }

        static readonly Logger theLogger = new Logger();
        public static ILogger logger => theLogger;
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(LogType type, object message)
        {
            if (!theLogger.logEnabled) return;
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        internal static void ResetLogger() => theLogger.logEnabled = true;
    }

    public class Application
    {
        public static string productName { get; set; } = "CoreSystem";
        public static string streamingAssetsPath { get; internal set; } = "StreamingAssets";
        public static string persistentDataPath { get; internal set; } = "save";
        public static string dataPath { get; internal set; } = ".";

        // Calls OnApplicationQuit on every live script, then asks the host to stop (Host.QuitRequested).
        // A Quit from inside OnApplicationQuit does nothing more.
        public static void Quit()
        {
            if (Host.QuitRequested || quitting) return;
            quitting = true;
            try { Engine.ApplicationQuit(); }
            finally { quitting = false; }
            Host.QuitRequested = true;
        }
        static bool quitting;
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here rather than the real window or display size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}
