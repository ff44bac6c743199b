/*
 * Binds the BepInEx settings for the filter switch, each filter's tuning values and the UI panel,
 * and keeps them on disk through a debounced save. Initialize must run first. It binds every
 * entry, repairs an unlisted active filter, rounds the panel scale, rewrites stored values that
 * match listed old values, and only then subscribes to SettingChanged. From then on, any change
 * bumps Version and pushes the save deadline 500 ms out. Nothing is written until a caller invokes
 * FlushPendingSave after that deadline, or with force.
 */
using System;
using BepInEx.Configuration;

namespace PeakFilter
{
    public static class FilterConfig
    {
        /// <summary>
        /// Quiet period before a save: each RequestSave moves the deadline to now plus this, so a
        /// run of quick changes ends in a single write.
        /// </summary>
        private static readonly TimeSpan SaveDelay = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Shared between RequestSave and FlushPendingSave; true while a requested change has not
        /// yet been written to disk.
        /// </summary>
        private static bool savePending;
        /// <summary>
        /// Earliest UTC time FlushPendingSave may write without force; compared against
        /// DateTime.UtcNow, so local time zone shifts do not move it.
        /// </summary>
        private static DateTime nextSaveTimeUtc;

        /// <summary>
        /// All entries stay null until Initialize binds them, so calling ResetDefaults or
        /// SavePanelPosition, or reading any Value, before that throws a NullReferenceException.
        /// </summary>
        public static ConfigEntry<bool> ModEnabled;
        public static ConfigEntry<FilterType> ActiveFilter;
        public static ConfigEntry<float> Intensity;

        public static ConfigEntry<float> SketchEdgeStrength;
        public static ConfigEntry<float> SketchLineWidth;
        public static ConfigEntry<float> SketchPaperTexture;

        public static ConfigEntry<float> PencilDensity;
        public static ConfigEntry<float> PencilDarkness;
        public static ConfigEntry<float> PencilPaperGrain;

        public static ConfigEntry<float> CelOutlineStrength;
        public static ConfigEntry<float> CelColorSharpness;
        public static ConfigEntry<float> CelTintAmount;
        public static ConfigEntry<float> ToonRampSteps;
        public static ConfigEntry<float> ToonShadowCutoff;
        public static ConfigEntry<float> ToonInkStrength;
        public static ConfigEntry<float> HorrorFearTint;
        public static ConfigEntry<float> HorrorDarkness;
        public static ConfigEntry<float> HorrorGrain;

        public static ConfigEntry<float> PixelSize;
        public static ConfigEntry<float> PixelOutlineStrength;
        public static ConfigEntry<float> PixelDitherAmount;

        public static ConfigEntry<float> AdventureVibrance;
        public static ConfigEntry<float> AdventureSkyLift;
        public static ConfigEntry<float> AdventureClarity;

        public static ConfigEntry<float> CyberpunkNeon;
        public static ConfigEntry<float> CyberpunkSplit;
        public static ConfigEntry<float> CyberpunkGlitch;

        public static ConfigEntry<float> EmberHeat;
        public static ConfigEntry<float> EmberContrast;
        public static ConfigEntry<float> EmberVignette;

        public static ConfigEntry<float> RetroCRTScanlines;
        public static ConfigEntry<float> RetroCRTColorBleed;
        public static ConfigEntry<float> RetroCRTCurve;

        public static ConfigEntry<float> ThermalHeat;
        public static ConfigEntry<float> ThermalEdge;
        public static ConfigEntry<float> ThermalNoise;
        public static ConfigEntry<float> StorybookPaper;
        public static ConfigEntry<float> StorybookInk;
        public static ConfigEntry<float> StorybookWarmth;
        public static ConfigEntry<float> WatercolorToonWash;
        public static ConfigEntry<float> WatercolorToonBleed;
        public static ConfigEntry<float> WatercolorToonPaper;
        public static ConfigEntry<float> ComicFrameInk;
        public static ConfigEntry<float> ComicFrameHalftone;
        public static ConfigEntry<float> ComicFramePanels;
        public static ConfigEntry<float> PaperCutoutLayers;
        public static ConfigEntry<float> PaperCutoutShadow;
        public static ConfigEntry<float> PaperCutoutTexture;
        public static ConfigEntry<float> PaperComicPaper;
        public static ConfigEntry<float> PaperComicInk;
        public static ConfigEntry<float> PaperComicTone;
        public static ConfigEntry<float> WastelandComicInk;
        public static ConfigEntry<float> WastelandComicContrast;
        public static ConfigEntry<float> WastelandComicGrunge;
        public static ConfigEntry<float> PainterlyArtBrush;
        public static ConfigEntry<float> PainterlyArtPalette;
        public static ConfigEntry<float> PainterlyArtCanvas;

