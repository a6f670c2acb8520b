/*
 * Describes the sensor chart setting to the settings framework. It supplies the setting id, the
 * settings type, a shared reader and writer for serialization, an empty default and the view info.
 * ChartsModule.Plug registers it with SettingsController.
 */
using System;
using System.Collections.Generic;
using Scout.Explorer.Modules.Charts.Settings.Serialization;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Charts.Settings
{
    internal sealed class SensorSettingInfo : ISettingInfo
    {
        /// <summary>
        /// One reader and one writer instance are shared by every GetReader and GetWriter call.
        /// </summary>
        private static readonly SensorSettingReader Reader = new SensorSettingReader();
        private static readonly SensorSettingWriter Writer = new SensorSettingWriter();

        public Guid SettingId => SensorChartSetting.Id;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ICustomReader<ISetting> GetReader()
        {
            return Reader;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ICustomWriter<ISetting> GetWriter()
        {
            return Writer;
        }

        /// <summary>
        /// A plain flag with no effect inside this class.
        /// </summary>
        private bool _isInDefaultView;

        public bool IsInDefaultView
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _isInDefaultView; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _isInDefaultView = value; }
        }

        public Type SettingsType => typeof(SensorChartSetting);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting, or one of another type, falls back to an empty default, so the view
            // info always receives a SensorChartSetting.
            return new SensorSettingViewInfo(setting as SensorChartSetting ?? GetDefault());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISetting GetDefaultSettings()
        {
            return GetDefault();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static SensorChartSetting GetDefault()
        {
            // The default is an empty map, meaning no unit has sensor choices.
            return new SensorChartSetting(new Dictionary<int, IReadOnlyList<SensorSettingData>>());
        }
    }
}
