/*
 * Builds the unit-groups settings page and saves its edits through a chain of asynchronous
 * callbacks. Loading fills the view model with the unit groups and then the icon settings, and
 * clears its busy flag only when both are in. Saving runs in a fixed order: edited units, then
 * terminal and unit profiles, then the changed settings, then custom data, then a unit-cache
 * refresh, and only after that the caller's callback. Each step starts inside the previous step's
 * callback, so the steps never overlap and their results are collected as the chain goes.
 */
using System;
using System.Collections.Generic;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.Client.UnitProfiles;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.UnitProfiles.V1;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    public class UnitGroupSettingViewInfo : SettingViewInfo
    {
        #region ctor

        /// <summary>
        /// The setting itself is handed to the view model by UnitGroupsSettingInfo; saving reads
        /// it back from there.
        /// </summary>
        public UnitGroupSettingViewInfo(UnitGroupsSetting setting)
            : base(UnitGroupsSetting.Id)
        {
            StandardSettingViewInfo.Title = Resources.UnitsDictionary_Title;
        }

        #endregion

        #region methods

        /// <summary>
        /// Called on the UI thread once the unit groups have arrived; it then requests the icon
        /// settings and fills the view model only when those arrive as well. If the view model is
        /// not a UnitGroupsSettingViewModel, nothing is filled and IsBusy is left as it was.
        /// </summary>
        internal void FillViewWithUnitGroups(UnitGroupViewModel[] unitGroups,
            UnitGroupsSettingParams settingParams)
        {
            SettingsController.Instance.GetSettings<IconsSetting>(
                setting =>
                {
                    var viewModel = GetSettingViewModel() as UnitGroupsSettingViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }
                    viewModel.FillUnitGroups(unitGroups, settingParams);
                    viewModel.ApplyIconSettings(setting);
                    // Clearing the busy flag last keeps the view busy until both the groups and
                    // the icons have been applied.
                    viewModel.IsBusy = false;
                });
        }

        public override void SaveSetting(Action<bool> callback)
        {
            // Both settings objects are taken from the view model before the first asynchronous
            // step starts.
            var viewModel = (UnitGroupsSettingViewModel)GetSettingViewModel();
            var unitGroupsSetting = viewModel.GetUnitGroupsSettings();
            var iconsSetting = viewModel.GetIconsSettings();
            viewModel.IsBusy = true;
            // The unit-save response is held in the closure and only checked at the very end, so a
            // failed unit save does not stop the profiles, settings or custom data from being
            // saved.
            SaveUnits(viewModel, unitsSaved =>
                SaveProfiles(viewModel, () =>
                {
                    var settings = new List<ISetting>();
                    // The groups setting is saved only when the view model reports a change, and
                    // the icons setting whenever the view model returns one. With neither, an
                    // empty array is passed to SaveSettings.
                    if (viewModel?.GroupsChanged ?? false)
                        settings.Add(unitGroupsSetting);
                    if (iconsSetting != null)
                        settings.Add(iconsSetting);
                    // Custom data is saved once SaveSettings calls back, whatever settingsSaved
                    // reports.
                    SettingsController.Instance.SaveSettings(settings.ToArray(),
                        settingsSaved => SaveCustomData(viewModel, result =>
                        {
                            // A unit-save or custom-data failure shows an alert. The caller's
                            // callback does not receive the custom-data result.
                            if (!result || !(unitsSaved?.Result ?? false))
                                ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(ErrorLevel.Error,
                                    Resources.UnitGroupEditor_CantSave, null, null));

                            //Refresh Unit Cache so any changes will be displayed, e.g. in the Map
                            UnitsModel.Instance?.ForceUpdateUnitCache().ContinueWithUi(() =>
                            {
                                try
                                {
                                    // The caller receives success only when both the unit save
                                    // and the settings save succeeded.
                                    callback?.Invoke(settingsSaved && (unitsSaved?.Result ?? false));
                                }
                                catch (Exception ex)
                                {
                                    // A throwing callback is logged here instead of escaping the
                                    // continuation.
                                    LogManager.ExceptionLog?.ErrorException(ex);
                                }
                            });
                        }));
                }));
        }

        /// <summary>
        /// With no edited units, whether the list is null or empty, the server call is skipped and
        /// a successful response is reported at once, so this step passes the final success check.
        /// </summary>
        private static void SaveUnits(UnitGroupsSettingViewModel viewModel, Action<ObjectOperationResponse> callback)
        {
            var units = viewModel.GetEditedUnits();
            if (units == null || units.Count == 0)
            {
                callback?.Invoke(new ObjectOperationResponse {Result = true});
                return;
            }

            UnitsModel.Instance.RequestUpdateUnits(units, callback);
        }

        /// <summary>
        /// Picks one of four paths depending on whether there are edited terminal profiles and
        /// edited unit profiles. With none, the callback runs at once. When both exist, terminal
        /// profiles are updated first and unit profiles are upserted inside that callback. The
        /// update results are not inspected, and ApplyUnitProfilesUpsertion runs only on paths that
        /// upsert unit profiles.
        /// </summary>
        private static void SaveProfiles(UnitGroupsSettingViewModel viewModel, Action callback)
        {
            var terminalProfilesToUpdate = viewModel?.GetEditedTerminalProfiles();
            var unitProfilesToUpdate = viewModel?.GetEditedUnitProfiles();

            var hasTerminalProfilesToUpdate = terminalProfilesToUpdate != null && terminalProfilesToUpdate.Length > 0;
            var hasUnitProfilesToUpdate = unitProfilesToUpdate != null && unitProfilesToUpdate.Length > 0;

            if (!hasTerminalProfilesToUpdate && !hasUnitProfilesToUpdate)
            {
                callback();
                return;
            }

            if (hasTerminalProfilesToUpdate && !hasUnitProfilesToUpdate)
            {
                UnitsModel.Instance?.RequestUpdateTerminalProfiles(
                    new TerminalProfileDtoCollection {TerminalProfiles = terminalProfilesToUpdate}, terminalProfilesUpdated =>
                    {
                        callback();
                    });
                return;
            }

            if (!hasTerminalProfilesToUpdate && hasUnitProfilesToUpdate)
            {
                UnitProfileModel.Instance?.UpsertUnitProfiles(unitProfilesToUpdate, unitProfilesUpdated =>
                {
                    viewModel.ApplyUnitProfilesUpsertion();
                    callback();
                });
                return;
            }

            if (hasTerminalProfilesToUpdate && hasUnitProfilesToUpdate)
            {
                UnitsModel.Instance?.RequestUpdateTerminalProfiles(
                    new TerminalProfileDtoCollection {TerminalProfiles = terminalProfilesToUpdate}, terminalProfilesUpdated
                        => UnitProfileModel.Instance?.UpsertUnitProfiles(unitProfilesToUpdate,
                            unitProfilesUpdated =>
                            {
                                viewModel.ApplyUnitProfilesUpsertion();
                                callback();
                            }));
                return;
            }
        }

        /// <summary>
        /// Reports true at once when nothing is saveable, otherwise the outcome of one mass update
        /// covering all the custom data. Exceptions thrown by the callback are swallowed on both
        /// paths.
        /// </summary>
        private static void SaveCustomData(UnitGroupsSettingViewModel viewModel, Action<bool> callback)
        {
            var customDataToUpdate = viewModel.GetSaveableCustomData();
            if (customDataToUpdate == null || customDataToUpdate.Length == 0)
            {
                try
                {
                    callback?.Invoke(true);
                }
                catch
                {
                }
                return;
            }

            var customDatasCopy = new List<CustomData>();
            foreach (var customData in customDataToUpdate)
                if (customData != null)
                    try
                    {
                        var customDataCopy = customData.Clone();
                        customDatasCopy.Add(customDataCopy);
                    }
                    catch (Exception)
                    {
                        customDatasCopy.Add(customData);
                    }

            // ContinueWith is given no scheduler, so the alert raised from SaveSetting's callback
            // is marshalled to the UI thread there.
            CustomDataModel.Instance.MassUpdateDifferentCustomData(
                    new DifferentCustomDataCollection {CustomDatas = customDataToUpdate})
                .ContinueWith(task =>
                {
                    try
                    {
                        // A null response, a faulted task or a cancelled task counts as failure.
                        callback?.Invoke(!task.IsFaulted && !task.IsCanceled && task.Result != null && task.Result.Result);
                    }
                    catch
                    {
                    }
                });
        }

        #endregion
    }
}
