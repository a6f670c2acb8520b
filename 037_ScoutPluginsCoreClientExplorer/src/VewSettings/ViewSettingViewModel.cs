/*
 * Wraps a ViewSetting for two-way binding in the settings view. Each editable property reads from
 * and writes straight to the underlying setting, raises a change notification under its own name
 * and sets IsChanged. The icon scale (1 to 3) drives a derived label, image path and side length.
 * The intervals are stored as whole seconds and exposed as TimeSpan values.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Explorer.Properties;
using Scout.Plugins.Core.Client.Settings;

namespace Scout.Plugins.Core.Client.Explorer.VewSettings
{
    public sealed class ViewSettingViewModel : SettingInfoViewModelBase
    {
        public ViewSettingViewModel(ViewSetting setting) : base(setting)
        { }

        /// <summary>
        /// The constructor hands a ViewSetting to the base class, and this cast relies on Setting
        /// still holding it.
        /// </summary>
        private ViewSetting ViewSettings
        {
            get { return (ViewSetting) Setting; }
        }

        /// <summary>
        /// Maps to IsSpeedPrecision under a different name. Bindings see the view model name used
        /// in the notification.
        /// </summary>
        public bool IsSpeedShownPrecisely
        {
            get { return ViewSettings.IsSpeedPrecision; }
            set
            {
                ViewSettings.IsSpeedPrecision = value;
                RaisePropertyChanged("IsSpeedShownPrecisely");
                IsChanged = true;
            }
        }

        public bool HideUnitsAfterTrackShowed
        {
            get { return ViewSettings.HideUnitsAfterTrackShowed; }
            set
            {
                ViewSettings.HideUnitsAfterTrackShowed = value;
                RaisePropertyChanged("HideUnitsAfterTrackShowed");
                IsChanged = true;
            }
        }

        public bool IsUnitsGroupingEnabled
        {
            get { return ViewSettings.IsUnitsGroupingEnabled; }
            set
            {
                ViewSettings.IsUnitsGroupingEnabled = value;
                RaisePropertyChanged("IsUnitsGroupingEnabled");
                IsChanged = true;
            }
        }

        public int GroupingMinUnitsCount
        {
            get { return ViewSettings.GroupingMinUnitsCount; }
            set
            {
                ViewSettings.GroupingMinUnitsCount = value;
                RaisePropertyChanged("GroupingMinUnitsCount");
                IsChanged = true;
            }
        }

        public bool IsUnitsLayerAnimated
        {
            get { return ViewSettings.IsUnitsLayerAnimated; }
            set
            {
                ViewSettings.IsUnitsLayerAnimated = value;
                RaisePropertyChanged("IsUnitsLayerAnimated");
                IsChanged = true;
            }
        }

        public TimeSpan MaximalAnimationInterval
        {
            // Stored seconds become a TimeSpan, so 300 reads as 00:05:00.
            get { return TimeSpan.FromSeconds(ViewSettings.MaximalAnimationIntervalSeconds); }
            set
            {
                // Fractional seconds are truncated: 90.7 s is stored as 90 and reads back as
                // 00:01:30. The span must fit in int seconds.
                ViewSettings.MaximalAnimationIntervalSeconds = (int) value.TotalSeconds;
                RaisePropertyChanged("MaximalAnimationInterval");
                IsChanged = true;
            }
        }

        public TimeSpan OnlineDataRequestInterval
        {
            get { return TimeSpan.FromSeconds(ViewSettings.OnlineDataRequestIntervalSeconds); }
            set
            {
                // Same whole-second truncation as MaximalAnimationInterval.
                ViewSettings.OnlineDataRequestIntervalSeconds = (int) value.TotalSeconds;
                RaisePropertyChanged("OnlineDataRequestInterval");
                IsChanged = true;
            }
        }

        public int IconsGlobalScale
        {
            get { return ViewSettings.IconsGlobalScale; }
            set
            {
                ViewSettings.IconsGlobalScale = value;
                RaisePropertyChanged("IconsGlobalScale");
                // The example image and side length are computed from the scale, so they are
                // notified alongside it.
                RaisePropertyChanged("ExampleImageSource");
                RaisePropertyChanged("ExampleSideLength");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Uses the same mapping as GlobalScaleSliderConverter: 1, 2 and 3 give the 32, 64 and 128
        /// labels, and any other value gives the empty string.
        /// </summary>
        public String IconsGlobalScaleText
        {
            get
            {
                var intValue = IconsGlobalScale;
                var result = string.Empty;

                switch (intValue)
                {
                    case 1:
                        result = Resources.ViewSettings_IconSize32;
                        break;
                    case 2:
                        result = Resources.ViewSettings_IconSize64;
                        break;
                    case 3:
                        result = Resources.ViewSettings_IconSize128;
                        break;
                }

                return result;
            }
        }

        public Uri ExampleImageSource
        {
            get
            {
                // Picks a pack resource in this assembly by scale, so 2 gives the 64-pixel image.
                // Values outside 1 to 3 fall back to the 32 image, which matches
                // ExampleSideLength's default.
                switch (IconsGlobalScale)
                {
                    case 1:
                        return new Uri(@"/Scout.Plugins.Core.Client.Explorer;component/Images/car_icon_32.png", UriKind.Relative);
                    case 2:
                        return new Uri(@"/Scout.Plugins.Core.Client.Explorer;component/Images/car_icon_64.png", UriKind.Relative);
                    case 3:
                        return new Uri(@"/Scout.Plugins.Core.Client.Explorer;component/Images/car_icon_128.png", UriKind.Relative);
                    default:
                        return new Uri(@"/Scout.Plugins.Core.Client.Explorer;component/Images/car_icon_32.png", UriKind.Relative);
                }
            }
        }

        public double ExampleSideLength
        {
            get
            {
                // Side length that matches the image chosen above, so 3 gives 128. Unknown scales
                // give 32.
                switch (IconsGlobalScale)
                {
                    case 1:
                        return 32;
                    case 2:
                        return 64;
                    case 3:
                        return 128;
                    default:
                        return 32;
                }
            }
        }

        private Boolean isLoaded;

        /// <summary>
        /// Plain field-backed flag with no change notification. ViewSettingView sets it to true
        /// when the control loads.
        /// </summary>
        public Boolean IsLoaded
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }
    }
}
