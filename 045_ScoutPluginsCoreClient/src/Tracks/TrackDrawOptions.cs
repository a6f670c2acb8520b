using System.ComponentModel;

using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Tracks
{
    /// <summary>
    /// Описывает опции отображения трека<br/>
    /// На текущий момент отображается с помощью пачки отрезков линии, где цвет каждого участка соответствует текущей скорости
    /// </summary>
    public class TrackDrawOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Цвета отрисовки трека
        /// </summary>
        private Color[] _drawColors = null;

        /// <summary>
        /// Цвета обводки трека
        /// </summary>
        private Color[] _drawBorderColors = null;

        /// <summary>
        /// Флаг видимости трека
        /// </summary>
        private bool _isVisible = true;

        /// <summary>
        /// Флаг видимости точек остановок на треке
        /// </summary>
        private bool _isStopsVisible = true;

        /// <summary>
        /// Флаг видимости линии трека
        /// </summary>
        private bool _isLineVisible = true;

        /// <summary>
        /// Флаг видимости скорости 
        /// </summary>
        private bool _isSpeedVisible = true;

        /// <summary>
        /// Флаг видимости времени на точках трека
        /// </summary>
        private bool _isTimeVisible = true;

        /// <summary>
        /// Флаг видимости даты 
        /// </summary>
        private bool _isDateVisible = false;

        /// <summary>
        /// Флаг видимости секунд
        /// </summary>
        private bool _isSecondsVisible = false;

        /// <summary>
        /// Информация об окрашивании трека
        /// </summary>
        private TrackColoringInfo[] _coloring;

        /// <summary>
        /// Строка форматирования скорости при выводе чисел
        /// </summary>
        private string _speedFormat;

        /// <summary>
        /// Arrays are assigned through the setters so a new instance never returns null from the
        /// colour or colouring getters. No handler can be attached yet, so the change events go
        /// nowhere.
        /// </summary>
        public TrackDrawOptions()
        {
            Coloring = new TrackColoringInfo[0];
            DrawColors = new Color[0];
            DrawBorderColors = new Color[0];
        }

        /// <summary>
        /// Цвета отрисовки трека
        /// </summary>
        public Color[] DrawColors
        {
            get
            {
                return _drawColors;
            }
            set
            {
                _drawColors = value;
                RaisePropertyChanged(nameof(DrawColors));
            }
        }

        /// <summary>
        /// Цвета обводки трека
        /// </summary>
        public Color[] DrawBorderColors
        {
            get
            {
                return _drawBorderColors;
            }
            set
            {
                _drawBorderColors = value;
                RaisePropertyChanged(nameof(DrawBorderColors));
            }
        }

        /// <summary>
        /// Флаг видимости трека
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible == value)
                    return;

                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
                // The IsStopsVisible and IsLineVisible getters depend on _isVisible, so their
                // bindings must be notified too. Without these calls the stop and line layers
                // would keep showing stale values.
                RaisePropertyChanged(nameof(IsStopsVisible));
                RaisePropertyChanged(nameof(IsLineVisible));
            }
        }

        /// <summary>
        /// Флаг видимости точек остановок на треке
        /// </summary>
        public bool IsStopsVisible
        {
            get
            {
                // The effective value is this flag masked by IsVisible. The setter stores only
                // this flag, so hiding and re-showing the whole track restores the earlier stop
                // choice.
                return _isVisible && _isStopsVisible;
            }
            set
            {
                // Compares against the stored flag, not the masked getter value. Setting true
                // while the track is hidden still records the choice.
                if (_isStopsVisible == value)
                    return;

                _isStopsVisible = value;
                RaisePropertyChanged(nameof(IsStopsVisible));
            }
        }

        /// <summary>
        /// Флаг видимости линии трека
        /// </summary>
        public bool IsLineVisible
        {
            get
            {
                // Same masking as IsStopsVisible: the line shows only while the whole track is
                // visible.
                return _isVisible && _isLineVisible;
            }
            set
            {
                if (_isLineVisible == value)
                    return;

                _isLineVisible = value;
                RaisePropertyChanged(nameof(IsLineVisible));
            }
        }

        /// <summary>
        /// Флаг видимости скорости 
        /// </summary>
        public bool IsSpeedVisible
        {
            get
            {
                return _isSpeedVisible;
            }
            set
            {
                if (_isSpeedVisible == value)
                    return;

                _isSpeedVisible = value;
                RaisePropertyChanged(nameof(IsSpeedVisible));
            }
        }

        /// <summary>
        /// Флаг видимости даты 
        /// </summary>
        public bool IsDateVisible
        {
            get
            {
                return _isDateVisible;
            }
            set
            {
                if (_isDateVisible == value)
                    return;

                _isDateVisible = value;
                RaisePropertyChanged(nameof(IsDateVisible));

            }
        }

        public bool IsTimeVisible
        {
            get
            {
                return _isTimeVisible;
            }
            set
            {
                if (_isTimeVisible == value) return;
                _isTimeVisible = value;
                // Seconds are shown only together with time, so turning time off also clears
                // seconds. The field is written directly so the two setters do not call each
                // other.
                if (value == false)
                {
                    _isSecondsVisible = false;
                    RaisePropertyChanged(nameof(IsSecondsVisible));
                }
                RaisePropertyChanged(nameof(IsTimeVisible));
            }
        }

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
                // Keeps the rule "seconds on implies time on" from the other side: enabling
                // seconds forces time on.
                if (value == true)
                {
                    _isTimeVisible = true;
                    RaisePropertyChanged(nameof(IsTimeVisible));
                }
                RaisePropertyChanged(nameof(IsSecondsVisible));
            }
        }

        /// <summary>
        /// Информация об окрашивании трека
        /// </summary>
        public TrackColoringInfo[] Coloring
        {
            get
            {
                return _coloring;
            }
            set
            {
                _coloring = value;
                RaisePropertyChanged(nameof(Coloring));
            }
        }

        /// <summary>
        /// Строка форматирования скорости при выводе чисел
        /// </summary>
        public string SpeedFormat
        {
            get
            {
                return _speedFormat;
            }
            set
            {
                _speedFormat = value;
                RaisePropertyChanged(nameof(SpeedFormat));
            }
        }

        /// <summary>
        /// Возвращает цвет отрисовки
        /// </summary>
        /// <param name="coloringInfo">Информация об окрашивании трека</param>
        /// <returns>Возвращает цвет отрисовки</returns>
        public Color GetColor(TrackColoringInfo coloringInfo)
        {
            // A null colouring info, a null palette or an index outside the palette all yield
            // Colors.Transparent.
            var colors = DrawColors;

            if (coloringInfo != null && colors != null)
            {
                int colorIndex = coloringInfo.ColorIndex;

                if (colorIndex >= 0 && colorIndex < colors.Length)
                    return DrawColors[colorIndex];
            }

            return Colors.Transparent;
        }

        /// <summary>
        /// Возвращает цвет обводки
        /// </summary>
        /// <param name="coloringInfo">Информация об окрашивании трека</param>
        /// <returns>Возвращает цвет обводки</returns>
        public Color GetBorderColor(TrackColoringInfo coloringInfo)
        {
            // An unresolved colour becomes Transparent (#00FFFFFF). That darkens to opaque grey
            // 178,178,178 rather than to an invisible border.
            return GetBorderColor(GetColor(coloringInfo));
        }

        /// <summary>
        /// Возвращает цвет обводки
        /// </summary>
        /// <param name="color">Цвет, по которому вычисляется цвет обводки</param>
        /// <returns>Возвращает цвет обводки</returns>
        public static Color GetBorderColor(Color color)
        {
            // The border is the fill darkened to 70% and always fully opaque, whatever the input
            // alpha. The byte cast truncates, e.g. R=255 gives 178.5, which becomes 178.
            const double ColorBordering = 0.7;

            return Color.FromArgb(0xFF, (byte)(color.R * ColorBordering), (byte)(color.G * ColorBordering), (byte)(color.B * ColorBordering));
        }

        /// <summary>
        /// Возвращает путь привязки цвета отрисовки
        /// </summary>
        /// <param name="coloringInfo">Информация об окрашивании трека</param>
        /// <returns>Путь привязки цвета отрисовки</returns>
        public string GetColorBindingPath(TrackColoringInfo coloringInfo)
        {
            // A null info binds to index 0, e.g. "DrawColors[0]"; index 3 gives "DrawColors[3]".
            // Unlike GetColor, no range check is made here.
            int index = coloringInfo != null ? coloringInfo.ColorIndex : 0;
            return $"{nameof(DrawColors)}[{index}]";
        }

        /// <summary>
        /// Возвращает путь привязки цвета обводки
        /// </summary>
        /// <param name="coloringInfo">Информация об окрашивании трека</param>
        /// <returns>Путь привязки цвета обводки</returns>
        public string GetBorderColorBindingPath(TrackColoringInfo coloringInfo)
        {
            // Same path rule as GetColorBindingPath, e.g. "DrawBorderColors[2]".
            int index = coloringInfo != null ? coloringInfo.ColorIndex : 0;
            return $"{nameof(DrawBorderColors)}[{index}]";
        }

        /// <summary>
        /// Событие,возникающее при изменении одного из свойств объекта
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
