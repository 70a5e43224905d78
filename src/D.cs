/*
 * Provides logging and assert helpers whose calls the compiler keeps only in source files that
 * define a symbol named in the method's Conditional attributes; a #define at the top of the
 * calling file, as in CoroutineMgr.cs, decides this. Log, LogWarning and LogError have empty
 * bodies.
 */
#define DEBUG_LEVEL_LOG

using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class D
{
    [Conditional("DEBUG_LEVEL_LOG"),Conditional("DEBUG_LEVEL_ERROR"),Conditional("DEBUG_LEVEL_WARN")]
    public static void Log(object format, params object[] paramList)
    {
    }

    [Conditional("DEBUG_LEVEL_ERROR"),Conditional("DEBUG_LEVEL_WARN")]
    public static void LogWarning(object format, params object[] paramList)
    {
    }

    [Conditional("DEBUG_LEVEL_ERROR")]
    public static void LogError(object format, params object[] paramList)
    {
    }

    [Conditional("DEBUG_LEVEL_LOG"),Conditional("UNITY_EDITOR")]
    public static void assert(bool condition)
    {
        assert(condition, string.Empty, true);
    }

    [Conditional("DEBUG_LEVEL_LOG"), Conditional("UNITY_EDITOR")]
    public static void assert(bool condition, string assertString)
    {
        assert(condition, assertString, false);
    }

    /// <summary>
    /// The one-argument overload pauses the editor via Debug.Break on failure; the two-argument one
    /// only logs.
    /// </summary>
    [Conditional("DEBUG_LEVEL_LOG"), Conditional("UNITY_EDITOR")]
    public static void assert(bool condition, string assertString, bool pauseOnFail)
    {
        if (condition == false)
        {
            Debug.LogError("assert failed! " + assertString);

            if (pauseOnFail)
                Debug.Break();
        }
    }
}
