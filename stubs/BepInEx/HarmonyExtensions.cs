// Stand-in for HarmonyX's Harmony.CreateAndPatchAll, which BepInEx ships and Lib.Harmony lacks:
// it hands on to Lib.Harmony. Not HarmonyX's code; see README.
using System;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            /// <summary>
            /// Makes a Harmony instance and applies every patch that the type declares.
            /// </summary>
            public static Harmony CreateAndPatchAll(Type type, string harmonyInstanceId = null)
            {
                Harmony harmony = new Harmony(harmonyInstanceId ?? type.FullName);
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }
    }
}
