/*
 * Plugin entry point that sets up configuration and cursor patches, then attaches a filter manager
 * and a filter UI as components on its own game object. Each frame it drives the manager's filter
 * update once the manager reports it is initialized, and it lets FilterConfig flush pending saves.
 * On destroy it forces a final save and then removes both components. The enums give the filter
 * kinds with explicit numbers and the four panel themes.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace PeakFilter
{
    /// <summary>
    /// PluginVersion has to match the assembly version in AssemblyInfo.cs, so both must be
    /// changed together.
    /// </summary>
    [BepInPlugin("com.peak.filter", "PeakFilter", PluginVersion)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginVersion = "1.1.7";
        private FilterManager filterManager;
        private FilterUI filterUI;

        private void Awake()
        {
            // Configuration is set up before any component is added, so it already exists when the
            // manager and UI start.
            FilterConfig.Initialize(Config);
            Harmony.CreateAndPatchAll(typeof(CursorPatch));

            filterManager = gameObject.AddComponent<FilterManager>();
            filterUI = gameObject.AddComponent<FilterUI>();
            // Called only after both components have been added to the same game object.
            filterManager.Initialize();
            Logger.LogInfo("PeakFilter v" + PluginVersion + " loaded successfully.");
        }

        private void Update()
        {
            if (filterManager != null && filterManager.IsInitialized)
            {
                filterManager.UpdateFilter();
            }
            // Runs every frame, even before the manager is initialized. Passing false lets
            // FilterConfig defer the pending write until the save delay has passed.
            FilterConfig.FlushPendingSave(false);
        }

        private void OnDestroy()
        {
            // True forces the pending write immediately, before the components are destroyed.
            FilterConfig.FlushPendingSave(true);
            if (filterManager != null)
            {
                Destroy(filterManager);
            }
            if (filterUI != null)
            {
                Destroy(filterUI);
            }
        }
    }

    /// <summary>
    /// The numbers are explicit and leave gaps, so casting an arbitrary integer can yield a value
    /// with no name; changing a member's number changes which member an existing integer maps to.
    /// </summary>
    public enum FilterType
    {
        None = 0,
        Sketch = 1,
        PencilSketch = 2,
        CelShade = 3,
        ToonRamp = 4,
        Pixelate = 5,
        Horror = 9,
        Adventure = 13,
        Ember = 14,
        RetroCRT = 15,
        ThermalVision = 16,
        Storybook = 18,
        WatercolorToon = 19,
        ComicFrame = 20,
        PaperCutout = 22,
        PaperComic = 23,
        WastelandComic = 24,
        PainterlyArt = 26,
        Cyberpunk = 103
    }

    public enum PanelThemeMode
    {
        Colorful,
        Black,
        White,
        Transparent
    }
}
