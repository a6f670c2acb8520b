using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration
{
  /// <summary>
  /// Main business loginc
  /// </summary>
  public class CalibrationDataViewModel : ViewModelBase
  {
    private CalibrationPoint _point;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="point">initial values</param>
    public CalibrationDataViewModel(CalibrationPoint point)
    {
      _point = point;
    }

    public CalibrationPoint CalibrationPoint { get { return _point; } }

    /// <summary>
    /// ADC voltage for this range
    /// </summary>
    public double Adc
    {
      get { return _point.InputValue; }
      set
      {
        // Double.Epsilon is the smallest positive double, so this skips only an exactly equal
        // value. For example, 1.0 to 1.0000001 is still a change.
        if (Math.Abs(value - _point.InputValue) < Double.Epsilon)
          return;

        // The direction must be taken before the point is replaced, because the old input value is
        // lost afterwards.
        var isUp = value >= _point.InputValue;
        SetNewValueToAdc(value);

        IsChanged = true;

        RaiseValueChanged(new UpDownEventArgs() { IsUp = isUp });
      }
    }

    /// <summary>
    /// This sets the value without marking it changed and without raising ValueChanged.
    /// </summary>
    public void SetNewValueToAdc(double newValue)
    {
      // The point is replaced rather than modified, keeping its output value.
      _point = new CalibrationPoint(newValue, _point.OutputValue);
      RaisePropertyChanged("CalibrationPoint");
      RaisePropertyChanged("CompatibleWith");
    }

    /// <summary>
    /// Calibration equivalent for this range 
    /// </summary>
    public double Calibration
    {
      get { return _point.OutputValue; }
      set
      {
        if (Math.Abs(value - _point.OutputValue) < Double.Epsilon)
          return;

        _point = new CalibrationPoint(_point.InputValue, value);
        IsChanged = true;
        RaisePropertyChanged("CompatibleWith");
        RaisePropertyChanged("CalibrationPoint");
      }
    }

    /// <summary>
    /// Determines whether this object can be used in current context
    /// </summary>
    public bool CompatibleWith(CalibrationDataViewModel another)
    {
      if (ReferenceEquals(this, another))
        return true;

      // Two different rows with the same Adc conflict. A row never conflicts with itself. The
      // other row must not be null.
      if (Math.Abs(Adc - another.Adc) < Double.Epsilon)
        return false;

      return true;
    }

    /// <summary>
    /// Fires when Adc changes
    /// </summary>
    public event EventHandler<UpDownEventArgs> ValueChanged;

    /// <summary>
    /// Raises <see cref="ValueChanged"/> event
    /// </summary>
    /// <param name="e">arguments</param>
    public void RaiseValueChanged(UpDownEventArgs e)
    {
      var handler = ValueChanged;
      if (handler != null)
        handler(this, e);
    }
  }
}
