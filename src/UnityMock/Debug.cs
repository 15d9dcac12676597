/*
 * Forwards drawing, break and logging calls unchanged to UnityEngine.Debug. Each method carries
 * Conditional attributes, so call sites and their argument evaluation vanish from builds that
 * define none of the listed symbols. The symbols nest by level: DEBUG_LEVEL_LOG keeps every
 * method, DEBUG_LEVEL_WARN keeps warnings, errors and breaks, and DEBUG_LEVEL_ERROR keeps only
 * errors and breaks. UNITY_EDITOR and DEVELOPMENT_BUILD keep everything.
 */
using System.Diagnostics;

namespace UnityMock
{
    public static class Debug
    {
        #region Draw

        /// <summary>
        /// Drawing helpers are kept only at log level, the editor, or development builds.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration) {
            UnityEngine.Debug.DrawLine(start, end, color, duration);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color) {
            UnityEngine.Debug.DrawLine (start, end, color);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end) {
            UnityEngine.Debug.DrawLine(start, end);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color) {
            UnityEngine.Debug.DrawRay (start, dir, color);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir) {
            UnityEngine.Debug.DrawRay(start, dir);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration) {
            UnityEngine.Debug.DrawRay(start, dir, color, duration);
        }
        #endregion

        /// <summary>
        /// Kept down to error level, so pausing still works when only errors are logged.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_ERROR")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void Break() {
            UnityEngine.Debug.Break();
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_ERROR")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void DebugBreak() {
            UnityEngine.Debug.DebugBreak();
        }

        /// <summary>
        /// Plain logs are the first calls dropped when the level is raised to warn or error.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void Log(object message) {
            UnityEngine.Debug.Log(message);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void Log(object message, UnityEngine.Object context) {
            UnityEngine.Debug.Log(message, context);
        }

        /// <summary>
        /// Errors survive every DEBUG_LEVEL symbol.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_ERROR")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void LogError(object message) {
            UnityEngine.Debug.LogError(message);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_ERROR")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void LogError(object message, UnityEngine.Object context) {
            UnityEngine.Debug.LogError(message, context);
        }

        /// <summary>
        /// Warnings are kept at warn and log level but dropped at error level.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void LogWarning(object message) {
            UnityEngine.Debug.LogWarning(message);
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("DEBUG_LEVEL_WARN")]
        [Conditional("DEBUG_LEVEL_LOG")]
        public static void LogWarning(object message, UnityEngine.Object context) {
            UnityEngine.Debug.LogWarning(message, context);
        }

        /// <summary>
        /// Not conditional, and always returns false whatever symbols are defined.
        /// </summary>
        public static bool isDebugBuild {
            get {
                return false;
            }
        }
    }
}
