/*
 * Drives the filter panel with text commands to the host (key, click, drag, wait, resolution) and
 * checks FilterConfig values, the cursor state and where GUI.Drawn says labels were drawn.
 * Coordinates come either from the 1920x1080 layout described on the class or from Shown, which
 * reads the last repaint. Each test opens the panel with F3 after Start. "wait 0" is run before
 * GUI.Drawn or the cursor are inspected.
 */
using UnityEngine;
using Xunit;

namespace PeakFilter.Tests
{
    /// <summary>
    /// On a 1920x1080 screen the panel starts at (20, 20) at scale 1: its close button is centred
    /// on (842, 48), its theme button on (798, 48) and its UI Scale track runs from x 386 for 190
    /// pixels at y 48.
    /// </summary>
    public class FilterUITests : GameTest
    {
        /// <summary>
        /// Drags a slider block's thumb, found by its label, between two fractions of its track.
        /// </summary>
        private void Slide(string label, float from, float to)
        {
            Rect rect = Shown(label);
            // The track starts 2 px right of the label, and its width is the label width divided
            // by 0.65 less 4 px: a 130 px label gives 200 - 4 = 196. The thumb row is 39 px below
            // the label's top.
            float trackX = rect.x + 2f, trackWidth = rect.width / 0.65f - 4f, y = rect.y + 39f;
            // The y value is reused as {1} for both ends, so the drag is purely horizontal.
            Run("drag {0} {1} {2} {1}", trackX + from * trackWidth, y, trackX + to * trackWidth);
        }

        /// <summary>
        /// The four ways to close are F3 again, Escape, the close button at (842, 48) and a click
        /// at (1500, 900), outside the panel.
        /// </summary>
        [Theory]
        [InlineData("key F3")]
        [InlineData("key Escape")]
        [InlineData("click 842 48")]
        [InlineData("click 1500 900")]
        public void F3OpensThePanelWithAFreeCursorAndEachWayClosesIt(string close)
        {
            Start();
            Run("key F3");
            Run("wait 0");
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            Assert.Contains(GUI.Drawn, drawn => drawn.Key == "Peak Filter");

            Run(close);
            // The panel was never moved, so the saved PanelX is still 20. The trailing newline
            // stops a value such as 200 from matching.
            Assert.Contains("PanelX = 20\n", ConfigText);
            Run("wait 0");
            Assert.Empty(GUI.Drawn);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void FilterButtonsSelectTheirFilterAndTurnTheModOn()
        {
            Start();
            // The mod is switched off first so the click can prove that picking a filter turns it
            // back on. The "Pixel Retro" button maps to Pixelate.
            FilterConfig.ModEnabled.Value = false;
            Run("key F3");
            Click("Pixel Retro");
            Assert.Equal(FilterType.Pixelate, FilterConfig.ActiveFilter.Value);
            Assert.True(FilterConfig.ModEnabled.Value);

            Click("None");
            Assert.Equal(FilterType.None, FilterConfig.ActiveFilter.Value);
        }

        [Fact]
        public void SlidersSetRoundedValuesAndResetFilterRestoresOnlyItsSettings()
        {
            Start();
            Run("key F3");
            // Each drag starts where the thumb sits for the current value. Intensity moved to
            // fraction 0.333 is stored as 0.33.
            Slide("Intensity", 0.84f, 0.333f);
            Slide("Line Width", 0.253f, 0.5f);
            Slide("Paper Texture", 0.36f, 0.9f);
            Assert.Equal(0.33f, FilterConfig.Intensity.Value);
            Assert.Equal(4.25f, FilterConfig.SketchLineWidth.Value);
            Assert.Equal(0.9f, FilterConfig.SketchPaperTexture.Value);

            // PencilDarkness is set outside the panel so the test can show that Reset Filter
            // leaves it alone. Intensity likewise keeps 0.33, while line width and paper texture
            // return to 2.4 and 0.36.
            FilterConfig.PencilDarkness.Value = 2f;
            Click("Reset Filter");
            Assert.Equal(2.4f, FilterConfig.SketchLineWidth.Value);
            Assert.Equal(0.36f, FilterConfig.SketchPaperTexture.Value);
            Assert.Equal(0.33f, FilterConfig.Intensity.Value);
            Assert.Equal(2f, FilterConfig.PencilDarkness.Value);
        }

        [Fact]
        public void ThemeButtonCyclesTheFourThemes()
        {
            Start();
            Run("key F3");
            foreach (PanelThemeMode theme in new[] { PanelThemeMode.Black, PanelThemeMode.White, PanelThemeMode.Transparent, PanelThemeMode.Colorful })
            {
                // Each click on the theme button at (798, 48) moves one step, in the order Black,
                // White, Transparent, Colorful.
                Run("click 798 48");
                Assert.Equal(theme, FilterConfig.UIPanelTheme.Value);
            }
        }

        [Fact]
        public void UIScaleMovesInTenthsAndThePanelFitsASmallScreen()
        {
            Start();
            Run("key F3");
            // 481 is the track middle, 386 + 190 / 2, where the thumb sits at scale 1. Releasing
            // at 450 is fraction (450 - 386) / 190 ≈ 0.34, which is stored as 0.8.
            Run("drag 481 48 450 48");
            Assert.Equal(0.8f, FilterConfig.UIPanelScale.Value);

            FilterConfig.UIPanelScale.Value = 1.5f;
            Run("resolution 1280 720");
            // Even at scale 1.5, every rect drawn must end within the 1280x720 screen.
            Assert.All(GUI.Drawn, drawn => Assert.True(drawn.Value.xMax <= 1280f && drawn.Value.yMax <= 720f, drawn.Key));
        }

        [Fact]
        public void DraggingTheTitleMovesThePanelAndAResolutionChangeKeepsItsPlace()
        {
            Start();
            Run("key F3");
            // Grabbing the title at (100, 40) and moving it by (200, 200) shifts the panel from
            // (20, 20) to (220, 220).
            Run("drag 100 40 300 240");
            Assert.Contains("PanelX = 220\n", ConfigText);
            Assert.Contains("PanelY = 220\n", ConfigText);

            Run("resolution 3840 2160");
            Run("key F3");
            // The screen doubled in both directions, so the stored position doubles from 220 to
            // 440.
            Assert.Equal(440f, FilterConfig.UIPanelX.Value);
            Assert.Equal(440f, FilterConfig.UIPanelY.Value);
        }

        [Fact]
        public void LabelsFollowTheGameLanguage()
        {
            Start();
            Run("key F3");
            try
            {
                // The language is restored in finally, so a failed assertion cannot leave later
                // tests in Chinese.
                LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.SimplifiedChinese;
                Run("wait 0");
                Assert.Contains(GUI.Drawn, drawn => drawn.Key == "PEAK 滤镜");
            }
            finally
            {
                LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;
            }
            Run("wait 0");
            Assert.Contains(GUI.Drawn, drawn => drawn.Key == "Peak Filter");
            // A key with no translation comes back unchanged.
            Assert.Equal("noSuchKey", Localization.Get("noSuchKey"));
        }
    }
}
