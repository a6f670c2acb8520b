/*
 * Describes one named colour scheme for drawing a track, with four line colours and three integer
 * limits labelled low, medium, high and ultra high speed. A new template gets a standard name from
 * the module resources, four fully opaque colours and limits of 60, 90 and 110. Clone returns an
 * independent copy with the same Id. All state sits in plain fields behind get/set properties that
 * do no validation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Explorer.Modules.Tracks.Properties;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    using Color = System.Windows.Media.Color;

    /// <summary>
    /// Track color settings template
    /// </summary>
    public class TrackColorSettingsTemplate
    {
        #region Fields

        /// <summary>
        /// Identity of the template. TrackColorTemplatesSetting names its default template through
        /// DefaultTemplateId, which holds a value of this kind.
        /// </summary>
        private Guid _id;
        private string _name;

        private Color _lowSpeedTrackLineColor;
        private Color _mediumSpeedTrackLineColor;
        private Color _highSpeedTrackLineColor;
        private Color _ultraHighSpeedTrackLineColor;

        /// <summary>
        /// The limits are ints here, but TrackColorTemplatesSettingWriter stores them as 16-bit
        /// unsigned values. Only 0 to 65535 come back unchanged after a write and a read.
        /// </summary>
        private int _lowSpeedLimit;
        private int _mediumSpeedLimit;
        private int _highSpeedLimit;

        #endregion

        #region Public Properties

        /// <summary>
        /// Template id
        /// </summary>
        public Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _id = value; }
        }

        /// <summary>
        /// Template name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _name = value; }
        }

        /// <summary>
        /// Low speed track line color
        /// </summary>
        public Color LowSpeedTrackLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lowSpeedTrackLineColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _lowSpeedTrackLineColor = value; }
        }

        /// <summary>
        /// Medium speed track line color
        /// </summary>
        public Color MediumSpeedTrackLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _mediumSpeedTrackLineColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _mediumSpeedTrackLineColor = value; }
        }

        /// <summary>
        /// High speed track line color
        /// </summary>
        public Color HighSpeedTrackLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _highSpeedTrackLineColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _highSpeedTrackLineColor = value; }
        }

        /// <summary>
        /// Ultra high speed track line color
        /// </summary>
        public Color UltraHighSpeedTrackLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ultraHighSpeedTrackLineColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ultraHighSpeedTrackLineColor = value; }
        }

        /// <summary>
        /// Low speed limit
        /// </summary>
        public int LowSpeedLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lowSpeedLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _lowSpeedLimit = value; }
        }

        /// <summary>
        /// Medium speed limit
        /// </summary>
        public int MediumSpeedLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _mediumSpeedLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _mediumSpeedLimit = value; }
        }

        /// <summary>
        /// High speed limit
        /// </summary>
        public int HighSpeedLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _highSpeedLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _highSpeedLimit = value; }
        }

        #endregion
        /// <summary>
        /// Ctor of <see cref="TrackColorSettingsTemplate"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorSettingsTemplate()
        {
            // The name comes from the module's resource strings rather than a literal, so it
            // follows whatever the resource lookup returns.
            Name = Resources.Controller_TrackColorSettingsTemplateStandardName;

            // All four colours use alpha 255, which is fully opaque. The low-speed value equals
            // TrackDrawSetting's default line colour.
            LowSpeedTrackLineColor = Color.FromArgb(255, 0, 122, 55);
            MediumSpeedTrackLineColor = Color.FromArgb(255, 255, 245, 0);
            HighSpeedTrackLineColor = Color.FromArgb(255, 255, 192, 0);
            UltraHighSpeedTrackLineColor = Color.FromArgb(255, 218, 37, 29);

            // The defaults are ascending, low 60 < medium 90 < high 110. The setters accept any
            // int, and nothing in this class checks that order.
            LowSpeedLimit = 60; 
            MediumSpeedLimit = 90;
            HighSpeedLimit = 110;
        }

        /// <summary>
        /// Clone of the track color setting
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorSettingsTemplate Clone()
        {
            // The initializer runs after the constructor, so this template's values replace the
            // resource name and the default colours and limits. Colours are structs and the name
            // is an immutable string, so the copy shares nothing mutable with the source, and Id
            // is copied so it still matches a DefaultTemplateId.
            return new TrackColorSettingsTemplate
            {
                Id = Id,
                Name = Name,

                LowSpeedTrackLineColor = LowSpeedTrackLineColor,
                MediumSpeedTrackLineColor = MediumSpeedTrackLineColor,
                HighSpeedTrackLineColor = HighSpeedTrackLineColor,
                UltraHighSpeedTrackLineColor = UltraHighSpeedTrackLineColor,

                LowSpeedLimit = LowSpeedLimit,
                MediumSpeedLimit = MediumSpeedLimit,
                HighSpeedLimit = HighSpeedLimit
            };
        }
    }
}
