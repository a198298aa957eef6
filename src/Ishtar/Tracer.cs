/*
 * Each method prefixes its message with its level in brackets; Verbose and Info both use
 * Debug.Log, so only that prefix tells them apart in the console.
 */
using System;

namespace Ishtar
{
    /// <summary>
    /// Leveled trace output; every line goes to the engine log.
    /// </summary>
    public static class Tracer
    {
        public static void WriteVerbose(string message)
        {
            UnityEngine.Debug.Log("[Verbose] " + message);
        }

        public static void WriteInfo(string message)
        {
            UnityEngine.Debug.Log("[Info] " + message);
        }

        public static void WriteWarn(string message)
        {
            UnityEngine.Debug.LogWarning("[Warn] " + message);
        }

        /// <summary>
        /// Assert reports every failed check through this method, so its failures show in the
        /// engine log as errors.
        /// </summary>
        public static void WriteError(string message)
        {
            UnityEngine.Debug.LogError("[Error] " + message);
        }
    }
}
