// Replaces the NEXTAS host's DataBase assembly: reads a step's parameters from its property's config.
using System.Globalization;
using NEXTAS;

namespace DataBase
{
    public class RWConfig
    {
        public bool ReadBool(testplanItemProperty property, string section, string key, ref bool value)
        {
            bool ok = bool.TryParse(Read(property, section, key), out bool parsed);
            if (ok) value = parsed;
            return ok;
        }

        public bool ReadDouble(testplanItemProperty property, string section, string key, ref double value)
        {
            bool ok = double.TryParse(Read(property, section, key), NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed);
            if (ok) value = parsed;
            return ok;
        }

        private static string Read(testplanItemProperty property, string section, string key)
        {
            return property.config.TryGetValue(section, out var keys) && keys.TryGetValue(key, out var text) ? text : null;
        }
    }
}
