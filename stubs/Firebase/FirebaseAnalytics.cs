// Stand-in for the Firebase analytics library: each event is written as a log line.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("FirebaseAnalytics event " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("FirebaseAnalytics event " + name + " " + parameterName + "=" + parameterValue);
        }

        /// <summary>
        /// Numbers are turned into text before logging; the real library sends long and double
        /// parameters as numbers.
        /// </summary>
        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, parameterName, parameterValue.ToString());
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            LogEvent(name, parameterName, parameterValue.ToString());
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            LogEvent(name, parameterName, parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
