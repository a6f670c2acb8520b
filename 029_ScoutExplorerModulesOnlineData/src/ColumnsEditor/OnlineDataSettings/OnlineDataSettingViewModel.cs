/*
 * Edits an OnlineDataSetting through bindable properties, writing each change straight into the
 * wrapped setting and marking the model changed. Times are exposed as nullable TimeSpans and
 * colors as WPF Colors converted from the stored Int32 values. Two validity flags enforce the rule
 * that the delay must be strictly shorter than the offline time; they feed IsValid and the error
 * indexer, and while a flag is false its time getter returns null.
 */
using System;
using System.Windows.Media;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Converters;
using Scout.Infrastructure.Client.Properties;
using Scout.Infrastructure.Client.Settings;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{
    public sealed class OnlineDataSettingViewModel : SettingInfoViewModelBase
    {
        /// <summary>
        /// False after an empty delay entry; such an entry is never written to the setting.
        /// </summary>
        private bool _isDelayTimeValid;
        /// <summary>
        /// False after an empty offline entry or one not longer than the delay; both time setters
        /// update it.
        /// </summary>
        private bool _isOfflineTimeValid;

        public OnlineDataSettingViewModel(OnlineDataSetting setting) : base(setting)
        {
            _isDelayTimeValid = true;
            _isOfflineTimeValid = true;
            SetDefaultsCommand = new DelegateCommand(SetDefaultsCommandExecute);
        }

        private OnlineDataSetting OnlineDataSetting
        {
            get { return (OnlineDataSetting)Setting; }
        }

        public TimeSpan? DelayTime
        {
            get
            {
                if (!_isDelayTimeValid)
                {
                    return null;
                }

                return TimeSpan.FromSeconds(OnlineDataSetting.DelayTimeSeconds);
            }
            set
            {
                // A null entry only clears the flag; the stored seconds keep their previous value.
                _isDelayTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    OnlineDataSetting.DelayTimeSeconds = value.Value.TotalSeconds;

                    // The failure is reported on the offline field: with the defaults 600/3600,
                    // setting the delay to 3600 s gives 3600 >= 3600, so OfflineTime turns null
                    // and IsValid becomes false.
                    if (value.Value.TotalSeconds >= OnlineDataSetting.OfflineTimeSeconds)
                        _isOfflineTimeValid = false;
                    else _isOfflineTimeValid = true;

                }

                RaisePropertyChanged("DelayTime");
                RaisePropertyChanged("IsValid");
                IsChanged = true;
            }
        }

        public TimeSpan? OfflineTime
        {
            get
            {
                if (!_isOfflineTimeValid)
                {
                    return null;
                }

                return TimeSpan.FromSeconds(OnlineDataSetting.OfflineTimeSeconds);
            }
            set
            {
                _isOfflineTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    OnlineDataSetting.OfflineTimeSeconds = value.Value.TotalSeconds;

                    // The check uses DelayTime rather than the raw seconds, so an invalid delay
                    // lets any offline value pass. With a delay of 600 s, entering 600 s gives 600
                    // <= 600, so the value is stored but flagged invalid.
                    if (DelayTime.HasValue && value.Value.TotalSeconds <= DelayTime.Value.TotalSeconds)
                        _isOfflineTimeValid = false;
                    else _isOfflineTimeValid = true;
                }

                RaisePropertyChanged("OfflineTime");
                RaisePropertyChanged("IsValid");
                IsChanged = true;
            }
        }

        public Color OnlineColor
        {
            // The setting keeps colors as Int32, and ColorConverter translates them on every get
            // and set.
            get { return ColorConverter.IntToColor(OnlineDataSetting.OnlineColor); }
            set
            {
                OnlineDataSetting.OnlineColor = ColorConverter.ColorToInt(value);

                RaisePropertyChanged("OnlineColor");
                // The highlight preview is built from the online color, so it has to be refreshed
                // here as well.
                RaisePropertyChanged("HighlightColorSample");
                IsChanged = true;
            }
        }

        public Color DelayColor
        {
            get { return ColorConverter.IntToColor(OnlineDataSetting.DelayColor); }
            set
            {
                OnlineDataSetting.DelayColor = ColorConverter.ColorToInt(value);

                RaisePropertyChanged("DelayColor");
                IsChanged = true;
            }
        }

        public Color OfflineColor
        {
            get { return ColorConverter.IntToColor(OnlineDataSetting.OfflineColor); }
            set
            {
                OnlineDataSetting.OfflineColor = ColorConverter.ColorToInt(value);

                RaisePropertyChanged("OfflineColor");
                IsChanged = true;
            }
        }


        public bool IsHighlightEnabled
        {
            get { return OnlineDataSetting.IsHighlightEnabled; }
            set
            {
                OnlineDataSetting.IsHighlightEnabled = value;

                RaisePropertyChanged("IsHighlightEnabled");
                IsChanged = true;
            }
        }

        public double HighlightOpacityLevel
        {
            get { return OnlineDataSetting.HighlightOpacityLevel; }
            set
            {
                OnlineDataSetting.HighlightOpacityLevel = value;

                RaisePropertyChanged("HighlightOpacityLevel");
                IsChanged = true;
            }
        }

        public SolidColorBrush HighlightColorSample
        {
            // A new brush is built on each read, so it picks up OnlineColor once that setter
            // announces the change.
            get { return new SolidColorBrush(OnlineColor); }
        }

        public DelegateCommand SetDefaultsCommand { get; private set; }

        public void SetDefaultsCommandExecute()
        {
            // After the base SetDefault call, both flags are reset, because the defaults (600 s
            // and 3600 s) satisfy the rule. Every bound property is then announced again so the
            // view rereads the values.
            SetDefault<OnlineDataSetting>();
            _isDelayTimeValid = true;
            _isOfflineTimeValid = true;

            RaisePropertyChanged("IsValid");
            RaisePropertyChanged("DelayTime");
            RaisePropertyChanged("OfflineTime");
            RaisePropertyChanged("OnlineColor");
            RaisePropertyChanged("DelayColor");
            RaisePropertyChanged("OfflineColor");
            RaisePropertyChanged("IsValid");
            RaisePropertyChanged("IsHighlightEnabled");
            RaisePropertyChanged("HighlightOpacityLevel");
            RaisePropertyChanged("HighlightColorSample");

            IsChanged = true;
        }
        /// <summary>
        /// Only the two time flags decide validity; colors and opacity are never rejected.
        /// </summary>
        public override bool IsValid
        {
            get { return _isDelayTimeValid && _isOfflineTimeValid; }
        }

        public override string this[string columnName]
        {
            get
            {
                // Base errors come first; after that only the two time fields are checked, and any
                // other name yields null.
                string error = base[columnName];
                if (!String.IsNullOrEmpty(error))
                {
                    return error;
                }

                if ("DelayTime" == columnName && !_isDelayTimeValid)
                    return Resources.Validation_DateTimeError;
                if ("OfflineTime" == columnName && !_isOfflineTimeValid)
                    return Resources.Validation_DateTimeError;

                return null;
            }
        }
    }

}
