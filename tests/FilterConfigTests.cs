using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PeakFilter.Tests
{
    public class FilterConfigTests : GameTest
    {
        [Fact]
        public void StoredValuesAreReadBackOnTheNextLoad()
        {
            Start();
            FilterConfig.ActiveFilter.Value = FilterType.Pixelate;
            FilterConfig.ModEnabled.Value = false;
            FilterConfig.PixelSize.Value = 12.5f;
            FilterConfig.UIPanelTheme.Value = PanelThemeMode.White;
            // Quit and Start again, so the second load reads only what the first run wrote to the
            // file.
            Quit();

            Start();
            Assert.Equal(FilterType.Pixelate, FilterConfig.ActiveFilter.Value);
            Assert.False(FilterConfig.ModEnabled.Value);
            Assert.Equal(12.5f, FilterConfig.PixelSize.Value);
            Assert.Equal(PanelThemeMode.White, FilterConfig.UIPanelTheme.Value);
        }

        [Theory]
        [InlineData("Bloom")]
        [InlineData("7")]
        public void StoredFilterNotOnTheListFallsBackToSketch(string stored)
        {
            // Enum.Parse accepts "7" even when no filter has that number, so the fallback to
            // Sketch for it comes from the plugin.
            Start("[General]\nActiveFilter = " + stored + "\n");
            Assert.Equal(FilterType.Sketch, FilterConfig.ActiveFilter.Value);
        }

        [Theory]
        [InlineData("1.25", 1.3f)]
        [InlineData("3", 1.5f)]
        public void PanelScaleIsRoundedToATenthAndHeldInRange(string stored, float expected)
        {
            // 1.25 becomes 1.3, and 3 is held at the top of the range, 1.5.
            Start("[UI]\nPanelScale = " + stored + "\n");
            Assert.Equal(expected, FilterConfig.UIPanelScale.Value);
        }

        [Fact]
        public void OldDefaultsMoveToTheNewOnesWhileChosenValuesStay()
        {
            // 0.86 and 0.42 move to 0.84 and 0.58, while the chosen 3.5 stays.
            Start("[General]\nIntensity = 0.86\n[Sketch]\nEdgeStrength = 3.5\n[Horror]\nDarkness = 0.42\n");
            Assert.Equal(0.84f, FilterConfig.Intensity.Value);
            Assert.Equal(0.58f, FilterConfig.HorrorDarkness.Value);
            Assert.Equal(3.5f, FilterConfig.SketchEdgeStrength.Value);
        }

        [Fact]
        public void ChangesAreSavedHalfASecondAfterTheLastOneOrAtOnceWhenForced()
        {
            Start();
            FilterConfig.Intensity.Value = 0.5f;
            Run("wait 300");
            FilterConfig.SketchLineWidth.Value = 4f;
            Run("wait 300");
            // By now 600 ms have passed since the first change but only 300 since the last, so
            // nothing is written yet.
            Assert.False(System.IO.File.Exists(ConfigPath));
            Run("wait 350");
            Assert.Contains("Intensity = 0.5\n", ConfigText);
            Assert.Contains("LineWidth = 4\n", ConfigText);
            // The file holds one line for each of the 61 bound settings, not just the two that
            // changed.
            Assert.Equal(61, Regex.Matches(ConfigText, "^\\w+ = ", RegexOptions.Multiline).Count);

            FilterConfig.Intensity.Value = 0.25f;
            // Forced, so the file holds the change without the wait.
            FilterConfig.FlushPendingSave(true);
            Assert.Contains("Intensity = 0.25\n", ConfigText);
        }

        [Fact]
        public void ResetDefaultsRestoresEverySettingButThePanelPosition()
        {
            Start();
            FilterConfig.ActiveFilter.Value = FilterType.Horror;
            FilterConfig.HorrorGrain.Value = 0.9f;
            FilterConfig.UIPanelTheme.Value = PanelThemeMode.Black;
            FilterConfig.UIPanelScale.Value = 1.2f;
            FilterConfig.SavePanelPosition(300f, 200f);

            FilterConfig.ResetDefaults();

            Assert.Equal(FilterType.Sketch, FilterConfig.ActiveFilter.Value);
            Assert.Equal(0.46f, FilterConfig.HorrorGrain.Value);
            Assert.Equal(PanelThemeMode.Colorful, FilterConfig.UIPanelTheme.Value);
            Assert.Equal(1f, FilterConfig.UIPanelScale.Value);
            // The position saved before the reset is kept.
            Assert.Equal(300f, FilterConfig.UIPanelX.Value);
            Assert.Equal(200f, FilterConfig.UIPanelY.Value);
        }
    }
}
