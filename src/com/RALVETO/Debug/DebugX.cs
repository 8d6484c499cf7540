using System;
using UnityEngine;

/**
 *
 *  Huge file containing all debug tools used for the whole game
 *  This refers to logs and debug.
 *
 *	This should be included in all Unity Project
**/
namespace com.RALVETO.Debug
{
    /**
     * Debugging for Unity. You can send Log messages like UnityEngine.Debug.Log(string msg); but with colors
     * using @see com.RALVETO.Debug.COLOR
     *  <example>
     *      Console.Log("MyMessage");
     *      + OutPut into the console will be  white
     *      + Log into the console will be <color=white>MyMessage<\color>
     *
     *      Console.LogWarning("MyMessage");
     *      + OutPut into the console will be Yellow
     *      + Log into the console will be <color=yellow>MyMessage<\color>
     *
     *      Console.LogError("MyMessage");
     *      + OutPut into the console will be Red
     *      + Log into the console will be <color=red>MyMessage<\color>
     *
     *      You can also especificate another color if needed at the same console.Log command:
     *      Console.Log("MyMessage", COLOR);
     *      + OutPut into the console will be COLOR
     *      + Log into the console will be <color=COLOR>MyMessage<\color>
     *
     *  </example>
    **/
    public static class Console
    {
        /**
        * Holds color definitions.
        *  If you add or remove any definition or alter the order of this string array, don't forget to change
        *  com.RALVETO.Debug.COLOR definitions also!!
        **/
        private static string[] COLOR_STR = { "black", "blue", "brown", "cyan", "darkblue", "fuchsia", "green", "grey", "lightblue",
		"lime", "magenta", "maroon", "navy", "olive", "orange", "purple", "red", "silver", "teal", "white", "yellow" };

        /**
         * Holds default config values
        **/
        private static DebugConfig debugConfig = new DebugConfig();


        /**
         * Logs a messages into the console with the color set at DebugConfig.LogColor (default is WHITE)
        **/
        public static void Log(System.Object message)
        {
            // The enum's integer is used as an array index. Each COLOR value must equal its name's
            // position in COLOR_STR, or a value past the end throws.
            string color = COLOR_STR[(int)debugConfig.LogColor];
            // The Unity console renders the color tag as rich text. Concatenation turns a null
            // message into empty text.
            UnityEngine.Debug.Log("<color=" + color + ">" + message + "</color>");
        }
        /**
         * Logs a warning messages into the console with the color set at DebugConfig.LogWarningColor 
         *  (default is YELLOW)
        **/
        public static void LogWarning(System.Object message)
        {
            string color = COLOR_STR[(int)debugConfig.LogWarningColor];
            UnityEngine.Debug.LogWarning("<color=" + color + ">" + message + "</color>");
        }
        /**
         * Logs an error messages into the console with the color set at DebugConfig.LogErrorColor (default is RED)
        **/
        public static void LogError(System.Object message)
        {
            string color = COLOR_STR[(int)debugConfig.LogErrorColor];
            UnityEngine.Debug.LogError("<color=" + color + ">" + message + "</color>");
        }

        /**
         * Log a message to the console with a custom COLOR
        **/
        public static void Log(System.Object message, COLOR color)
        {
            // The same index rule applies: the COLOR value must exist in COLOR_STR.
            string c = COLOR_STR[(int)color];
            UnityEngine.Debug.Log("<color=" + c + ">" + message + "</color>");
        }
    }

    /**
     * Deafult debug config - Debug utils
    **/
    [System.Serializable]
    public class DebugConfig
    {
        public COLOR LogColor;
        public COLOR LogWarningColor;
        public COLOR LogErrorColor;
        /// <summary>
        /// The defaults are set here. As a Serializable class, a serialized instance can have these
        /// fields overwritten by Unity after construction.
        /// </summary>
        public DebugConfig()
        {
            LogColor = COLOR.WHITE;
            LogWarningColor = COLOR.YELLOW;
            LogErrorColor = COLOR.RED;
        }
    }
}
