// Stand-in for UnityEngine's Application, PlayerPrefs, Screen, Resolution and QualitySettings
// (Unity engine): the data folder, quitting and links (handed to the host), a key=value prefs file,
// and a screen whose size and mode are kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The running program.</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every log, as Unity raises it.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>Host-facing: what Quit does (default: ends the process).</summary>
        public static Action QuitHandler = () => Environment.Exit(0);
        /// <summary>Host-facing: true once Quit was called.</summary>
        public static bool IsQuitting { get; set; }
        /// <summary>Host-facing: every address given to OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>PERSISTENT_DATA_PATH, else ~/.local/share/peg-sakura; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "peg-sakura");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Sends OnApplicationQuit to the live behaviours, then calls <see cref="QuitHandler"/>.</summary>
        public static void Quit()
        {
            if (IsQuitting) return;
            IsQuitting = true;
            foreach (GameObject g in EngineLoop.Objects.ToList())
                foreach (Component c in g.components.ToList())
                    if (Object.Alive(c)) EngineLoop.Send(c, "OnApplicationQuit");
            QuitHandler?.Invoke();
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.Out.WriteLine("OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    /// <summary>Small saved settings: a key=value file in persistentDataPath, read on first use.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, string>();
                if (File.Exists(loadedFrom))
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                    }
                return values;
            }
        }

        private static string Unescape(string s) => s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\");

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e");

        /// <summary>Sets the value and writes the prefs file (Unity writes it at the latest on quit).</summary>
        public static void SetFloat(string key, float value)
        {
            Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
            File.WriteAllLines(FilePath, values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out string v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
    }

    /// <summary>A screen size and refresh rate.</summary>
    [Serializable]
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>The display: a 1920x1080 monitor showing a 1280x720 window at start.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
            .Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray();

        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void ResetScreen() => SetResolution(1280, 720, false);
    }

    /// <summary>Quality settings; values are kept.</summary>
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
