// Stands in for the hidden-string lookup that 023 (Scout.Explorer.Maps.GMap) calls as KeyTable.GetString(int)
// from its Properties/Resources.Designer.cs to name its resource keys. It decodes nothing: every id gives
// string.Empty.
namespace Scout.Explorer.Maps.GMap.Properties
{
    public static class KeyTable
    {
        public static string GetString(int id)
        {
            return string.Empty;
        }
    }
}
