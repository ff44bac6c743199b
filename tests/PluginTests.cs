/*
 * Starts the game with console output captured and checks the load message, the default settings
 * and that the loader object carries FilterManager and FilterUI. It then checks that the cursor
 * patch forces a free, visible cursor only while unlock is on.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace PeakFilter.Tests
{
    public class PluginTests : GameTest
    {
        [Fact]
        public void LoadBindsSettingsAddsComponentsLogsAndPatchesTheCursor()
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Console output is redirected only around Start and restored in finally, so an
            // exception cannot leave the console captured.
            Console.SetOut(log);
            try
            {
                Start();
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("PeakFilter v1.1.7 loaded successfully.", log.ToString());
            Assert.Equal(FilterType.Sketch, FilterConfig.ActiveFilter.Value);
            Assert.Equal(2.6f, FilterConfig.SketchEdgeStrength.Value);
            Assert.NotNull(Host.Loader.GetComponent<FilterManager>());
            Assert.NotNull(Host.Loader.GetComponent<FilterUI>());

            CursorPatch.SetUnlock(true);
            // With unlock on, Locked and hidden are overridden to None and visible.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            CursorPatch.SetUnlock(false);
            Cursor.lockState = CursorLockMode.Locked;
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        }
    }
}
