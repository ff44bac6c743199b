// Stand-in for the plugin loader (BepInEx.Configuration): a settings file of sections and
// "Key = value" lines that is read when it exists and written only by Save. Not BepInEx's code;
// see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<string, string> storedValues = new Dictionary<string, string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }

            string section = "";
            foreach (string rawLine in File.ReadAllLines(configPath))
            {
                string line = rawLine.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    storedValues[section + "." + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public string ConfigFilePath { get; }

        /// <summary>
        /// Raised after a bound value really changes.
        /// </summary>
        public event EventHandler SettingChanged;

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        /// <summary>
        /// The entry holds the stored value when one parses, else the default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, defaultValue, configDescription);
            if (storedValues.TryGetValue(section + "." + key, out string stored))
            {
                entry.Load(stored);
            }
            // Binding the same section and key twice adds a second entry here, so Save writes that
            // key twice; BepInEx instead returns the entry that is already bound.
            entries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Writes every bound entry under its section, with its description as a comment.
        /// </summary>
        public void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (IGrouping<string, ConfigEntryBase> section in entries.GroupBy(entry => entry.Section))
            {
                text.Append('[').Append(section.Key).AppendLine("]").AppendLine();
                foreach (ConfigEntryBase entry in section)
                {
                    text.Append("## ").AppendLine(entry.Description.Description);
                    text.Append(entry.Key).Append(" = ").AppendLine(entry.ValueText).AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        internal void OnSettingChanged()
        {
            // This stub passes empty EventArgs, while BepInEx passes SettingChangedEventArgs
            // naming the entry that changed.
            SettingChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, object defaultValue, ConfigDescription description)
        {
            Section = section;
            Key = key;
            DefaultValue = defaultValue;
            Description = description;
        }

        public string Section { get; }

        public string Key { get; }

        public object DefaultValue { get; }

        public ConfigDescription Description { get; }

        internal abstract string ValueText { get; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        private T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, ConfigDescription description)
            : base(section, key, defaultValue, description)
        {
            this.file = file;
            value = Clamp(defaultValue);
        }

        /// <summary>
        /// Clamped to the acceptable values; setting a different value raises the file's
        /// SettingChanged.
        /// </summary>
        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                T clamped = Clamp(value);
                if (EqualityComparer<T>.Default.Equals(this.value, clamped))
                {
                    return;
                }

                this.value = clamped;
                // Nothing is written to disk here, while BepInEx by default (SaveOnConfigSet)
                // saves the file on each change; this stub writes the file only in Save.
                file.OnSettingChanged();
            }
        }

        internal override string ValueText
        {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Takes a stored value: bool, a float in the invariant culture, or an enum by name or
        /// number. One that does not parse leaves the default.
        /// </summary>
        internal void Load(string text)
        {
            try
            {
                object parsed = typeof(T).IsEnum ? Enum.Parse(typeof(T), text, true) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                value = Clamp((T)parsed);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
            }
        }

        private T Clamp(T candidate)
        {
            AcceptableValueBase acceptable = Description.AcceptableValues;
            return acceptable == null ? candidate : (T)acceptable.Clamp(candidate);
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public T MinValue { get; }

        public T MaxValue { get; }

        public override object Clamp(object value)
        {
            T candidate = (T)value;
            return candidate.CompareTo(MinValue) < 0 ? MinValue : candidate.CompareTo(MaxValue) > 0 ? MaxValue : candidate;
        }
    }
}
