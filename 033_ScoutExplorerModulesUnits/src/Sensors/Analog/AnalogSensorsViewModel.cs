/*
 * Shows the analog sensors of a unit's terminal profile as a list of AnalogSensorViewModel items
 * and offers commands to calibrate or delete one of them. Setting TerminalProfile rebuilds Sensors
 * from the profile's AnalogSensor entries, giving each item the edit flag taken from Unit.
 * Calibration and deletion each open a dialog and change the profile only when the user confirms,
 * then set IsChanged. Sensor edits also set IsChanged, through PropertyChanged handlers that the
 * constructor attaches to the sensors present at construction.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Units.Sensors.Analog.Calibration;
using Scout.Explorer.Modules.Units.Sensors.DeleteQuestions;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Analog
{
  /// <summary>
  /// Maintains business logic of analog sensor list
  /// </summary>
  public class AnalogSensorsViewModel : Infrastructure.Client.ViewModelBase
  {
    /// <summary>
    /// Unit
    /// </summary>
    public UnitViewModel Unit { get; private set; }

    /// <summary>
    /// Backing field; assigning TerminalProfile also replaces Sensors, so the two always come from
    /// the same profile.
    /// </summary>
    private TerminalProfileDto _terminalProfile;

    /// <summary>
    /// Terminal profile
    /// </summary>
    public TerminalProfileDto TerminalProfile
    {
      get { return _terminalProfile; }
      set
      {
        _terminalProfile = value;
        // CanEdit is read once, so every sensor view model built here gets the same edit flag,
        // taken from Unit at this moment.
        var canEdit = CanEdit;
        // A null profile yields a null list; sensors of other types are filtered out by OfType.
        var sensors = _terminalProfile?.SensorsSettings.Sensors.OfType<AnalogSensor>().
          Select(sensor => new AnalogSensorViewModel(sensor, canEdit)).ToList();

        // Sensors is replaced with a new collection rather than refilled, so views bound to the
        // old collection see the change only through the "Sensors" notification.
        Sensors = sensors != null ? new ObservableCollection<AnalogSensorViewModel>(sensors) : null;
        RaisePropertyChanged("TerminalProfile");
      }
    }

    /// <summary>
    /// Calibration command
    /// </summary>
    public DelegateCommand<AnalogSensorViewModel> CalibrationCommand { get; private set; }

    /// <summary>
    /// Delete sensor command
    /// </summary>
    public DelegateCommand<AnalogSensorViewModel> DeleteCommand { get; private set; }

    private ObservableCollection<AnalogSensorViewModel> _sensors;
    /// <summary>
    /// List of sensors
    /// </summary>
    public ObservableCollection<AnalogSensorViewModel> Sensors
    {
      get { return _sensors; }
      set
      {
        _sensors = value;
        RaisePropertyChanged("Sensors");
      }
    }

    /// <summary>
    /// Gets value that indicates whether current profile is read only
    /// </summary>
    public bool IsReadOnly
    {
      get { return !CanEdit; }
    }

    /// <summary>
    /// Gets value indicating whether current profile can be edited
    /// </summary>
    public bool CanEdit
    {
      // Without a Unit the profile counts as not editable, which makes IsReadOnly true.
      get {return Unit != null && Unit.CanEdit; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="unit">unit</param>
    /// <param name="terminalProfile">terminal profile</param>
    public AnalogSensorsViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile)
    {
      // Unit must be set before TerminalProfile because the TerminalProfile setter reads CanEdit;
      // in the opposite order every sensor would be built as non-editable.
      Unit = unit;
      TerminalProfile = terminalProfile;

      // Sensors is null when the profile is null, so there is nothing to subscribe to.
      if (Sensors != null)
      {
        foreach (var sensor in Sensors)
        {
          sensor.PropertyChanged += SensorPropertyChanged;
        }
      }

      CalibrationCommand = new DelegateCommand<AnalogSensorViewModel>(CalibrateExecute, CanCalibrate);
      DeleteCommand = new DelegateCommand<AnalogSensorViewModel>(DeleteExecute, CanDelete);
    }

    private bool CanCalibrate(AnalogSensorViewModel sensorViewModel)
    {
      return sensorViewModel != null && !IsReadOnly;
    }

    private void CalibrateExecute(AnalogSensorViewModel sensorViewModel)
    {
      var analogSensor = sensorViewModel.AnalogSensor;
      if (analogSensor == null)
        return;

      var viewModel = new CalibrationViewModel(Unit, sensorViewModel.AnalogSensor, sensorViewModel.CanEdit);
      var view = new CalibrationView { Model = viewModel };
      DialogHelper.ShowWindow(view, viewModel, dialogResult =>
      {
        if (dialogResult ?? false)
        {
          // Only a true result applies the dialog's points to the sensor's table; false or null
          // (window closed) leaves the table untouched.
          analogSensor.CalibrationTable.SortedCalibrationPoints = viewModel.CalibrationPoints.ToArray();
          IsChanged = true;
        }
      });
    }

    private bool CanDelete(AnalogSensorViewModel sensor)
    {
      if (sensor == null)
        return false;
      // Delegates to the item, which allows removal only for a disabled sensor on an editable
      // unit.
      return sensor.IsRemoveable;
    }

    private void DeleteExecute(AnalogSensorViewModel sensor)
    {
      if (sensor == null)
        return;

      var questionViewModel = new DeletePhysicalSensorQuestionViewModel(sensor.Name);
      var questionView = new DeletePhysicalSensorQuestionView {Model = questionViewModel};
      DialogHelper.ShowCustomMessage(Resources.DeleteConfirmationTitle, MessageButtons.YesNo, questionView,
      dialogResult =>
      {
        // Only an explicit Yes (true) continues; No and a null result both abort.
        if (dialogResult != true)
          return;

        // Sensors and TerminalProfile are read when the callback runs, not when the dialog opened,
        // and any missing piece cancels the delete without changes.
        var sensors = Sensors;
        var profile = TerminalProfile;
        if (sensors == null)
          return;
        if (sensor.Sensor == null)
          return;
        if (profile?.SensorsSettings == null)
          return;

        // The item is removed both from the displayed list and from the profile's sensor settings,
        // keeping the two in step.
        sensors.Remove(sensor);
        profile.SensorsSettings.RemoveSensor(sensor.Sensor);
        IsChanged = true;
      });
    }

    private void SensorPropertyChanged(object s, PropertyChangedEventArgs e)
    {
      IsChanged = true;
    }
  }

  /// <summary>
  /// Wraps an AnalogSensor so the list can bind to its measure unit, removability and status
  /// colour.
  /// </summary>
  public class AnalogSensorViewModel : Plugins.Core.Client.Sensors.SensorViewModel
  {
    private readonly AnalogSensor _sensor;
    public AnalogSensor AnalogSensor { get { return _sensor; } }

    public AnalogSensorViewModel(AnalogSensor sensor, bool canEdit)
      : base(sensor, canEdit)
    {
      _sensor = sensor;
    }

    public string MeasureUnit
    {
      get { return _sensor.MeasureUnit; }
      set
      {
        // Assigning the same value returns early, so it neither sets IsChanged nor raises a
        // notification.
        if (_sensor.MeasureUnit == value)
          return;
        _sensor.MeasureUnit = value;
        IsChanged = true;
        RaisePropertyChanged("MeasureUnit");
      }
    }

    public bool IsRemoveable
    {
      // Example: an enabled sensor on an editable unit gives false; after it is disabled it gives
      // true.
      get { return !IsEnabled && CanEdit; }
    }

    public System.Windows.Media.SolidColorBrush Color
    {
      get
      {
        // A new brush is created on every read: red when the sensor is disabled, black when it is
        // enabled.
        if (!IsEnabled)
          return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        else
          return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
      }
    }

    public override void RaisePropertyChanged(string propertyName)
    {
      base.RaisePropertyChanged(propertyName);
      // IsSwitchedOn and Color depend on IsEnabled, so they are re-announced alongside it to
      // refresh their bindings.
      if (propertyName == "IsEnabled")
      {
        base.RaisePropertyChanged("IsSwitchedOn");
        base.RaisePropertyChanged("Color");
      }
    }
  }
}
