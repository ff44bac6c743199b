using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PeakFilter.Example;
using UnityEngine;
using Xunit;

// The engine, the plugin's settings and the cursor are one process-wide state, as in the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeakFilter.Tests
{
    /// <summary>
    /// Starts the game with the plugin in a game folder of its own, and drives it as a player
    /// does through the example host.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string gameFolder = Path.Combine(Path.GetTempPath(), "peakfilter-" + Guid.NewGuid().ToString("N"));

        protected GameHost Host { get; private set; }

        protected string ConfigPath
        {
            get { return Path.Combine(gameFolder, "BepInEx", "config", "com.peak.filter.cfg"); }
        }

        protected string ConfigText
        {
            get { return File.ReadAllText(ConfigPath); }
        }

        protected void Start(string storedSettings = null)
        {
            if (storedSettings != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                File.WriteAllText(ConfigPath, storedSettings);
            }
            Host = new GameHost(gameFolder, null);
        }

        protected void Quit()
        {
            Host.Dispose();
            Host = null;
        }

        protected void Run(string format, params object[] args)
        {
            Host.Run(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Where the last Repaint showed this text, in screen pixels.
        /// </summary>
        protected static Rect Shown(string text)
        {
            return GUI.Drawn.First(drawn => drawn.Key == text).Value;
        }

        protected void Click(string text)
        {
            Rect rect = Shown(text);
            Run("click {0} {1}", rect.center.x, rect.center.y);
        }

        public void Dispose()
        {
            Host?.Dispose();
            if (Directory.Exists(gameFolder))
            {
                Directory.Delete(gameFolder, true);
            }
        }
    }
}
