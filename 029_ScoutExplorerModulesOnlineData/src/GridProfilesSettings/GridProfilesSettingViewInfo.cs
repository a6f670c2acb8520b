/*
 * Builds the settings page for grid profiles. It wraps the setting in a view model seeded with the
 * unit groups from the passed parameters. On save it fills a setting from that model, marks the
 * model busy and hands the setting to the shared settings controller, clearing the busy flag when
 * the controller calls back.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridProfilesSettingViewInfo : SettingViewInfo
    {
        private readonly GridProfilesSetting _setting;

        /// <summary>
        /// The page edits the profiles of the given setting for the unit groups the parameters
        /// carry, starting on the group the grid had selected.
        /// </summary>
        public GridProfilesSettingViewInfo(GridProfilesSetting setting, ISettingParams settingParams)
            : base(GridProfilesSetting.Id)
        {
            _setting = setting;

            // Any other parameter type, or null, leaves the page with no unit groups and no
            // selected group.
            var gridParams = settingParams as GridProfileSettingParams;
            var model = new GridProfilesViewModel(setting, gridParams?.UnitGroups ?? new UnitGroupViewModel[0]);
            if (gridParams != null)
            {
                // The id is looked up in the model's own group list; when nothing matches, the
                // selection is null.
                model.SelectedGroup = model.UnitGroups.FirstOrDefault(group => group != null && group.Id == gridParams.SelectedGroupId);
            }

            SettingsView = new GridProfilesView { Model = model };
            StandardSettingViewInfo.Title = Resources.GridColumnsEditor_Title;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveSetting(System.Action<bool> callback)
        {
            var viewModel = (GridProfilesViewModel)GetSettingViewModel();

            var setting = viewModel.GetFilledSetting();

            viewModel.Reset();

            viewModel.IsBusy = true;

            // The caller's callback, if one is given, receives the controller's result only after
            // the busy flag is cleared.
            SettingsController.Instance.SaveSetting(setting, result =>
                {
                    viewModel.IsBusy = false;

                    if (callback != null)
                    {
                        callback(result);
                    }
                });
        }
    }
}
