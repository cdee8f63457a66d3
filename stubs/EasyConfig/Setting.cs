// Stand-in for the EasyConfig library: one "key = value" line of an INI file and its conversions.
using System;
using System.Globalization;

namespace EasyConfig
{
    /// <summary>
    /// A value as written in the file (trimmed). Numbers are read with the invariant culture.
    /// </summary>
    public class Setting
    {
        private readonly string name;
        private readonly string rawValue;

        internal Setting(string name, string rawValue)
        {
            this.name = name;
            this.rawValue = rawValue;
        }

        /// <summary>
        /// The value with one pair of surrounding double quotes removed, if it has them.
        /// </summary>
        public string GetValueAsString()
        {
            return Unquote(rawValue);
        }

        public int GetValueAsInt()
        {
            return ParseInt(Unquote(rawValue).Trim());
        }

        public float GetValueAsFloat()
        {
            return ParseFloat(Unquote(rawValue).Trim());
        }

        /// <summary>
        /// The value split on every comma, each part trimmed and stripped of a leading and a trailing
        /// double quote, so both "a, b" and "a", "b" give two parts. An empty value gives no parts.
        /// </summary>
        public string[] GetValueAsStringArray()
        {
            if (rawValue.Length == 0)
            {
                return new string[0];
            }

            string[] parts = rawValue.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.StartsWith("\"", StringComparison.Ordinal))
                {
                    part = part.Substring(1);
                }
                if (part.EndsWith("\"", StringComparison.Ordinal))
                {
                    part = part.Substring(0, part.Length - 1);
                }
                parts[i] = part.Trim();
            }
            return parts;
        }

        /// <summary>
        /// The value split on commas, each part trimmed and read as an int; e.g. "10, 3" gives 10 and 3.
        /// </summary>
        public int[] GetValueAsIntArray()
        {
            string[] parts = GetValueAsStringArray();
            int[] values = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                values[i] = ParseInt(parts[i]);
            }
            return values;
        }

        private int ParseInt(string text)
        {
            int value;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("setting '" + name + "': '" + text + "' is not an int");
            }
            return value;
        }

        private float ParseFloat(string text)
        {
            float value;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("setting '" + name + "': '" + text + "' is not a number");
            }
            return value;
        }

        private static string Unquote(string text)
        {
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                return text.Substring(1, text.Length - 2);
            }
            return text;
        }
    }
}