        /// <summary>
        /// X and Y are written together through SavePanelPosition; ResetDefaults leaves both
        /// untouched, so a reset keeps the panel where it is.
        /// </summary>
        public static ConfigEntry<float> UIPanelX;
        public static ConfigEntry<float> UIPanelY;
        public static ConfigEntry<float> UIPanelScale;
        public static ConfigEntry<PanelThemeMode> UIPanelTheme;

        /// <summary>
        /// Kept for FlushPendingSave; while it is null, before Initialize, FlushPendingSave returns
        /// without saving.
        /// </summary>
        public static ConfigFile ConfigFile { get; private set; }
        /// <summary>
        /// Bumped by the SettingChanged handler on every setting change; comparing it with an
        /// earlier reading tells a reader that some setting changed since then, though not which
        /// one.
        /// </summary>
        public static long Version { get; private set; }
        /// <summary>
        /// Call once with the plugin's config file; a second call would attach a second
        /// SettingChanged handler, making each change add 2 to Version and request the save twice.
        /// </summary>
        public static void Initialize(ConfigFile config)
        {
            ConfigFile = config;
            ModEnabled = config.Bind("General", "Enabled", true, "Enable/disable the filter mod");
            ActiveFilter = config.Bind("General", "ActiveFilter", FilterType.Sketch, "Active filter type");
            Intensity = config.Bind("General", "Intensity", 0.84f, "Filter intensity (0-1)");
            // A stored ActiveFilter outside IsAvailableFilter's list falls back to Sketch. The
            // SettingChanged handler is not attached yet, so this repair neither changes Version
            // nor requests a save by itself.
            if (!IsAvailableFilter(ActiveFilter.Value))
                ActiveFilter.Value = FilterType.Sketch;

            // The ranges in these descriptions are text only: no AcceptableValueRange is attached
            // to them, so the config file can hold values outside them.
            SketchEdgeStrength = config.Bind("Sketch", "EdgeStrength", 2.6f, "Edge detection strength (0-5)");
            SketchLineWidth = config.Bind("Sketch", "LineWidth", 2.4f, "Line width (0.5-8)");
            SketchPaperTexture = config.Bind("Sketch", "PaperTexture", 0.36f, "Paper texture intensity (0-1)");

            PencilDensity = config.Bind("PencilSketch", "Density", 2.5f, "Pencil hatching density (0.5-8)");
            PencilDarkness = config.Bind("PencilSketch", "Darkness", 1.45f, "Pencil darkness (0-3)");
            PencilPaperGrain = config.Bind("PencilSketch", "PaperGrain", 0.36f, "Paper grain intensity (0-1)");

            CelOutlineStrength = config.Bind("CelShade", "OutlineStrength", 2.5f, "Outline strength (0-5)");
            CelColorSharpness = config.Bind("CelShade", "ColorSharpness", 8.5f, "Color quantization sharpness (2-20)");
            CelTintAmount = config.Bind("CelShade", "TintAmount", 0.42f, "Cel shading tint amount (0-1)");
            ToonRampSteps = config.Bind("ToonRamp", "RampSteps", 5f, "Cel ramp steps (2-8)");
            ToonShadowCutoff = config.Bind("ToonRamp", "ShadowCutoff", 0.38f, "Shadow separation threshold (0.1-0.9)");
            ToonInkStrength = config.Bind("ToonRamp", "InkStrength", 0.95f, "Ink outline strength (0-3)");
            HorrorFearTint = config.Bind("Horror", "FearTint", 0.78f, "Cold green-red horror tint (0-1)");
            HorrorDarkness = config.Bind("Horror", "Darkness", 0.58f, "Dark vignette and contrast (0-1)");
            HorrorGrain = config.Bind("Horror", "Grain", 0.46f, "Dirty film grain amount (0-1)");

            PixelSize = config.Bind("Pixelate", "PixelSize", 4f, "Pixel block size (1-30)");
            PixelOutlineStrength = config.Bind("Pixelate", "OutlineStrength", 0.65f, "Pixel outline strength (0-3)");
            PixelDitherAmount = config.Bind("Pixelate", "DitherAmount", 0.05f, "Pixel dithering amount (0-1)");
            AdventureVibrance = config.Bind("Adventure", "Vibrance", 0.62f, "Natural color lift for traversal and exploration (0-1)");
            AdventureSkyLift = config.Bind("Adventure", "SkyLift", 0.34f, "Cool highlight lift without crushing terrain detail (0-1)");
            AdventureClarity = config.Bind("Adventure", "Clarity", 0.55f, "Local clarity and contrast (0-1)");

            CyberpunkNeon = config.Bind("Cyberpunk", "Neon", 0.76f, "Magenta-cyan neon grading strength (0-1)");
            CyberpunkSplit = config.Bind("Cyberpunk", "ColorSplit", 0.24f, "Chromatic channel split (0-1)");
            CyberpunkGlitch = config.Bind("Cyberpunk", "Glitch", 0.14f, "Subtle animated scan glitches (0-1)");
            EmberHeat = config.Bind("Ember", "Heat", 0.62f, "Amber-red heat tint (0-1)");
            EmberContrast = config.Bind("Ember", "Contrast", 0.54f, "Cinematic contrast lift (0-1)");
            EmberVignette = config.Bind("Ember", "Vignette", 0.42f, "Warm edge falloff (0-1)");
            RetroCRTScanlines = config.Bind("RetroCRT", "Scanlines", 0.64f, "CRT scanline visibility (0-1)");
            RetroCRTColorBleed = config.Bind("RetroCRT", "ColorBleed", 0.2f, "Color bleed and channel separation (0-1)");
            RetroCRTCurve = config.Bind("RetroCRT", "Curve", 0.3f, "Screen curve vignette strength (0-1)");

            ThermalHeat = config.Bind("ThermalVision", "Heat", 0.82f, "False-color heat map strength (0-1)");
            ThermalEdge = config.Bind("ThermalVision", "Edge", 0.55f, "Thermal edge readability (0-1)");
            ThermalNoise = config.Bind("ThermalVision", "Noise", 0.26f, "Sensor noise amount (0-1)");
            StorybookPaper = config.Bind("Storybook", "Paper", 0.52f, "Illustrated paper texture amount (0-1)");
            StorybookInk = config.Bind("Storybook", "Ink", 0.22f, "Storybook ink outline amount (0-1)");
            StorybookWarmth = config.Bind("Storybook", "Warmth", 0.62f, "Warm hand-painted palette amount (0-1)");
            WatercolorToonWash = config.Bind("WatercolorToon", "Wash", 0.52f, "Watercolor wash strength (0-1)");
            WatercolorToonBleed = config.Bind("WatercolorToon", "Bleed", 0.46f, "Pigment bleed and edge pooling (0-1)");
            WatercolorToonPaper = config.Bind("WatercolorToon", "Paper", 0.34f, "Paper grain visibility (0-1)");
            ComicFrameInk = config.Bind("ComicFrame", "Ink", 0.62f, "Comic ink line strength (0-1)");
            ComicFrameHalftone = config.Bind("ComicFrame", "Halftone", 0.26f, "Halftone shading visibility (0-1)");
            ComicFramePanels = config.Bind("ComicFrame", "Panels", 0.16f, "Subtle panel-frame treatment (0-1)");
            PaperCutoutLayers = config.Bind("PaperCutout", "Layers", 0.62f, "Layered cutout posterization (0-1)");
            PaperCutoutShadow = config.Bind("PaperCutout", "Shadow", 0.42f, "Paper layer shadow amount (0-1)");
            PaperCutoutTexture = config.Bind("PaperCutout", "Texture", 0.22f, "Fiber texture and handmade roughness (0-1)");
            PaperComicPaper = config.Bind("PaperComic", "Paper", 0.58f, "Aged paper surface and print fade (0-1)");
            PaperComicInk = config.Bind("PaperComic", "Ink", 0.66f, "Printed comic ink line strength (0-1)");
            PaperComicTone = config.Bind("PaperComic", "Tone", 0.56f, "Halftone dot shading amount (0-1)");
            WastelandComicInk = config.Bind("WastelandComic", "Ink", 0.8f, "Bold American comic ink outline strength (0-1)");
            WastelandComicContrast = config.Bind("WastelandComic", "Contrast", 0.68f, "High-contrast desert comic grading (0-1)");
            WastelandComicGrunge = config.Bind("WastelandComic", "Grunge", 0.46f, "Rough printed grit and hatch amount (0-1)");
            PainterlyArtBrush = config.Bind("PainterlyArt", "Brush", 0.68f, "Painterly brush blending amount (0-1)");
            PainterlyArtPalette = config.Bind("PainterlyArt", "Palette", 0.52f, "Gallery-style color palette shift (0-1)");
            PainterlyArtCanvas = config.Bind("PainterlyArt", "Canvas", 0.24f, "Canvas grain and paint texture (0-1)");

            UIPanelX = config.Bind("UI", "PanelX", 20f, "UI panel X position");
            UIPanelY = config.Bind("UI", "PanelY", 20f, "UI panel Y position");
            // AcceptableValueRange makes BepInEx clamp this entry to 0.5–1.5; it is the only entry
            // here with an enforced range.
            UIPanelScale = config.Bind("UI", "PanelScale", 1f, new ConfigDescription(
                "Panel scale multiplier (0.5-1.5); fitted to the screen when necessary",
                new AcceptableValueRange<float>(0.5f, 1.5f)));
            // Snaps the scale to one decimal, with halves rounded away from zero: a stored 1.25
            // becomes 1.3 and 0.96 becomes 1.0. A save is requested unconditionally, even if the
            // value was already rounded.
            UIPanelScale.Value = (float)Math.Round(UIPanelScale.Value, 1, MidpointRounding.AwayFromZero);
            RequestSave();
            UIPanelTheme = config.Bind("UI", "PanelTheme", PanelThemeMode.Colorful, "UI panel theme");
            // Requests a save again only when at least one entry was rewritten, which restarts the
            // deadline from now.
            if (ApplyLegacyDefaultUpgrade())
                RequestSave();

            // Attached after all startup writes, so Version counts only later changes, such as
            // those from ResetDefaults, SavePanelPosition or any other Value assignment.
            config.SettingChanged += (s, e) =>
            {
                Version++;
                RequestSave();
            };
        }

