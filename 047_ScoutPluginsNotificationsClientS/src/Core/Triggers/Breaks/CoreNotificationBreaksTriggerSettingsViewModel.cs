/*
 * Holds the minimum break duration edited on the break trigger's parameters page and keeps IsValid
 * in step with it, accepting 10 minutes to 99 hours inclusive. The trigger page interface's
 * validation and change events are forwarded to the base class's events.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks
{
  public class CoreNotificationBreaksTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
  {
    private TimeSpan? _minBreakDuration;

    public TimeSpan? MinBreakDuration
    {
      get { return _minBreakDuration; }

      // Validate runs first, so IsValid already matches the new value when the change notification
      // goes out.
      set
      {
        _minBreakDuration = value;
        Validate();
        RaisePropertyChanged("MinBreakDuration");
      }

    }

    public TimeSpan? MinBreakDurationMin { get { return TimeSpan.FromMinutes(10); } }
    public TimeSpan? MinBreakDurationMax { get { return TimeSpan.FromHours(99); } }

    public CoreNotificationBreaksTriggerSettingsViewModel(TimeSpan? minBreakDuration)
    {
      // Assigned through the property so that the initial value is validated too.
      MinBreakDuration = minBreakDuration;
    }

    public override string this[string columnName]
    {
      get
      {
        // For MinBreakDuration, stores and returns the out-of-range message when Validate fails;
        // every other column, or a valid value, yields an empty string.
        if (columnName == "MinBreakDuration" && !Validate())
          return ValidationText = Resources.Validation_OutOfRangeError;
        return string.Empty;
      }
    }

    /// <summary>
    /// A null value fails, 5 minutes fails against the 10-minute lower bound, and 30 minutes
    /// passes; the result is also stored in IsValid.
    /// </summary>
    public bool Validate()
    {
      return IsValid = (MinBreakDuration != null && MinBreakDurationMin != null
                        && MinBreakDuration >= MinBreakDurationMin
                        && MinBreakDurationMax != null && MinBreakDuration <= MinBreakDurationMax);
    }

    public void Init(){}
    string INotificationTriggerViewPage.ValidationText {get { return base.ValidationText; }}
    event EventHandler INotificationTriggerViewPage.IsValidChanged
    {
      add { base.IsValidChanged += value; }
      remove { base.IsValidChanged -= value; }
    }

    event EventHandler INotificationTriggerViewPage.ValidationTextChanged
    {
      add { base.ValidationTextChanged += value; }
      remove { base.ValidationTextChanged -= value; }
    }

    event EventHandler INotificationTriggerViewPage.IsBusyChanged
    {
      add { base.IsBusyChanged += value; }
      remove { base.IsBusyChanged -= value; }
    }

    event EventHandler INotificationTriggerViewPage.Changed
    {
      add { base.Changed += value; }
      remove { base.Changed -= value; }
    }
  }
}
