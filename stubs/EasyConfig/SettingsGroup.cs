// Stand-in for the EasyConfig library: one [group] of an INI file.
using System.Collections.Generic;

namespace EasyConfig
{
    /// <summary>
    /// The settings under one "[name]" line. Settings are only ever added, so the dictionary
    /// enumerates them in file order.
    /// </summary>
    public class SettingsGroup
    {
        private readonly Dictionary<string, Setting> settings = new Dictionary<string, Setting>();

        internal SettingsGroup()
        {
        }

        public Dictionary<string, Setting> Settings
        {
            get { return settings; }
        }
    }
}
