/*
 * Represents one sensor slot of the report settings: a caption, the candidate sensors and the
 * chosen sensor, kept in step so that SensorDefinition follows the current choice. Setting
 * SensorNumber looks up a matching sensor in Sensors and selects it, and selecting a sensor copies
 * its number back. SensorDefinition is rebuilt on each read, from the selection or, when nothing
 * is selected, from the bare number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.CoreReports.Rdm;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rdm
{
	public class RdmReportSensorDefinitionViewModel : ViewModelBase
	{
		private int _sensorNumber;
		private List<SensorViewModel> _sensors;
		private string _caption;
		private SensorViewModel _selectedSensor;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RdmReportSensorDefinitionViewModel(string caption, int sensorNumber, List<SensorViewModel> sensors)
		{
			Caption = caption;
			Sensors = sensors;
			SensorNumber = sensorNumber;
		}

		public List<SensorViewModel> Sensors
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sensors; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sensors = value;
				RaisePropertyChanged(nameof(Sensors));
			}
		}

		public SensorViewModel SelectedSensor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _selectedSensor; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_selectedSensor = value;

				// A null selection leaves the previous number in place, so a slot with no matching
				// sensor still reports its number.
				if (_selectedSensor != null)
				{
					_sensorNumber = _selectedSensor.Number;
					RaisePropertyChanged(nameof(SensorNumber));
				}

				RaisePropertyChanged(nameof(Sensors));
				RaisePropertyChanged(nameof(SelectedSensor));
				RaisePropertyChanged(nameof(SensorDefinition));
			}
		}

		public int SensorNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sensorNumber; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sensorNumber = value;
				// Picks the first sensor in the list whose number matches; on no match or a null
				// list the selection becomes null, so SensorDefinition falls back to
				// SensorType.Unknown with this number.
				SelectedSensor = Sensors?.FirstOrDefault(x => (x?.Number) == _sensorNumber);
				RaisePropertyChanged(nameof(SensorNumber));
				RaisePropertyChanged(nameof(SensorDefinition));
			}
		}

		public string Caption
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _caption; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_caption = value;
				RaisePropertyChanged(nameof(Caption));
			}
		}

		public RdmReportSensorDefinition SensorDefinition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RdmReportSensorDefinition(SelectedSensor?.SensorType ?? SensorType.Unknown, SelectedSensor?.Number ?? SensorNumber); }
		}
	}
}
