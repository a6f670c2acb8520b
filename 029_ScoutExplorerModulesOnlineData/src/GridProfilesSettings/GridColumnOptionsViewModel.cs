/*
 * Wraps one GridColumnOption for an editor view, exposing its fields as bindable properties and
 * writing edits straight back into the wrapped option. Each setter raises change notifications for
 * its own property and for any dependent ones, then sets IsChanged. An empty name or header falls
 * back to a default: a formatted sensor name for sensor columns, or a localized title chosen by
 * column id. Width uses -1 to mean automatic sizing. IsValid and the string indexer check that a
 * width that is not automatic lies above 0 and at most 1000.
 */
using System;
using System.Globalization;
using System.Linq;
using Scout.Explorer.Modules.OnlineData.Models.GridProfilesSettings;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridColumnOptionsViewModel : ViewModelBase
    {
        #region Private fields

        #region GridColumnOption

        /// <summary>
        /// The wrapped option. Every property reads from it and every setter changes it in place,
        /// so edits land directly in the object passed to the constructor.
        /// </summary>
        private readonly GridColumnOption _setting;
        public GridColumnOption Setting { get { return _setting; } }

        #endregion GridColumnOption
        #endregion

        #region Public Properties

        /// <summary>
        /// True only for an option that is present and is not a sensor column.
        /// </summary>
        public bool IsDefault { get { return _setting != null && !_setting.IsSensorColumn; } }

        public string ColumnId { get { return _setting.ColumnId; } }

        public string Name
        {
            get
            {
                // A stored name wins. Otherwise the same fallback as Header is used, so Name and
                // Header show the same default text when neither is set.
                if (!string.IsNullOrEmpty(_setting.Name)) return _setting.Name;
                return _setting.IsSensorColumn 
                    ? GetDefaultSensorCollumnHeader(_setting.SensorType, _setting.SensorNumber) 
                    : GetDefaultColumnHeader(_setting.ColumnId);
            }
        }

        public SensorType SensorType { get { return _setting.SensorType; } }

        public int SensorNumber { get { return _setting.SensorNumber; } }

        public int Order
        {
            get { return _setting.Order; }

            set
            {
                _setting.Order = _setting != null ? value : 0;
                RaisePropertyChanged(() => Order);
                IsChanged = true;
            }
        }

        public string Header
        {
            get
            {
                // A stored header wins. Otherwise the default comes from the sensor lookup for
                // sensor columns, or from the column-id table for others.
                if (!string.IsNullOrEmpty(_setting.Header)) return _setting.Header;
                return _setting.IsSensorColumn 
                    ? GetDefaultSensorCollumnHeader(_setting.SensorType, _setting.SensorNumber) 
                    : GetDefaultColumnHeader(_setting.ColumnId);
            }

            set
            {
                _setting.Header = _setting != null ? value : string.Empty;
                RaisePropertyChanged(() => Header);
                IsChanged = true;
            }
        }

        public GridDisplayMode HeaderDisplayMode
        {
            get { return _setting.HeaderDisplayMode; }
        }

        public GridDisplayMode ContentDisplayMode
        {
            get { return _setting.ContentDisplayMode; }
        }

        public bool CanUserSearch
        {
            get { return _setting.CanUserSearch; }
        }

        public bool CanUserFilter
        {
            get { return _setting.CanUserFilter; }
        }

        public string Width
        {
            // -1 is the automatic-size marker. Any width within 1 of it (between -2 and 0,
            // exclusive) shows as an empty string, and other widths print with invariant culture;
            // for example, 150 gives "150".
            get { return !(Math.Abs(_setting.Width - (-1)) < 1) ? _setting.Width.ToString(CultureInfo.InvariantCulture) : string.Empty; }

            set
            {
                double width;
                // Text that does not parse is ignored, and the stored width, notifications and
                // IsChanged are all left untouched.
                if (double.TryParse(value, out width))
                {
                    _setting.Width = _setting != null ? width : -1;
                    RaisePropertyChanged(() => Width);
                    // Width feeds IsValid, so validation listeners are told to check again.
                    RaiseIsValidChanged();
                    IsChanged = true;
                }
            }
        }

        public bool IsAuto
        {
            // Derived from the Width text, so auto holds whenever the stored width falls in the
            // empty-string range of the Width getter.
            get { return Width.Equals(string.Empty); }

            set
            {
                // Turning auto on stores the -1 marker. Turning it off assigns a width only when
                // none is set, ending with 100; an existing explicit width is kept.
                if (value)
                {
                    _setting.Width = -1;
                }
                else if (Width.Equals(string.Empty))
                {
                    Width = "0";
                    _setting.Width = 100;
                }
                RaisePropertyChanged(() => IsAuto);
                RaisePropertyChanged(() => Width);
                RaiseIsValidChanged();
                IsChanged = true;
            }
        }

        public bool IsSensorColumn
        {
            get { return _setting.IsSensorColumn; }
        }

        public string UnitProperty
        {
            get { return _setting.UnitProperty; }
        }

        public string UnitSortProperty
        {
            get { return _setting.UnitSortProperty; }
        }

        /// <summary>
        /// Two flags share one enum: the text flag maps to Text or TextAndIcon, and the icon flag
        /// maps to Icon or TextAndIcon.
        /// </summary>
        public bool HeaderTextView
        {
            get
            {
                return _setting.HeaderDisplayMode == GridDisplayMode.Text
                    || _setting.HeaderDisplayMode == GridDisplayMode.TextAndIcon;
            }

            set
            {
                // Clearing text leaves Icon and clearing icon leaves Text, so the mode is never
                // neither. For example, TextAndIcon with text cleared becomes Icon, and turning
                // text back on gives TextAndIcon only if the icon flag is still set.
                if (value)
                {
                    _setting.HeaderDisplayMode = HeaderIconView ? GridDisplayMode.TextAndIcon : GridDisplayMode.Text;
                }
                else
                {
                    _setting.HeaderDisplayMode = GridDisplayMode.Icon;
                }
                // The partner flag is notified because the same enum value backs both flags.
                RaisePropertyChanged(() => HeaderIconView);
                RaisePropertyChanged(() => HeaderDisplayMode);
                IsChanged = true;
            }
        }

        public bool HeaderIconView
        {
            get
            {
                return _setting.HeaderDisplayMode == GridDisplayMode.Icon
                    || _setting.HeaderDisplayMode == GridDisplayMode.TextAndIcon;
            }

            set
            {
                // Mirror of the text flag: setting the icon keeps any text, giving TextAndIcon,
                // and clearing it falls back to Text.
                if (value)
                {
                    _setting.HeaderDisplayMode = HeaderTextView ? GridDisplayMode.TextAndIcon : GridDisplayMode.Icon;
                }
                else
                {
                    _setting.HeaderDisplayMode = GridDisplayMode.Text;
                }
                RaisePropertyChanged(() => HeaderTextView);
                RaisePropertyChanged(() => HeaderDisplayMode);
                IsChanged = true;
            }
        }

        /// <summary>
        /// Same two-flag mapping as the header pair, applied to ContentDisplayMode.
        /// </summary>
        public bool ContentTextView
        {
            get
            {
                return _setting.ContentDisplayMode == GridDisplayMode.Text
                    || _setting.ContentDisplayMode == GridDisplayMode.TextAndIcon;
            }

            set
            {
                if (value)
                {
                    _setting.ContentDisplayMode = ContentIconView ? GridDisplayMode.TextAndIcon : GridDisplayMode.Text;
                }
                else
                {
                    _setting.ContentDisplayMode = GridDisplayMode.Icon;
                }
                RaisePropertyChanged(() => ContentIconView);
                RaisePropertyChanged(() => ContentDisplayMode);
                IsChanged = true;
            }
        }

        public bool ContentIconView
        {
            get
            {
                return _setting.ContentDisplayMode == GridDisplayMode.Icon
                    || _setting.ContentDisplayMode == GridDisplayMode.TextAndIcon;
            }

            set
            {
                if (value)
                {
                    _setting.ContentDisplayMode = ContentTextView ? GridDisplayMode.TextAndIcon : GridDisplayMode.Icon;
                }
                else
                {
                    _setting.ContentDisplayMode = GridDisplayMode.Text;
                }
                RaisePropertyChanged(() => ContentTextView);
                RaisePropertyChanged(() => ContentDisplayMode);
                IsChanged = true;
            }
        }

        public bool IsContentTypeEditable { get { return _setting.CanUserEditContent; } }

        public bool IsHeaderTypeEditable { get { return _setting.CanUserEditHeader; } }

        #endregion Public Properties

        #region Public methods

        public GridColumnOptionsViewModel(GridColumnOption setting)
        {
            _setting = setting;
        }

        /// <summary>
        /// Goes through the Width setter so notifications, the IsValid refresh and IsChanged all
        /// fire. 1000 is the largest width the validation accepts.
        /// </summary>
        public void SetWidthToMax()
        {
            Width = 1000.ToString();
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Takes the first registered sensor of the given type and formats its default name for
        /// this sensor number with a resource format string. When no sensor of that type exists, it
        /// assigns ColumnId through the Header setter, which stores it, raises notifications and
        /// sets IsChanged, and then returns that id.
        /// </summary>
        private string GetDefaultSensorCollumnHeader(SensorType sensorType, int sensorNumber)
        {
            var sensorInfo = SensorManager.Instance.GetSensors().FirstOrDefault(item => item.SensorType == sensorType);
            if (sensorInfo != null)
                return string.Format(Properties.Resources.GridColumnsEditor_SensorColumnDefaultName_Format,
                    sensorInfo.GetDefaultName((ushort)sensorNumber));
            return Header = ColumnId;
        }

        /// <summary>
        /// Maps known built-in column ids to localized titles. Null, empty and unlisted ids return
        /// null, so Name and Header can come back null for non-sensor columns.
        /// </summary>
        private string GetDefaultColumnHeader(string columnId)
        {
            if (string.IsNullOrEmpty(columnId))
            {
                return null;
            }
            switch (columnId)
            {
                case MapInfoSettingsViewModel.StatusColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_StatusColumnName;
                case MapInfoSettingsViewModel.MessageTimeColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_MessageTimeColumnName;
                case MapInfoSettingsViewModel.NavigationTimeColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_NavigationTimeColumnName;
                case MapInfoSettingsViewModel.ColumnIdMapInfoNameKey:
                    return Properties.Resources.GridColumnsEditor_NameColumnName;
                case MapInfoSettingsViewModel.StateNumberColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_StateNumberColumnName;
                case MapInfoSettingsViewModel.SpeedColumnsIdKey:
                    return Properties.Resources.GridColumnsEditor_SpeedColumnName;
                case MapInfoSettingsViewModel.TrackingStateColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_TrackingColumnName;
                case MapInfoSettingsViewModel.PowerSensorColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_PowerSensorColumnName;
                case MapInfoSettingsViewModel.UnitPowerSensorColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_UnitPowerSensorColumnName;
                case MapInfoSettingsViewModel.GpsSatellitesColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_SattelitesColumnName;
                case MapInfoSettingsViewModel.DescriptionColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_DescriptionColumnName;
                case MapInfoSettingsViewModel.AddressColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_AddressColumnName;
                case MapInfoSettingsViewModel.DriverColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_DriverColumnName;
                case MapInfoSettingsViewModel.HintedEquipmentColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_HintedEquipmentColumnName;
                case MapInfoSettingsViewModel.TerminalSerialIdColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_TerminalSerialIdColumnName;
                case MapInfoSettingsViewModel.TerminalProtocolTypeColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_TerminalProtocolTypeColumnName;
                case MapInfoSettingsViewModel.TerminalSimNumberColumnIdKey:
                    return Properties.Resources.GridColumnsEditor_TerminalSimNumberColumnName;
            }
            return null;
        }

        public override bool IsValid
        {
            get
            {
                // Both width checks pass automatically while IsAuto holds.
                return IsColumnWidthNotMoreThanMax() && IsColumnWidthMoreThanZero();
            }
        }

        public override string this[string columnName]
        {
            get
            {
                string error = string.Empty;

                // Only Width is validated. For example, 1500 yields the over-maximum message, 0 or
                // -5 yields the zero message, and a valid or automatic width yields an empty
                // string.
                if (columnName == "Width" && !IsColumnWidthNotMoreThanMax())
                {
                    error = Properties.Resources.GridColumnsEditor_InvalidColumnWidthMoreThanMax;
                }
                if (columnName == "Width" && !IsColumnWidthMoreThanZero())
                {
                    error = Properties.Resources.GridColumnsEditor_InvalidColumnWidthEqualsZero;
                }

                return error;
            }
        }

        /// <summary>
        /// The upper bound is inclusive, so exactly 1000 is valid.
        /// </summary>
        private bool IsColumnWidthNotMoreThanMax()
        {
            return IsAuto || _setting != null && _setting.Width <= 1000;
        }

        /// <summary>
        /// The comparison is strict, so a width of exactly 0 is rejected.
        /// </summary>
        private bool IsColumnWidthMoreThanZero()
        {
            return IsAuto || _setting != null && 0 < _setting.Width;
        }

        #endregion Private methods
    }
}
