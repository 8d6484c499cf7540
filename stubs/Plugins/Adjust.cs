// Stand-in for the Adjust Unity SDK (4.0-4.1): records and logs what it is sent, sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    // environment and logLevel hold the game's AdjustEnvironment / AdjustLogLevel values. Those
    // enums are compiled with the game, which this assembly cannot reference, hence System.Enum.
    public class Adjust : MonoBehaviour
    {
        // TEST-ONLY reading: "start:<appToken>" and "event:<eventToken>", in the order sent.
        public static readonly List<string> Sent = new List<string>();

        public string appToken;
        public Enum environment;
        public Enum logLevel;

        public static void start(AdjustConfig adjustConfig)
        {
            Record("start:" + adjustConfig.appToken);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Record("event:" + adjustEvent.eventToken);
        }

        private static void Record(string entry)
        {
            Sent.Add(entry);
            Debug.Log("[Adjust stand-in] " + entry);
        }
    }

    public class AdjustConfig
    {
        internal readonly string appToken;
        internal readonly Enum environment;
        internal Enum logLevel;
        internal bool eventBufferingEnabled;

        public AdjustConfig(string appToken, Enum environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(Enum logLevel)
        {
            this.logLevel = logLevel;
        }

        public void setEventBufferingEnabled(bool eventBufferingEnabled)
        {
            this.eventBufferingEnabled = eventBufferingEnabled;
        }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }
}
