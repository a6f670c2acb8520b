/*
 * Bindable checklist item holding a SensorType, its display name and a check flag; each setter
 * stores the value, then raises PropertyChanged with the property's name.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SensorSelector
{
	public class CheckableSensorType : ViewModelBase
	{
		#region public properties

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				// Notification fires on every set, even when the value is unchanged.
				_isChecked = value;

				RaisePropertyChanged("IsChecked");
			}
		}

		public string SensorName
		{
			get
			{
				return _sensorName;
			}
			set
			{
				_sensorName = value;

				RaisePropertyChanged("SensorName");
			}
		}

		public SensorType SensorType
		{
			get
			{
				return _sensorType;
			}
			set
			{
				_sensorType = value;

				RaisePropertyChanged("SensorType");
			}
		}

		#endregion

		#region private members

		private bool _isChecked;
		private string _sensorName;
		private SensorType _sensorType;

		#endregion
	}
}
