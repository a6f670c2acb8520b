/*
 * Wraps one sensor chart setting as settings view info, handing the base the type-wide
 * SensorChartSetting.Id and the setting instance.
 */
using Scout.Explorer.Modules.Charts.Layer;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Charts.Settings
{
	internal sealed class SensorSettingViewInfo : SettingViewInfo
	{
		/// <summary>
		/// Keeps the same setting object passed to the base, in its typed form.
		/// </summary>
		private readonly SensorChartSetting _sensorChartSetting;

		public SensorSettingViewInfo(SensorChartSetting sensorChartSetting)
			: base(SensorChartSetting.Id, sensorChartSetting)
		{
			_sensorChartSetting = sensorChartSetting;
		}
	}
}
