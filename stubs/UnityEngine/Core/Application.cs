// Stand-in for the Unity engine's Application, Screen, SystemInfo and Input (UnityEngine) on a console host.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        // The folder named by PERSISTENT_DATA_PATH, else PersistentData under the working directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(2) ?? "1.0";

        // There is no screen to capture.
        public static void CaptureScreenshot(string filename) => Debug.Log("Screenshot not captured (no screen): " + filename);
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public enum KeyCode
    {
        F5 = 286,
    }

    // There is no keyboard: no key is ever pressed.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
    }
}
