// Stand-in for Firebase (Firebase, Firebase.Analytics): dependencies always available; analytics events recorded in a list and logged.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// This stub always gives Available at once, while the real check can report a missing or
        /// outdated dependency.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        // Every logged event, e.g. "MarioLevelStart Level=1" (tests read it; the game may log from another thread).
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name) => Record(name);

        public static void LogEvent(string name, params Parameter[] parameters)
            => Record(parameters == null || parameters.Length == 0 ? name : name + " " + string.Join(" ", parameters.Select(p => p.ToString())));

        static void Record(string entry)
        {
            lock (Events) Events.Add(entry);
            Debug.Log("FirebaseAnalytics: " + entry);
        }
    }
}
