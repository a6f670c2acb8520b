/*
 * Builds the editing pages for a break trigger and turns them back into a
 * CoreNotificationTriggerBreaksCondition whose core setting is a minimum break duration, 30
 * minutes by default. The public parameterless instance serves as a factory. CreateTriggerView
 * makes a new instance through the private constructor, which seeds the unit, parameter, geofence
 * and time pages from the given condition. GetTriggerCondition wraps the view model's duration in
 * a min-event-duration condition alongside the filters read back from the pages. CreateCondition
 * carries a foreign condition's duration and filters over and fills any gaps from the default.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Scout.Plugins.Core.Notifications.Core.Triggers.Breaks;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks
{
  public class CoreNotificationBreaksTriggerEditor :
    INotificationTriggerEditor,
    INotificationTriggerView
  {
    private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
    private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
    private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
    private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
    /// <summary>
    /// Holds the duration being edited; it is null only on the factory instance.
    /// </summary>
    private readonly CoreNotificationBreaksTriggerSettingsViewModel _settingsPage;

    IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages
    {
      get { return _pages; }
    }

    INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
    {
      return new CoreNotificationTriggerBreaksCondition(
        new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinBreakDuration ?? _defaultMinEventDuration),
        _unitFilterPage?.GetUnitsCondition(),
        _geofenceFilterPage?.GetGeofencesCondition(),
        _timeFilterPage?.GetTimeFilterCondition()
      );
    }

    /// <summary>
    /// Field initializers run before any constructor body, so this value is already set when the
    /// private constructor calls CreateDefaultCondition.
    /// </summary>
    private readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromMinutes(30);

    public CoreNotificationBreaksTriggerEditor() { }

    INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId,
      INotificationTriggerCondition condition)
    {
      // triggerId is unused; each view gets its own pages and view model.
      return new CoreNotificationBreaksTriggerEditor(condition);
    }

    private CoreNotificationBreaksTriggerEditor(INotificationTriggerCondition condition)
    {
      // A null condition, or one of another trigger type, starts from the 30-minute default.
      var breaksCondition = condition as CoreNotificationTriggerBreaksCondition ?? CreateDefaultCondition();

      _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(breaksCondition.UnitFilter);
      _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(breaksCondition.TimeFilter);
      _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(breaksCondition.GeofenceFilter, isMultiMode: false);
      // Also covers a breaks condition that carries no min-duration part, which then opens at 30
      // minutes.
      _settingsPage = new CoreNotificationBreaksTriggerSettingsViewModel(breaksCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);
      var settingsView = new CoreNotificationBreaksTriggerSettingsView() { ViewModel = _settingsPage };

      // Tab order is units, break parameters, geofences, then time.
      _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] { _unitFilterPage.Page, new NotificationTriggerViewPage(
        Resources.CommonTrigger_Parameters_Title, settingsView, _settingsPage), _geofenceFilterPage.Page,
        _timeFilterPage.Page });


    }
    NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
    {
      return new NotificationMessageDefaultContent(
        Resources.Trigger_Breaks_DefaultContent_Header,
        Resources.Trigger_Breaks_DefaultContent_ShortText,
        Resources.Trigger_Breaks_DefaultContent_LongText);
    }

    private CoreNotificationTriggerBreaksCondition CreateDefaultCondition()
    {
      // Only the min duration is passed; the filters are left to the condition's own constructor.
      return new CoreNotificationTriggerBreaksCondition(new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration));
    }

    /// <summary>
    /// A null pattern gives the default, and a breaks condition is returned as the same object.
    /// Otherwise each part that Get finds, including a min-event-duration condition, is reused, and
    /// missing parts come from the default, so a pattern with no duration ends up at 30 minutes.
    /// </summary>
    public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
    {
      var defaultCondition = CreateDefaultCondition();
      if (pattern == null)
        return defaultCondition;
      if (pattern is CoreNotificationTriggerBreaksCondition)
        return pattern;
      var minEventDuration = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
      var unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
      var timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
      var geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;

      return new CoreNotificationTriggerBreaksCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter);
    }
  }
}
