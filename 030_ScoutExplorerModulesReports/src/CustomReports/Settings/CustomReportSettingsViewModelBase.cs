/*
 * Base for per-report settings view models, each of which must turn its edited state back into a
 * settings object.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public abstract class CustomReportSettingsViewModelBase : ViewModelBase
    {
        public abstract ICustomReportSettings GetSettings();
    }
}
