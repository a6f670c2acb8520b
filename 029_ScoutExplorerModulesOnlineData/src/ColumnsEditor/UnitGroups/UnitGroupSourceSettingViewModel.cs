/*
 * Edits which unit group source, server or client, a UnitGroupSourceSetting uses, through two
 * check flags that act as a radio pair. Checking either flag writes the matching enum value into
 * the wrapped setting and marks the model changed; clearing a flag leaves the setting as it was.
 * The constructor loads the flags from the setting, allows editing unless the current session
 * belongs to a read-only account, and shows the next-login note until FirstChangeToServerHandled
 * is true.
 */
using System.ComponentModel;
using System.Windows;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.UnitGroupSources;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    public class UnitGroupSourceSettingViewModel : SettingInfoViewModelBase
    {
        #region MEMBERS

        private bool _isEditable;
        private bool _isNextLoginCommentVisible;

        private bool _isServerGroupChecked;
        private bool _isClientGroupChecked;

        #endregion

        #region BINDINGS

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        public bool IsNextLoginCommentVisible
        {
            get { return _isNextLoginCommentVisible; }
            set
            {
                _isNextLoginCommentVisible = value;
                RaisePropertyChanged("IsNextLoginCommentVisible");
            }
        }

        public bool IsServerGroupChecked
        {
            get { return _isServerGroupChecked; }
            set
            {
                // Each setter raises a change notification for the opposite flag rather than for
                // itself, so the paired control refreshes; IsChanged is set even when the flag is
                // cleared.
                _isServerGroupChecked = value;
                if (_isServerGroupChecked)
                {
                    SetSettingValue(UnitGroupSource.Server);
                }
                IsChanged = true;
                RaisePropertyChanged("IsClientGroupChecked");
            }
        }
        public bool IsClientGroupChecked
        {
            get { return _isClientGroupChecked; }
            set
            {
                _isClientGroupChecked = value;
                if (_isClientGroupChecked)
                {
                    SetSettingValue(UnitGroupSource.Client);
                }
                IsChanged = true;
                RaisePropertyChanged("IsServerGroupChecked");
            }

        }

        #endregion

        public UnitGroupSourceSettingViewModel(ISetting setting)
            : base(setting)
        {
            var sourceSetting = setting as UnitGroupSourceSetting;
            InitSource(sourceSetting);

            var cookie = ScoutServerConnection.Instance.CurrentSession;
            // When there is no session at all, the view stays editable.
            IsEditable = cookie == null || (cookie.AccountType != AccountType.ReadOnly);

            // Also true when the setting is null or not a UnitGroupSourceSetting, because the
            // null-conditional result is then null, which is not equal to true.
            IsNextLoginCommentVisible = sourceSetting?.FirstChangeToServerHandled != true;
        }

        private void InitSource(UnitGroupSourceSetting sourceSetting)
        {
            if (sourceSetting == null)
            {
                return;
            }

            // Writes the backing fields directly so that loading does not mark the model changed;
            // a null setting, or a source other than Client or Server, leaves both flags false.
            if (sourceSetting.UnitGroupSource == UnitGroupSource.Client)
            {
                _isServerGroupChecked = false;
                _isClientGroupChecked = true;
            }

            if (sourceSetting.UnitGroupSource == UnitGroupSource.Server)
            {
                _isServerGroupChecked = true;
                _isClientGroupChecked = false;
            }

            RaisePropertyChanged("IsServerGroupChecked");
            RaisePropertyChanged("IsClientGroupChecked");
        }

        private void SetSettingValue(UnitGroupSource groupSource)
        {
            // Setting comes from the base class; if it holds another type, nothing is written.
            var setting = Setting as UnitGroupSourceSetting;
            if (setting != null)
            {
                setting.UnitGroupSource = groupSource;
            }
        }
    }
}
