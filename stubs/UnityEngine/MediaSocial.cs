// Stand-in for UnityEngine's Social API (the sign-in and achievement service): no service is reached;
// sign-in succeeds, and the achievement progress it is told is recorded per id for the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
    }

    public static class Social
    {
        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        static Social() { EngineLoop.Resetting += () => { progress.Clear(); user = new LocalUser(); }; }

        public static LocalUser localUser { get { return user; } }

        /// <summary>Records the last progress reported for the id and answers success.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.progress[achievementID] = progress;
            if (callback != null) callback(true);
        }

        /// <summary>Host/test reader: the progress last reported per achievement id.</summary>
        internal static IReadOnlyDictionary<string, double> ReportedProgress { get { return progress; } }
    }
}
