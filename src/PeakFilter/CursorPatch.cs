/*
 * Harmony prefixes on the Cursor.lockState and Cursor.visible setters rewrite every assignment to
 * an unlocked, visible cursor while SetUnlock(true) is in effect; otherwise values pass through
 * unchanged.
 */
using HarmonyLib;
using UnityEngine;

namespace PeakFilter
{
    [HarmonyPatch]
    public static class CursorPatch
    {
        private static bool shouldUnlock = false;

        public static void SetUnlock(bool unlock)
        {
            shouldUnlock = unlock;
        }

        [HarmonyPatch(typeof(UnityEngine.Cursor), "lockState", MethodType.Setter)]
        [HarmonyPrefix]
        private static bool PrefixLockState(ref UnityEngine.CursorLockMode value)
        {
            if (shouldUnlock)
            {
                value = UnityEngine.CursorLockMode.None;
            }
            // Returning true still runs the original setter, now with the rewritten value.
            return true;
        }

        [HarmonyPatch(typeof(UnityEngine.Cursor), "visible", MethodType.Setter)]
        [HarmonyPrefix]
        private static bool PrefixVisible(ref bool value)
        {
            if (shouldUnlock)
            {
                value = true;
            }
            return true;
        }
    }
}
