// Stand-in for the GameAnalytics Unity SDK (2.1-3.1.1): records and logs what it is sent, sends nothing.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    // The SDK's settings asset; the game reads and rewrites these fields.
    public class Settings : ScriptableObject
    {
        public string[] Build = new string[0];
        public bool InfoLogBuild = true;
        public bool InfoLogEditor = true;
        public bool VerboseLogBuild = false;
    }

    public class Game
    {
        public string Name { get; private set; }
    }

    public static class GameAnalytics
    {
        // TEST-ONLY reading: "design:<event>", "design:<event>:<value>" and
        // "business:<currency>:<amount>:<itemType>:<itemId>:<cartType>", in the order sent.
        public static readonly List<string> Sent = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Record("design:" + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
        }

        private static void Record(string entry)
        {
            Sent.Add(entry);
            Debug.Log("[GameAnalytics stand-in] " + entry);
        }
    }
}