        /// <summary>
        /// Writes the config once a save is pending and the quiet period has passed. Force skips
        /// the wait but still needs a pending change. Calls made before the deadline return at
        /// once, so this can be polled often.
        /// </summary>
        public static void FlushPendingSave(bool force = false)
        {
            if (!savePending || ConfigFile == null)
                return;

            if (!force && DateTime.UtcNow < nextSaveTimeUtc)
                return;

            // savePending is cleared only after Save returns; if Save throws, the change stays
            // pending and the next call tries again.
            ConfigFile.Save();
            savePending = false;
        }

        /// <summary>
        /// Restores the same literals that Initialize's Bind calls use, so the two lists must
        /// change together. Each assignment goes through the entry's Value setter, so the
        /// SettingChanged handler bumps Version and the whole batch collapses into one debounced
        /// save.
        /// </summary>
        public static void ResetDefaults()
        {
            ModEnabled.Value = true;
            ActiveFilter.Value = FilterType.Sketch;
            Intensity.Value = 0.84f;

            SketchEdgeStrength.Value = 2.6f;
            SketchLineWidth.Value = 2.4f;
            SketchPaperTexture.Value = 0.36f;

            PencilDensity.Value = 2.5f;
            PencilDarkness.Value = 1.45f;
            PencilPaperGrain.Value = 0.36f;

            CelOutlineStrength.Value = 2.5f;
            CelColorSharpness.Value = 8.5f;
            CelTintAmount.Value = 0.42f;

            ToonRampSteps.Value = 5f;
            ToonShadowCutoff.Value = 0.38f;
            ToonInkStrength.Value = 0.95f;

            HorrorFearTint.Value = 0.78f;
            HorrorDarkness.Value = 0.58f;
            HorrorGrain.Value = 0.46f;

            PixelSize.Value = 4f;
            PixelOutlineStrength.Value = 0.65f;
            PixelDitherAmount.Value = 0.05f;

            AdventureVibrance.Value = 0.62f;
            AdventureSkyLift.Value = 0.34f;
            AdventureClarity.Value = 0.55f;

            CyberpunkNeon.Value = 0.76f;
            CyberpunkSplit.Value = 0.24f;
            CyberpunkGlitch.Value = 0.14f;

            EmberHeat.Value = 0.62f;
            EmberContrast.Value = 0.54f;
            EmberVignette.Value = 0.42f;

            RetroCRTScanlines.Value = 0.64f;
            RetroCRTColorBleed.Value = 0.20f;
            RetroCRTCurve.Value = 0.30f;

            ThermalHeat.Value = 0.82f;
            ThermalEdge.Value = 0.55f;
            ThermalNoise.Value = 0.26f;
            StorybookPaper.Value = 0.52f;
            StorybookInk.Value = 0.22f;
            StorybookWarmth.Value = 0.62f;
            WatercolorToonWash.Value = 0.52f;
            WatercolorToonBleed.Value = 0.46f;
            WatercolorToonPaper.Value = 0.34f;
            ComicFrameInk.Value = 0.62f;
            ComicFrameHalftone.Value = 0.26f;
            ComicFramePanels.Value = 0.16f;
            PaperCutoutLayers.Value = 0.62f;
            PaperCutoutShadow.Value = 0.42f;
            PaperCutoutTexture.Value = 0.22f;
            PaperComicPaper.Value = 0.58f;
            PaperComicInk.Value = 0.66f;
            PaperComicTone.Value = 0.56f;
            WastelandComicInk.Value = 0.8f;
            WastelandComicContrast.Value = 0.68f;
            WastelandComicGrunge.Value = 0.46f;
            PainterlyArtBrush.Value = 0.68f;
            PainterlyArtPalette.Value = 0.52f;
            PainterlyArtCanvas.Value = 0.24f;

            UIPanelTheme.Value = PanelThemeMode.Colorful;
            // 1.0 is already on the one-decimal grid, so the rounding in Initialize leaves it as
            // is on the next start.
            UIPanelScale.Value = 1.0f;
        }

