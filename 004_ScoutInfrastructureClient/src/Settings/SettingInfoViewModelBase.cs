namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// Base of the settings editors' view models: holds the copy of the settings being edited.
    /// </summary>
    public abstract class SettingInfoViewModelBase : ViewModelBase
    {
        protected SettingInfoViewModelBase(ISetting setting)
        {
            _setting = setting;
        }

        private ISetting _setting;

        /// <summary>
        /// The settings to save; editors that keep their values in their own properties build it
        /// here.
        /// </summary>
        public virtual ISetting Setting => _setting;

        /// <summary>
        /// Puts a new setting of the type, which holds its defaults, in place of the edited one.
        /// </summary>
        protected void SetDefault<T>() where T : ISetting, new()
        {
            _setting = new T();
        }
    }
}
