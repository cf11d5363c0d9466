// Stand-in for Firebase Analytics: there is no analytics server here, so each event is logged.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name, value;
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue.ToString(); }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[firebase] " + name + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value)));
        }
    }
}
