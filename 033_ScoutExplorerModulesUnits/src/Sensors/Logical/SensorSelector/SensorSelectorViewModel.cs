using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SensorSelector
{
    /// <summary>
    /// View model for a SensorSelectorView view.
    /// </summary>
	public class SensorSelectorViewModel : ViewModelBase, IDialog
    {
		#region Properties

		/// <summary>
		/// List of sensors types.
		/// </summary>
		public ObservableCollection<CheckableSensorType> SensorTypes { get; private set; }

		/// <summary>
		/// List of selected sensors types .
		/// </summary>
        public List<SensorType> SelectedSensorTypes { get; private set; }

		/// <summary>
		/// Ok command.
		/// </summary>
		public DelegateCommand OkCommand { get; private set; }

		/// <summary>
		/// Cancel command.
		/// </summary>
		public DelegateCommand CancelCommand { get; private set; }
		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public SensorSelectorViewModel()
		{
			SelectedSensorTypes = new List<SensorType>();
			SensorTypes = new ObservableCollection<CheckableSensorType>();

			// Sensors are listed alphabetically by BaseName and all start unticked, so OK is
			// disabled when the dialog opens.
			foreach (SensorInfo sensor in SensorManager.Instance.GetCustomSensors().OrderBy(sensor => sensor.BaseName))
			{
				var sensorType = new CheckableSensorType {IsChecked = false, SensorType = sensor.SensorType, SensorName = sensor.BaseName};
			    // Without this subscription, ticking a sensor would not re-evaluate whether OK can
			    // run.
			    sensorType.PropertyChanged += SensorStatusChanged;
				SensorTypes.Add(sensorType);
			}

			// CanOk decides whether OK is enabled. It is re-queried when any item's IsChecked
			// changes.
			OkCommand = new DelegateCommand(OnOk, CanOk);
			CancelCommand = new DelegateCommand(OnCancel);

			var buttons = new[]
			{
				DialogButton.CreateOkButton(OkCommand, true),
				DialogButton.CreateCancelButton(CancelCommand, true)
			};

			FooterSettings = new DialogFooterSettings(buttons);
			HeaderSettings = new DialogHeaderSettings(Resources.LogicalSensorSelector_Title);
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// On ok method.
		/// </summary>
		private void OnOk()
		{
            // A new list replaces the old one, so a reference taken before OK does not see this
            // selection.
            SelectedSensorTypes = SensorTypes.Where(sensor => sensor.IsChecked).Select(sensor => sensor.SensorType).ToList();

			// Copying the handler to a local first means an unsubscribe after the null check
			// cannot cause a null invocation.
			var handler = Completed;
			if (handler != null)
				handler(this, new DialogResultEventArgs(true));
		}

		/// <summary>
		/// On cancel method.
		/// </summary>
		private void OnCancel()
		{
			// After Cancel the result is always empty, so callers reading SelectedSensorTypes get
			// no types.
			SelectedSensorTypes.Clear();

			var handler = Completed;
			if (handler != null)
				handler(this, new DialogResultEventArgs(false));
		}
	    #endregion

		#region IDialog Members

		/// <summary>
		/// Dialog completed event.
		/// </summary>
		public event EventHandler<DialogResultEventArgs> Completed;

		/// <summary>
		/// Dialog header settings.
		/// </summary>
		public DialogHeaderSettings HeaderSettings { get; private set; }

		/// <summary>
		/// Dialog footer settings.
		/// </summary>
		public DialogFooterSettings FooterSettings { get; private set; }

        /// <summary>
        /// Sensor status change handler.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void SensorStatusChanged(object s, PropertyChangedEventArgs e)
	    {
            // Only IsChecked affects CanOk, so other property changes are ignored.
            if (e.PropertyName == "IsChecked")
                OkCommand.RaiseCanExecuteChanged();
	    }

        /// <summary>
        /// Returns OK button enablement flag
        /// </summary>
        /// <returns></returns>
        private bool CanOk()
        {
            // OK needs at least one ticked item. With no custom sensors, it stays disabled.
            return SensorTypes.Any(item => item.IsChecked);
        }
		#endregion
	}
}
