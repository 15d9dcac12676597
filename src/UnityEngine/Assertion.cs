/*
 * Logs an error when a condition is false and can pause the editor. Calls are compiled out unless
 * UNITY_EDITOR, DEVELOPMENT_BUILD or DEBUG_LEVEL_LOG is defined.
 */
using System.Diagnostics;
using UnityEngine;

namespace UnityEngine
{
    public static class Assertion
    {
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEBUG_LEVEL_LOG")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void Assert(bool condition)
        {
            // The condition-only form pauses on failure, while the message form below does not.
            Assert(condition, string.Empty, true);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void Assert(bool condition, string assertString)
        {
            Assert(condition, assertString, false);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void Assert(bool condition, string assertString, bool pauseOnFail)
        {
            if (condition)
            {
                return;
            }

            Debug.LogError(string.Format("Assertion failed!\n{0}", assertString));

            if (pauseOnFail)
            {
                // Pauses the editor after logging.
                Debug.Break();
            }
        }
    }
}
