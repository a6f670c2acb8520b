using System;
using System.Windows;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// An opened settings editor: its view, its listing and how its result is saved.
    /// </summary>
    public class SettingViewInfo
    {
        public SettingViewInfo()
        {
        }

        public SettingViewInfo(Guid settingId)
        {
            SettingId = settingId;
        }

        /// <summary>
        /// An entry with no editor view of its own: the setting it holds is saved as it is.
        /// </summary>
        public SettingViewInfo(Guid settingId, ISetting setting)
            : this(settingId)
        {
            heldSetting = setting;
        }

        public Guid SettingId { get; protected set; }

        public StandardSettingViewInfo StandardSettingViewInfo { get; set; } = new StandardSettingViewInfo();

        public FrameworkElement SettingsView { get; set; }

        /// <summary>
        /// The editor's view model, taken from the view's data context.
        /// </summary>
        public SettingInfoViewModelBase GetSettingViewModel()
        {
            return SettingsView?.DataContext as SettingInfoViewModelBase;
        }

        /// <summary>
        /// Saves the edited settings; editors that store more than one settings object override
        /// this.
        /// </summary>
        public virtual void SaveSetting(Action<bool> callback)
        {
            var setting = heldSetting ?? GetSettingViewModel()?.Setting;
            if (setting == null)
            {
                callback?.Invoke(false);
                return;
            }

            SettingsController.Instance.SaveSetting(setting, callback);
        }

        private readonly ISetting heldSetting;
    }
}
