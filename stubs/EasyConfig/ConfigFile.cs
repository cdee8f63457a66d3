// Stand-in for the EasyConfig library: parses INI files as the game reads them.
using System;
using System.Collections.Generic;
using System.IO;

namespace EasyConfig
{
    /// <summary>
    /// An INI file read once at construction: "[group name]" lines open a group, "key = value" lines
    /// add a setting to the open group, lines starting with '#' and blank lines are skipped.
    /// Backslashes in the path are taken as directory separators, as the game passes Windows paths.
    /// </summary>
    public class ConfigFile
    {
        private readonly Dictionary<string, SettingsGroup> settingGroups = new Dictionary<string, SettingsGroup>();

        public ConfigFile(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            string localPath = path.Replace('\\', Path.DirectorySeparatorChar);
            string[] lines = File.ReadAllLines(localPath);
            SettingsGroup group = null;

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }

                if (line[0] == '[')
                {
                    if (line[line.Length - 1] != ']')
                    {
                        throw Malformed(path, i, "a group line must end with ']'");
                    }

                    string name = line.Substring(1, line.Length - 2).Trim();

                    // A group named twice continues the first one.
                    if (!settingGroups.TryGetValue(name, out group))
                    {
                        group = new SettingsGroup();
                        settingGroups.Add(name, group);
                    }
                    continue;
                }

                int equals = line.IndexOf('=');
                if (equals <= 0)
                {
                    throw Malformed(path, i, "expected '[group]', 'key = value' or a '#' comment");
                }
                if (group == null)
                {
                    throw Malformed(path, i, "a setting comes before any [group]");
                }

                string key = line.Substring(0, equals).Trim();
                string value = line.Substring(equals + 1).Trim();

                // A key repeated in a group keeps its first position and takes the last value.
                group.Settings[key] = new Setting(key, value);
            }
        }

        /// <summary>
        /// The groups by name; each group's Settings enumerate in file order.
        /// </summary>
        public Dictionary<string, SettingsGroup> SettingGroups
        {
            get { return settingGroups; }
        }

        private static FormatException Malformed(string path, int lineIndex, string reason)
        {
            return new FormatException(path + " line " + (lineIndex + 1) + ": " + reason);
        }
    }
}
