/*
 * Builds the editing pages for an accident trigger and turns them back into a
 * CoreNotificationTriggerAccidentsCondition. The public parameterless instance serves as a
 * factory. CreateTriggerView makes a separate instance through the private constructor, which
 * seeds the unit, geofence, parameter and time pages from the incoming condition. When that
 * condition is missing or of another type, it seeds them from defaults instead.
 * GetTriggerCondition later reads the same page objects back and converts the second-based
 * settings into TimeSpan values. CreateCondition adapts a condition from another trigger type by
 * keeping its unit, geofence and time filters and filling in the accident settings with defaults.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Scout.Plugins.Core.Notifications.Core.Triggers.Breaks;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Accidents;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Accidents
{
  public class CoreNotificationAccidentsTriggerEditor :
    INotificationTriggerEditor,
    INotificationTriggerView
  {
    /// <summary>
    /// Pages in display order, built once by the private constructor; this and the other page
    /// fields stay null on the factory instance.
    /// </summary>
    private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
    private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
    private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
    private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
    /// <summary>
    /// Kept apart from the page list so GetTriggerCondition can read the accident settings
    /// directly; a null value here marks the factory instance.
    /// </summary>
    private readonly CoreNotificationAccidentsTriggerSettingsViewModel _settingsPage;

    IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages
    {
      get { return _pages; }
    }

    INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
    {
      // Only the factory instance lacks a settings page, so it reports the default condition
      // rather than building one from absent pages.
      if (_settingsPage == null)
      {
        return CreateDefaultCondition();
      }

      // Filters come from their pages, and the seconds-based fields become TimeSpans; for example,
      // a StandingInRadiusDurationSec of 90 gives 1 minute 30 seconds.
      return new CoreNotificationTriggerAccidentsCondition(
        _unitFilterPage?.GetUnitsCondition(),
        _geofenceFilterPage?.GetGeofencesCondition(),
        _timeFilterPage?.GetTimeFilterCondition(),
        _settingsPage.UseMinImpactForceFilter,
        _settingsPage.MinImpactForceG,
        _settingsPage.UseStandingInRadiusFilter,
        _settingsPage.RadiusM,
        TimeSpan.FromSeconds(_settingsPage.StandingInRadiusDurationSec),
        _settingsPage.UseParkingAfterAccidentFilter,
        TimeSpan.FromSeconds(_settingsPage.AfterAccidentTimeoutSec),
        TimeSpan.FromSeconds(_settingsPage.ParkingDurationSec)
      );
    }

    public CoreNotificationAccidentsTriggerEditor() { }

    /// <summary>
    /// triggerId is ignored, and each call builds a new instance, so no two views share page
    /// objects.
    /// </summary>
    INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId,
      INotificationTriggerCondition condition)
    {
      return new CoreNotificationAccidentsTriggerEditor(condition);
    }

    private CoreNotificationAccidentsTriggerEditor(INotificationTriggerCondition condition)
    {
      // A null condition, or one of another trigger type, fails the as cast, and editing starts
      // from the defaults.
      var accidentsCondition = condition as CoreNotificationTriggerAccidentsCondition ?? CreateDefaultCondition();
      var settingsPage = new CoreNotificationAccidentsTriggerSettingsViewModel(accidentsCondition);
      var settingsView = new CoreNotificationAccidentsTriggerSettingsView() { ViewModel = settingsPage };

      _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(accidentsCondition.UnitFilter);
      _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(accidentsCondition.GeofenceFilter, isMultiMode: false);
      _settingsPage = settingsPage;
      _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(accidentsCondition.TimeFilter);

      // Tab order is units, geofences, accident parameters, then time. The parameters page pairs
      // the settings view with the same view model that is stored in _settingsPage.
      _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] { _unitFilterPage.Page, _geofenceFilterPage.Page, new NotificationTriggerViewPage(
        Resources.CommonTrigger_Parameters_Title, settingsView, _settingsPage), _timeFilterPage.Page });
    }

    /// <summary>
    /// Returns the same resource header, short text and long text whatever the trigger id.
    /// </summary>
    NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
    {
      return new NotificationMessageDefaultContent(
        Resources.Trigger_Accidents_DefaultContent_Header,
        Resources.Trigger_Accidents_DefaultContent_ShortText,
        Resources.Trigger_Accidents_DefaultContent_LongText);
    }

    /// <summary>
    /// Creates a condition with no filters and with every accident setting taken from the condition
    /// type's Default constants. It serves as the fallback both when a view starts without a usable
    /// condition and in CreateCondition.
    /// </summary>
    private CoreNotificationTriggerAccidentsCondition CreateDefaultCondition()
    {
      return new CoreNotificationTriggerAccidentsCondition(
        unitFilter: null, geofenceFilter: null, timeFilter: null,
        useMinImpactForceFilter: CoreNotificationTriggerAccidentsCondition.DefaultUseMinImpactForceFilter,
        minImpactForceG: CoreNotificationTriggerAccidentsCondition.DefaultMinImpactForceG,
        useStandingInRadiusFilter: CoreNotificationTriggerAccidentsCondition.DefaultUseStandingInRadiusFilter,
        radiusM: CoreNotificationTriggerAccidentsCondition.DefaultRadiusM,
        standingInRadiusDuration: CoreNotificationTriggerAccidentsCondition.DefaultStandingInRadiusDuration,
        useParkingAfterAccidentFilter: CoreNotificationTriggerAccidentsCondition.DefaultUseParkingAfterAccidentFilter,
        afterAccidentTimeout: CoreNotificationTriggerAccidentsCondition.DefaultAfterAccidentTimeout,
        parkingDuration: CoreNotificationTriggerAccidentsCondition.DefaultParkingDuration
      );
    }

    /// <summary>
    /// A null pattern gives the defaults, and an accidents pattern is returned as the same object.
    /// Any other pattern passes on the unit, geofence and time filters that Get finds, each falling
    /// back to the default's filter, while every accident-specific setting takes its default value.
    /// </summary>
    public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
    {
      var defaultCondition = CreateDefaultCondition();
      if (pattern == null)
        return defaultCondition;
      if (pattern is CoreNotificationTriggerAccidentsCondition)
        return pattern;

      var unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
      var geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
      var timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

      return new CoreNotificationTriggerAccidentsCondition(unitFilter, geofenceFilter, timeFilter,
        defaultCondition.UseMinImpactForceFilter,
        defaultCondition.MinImpactForceG, 
        defaultCondition.UseStandingInRadiusFilter,
        defaultCondition.RadiusM,
        defaultCondition.StandingInRadiusDuration,
        defaultCondition.UseParkingAfterAccidentFilter,
        defaultCondition.AfterAccidentTimeout,
        defaultCondition.ParkingDuration);
    }
  }
}
