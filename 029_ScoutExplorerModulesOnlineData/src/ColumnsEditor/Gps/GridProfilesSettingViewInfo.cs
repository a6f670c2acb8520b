/*
 * Saves the grid profiles edited in the view. SaveSetting takes the filled setting from the
 * GridProfilesViewModel, resets the view model, marks it busy and hands the setting to
 * SettingsController. When saving completes, the busy flag is cleared and the caller's callback,
 * if one was given, receives the result.
 */
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Settings;
using System;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    public partial class GridProfilesSettingViewInfo : SettingViewInfo
    {
        private readonly GridProfilesSetting _setting;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveSetting(Action<bool> callback)
        {
            GridProfilesViewModel viewModel =
                    (GridProfilesViewModel)GetSettingViewModel();
            var gridProfilesSetting = viewModel.GetFilledSetting();
            viewModel.Reset();

            viewModel.IsBusy = true;
            SettingsController.Instance.SaveSetting(gridProfilesSetting, result =>
            {
                viewModel.IsBusy = false;
                if (callback != null)
                    callback(result);
            });
        }
    }
}
