// Stands in for the hidden-string lookup that 039 (Scout.Plugins.Core.Client) calls as
// StringTable.StringLookup.GetResourceString(int). It decodes nothing: every id gives string.Empty
// (to WPF an empty property name means "all properties").
namespace StringTable
{
    public static class StringLookup
    {
        public static string GetResourceString(int id)
        {
            return string.Empty;
        }
    }
}
