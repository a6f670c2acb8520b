using System;
using System.ComponentModel;
using System.Windows;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// One editor in the settings window's list: its title and view, with the changed, valid and
    /// busy state of its view model passed on to the window.
    /// </summary>
    public class SettingInfoViewModel : ViewModelBase
    {
        private readonly SettingViewInfo _viewInfo;

        public SettingInfoViewModel(SettingViewInfo viewInfo)
        {
            _viewInfo = viewInfo;

            var viewModel = viewInfo?.GetSettingViewModel();
            if (viewModel != null)
            {
                IsValid = viewModel.IsValid;
                IsBusy = viewModel.IsBusy;
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        public SettingViewInfo SettingViewInfo => _viewInfo;

        public Guid SettingId => _viewInfo?.SettingId ?? Guid.Empty;

        public string Title => _viewInfo?.StandardSettingViewInfo?.Title;

        public Uri Icon => _viewInfo?.StandardSettingViewInfo?.Icon;

        public int DisplayIndex => _viewInfo?.StandardSettingViewInfo?.DisplayIndex ?? 0;

        public FrameworkElement View => _viewInfo?.SettingsView;

        public void SaveSetting(Action<bool> callback = null)
        {
            if (_viewInfo == null)
            {
                callback?.Invoke(false);
                return;
            }

            _viewInfo.SaveSetting(callback);
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = (SettingInfoViewModelBase)sender;
            switch (e.PropertyName)
            {
                case nameof(IsChanged):
                    IsChanged = viewModel.IsChanged;
                    break;
                case nameof(IsValid):
                    IsValid = viewModel.IsValid;
                    break;
                case nameof(IsBusy):
                    IsBusy = viewModel.IsBusy;
                    break;
            }
        }
    }
}
