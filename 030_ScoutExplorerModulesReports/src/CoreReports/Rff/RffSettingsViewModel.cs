/*
 * Binds the RFF report settings dialog to one RffReportSettings instance, and each flag property
 * reads and writes that object directly and raises its own change notification.
 * ShowOnlyTotalResult clears the daily, charts and fuel-rate flags when it is switched on. Whether
 * charts can be chosen also depends on ValidateSettings, which allows them only for a single
 * target. GetSettings hands out a clone, so the caller cannot change the dialog's state.
 */
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.CoreReports.Rff;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rff
{
    public class RffSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        private DialogIcon _icon;

        /// <summary>
        /// Created once and reused by ShowChartsFontColor for the enabled and disabled label
        /// colours.
        /// </summary>
        private readonly SolidColorBrush _enabledFontBrush;
        private readonly SolidColorBrush _disabledFontBrush;

        private readonly RffReportSettings _reportSettings;

        /// <summary>
        /// False until ValidateSettings runs, so charts start out unavailable.
        /// </summary>
        private bool _showChartsEnabled;

        public RffSettingsViewModel()
        {
            _enabledFontBrush = new SolidColorBrush(Colors.Black);
            _disabledFontBrush = new SolidColorBrush(Colors.DarkGray);
            _reportSettings = new RffReportSettings();
        }

        public DialogIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        public IReportSettings GetSettings()
        {
            return _reportSettings.Clone();
        }

        public void SetSettings(IReportSettings reportSettings)
        {
            var settings = reportSettings as RffReportSettings;

            if (settings == null) 
                return;

            // ShowOnlyTotalResult is applied last. When it is true, it clears the three flags
            // copied before it, so stored settings with total-only on always load with the other
            // flags off.
            ShowDailyResult = settings.ShowDailyResult;
            NeedShowCharts = settings.ShowGraphics;
            ShowRateNorm = settings.ShowFuelRates;
            ShowOnlyTotalResult = settings.ShowOnlyTotalResult;
        }

        public bool ShowOnlyTotalResult 
        { 
            get { return _reportSettings.ShowOnlyTotalResult; } 
            set
            {
                _reportSettings.ShowOnlyTotalResult = value;
                if (value)
                {
                    ShowDailyResult = false;
                    NeedShowCharts = false;
                    ShowRateNorm = false;
                }
                RaisePropertyChanged("ShowOnlyTotalResult");
                // ShowChartsEnabled reads ShowOnlyTotalResult, so bound controls must read it
                // again.
                RaisePropertyChanged("ShowChartsEnabled");
            }
        }

        public bool ShowDailyResult 
        {
            get { return _reportSettings.ShowDailyResult; }
            set
            {
                _reportSettings.ShowDailyResult = value;
                RaisePropertyChanged("ShowDailyResult");
            }
        }

        public bool NeedShowCharts
        {
            get { return _reportSettings.ShowGraphics; }
            set
            {
                _reportSettings.ShowGraphics = value;
                RaisePropertyChanged("NeedShowCharts");
            }
        }

        public bool ShowChartsEnabled
        {
            // Both conditions must hold: charts allowed by ValidateSettings and total-only mode
            // off.
            get { return _showChartsEnabled && !ShowOnlyTotalResult; }
            set
            {
                _showChartsEnabled = value;
                RaisePropertyChanged("ShowChartsEnabled");
                RaisePropertyChanged("ShowChartsFontColor");
            }
        }

        public Brush ShowChartsFontColor
        {
            get
            {
                if (!ShowChartsEnabled)
                    return _disabledFontBrush;

                return _enabledFontBrush;
            }
        }

        public bool ShowRateNorm
        {
            get { return _reportSettings.ShowFuelRates; }
            set
            {
                _reportSettings.ShowFuelRates = value;
                RaisePropertyChanged("ShowRateNorm");
            }
        }

        public void ValidateSettings(ReportRequestInfo reportRequest)
        {
            if (reportRequest == null)
                return;

            if (reportRequest.ReportTargets == null)
                return;

            // Charts are available only for zero or one target. With two targets,
            // ShowChartsEnabled becomes false and NeedShowCharts is forced off.
            ShowChartsEnabled = reportRequest.ReportTargets.TargetIds.Length <= 1;

            if (!ShowChartsEnabled)
                NeedShowCharts = false;
        }
    }
}
