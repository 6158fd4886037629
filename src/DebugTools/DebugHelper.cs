using System;
using UnityEngine;

namespace UnityCommon.DebugTools
{
    /// <summary>
    /// Writes through Unity's Debug with the category in front of each message.
    /// </summary>
    public static class DebugHelper
    {
        public static void Log(DebugTypeEnum type, string message)
        {
            Debug.Log("[" + type + "] " + message);
        }

        /// <summary>
        /// With isShowStack the stack trace follows the message.
        /// </summary>
        public static void LogError(DebugTypeEnum type, string message, bool isShowStack = false)
        {
            if (isShowStack)
            {
                message = message + "\n" + Environment.StackTrace;
            }
            Debug.LogError("[" + type + "] " + message);
        }
    }
}
