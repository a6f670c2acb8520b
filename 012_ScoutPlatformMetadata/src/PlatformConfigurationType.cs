/*
 * Three string constants naming platform configuration types.
 */
namespace Scout.Platform.Metadata
{
    public static class PlatformConfigurationType
    {
        public static string XL = "XL";
        public static string M = "M";
        public static string S = "S";
    }
}
