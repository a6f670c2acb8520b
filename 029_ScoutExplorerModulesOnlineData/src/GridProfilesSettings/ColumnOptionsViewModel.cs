/*
 * Wraps one ColumnOption for an editing view and exposes its fields as bindable properties. Each
 * setter writes through to the wrapped option, raises change notifications and sets IsChanged.
 * When Name or Header is empty, a default is derived from the sensor list for sensor columns, or
 * from a fixed table of built-in column ids for the others. Width is edited as text, with -1
 * standing for automatic width. IsValid and the string indexer report whether a non-automatic
 * width lies above 0 and at most 1000.
 */
namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    using JetBrains.Annotations;
    using System;
    using System.Globalization;
    using System.Linq;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Sensors;

    public class ColumnOptionsViewModel : ViewModelBase
        {
        #region Properties

        private readonly ColumnOption _setting;
        public ColumnOption Setting
            {
            get { return _setting; }
            }

        /// <summary>
        /// True only for a wrapped option that is not a sensor column; a null option gives false
        /// instead of throwing.
        /// </summary>
        public bool IsDefault
            {
            get { return _setting != null && !_setting.IsSensorColumn; }
            }

        public string ColumnId
            {
            get { return _setting.ColumnId; }
            }

        /// <summary>
        /// Prefers the stored Name, then the sensor's default name, then the localized name of a
        /// built-in column. For an unknown id the result is null.
        /// </summary>
        public string Name
            {
            get
                {
                if (!string.IsNullOrEmpty(_setting.Name))
                    return _setting.Name;
                if (_setting.IsSensorColumn)
                    return GetDefaultSensorCollumnHeader(_setting.SensorType, _setting.SensorNumber);
                return GetDefaultColumnHeader(_setting.ColumnId);
                }
            }

        public SensorType SensorType
            {
            get { return _setting.SensorType; }
            }

        public int SensorNumber
            {
            get { return _setting.SensorNumber; }
            }

        public int Order
            {
            get { return _setting.Order; }
            set
                {
                _setting.Order = _setting != null ? value : 0;
                RaisePropertyChanged("Order");
                IsChanged = true;
                }
            }

        /// <summary>
        /// Falls back in the same order as Name but reads the Header field, so the two can differ
        /// once either one is set.
        /// </summary>
        public string Header
            {
            get
                {
                if (!string.IsNullOrEmpty(_setting.Header))
                    return _setting.Header;
                if (_setting.IsSensorColumn)
                    return GetDefaultSensorCollumnHeader(_setting.SensorType, _setting.SensorNumber);
                return GetDefaultColumnHeader(_setting.ColumnId);
                }
            set
                {
                _setting.Header = _setting != null ? value : String.Empty;
                RaisePropertyChanged("Header");
                IsChanged = true;
                }
            }

        public DisplayMode HeaderDisplayMode
            {
            get { return _setting.HeaderDisplayMode; }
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
            get
                {
                // Any stored width strictly between -2 and 0 counts as automatic and shows as an
                // empty string. For example, -1 gives "", while 0 gives "0" and 70 gives "70",
                // formatted with the invariant culture.
                if (!(Math.Abs(_setting.Width - ((double) -1)) < 1))
                    return _setting.Width.ToString(CultureInfo.InvariantCulture);
                return String.Empty;
                }
            set
                {
                double width;
                // Parsing uses the current culture. Text that does not parse leaves the width
                // unchanged and raises nothing, so the view keeps its last value.
                if (Double.TryParse(value, out width))
                    {
                    _setting.Width = _setting != null ? width : -1;
                    RaisePropertyChanged("Width");
                    RaiseIsValidChanged();
                    IsChanged = true;
                    }
                }
            }

        /// <summary>
        /// Automatic mode is read from the Width text being empty, so it follows the range rule of
        /// the Width getter rather than an exact test for -1.
        /// </summary>
        public bool IsAuto
            {
            get { return Width.Equals(String.Empty); }
            set
                {
                if (value)
                    _setting.Width = -1;
                else
                    {
                    // Leaving automatic mode gives the column 100 as a starting width. A width
                    // that is already set is kept, and setting false while not automatic changes
                    // nothing except the notifications and IsChanged.
                    if (Width.Equals(String.Empty))
                        {
                        Width = "100";
                        _setting.Width = 100;
                        }
                    }
                RaisePropertyChanged("IsAuto");
                RaisePropertyChanged("Width");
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

        public bool HeaderTextView
            {
            get { return (_setting.HeaderDisplayMode == DisplayMode.Text) || (_setting.HeaderDisplayMode == DisplayMode.TextAndIcon); }
            set
                {
                // Turning text on keeps an existing icon, so Icon becomes TextAndIcon. Turning it
                // off always yields Icon, so at least one of the two flags stays true; for
                // example, clearing text when the mode is Text switches it to Icon.
                if (value)
                    _setting.HeaderDisplayMode = HeaderIconView ? DisplayMode.TextAndIcon : DisplayMode.Text;
                else
                    _setting.HeaderDisplayMode = DisplayMode.Icon;
                RaisePropertyChanged("HeaderTextView");
                RaisePropertyChanged("HeaderIconView");
                IsChanged = true;
                }
            }

        public bool HeaderIconView
            {
            get { return (_setting.HeaderDisplayMode == DisplayMode.Icon) || (_setting.HeaderDisplayMode == DisplayMode.TextAndIcon); }
            set
                {
                // Turning the icon flag on keeps existing text; turning it off always yields Text.
                if (value)
                    _setting.HeaderDisplayMode = HeaderTextView ? DisplayMode.TextAndIcon : DisplayMode.Icon;
                else
                    _setting.HeaderDisplayMode = DisplayMode.Text;
                RaisePropertyChanged("HeaderTextView");
                RaisePropertyChanged("HeaderIconView");
                IsChanged = true;
                }
            }

        public bool ContentTextView
            {
            get { return (_setting.ContentDisplayMode == DisplayMode.Text) || (_setting.ContentDisplayMode == DisplayMode.TextAndIcon); }
            set
                {
                // The content flags follow the same pairing rules as the header flags, applied to
                // ContentDisplayMode.
                if (value)
                    _setting.ContentDisplayMode = ContentIconView ? DisplayMode.TextAndIcon : DisplayMode.Text;
                else
                    _setting.ContentDisplayMode = DisplayMode.Icon;
                RaisePropertyChanged("ContentTextView");
                RaisePropertyChanged("ContentIconView");
                IsChanged = true;
                }
            }

        public bool ContentIconView
            {
            get { return (_setting.ContentDisplayMode == DisplayMode.Icon) || (_setting.ContentDisplayMode == DisplayMode.TextAndIcon); }
            set
                {
                if (value)
                    _setting.ContentDisplayMode = ContentTextView ? DisplayMode.TextAndIcon : DisplayMode.Icon;
                else
                    _setting.ContentDisplayMode = DisplayMode.Text;
                RaisePropertyChanged("ContentTextView");
                RaisePropertyChanged("ContentIconView");
                IsChanged = true;
                }
            }
        public bool IsContentTypeEditable
            {
            get { return _setting.CanUserEditContent; }
            }

        public bool IsHeaderTypeEditable
            {
            get { return _setting.CanUserEditHeader; }
            }
        #endregion
        public ColumnOptionsViewModel(ColumnOption setting)
            {
            _setting = setting;
            }

        public void SetWidthToMax()
            {
            // 1000 is the largest width that IsValid accepts, and going through the Width setter
            // fires the same notifications as user input.
            Width = (1000).ToString();
            }

        private string GetDefaultSensorCollumnHeader(SensorType sensorType, int sensorNumber)
            {
            // Uses the first registered sensor whose type matches and asks it for the default name
            // of the given number, prefixed with "#". The number is cast to ushort, so values
            // outside 0 to 65535 wrap around.
            var sensor = SensorManager.Instance.GetSensors().FirstOrDefault(item => item.SensorType == sensorType);
            if (sensor != null)
                return String.Format("#{0}", sensor.GetDefaultName((ushort) sensorNumber));
            // With no matching sensor, the column id is stored as the Header through its setter,
            // which raises a change notification and sets IsChanged, and that id is returned.
            return Header = ColumnId;
            }

        /// <summary>
        /// Maps the built-in "$"-prefixed column ids to localized names; empty and unrecognized ids
        /// return null.
        /// </summary>
        private static string GetDefaultColumnHeader(string columnId)
            {
            if (String.IsNullOrEmpty(columnId))
                return null;
            switch (columnId)
                {
                case "$Status":
                    return Properties.Resources.GridColumnsEditor_StatusColumnName;
                case "$MessageTime":
                    return Properties.Resources.GridColumnsEditor_MessageTimeColumnName;
                case "$NavigationTime":
                    return Properties.Resources.GridColumnsEditor_NavigationTimeColumnName;
                case "$Name":
                    return Properties.Resources.GridColumnsEditor_NameColumnName;
                case "$StateId":
                    return Properties.Resources.GridColumnsEditor_StateNumberColumnName;
                case "$Speed":
                    return Properties.Resources.GridColumnsEditor_SpeedColumnName;
                case "$Tracking":
                    return Properties.Resources.GridColumnsEditor_TrackingColumnName;
                case "$PowerSensor":
                    return Properties.Resources.GridColumnsEditor_PowerSensorColumnName;
                case "$Satellites":
                    return Properties.Resources.GridColumnsEditor_SattelitesColumnName;
                case "$Description":
                    return Properties.Resources.GridColumnsEditor_DescriptionColumnName;
                case "$Address":
                    return Properties.Resources.GridColumnsEditor_AddressColumnName;
                case "$Driver":
                    return Properties.Resources.GridColumnsEditor_DriverColumnName;
                case "$TerminalSerialId":
                    return Properties.Resources.GridColumnsEditor_TerminalSerialIdColumnName;
                case "$TerminalProtocolType":
                    return Properties.Resources.GridColumnsEditor_TerminalProtocolTypeColumnName;
                case "$TerminalSimPhoneNumber":
                    return Properties.Resources.GridColumnsEditor_TerminalSimNumberColumnName;
                default:
                    return null;
                }
            }

        #region Implementation of IVew
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public override bool IsValid
            {
            get
                {
                // Automatic width is valid whatever the stored number is. Otherwise the width must
                // satisfy 0 < width <= 1000, so 1000 passes while 1001 and 0 fail.
                return IsColumnWidthNotMoreThanMax() && IsColumnWidthMoreThanZero();
                }
            }
        
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public override string this[string columnName]
            {
            get
                {
                // Only "Width" reports errors, and every other name gets an empty string. The two
                // checks cannot both fail for one value, so at most one message is returned.
                var error = String.Empty;
                if (columnName == "Width" && !IsColumnWidthNotMoreThanMax())
                    error = Properties.Resources.GridColumnsEditor_InvalidColumnWidthMoreThanMax;
                if (columnName == "Width" && !IsColumnWidthMoreThanZero())
                    error = Properties.Resources.GridColumnsEditor_InvalidColumnWidthEqualsZero; 
                return error;
                }
            }

        private bool IsColumnWidthNotMoreThanMax()
            {
            return IsAuto || (_setting != null && _setting.Width <= 1000);
            }
       
        private bool IsColumnWidthMoreThanZero()
            {
            return IsAuto || (_setting != null && _setting.Width > 0);
            }
        #endregion
        }
    }
