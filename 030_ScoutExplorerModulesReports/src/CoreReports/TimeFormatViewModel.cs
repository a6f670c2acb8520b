/*
 * Pairs a time format value with the title shown for it in lists.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports
{
    using Scout.Plugins.Core.CoreReports;

    public class TimeFormatViewModel
    {
        public string Title { get; set; }

        public TimeFormat TimeFormat { get; set; }  
    }
}
