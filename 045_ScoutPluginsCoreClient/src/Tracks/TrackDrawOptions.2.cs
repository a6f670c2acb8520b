/*
 * Holds the colors and visibility switches used to draw a track and reports every change through
 * PropertyChanged for data binding. Stop and line visibility are gated by the overall IsVisible
 * switch. Time and seconds visibility are kept consistent with each other. A second event,
 * PropertySettingChanged, fires only for the speed, date, time and seconds switches. Colors are
 * looked up by the ColorIndex of a TrackColoringInfo, either directly or as a binding path string
 * into DrawColors and DrawBorderColors.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Tracks {
    public class TrackDrawOptions : INotifyPropertyChanged {
        /// <summary>
        /// Empty arrays rather than null, so an unconfigured instance yields Transparent from
        /// GetColor and an empty Coloring list.
        /// </summary>
        public TrackDrawOptions() {
            Coloring = new TrackColoringInfo[0];
            DrawColors = new Color[0];
            DrawBorderColors = new Color[0];
        }

        private Color[] _drawColors;
        public Color[] DrawColors {
            get {
                return _drawColors;
            }
            set {
                _drawColors = value;
                RaisePropertyChanged("DrawColors");
            }
        }

        private Color[] _drawBorderColors;
        public Color[] DrawBorderColors {
            get {
                return _drawBorderColors;
            }
            set {
                _drawBorderColors = value;
                RaisePropertyChanged("DrawBorderColors");
            }
        }

        private bool _isVisible = true;
        public bool IsVisible {
            get {
               return _isVisible;
            }
            // Stops and lines report their own flag combined with this one, so their change
            // notifications are raised here too even though their fields are untouched.
            set {
                if (_isVisible == value) return;
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
                RaisePropertyChanged("IsStopsVisible");
                RaisePropertyChanged("IsLineVisible");
            }
        }
        
        private bool _isStopsVisible = true;
        public bool IsStopsVisible {
            get {
                // The setter compares against the stored flag, not this combined value, so setting
                // true while IsVisible is false stores true and notifies, yet the getter still
                // returns false.
                return _isVisible && _isStopsVisible;
            }
            set {
                if (_isStopsVisible == value) return;
                _isStopsVisible = value;
                RaisePropertyChanged("IsStopsVisible");
            }
        }
        
        private bool _isLineVisible = true;
        public bool IsLineVisible {
            get {
                return _isVisible && _isLineVisible;
            }
            set {
                if (_isLineVisible == value) return;
                _isLineVisible = value;
                RaisePropertyChanged("IsLineVisible");
            }
        }
        
        private bool _isSpeedVisible;

        public bool IsSpeedVisible
        {
            get
            {
                return _isSpeedVisible;
            }
            set
            {
                if (_isSpeedVisible == value) return;
                _isSpeedVisible = value;
                RaisePropertyChanged("IsSpeedVisible");
                PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsSpeedVisible"));
            }
        }
        
        private bool _isDateVisible;

        public bool IsDateVisible
        {
            get
            {
                return _isDateVisible;
            }
            set
            {
                if (_isDateVisible == value) return;
                _isDateVisible = value;
                RaisePropertyChanged("IsDateVisible");
                PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsDateVisible"));
            }
        }
        
        private bool _isTimeVisible;

        public bool IsTimeVisible
        {
            get
            {
                return _isTimeVisible;
            }
            // Turning time off also clears seconds, keeping the rule that seconds are shown only
            // with time; the field is written directly so the seconds setter is not re-entered,
            // and its events are raised here instead.
            set
            {
                if (_isTimeVisible == value) return;
                _isTimeVisible = value;

                if (!value)
                {
                    _isSecondsVisible = false;
                    RaisePropertyChanged("IsSecondsVisible");
                    PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsSecondsVisible"));
                }

                RaisePropertyChanged("IsTimeVisible");
                PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsTimeVisible"));
            }
        }

        private bool _isSecondsVisible;

        public bool IsSecondsVisible
        {
            get
            {
                return _isSecondsVisible;
            }
            set
            {
                if (_isSecondsVisible == value) return;
                _isSecondsVisible = value;

                // Mirror of the time setter: turning seconds on forces time on through the field,
                // raising both events for IsTimeVisible before those for IsSecondsVisible.
                if (value)
                {
                    _isTimeVisible = true;
                    RaisePropertyChanged("IsTimeVisible");
                    PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsTimeVisible"));
                }

                RaisePropertyChanged("IsSecondsVisible");
                PropertySettingChanged?.Invoke(this, new PropertyChangedEventArgs("IsSecondsVisible"));
            }
        }

        private TrackColoringInfo[] _coloring;
        public TrackColoringInfo[] Coloring {
            get {
                return _coloring;
            }
            set {
                _coloring = value;
                RaisePropertyChanged("Coloring");
            }
        }

        private string _speedFormat;

        public string SpeedFormat
        {
            get
            {
                return _speedFormat;
            }
            set
            {
                _speedFormat = value;
                RaisePropertyChanged("SpeedFormat");
            }
        }

        /// <summary>
        /// Returns Transparent for a null info, a null palette or an index outside the palette; for
        /// example, index 3 with two colors gives Transparent.
        /// </summary>
        public Color GetColor(TrackColoringInfo coloringInfo) {
            Color[] colors = DrawColors;
            if (coloringInfo != null && colors != null) {
                int colorIndex = coloringInfo.ColorIndex;
                if (colorIndex >= 0 && colorIndex < colors.Length) return DrawColors[colorIndex];
            }
            return Colors.Transparent;
        }

        public Color GetBorderColor(TrackColoringInfo coloringInfo) {
            return GetBorderColor(GetColor(coloringInfo));
        }

        private const double ColorBordering = 0.7;
        /// <summary>
        /// Scales each channel by 0.7 with truncation and forces full opacity, so R=200 becomes
        /// 140; a Transparent input therefore yields an opaque color.
        /// </summary>
        public static Color GetBorderColor(Color color) {
            return Color.FromArgb(255, (byte) (color.R*ColorBordering), (byte) (color.G*ColorBordering),
                (byte) (color.B*ColorBordering));
        }

        /// <summary>
        /// A null info maps to index 0, and unlike GetColor no range check is made, so the path may
        /// point past the end of DrawColors.
        /// </summary>
        public string GetColorBindingPath(TrackColoringInfo coloringInfo) {
            int colorIndex = coloringInfo?.ColorIndex ?? 0;
            return $"DrawColors[{colorIndex}]";
        }

        public string GetBorderColorBindingPath(TrackColoringInfo coloringInfo) {
            int colorIndex = coloringInfo?.ColorIndex ?? 0;
            return $"DrawBorderColors[{colorIndex}]";
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised in addition to PropertyChanged, and only by the speed, date, time and seconds
        /// setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertySettingChanged;
        private void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
