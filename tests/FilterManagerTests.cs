/*
 * Renders a 16x12 test picture through the host and compares the frame with the picture's own
 * pixels. One theory runs once per filter and expects a changed frame with all channels in 0..1.
 * The other checks four ways of switching the effect off against an unchanged frame. Every test
 * calls Start first, and settings are set through FilterConfig before Host.Render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace PeakFilter.Tests
{
    public class FilterManagerTests : GameTest
    {
        public static IEnumerable<object[]> Filters
        {
            // Yields one argument array per FilterType except None, so a filter added to the enum
            // is tested without editing this list.
            get { return Enum.GetValues(typeof(FilterType)).Cast<FilterType>().Where(filter => filter != FilterType.None).Select(filter => new object[] { filter }); }
        }

        /// <summary>
        /// A 16x12 picture: a gradient with a bright square in it, so that there are edges.
        /// </summary>
        private static Texture2D Picture()
        {
            Texture2D picture = new Texture2D(16, 12);
            for (int y = 0; y < 12; y++)
            {
                for (int x = 0; x < 16; x++)
                {
                    // The square spans x 5..10 and y 3..8, a 6x6 block whose colour breaks sharply
                    // from the gradient, giving the filters edges to act on.
                    bool square = x >= 5 && x < 11 && y >= 3 && y < 9;
                    // Red rises from 0 at x 0 to 1 at x 15 (15/15), green from 0 at y 0 to 1 at y
                    // 11, and blue stays 0.5.
                    picture.SetPixel(x, y, square ? new Color(0.95f, 0.85f, 0.3f) : new Color(x / 15f, y / 11f, 0.5f));
                }
            }
            return picture;
        }

        [Theory]
        [MemberData(nameof(Filters))]
        public void EachFilterChangesThePictureAndStaysInRange(FilterType filter)
        {
            Start();
            FilterConfig.ActiveFilter.Value = filter;
            Texture2D picture = Picture();

            Color[] frame = Host.Render(picture);

            Assert.NotEqual(picture.GetPixels(), frame);
            Assert.All(frame, pixel => Assert.True(new[] { pixel.r, pixel.g, pixel.b, pixel.a }.All(channel => channel >= 0f && channel <= 1f)));
        }

        [Fact]
        public void NoneDisabledZeroIntensityAndARemovedPluginLeaveThePictureAsDrawn()
        {
            Start();
            Texture2D picture = Picture();
            Action[] cases =
            {
                () => FilterConfig.ActiveFilter.Value = FilterType.None,
                () => FilterConfig.ModEnabled.Value = false,
                () => FilterConfig.Intensity.Value = 0f,
                () => UnityEngine.Object.Destroy(Host.Loader)
            };
            foreach (Action setUp in cases)
            {
                // Defaults are restored before each case so the previous switch-off does not carry
                // over. The NotEqual that follows shows the default setup does filter, so the
                // later Equal can only pass because of setUp.
                FilterConfig.ResetDefaults();
                Assert.NotEqual(picture.GetPixels(), Host.Render(picture));
                setUp();
                Assert.Equal(picture.GetPixels(), Host.Render(picture));
            }
        }
    }
}
