// Stand-in for the Unity engine: Application. The platform is always Android (never an editor);
// persistentDataPath is the setting GAME_DATA_DIR, or a folder under the user's home.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public partial class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // Created on first use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".standin", "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The folder the build's data would sit in: next to the program.
        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static NetworkReachability internetReachability { get { return Engine.s_reachability; } }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Engine.output("[url] " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.output("[app] quit");
        }
    }
}
