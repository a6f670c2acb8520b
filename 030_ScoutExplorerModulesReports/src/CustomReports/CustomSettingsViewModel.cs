/*
 * Turns a list of custom report settings into one child view model per entry, keeps the parent's
 * validity as the conjunction of the children's, and on request rebuilds a combined settings
 * object from the children. The children are created once in the constructor and watched through
 * their change events, so any property change on one re-checks all of them. The extension below
 * picks the child view model class from the runtime type of each settings object, returning null
 * for any other type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.CustomReports.Settings;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using CustomReportSettings = Scout.Plugins.Core.Reports.CustomReports.CustomReportSettings;

namespace Scout.Explorer.Modules.Reports.CustomReports
{
    public class CustomSettingsViewModel : ViewModelBase, IReportSettingsViewModel
    {
        private CustomReportSettings _settings;
        private ObservableCollection<CustomReportSettingsViewModelBase> _items;
        private ICollection<ICustomReportSettings> _customReportSettings;

        public ObservableCollection<CustomReportSettingsViewModelBase> Items
        {
            get { return _items; }
            set
            {
                if (_items == value) return;
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public CustomSettingsViewModel(List<ICustomReportSettings> customReportSettings)
        {
            if (customReportSettings != null)
            {
                // Copies the caller's list so later changes to it do not alter this view model's
                // items; a null list gives no items.
                _customReportSettings = customReportSettings.ToList();
            }
            else
            {
                _customReportSettings = new List<ICustomReportSettings>();
            }

            Items = new ObservableCollection<CustomReportSettingsViewModelBase>(_customReportSettings.Select(x =>
            {
                var settingsViewModel = x.ToViewModel();
                settingsViewModel.PropertyChanged += SettingsViewModelOnPropertyChanged;
                return settingsViewModel;
            }));
        }

        /// <summary>
        /// Any property change on any child, including its own IsValid, makes the parent valid only
        /// when every child is valid (true when there are no children), then signals Items so
        /// bindings refresh.
        /// </summary>
        private void SettingsViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsValid = Items.All(x => x.IsValid);
            RaisePropertyChanged(nameof(Items));
        }

        public IReportSettings GetSettings()
        {
            // Calls each child in Items order; for fuel settings this writes the edited value back
            // into the original DTO.
            return new CustomReportSettings(Items.Select(x => x.GetSettings()));
        }

        public void SetSettings(IReportSettings reportSettings)
        {
            _settings = reportSettings as CustomReportSettings;
        }

        public void ValidateSettings(ReportRequestInfo reportRequest)
        {
            IsValid = Items.All(x => x.IsValid);
        }

        event EventHandler IReportSettingsViewModel.IsValidChanged
        {
            add { base.IsValidChanged += value; }
            remove { base.IsValidChanged -= value; }
        }
    }

    public static class CustomSettingsViewModelExtension
    {
        public static CustomReportSettingsViewModelBase ToViewModel(this ICustomReportSettings settings)
        {
            if (settings is FuelDefuelSettingsDto)
                return new FuelDefuelSettingsViewModel((FuelDefuelSettingsDto)settings);
            if (settings is MoveParkingSettingsDto)
                return new MoveParkingSettingsViewModel((MoveParkingSettingsDto)settings);
            if (settings is SensorValueSettingsDto)
                return new SensorValueSettingsViewModel((SensorValueSettingsDto)settings);
            if (settings is MovementAndParkingsSummarySettingsDto)
                return new MovementAndParkingsSummarySettingsViewModel((MovementAndParkingsSummarySettingsDto)settings);
            return null;
        }
    }
}
