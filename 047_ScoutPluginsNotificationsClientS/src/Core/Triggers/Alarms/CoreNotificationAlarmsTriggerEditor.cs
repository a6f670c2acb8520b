/*
 * Builds the editing pages for an alarm trigger, which has only unit, geofence and time filters,
 * and turns them back into a CoreNotificationTriggerAlarmsCondition. The public parameterless
 * instance serves as a factory. CreateTriggerView makes a new instance whose pages are seeded from
 * the given condition, or from a parameterless default when the type check fails.
 * GetTriggerCondition reads those pages back, and CreateCondition converts another trigger's
 * condition by keeping whichever of the three filters it carries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Scout.Plugins.Core.Notifications.Core.Triggers.Alarms;
using Scout.Plugins.Core.Notifications.Core.Triggers.Breaks;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Alarms
{
  public class CoreNotificationAlarmsTriggerEditor :
    INotificationTriggerEditor,
    INotificationTriggerView
  {
    /// <summary>
    /// Null on the factory instance; filled once by the private constructor.
    /// </summary>
    private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
    private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
    private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
    private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;

    IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages
    {
      get { return _pages; }
    }

    INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
    {
      // On the factory instance every page is null, so the null-conditional calls produce a
      // condition whose three filters are all null.
      return new CoreNotificationTriggerAlarmsCondition(
        _unitFilterPage?.GetUnitsCondition(),
        _geofenceFilterPage?.GetGeofencesCondition(),
        _timeFilterPage?.GetTimeFilterCondition()
      );
    }

    public CoreNotificationAlarmsTriggerEditor() { }

    INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId,
      INotificationTriggerCondition condition)
    {
      // triggerId is unused; each view is a fresh instance with its own pages.
      return new CoreNotificationAlarmsTriggerEditor(condition);
    }

    private CoreNotificationAlarmsTriggerEditor(INotificationTriggerCondition condition)
    {
      // A null condition, or one of another trigger type, falls back to the parameterless default.
      var alarmsCondition = condition as CoreNotificationTriggerAlarmsCondition ?? CreateDefaultCondition();

      _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(alarmsCondition.UnitFilter);
      _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(alarmsCondition.GeofenceFilter, isMultiMode: false);
      _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(alarmsCondition.TimeFilter);

      // Tab order is units, geofences, then time; alarms have no parameters page.
      _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] {
        _unitFilterPage.Page, 
        _geofenceFilterPage.Page, 
        _timeFilterPage.Page });
    }
    NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
    {
      return new NotificationMessageDefaultContent(
        Resources.Trigger_Alarms_DefaultContent_Header,
        Resources.Trigger_Alarms_DefaultContent_ShortText,
        Resources.Trigger_Alarms_DefaultContent_LongText);
    }

    /// <summary>
    /// Builds a new object on every call, with filters left to whatever the parameterless
    /// constructor sets.
    /// </summary>
    private CoreNotificationTriggerAlarmsCondition CreateDefaultCondition()
    {
      return new CoreNotificationTriggerAlarmsCondition();
    }

    /// <summary>
    /// A null pattern gives the default, and an alarms condition comes back as the same object. Any
    /// other pattern contributes the unit, time and geofence filters that Get finds, each falling
    /// back to the default's value.
    /// </summary>
    public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
    {
      var defaultCondition = CreateDefaultCondition();
      if (pattern == null)
        return defaultCondition;
      if (pattern is CoreNotificationTriggerAlarmsCondition)
        return pattern;
      
      var unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
      var timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
      var geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;

      return new CoreNotificationTriggerAlarmsCondition(unitFilter, geofenceFilter, timeFilter);
    }
  }
}
