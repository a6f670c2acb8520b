/*
 * Registers the unit-groups setting with the settings framework, giving its id, type, reader,
 * writer and default value, and builds its editing page on request. GetSettingViewInfo returns the
 * page at once with a new view and view model, then asks UnitsModel for the unit groups and fills
 * the page on the UI thread when they arrive. The params are passed along only if they are
 * UnitGroupsSettingParams; otherwise null is passed.
 */
using System;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    public class UnitGroupsSettingInfo : ISettingInfo
    {
        #region properties

        public Guid SettingId => UnitGroupsSetting.Id;
        public bool IsInDefaultView { get; set; }

        public ICustomReader<ISetting> GetReader()
        {
            return new SettingReader();
        }

        public ICustomWriter<ISetting> GetWriter()
        {
            return new SettingWriter();
        }

        public Type SettingsType => typeof(UnitGroupsSetting);

        public bool CanEdit { get; set; }

        #endregion


        #region public methods

        public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
        {
            // A null setting becomes a default UnitGroupsSetting; a setting of another type still
            // reaches the view model as null through the as cast.
            if (setting == null)
                setting = new UnitGroupsSetting();

            var view = new UnitGroupSettingViewInfo(setting as UnitGroupsSetting)
            {
                SettingsView =
                    new UnitGroupsSettingView
                    {
                        Model = new UnitGroupsSettingViewModel(setting as UnitGroupsSetting, CanEdit)
                    }
            };

            UnitsModel.Instance.GetUnitGroups(groups => ThreadExtensions.BeginInvokeInUiThread(() =>
                view.FillViewWithUnitGroups(groups, settingParams as UnitGroupsSettingParams)));

            return view;
        }

        public ISetting GetDefaultSettings()
        {
            return new UnitGroupsSetting();
        }

        #endregion
    }
}
