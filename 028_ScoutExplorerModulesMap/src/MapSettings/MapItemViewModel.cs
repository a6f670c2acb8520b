/*
 * Wraps one settings view for a map settings list. It exposes the view element and its title, and
 * copies the IsChanged, IsBusy and IsValid flags of the setting's view model onto itself through a
 * PropertyChanged subscription. Saves are handed straight to the view info.
 */
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
    public class MapItemViewModel : ViewModelBase
    {
        private string _name;
        private readonly FrameworkElement _mapItemView;
        private readonly SettingViewInfo _viewInfo;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public FrameworkElement MapItemView
        {
            get { return _mapItemView; }
        }

        public MapItemViewModel(SettingViewInfo viewInfo)
        {
            _viewInfo = viewInfo;
            _mapItemView = _viewInfo.SettingsView;
            Name = viewInfo.StandardSettingViewInfo.Title;
            SettingInfoViewModelBase viewModel = _viewInfo.GetSettingViewModel();
            // Only these three property names are forwarded; other changes are ignored. The
            // handler captures this object, so the setting view model keeps it reachable for as
            // long as it holds the handler.
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(viewModel.IsChanged))
                    IsChanged = viewModel.IsChanged;
                if (e.PropertyName == nameof(viewModel.IsBusy))
                    IsBusy = viewModel.IsBusy;
                if (e.PropertyName == nameof(viewModel.IsValid))
                    IsValid = viewModel.IsValid;
            };
        }

        public void SaveSetting(System.Action<bool> callback)
        {
            _viewInfo.SaveSetting(callback);
        }

    }
}
