// Stand-in for UnityEngine.Application: version from the project setting, the data folder on disk, quit and the log event.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Environment variable that moves the folder of persistentDataPath and PlayerPrefs (tests use a temporary folder).</summary>
        public const string DataFolderVariable = "WCBM_DATA_PATH";

        private static string version_;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string version => version_ ??= ReadVersion();

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataFolderVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wcbm");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Engine.Quit();

        public static void OpenURL(string url) => Debug.Log($"OpenURL: {url}");

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        private static string ReadVersion()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.json");
            return File.Exists(file) ? (string)JObject.Parse(File.ReadAllText(file))["bundleVersion"] ?? "" : "";
        }
    }
}
