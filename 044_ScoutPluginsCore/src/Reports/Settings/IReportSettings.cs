/*
 * Report settings that can produce their own copy through Clone.
 */
namespace Scout.Plugins.Core.Reports.Settings
{
    public interface IReportSettings
    {
        IReportSettings Clone();
    }
}