        /// <summary>
        /// Only assigns the entries; the write to disk follows later through SettingChanged,
        /// RequestSave and FlushPendingSave.
        /// </summary>
        public static void SavePanelPosition(float x, float y)
        {
            UIPanelX.Value = x;
            UIPanelY.Value = y;
        }

        /// <summary>
        /// Each call restarts the quiet period: calls at 0 ms and at 300 ms give a deadline of 800
        /// ms, and FlushPendingSave writes once after that.
        /// </summary>
        private static void RequestSave()
        {
            savePending = true;
            nextSaveTimeUtc = DateTime.UtcNow + SaveDelay;
        }

        /// <summary>
        /// Rewrites an entry when its stored value equals a listed oldValue; each newValue equals
        /// that entry's Bind default. The |= operator is used instead of || so that every line runs
        /// even after an earlier one reports a change. Where one entry has several old values, none
        /// of its newValues matches a later oldValue for that entry, so rewrites do not chain. A
        /// value a user chose that happens to equal a listed oldValue is rewritten too.
        /// </summary>
        private static bool ApplyLegacyDefaultUpgrade()
        {
            var changed = false;
            changed |= UpgradeIfDefault(Intensity, 0.86f, 0.84f);
            changed |= UpgradeIfDefault(SketchEdgeStrength, 2.8f, 2.6f);
            changed |= UpgradeIfDefault(SketchLineWidth, 3f, 2.4f);
            changed |= UpgradeIfDefault(SketchPaperTexture, 0.45f, 0.36f);
            changed |= UpgradeIfDefault(PencilDensity, 3.2f, 2.5f);
            changed |= UpgradeIfDefault(PencilDarkness, 1.8f, 1.45f);
            changed |= UpgradeIfDefault(PencilPaperGrain, 0.5f, 0.36f);
            changed |= UpgradeIfDefault(CelOutlineStrength, 3.2f, 2.5f);
            changed |= UpgradeIfDefault(CelColorSharpness, 10f, 8.5f);
            changed |= UpgradeIfDefault(CelTintAmount, 0.55f, 0.42f);
            changed |= UpgradeIfDefault(ToonRampSteps, 4f, 5f);
            changed |= UpgradeIfDefault(ToonShadowCutoff, 0.44f, 0.38f);
            changed |= UpgradeIfDefault(ToonInkStrength, 1.4f, 0.95f);
            changed |= UpgradeIfDefault(HorrorFearTint, 0.92f, 0.78f);
            changed |= UpgradeIfDefault(HorrorFearTint, 0.86f, 0.78f);
            changed |= UpgradeIfDefault(HorrorDarkness, 0.78f, 0.58f);
            changed |= UpgradeIfDefault(HorrorDarkness, 0.62f, 0.58f);
            changed |= UpgradeIfDefault(HorrorDarkness, 0.42f, 0.58f);
            changed |= UpgradeIfDefault(HorrorGrain, 0.7f, 0.46f);
            changed |= UpgradeIfDefault(PixelSize, 7f, 4f);
            changed |= UpgradeIfDefault(PixelSize, 6f, 4f);
            changed |= UpgradeIfDefault(PixelOutlineStrength, 0.8f, 0.65f);
            changed |= UpgradeIfDefault(PixelDitherAmount, 0.08f, 0.05f);
            changed |= UpgradeIfDefault(StorybookPaper, 0.48f, 0.52f);
            changed |= UpgradeIfDefault(StorybookPaper, 0.42f, 0.52f);
            changed |= UpgradeIfDefault(StorybookInk, 0.42f, 0.22f);
            changed |= UpgradeIfDefault(StorybookInk, 0.30f, 0.22f);
            changed |= UpgradeIfDefault(StorybookWarmth, 0.54f, 0.62f);
            changed |= UpgradeIfDefault(StorybookWarmth, 0.48f, 0.62f);
            changed |= UpgradeIfDefault(WatercolorToonWash, 0.60f, 0.52f);
            changed |= UpgradeIfDefault(WatercolorToonBleed, 0.44f, 0.46f);
            changed |= UpgradeIfDefault(WatercolorToonBleed, 0.30f, 0.46f);
            changed |= UpgradeIfDefault(WatercolorToonPaper, 0.46f, 0.34f);
            changed |= UpgradeIfDefault(ComicFrameInk, 0.70f, 0.62f);
            changed |= UpgradeIfDefault(ComicFrameHalftone, 0.38f, 0.26f);
            changed |= UpgradeIfDefault(ComicFramePanels, 0.28f, 0.16f);
            changed |= UpgradeIfDefault(PaperCutoutLayers, 0.60f, 0.62f);
            changed |= UpgradeIfDefault(PaperCutoutLayers, 0.48f, 0.62f);
            changed |= UpgradeIfDefault(PaperCutoutShadow, 0.44f, 0.42f);
            changed |= UpgradeIfDefault(PaperCutoutShadow, 0.28f, 0.42f);
            changed |= UpgradeIfDefault(PaperCutoutTexture, 0.38f, 0.22f);
            changed |= UpgradeIfDefault(CyberpunkSplit, 0.42f, 0.24f);
            changed |= UpgradeIfDefault(CyberpunkGlitch, 0.22f, 0.14f);
            changed |= UpgradeIfDefault(RetroCRTColorBleed, 0.34f, 0.20f);
            changed |= UpgradeIfDefault(PaperComicTone, 0.42f, 0.56f);
            changed |= UpgradeIfDefault(WastelandComicInk, 0.72f, 0.8f);
            changed |= UpgradeIfDefault(WastelandComicContrast, 0.62f, 0.68f);
            changed |= UpgradeIfDefault(PainterlyArtBrush, 0.56f, 0.68f);
            changed |= UpgradeIfDefault(PainterlyArtCanvas, 0.38f, 0.24f);
            return changed;
        }

