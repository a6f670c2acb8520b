/*
 * Holds the options for drawing a track: four visibility flags for date, time, seconds and speed,
 * and the colour of the track line. The setting is keyed by one fixed Guid, which both the static
 * Id and SettingId return, so every instance reports the same key. Clone produces a copy that
 * carries over all five values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    using Color = System.Windows.Media.Color;

    /// <summary>
    /// Track draw settings
    /// </summary>
    public class TrackDrawSetting : ISetting
    {
        #region Private Fields

        private bool _isDateVisible;
        private bool _isTimeVisible;
        private bool _isSecondsVisible;
        private bool _isSpeedVisible;
        private Color _trackLineColor;

        #endregion

        /// <summary>
        /// Ctor of <see cref="TrackDrawSetting"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackDrawSetting()
        {
            // Only time and speed are switched on here. IsDateVisible and IsSecondsVisible keep
            // the bool default of false, so a fresh setting shows time and speed and nothing else.
            IsTimeVisible = true;
            IsSpeedVisible = true;

            // Alpha 255 makes the line fully opaque. The same ARGB value is the low-speed colour
            // set in the TrackColorSettingsTemplate constructor.
            TrackLineColor = Color.FromArgb(255, 0, 122, 55);
        }

        #region Guid Id

        /// <summary>
        /// <see cref="TrackDrawSetting"/> Id
        /// </summary>
        public static Guid Id
        {
            // A new Guid is parsed from the same literal on each call. No field caches it, but the
            // results still compare equal across calls and across instances.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Guid("0A88E85D-E2C1-4943-AF9F-DA7A3F1A63C0"); }
        }
        #endregion

        #region ISetting Members

        /// <summary>
        /// <see cref="TrackDrawSetting"/> Id
        /// </summary>
        public Guid SettingId
        {
            // Instance view of the static Id. Every TrackDrawSetting reports the same value, and
            // it matches the SettingId that TrackDrawSettingInfo returns.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Id; }
        }

        #endregion

        /// <summary>
        /// Visibility of date
        /// </summary>
        public bool IsDateVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isDateVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isDateVisible = value;
            }
        }

        /// <summary>
        /// Visibility of time
        /// </summary>
        public bool IsTimeVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isTimeVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isTimeVisible = value;
            }
        }

        /// <summary>
        /// Visibility of Seconds
        /// </summary>
        public bool IsSecondsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isSecondsVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isSecondsVisible = value;
            }
        }

        /// <summary>
        /// Visibility of speed
        /// </summary>
        public bool IsSpeedVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isSpeedVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isSpeedVisible = value;
            }
        }

        /// <summary>
        /// TrackLineColor
        /// </summary>
        public Color TrackLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _trackLineColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _trackLineColor = value;
            }
        }

        /// <summary>
        /// Clone of the settings
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISetting Clone()
        {
            // The object initializer runs after the constructor, so this instance's five values
            // overwrite the constructor defaults. Every member is a bool or a Color struct, so the
            // copy shares no state with the original.
            return new TrackDrawSetting
            {
                IsDateVisible = IsDateVisible,
                IsTimeVisible = IsTimeVisible,
                IsSecondsVisible = IsSecondsVisible,
                IsSpeedVisible = IsSpeedVisible,
                TrackLineColor = TrackLineColor
            };
        }
    }
}
