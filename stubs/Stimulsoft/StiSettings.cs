// Stands in for Stimulsoft's StiSettings, the stored settings 030 sets (the localization folder). It keeps what is set.
using System.Collections.Generic;

namespace Stimulsoft.Report
{
    public static class StiSettings
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static void Set(string section, string key, object value)
        {
            lock (Values)
            {
                Values[section + "/" + key] = value;
            }
        }
    }
}