        /// <summary>
        /// Matches within 0.001 to tolerate float rounding. A stored 2.8 in SketchEdgeStrength
        /// differs by 0, so it becomes 2.6 and the call returns true; 2.85 differs by 0.05, so it
        /// is left as is and the call returns false.
        /// </summary>
        private static bool UpgradeIfDefault(ConfigEntry<float> entry, float oldValue, float newValue)
        {
            if (Math.Abs(entry.Value - oldValue) > 0.001f)
                return false;

            entry.Value = newValue;
            return true;
        }

        /// <summary>
        /// Allow-list of values accepted as ActiveFilter, None included. Any other FilterType
        /// value, including an integer cast to FilterType that names no member, returns false, and
        /// Initialize then resets it to Sketch.
        /// </summary>
        private static bool IsAvailableFilter(FilterType type)
        {
            switch (type)
            {
                case FilterType.None:
                case FilterType.Sketch:
                case FilterType.PencilSketch:
                case FilterType.CelShade:
                case FilterType.ToonRamp:
                case FilterType.Pixelate:
                case FilterType.Horror:
                case FilterType.Adventure:
                case FilterType.Cyberpunk:
                case FilterType.Ember:
                case FilterType.RetroCRT:
                case FilterType.ThermalVision:
                case FilterType.Storybook:
                case FilterType.WatercolorToon:
                case FilterType.ComicFrame:
                case FilterType.PaperCutout:
                case FilterType.PaperComic:
                case FilterType.WastelandComic:
                case FilterType.PainterlyArt:
                    return true;
                default:
                    return false;
            }
        }
    }
}
