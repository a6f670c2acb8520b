/*
 * A setting holding the unit group source and a flag for whether the first change to the server
 * has been handled, defaulting to Client and false.
 */
using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.UnitGroupSources
{
    public class UnitGroupSourceSetting : ISetting
    {
        public UnitGroupSourceSetting()
        {
            UnitGroupSource = UnitGroupSource.Client;
            FirstChangeToServerHandled = false;
        }

        public UnitGroupSource UnitGroupSource { get; set; }

        public bool FirstChangeToServerHandled { get; set; }

        /// <summary>
        /// Returns a new instance with both property values copied.
        /// </summary>
        public ISetting Clone()
        {
            return new UnitGroupSourceSetting
            {
                UnitGroupSource = UnitGroupSource,
                FirstChangeToServerHandled = FirstChangeToServerHandled
            };
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        /// <summary>
        /// Parses a new Guid from the same literal on each read, so SettingId and Id always return
        /// equal values.
        /// </summary>
        public static Guid Id
        {
            get { return new Guid("5E7F8B1C-9C8C-4AF0-A347-83A43C576A0F"); }
        }
    }
}
