// Stands in for Stimulsoft's StiLocalization: the language and culture of the viewer, which 030 sets.
namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        public static string Language { get; set; }

        public static string CultureName { get; set; }
    }
}
