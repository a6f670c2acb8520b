// Stands in for two more hidden-string lookups, each in the form its callers use: 020 (Scout.CoreLicenses.Client)
// calls Strings.Lookup.Get(int), and 038 (Scout.Plugins.Core.Client.Login) calls
// StringResources.Plugins.Core.LocalSettings.LocalSettingsStorage.Get(int) through an alias. They decode nothing:
// every id gives string.Empty.
namespace Strings
{
    public static class Lookup
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}

namespace StringResources.Plugins.Core.LocalSettings
{
    public static class LocalSettingsStorage
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}

// 042 (Scout.Studio) calls StringLookup.StringResources.iAGT7PZUW(int); it too gives string.Empty.
// It sits under Scout.Studio, where 042's code finds it first: a global namespace StringLookup would hide
// StringTable.StringLookup from 039's callers, which write StringLookup.GetResourceString with using StringTable.
namespace Scout.Studio.StringLookup
{
    public static class StringResources
    {
        public static string iAGT7PZUW(int id)
        {
            return string.Empty;
        }
    }
}

// 022 (Scout.Explorer.Maps.CityGuideMap) calls StringLookup.Strings.Get(int); it too gives string.Empty.
namespace Scout.Explorer.Maps.CityGuideMap.StringLookup
{
    public static class Strings
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}
