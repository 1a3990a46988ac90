// Stand-in for UnityEngine.Application (Unity engine): the app as it runs on an online Android phone.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static string version { get { return "1.0"; } }

        public static string identifier { get { return "com.example.game"; } }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Prints the address (no browser here).</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
