// Stand-in for Unity's UnityEngine.Application (paths, platform, OpenURL, Quit, the log event), RuntimePlatform and LogType.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string persistentPath;

        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                }
                return persistentPath;
            }
            set
            {
                persistentPath = value;
                Directory.CreateDirectory(value);
            }
        }

        /// <summary>
        /// Always Android and mobile, whereas Unity reports the actual platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only prints the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        /// <summary>
        /// Sends OnApplicationQuit and sets a flag, whereas Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.Runs))
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>().Where(mb => mb.awoken))
                {
                    Engine.Send(mb, Engine.Message.OnApplicationQuit);
                }
            }
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
