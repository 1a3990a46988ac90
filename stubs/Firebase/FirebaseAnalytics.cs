// Stand-in for Firebase.Analytics.FirebaseAnalytics (Firebase): each event is printed to standard output.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("Analytics: " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Console.WriteLine("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        }

        /// <summary>The game makes no Parameter, so the name is all there is to print.</summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("Analytics: " + name);
        }
    }
}
