/*
 * Presents one unit's infobox data to the view. It turns fuel and motor state into display text,
 * shortens long addresses and exposes commands to close the box and open unit settings. All state
 * comes from the UnitInfoBoxData passed in, and the constructor may rewrite that object's Address.
 */
#region Using Directives


using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Explorer.Modules.Units.UnitGroups;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Units;

#endregion

namespace Scout.Explorer.Modules.Units.Layer
{
    #region Using Directives

    using System.Windows;

    using Scout.Explorer.Modules.Units.Layer.Data;
    using Scout.Explorer.Modules.Units.UnitGroups;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Settings;
    using Scout.Plugins.Core.Client.Units;

    #endregion





    public class UnitInfoboxViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// The close command is supplied by the caller, while the settings command is created here
        /// and bound to ShowUnitSettings.
        /// </summary>
        public UnitInfoboxViewModel(UnitInfoBoxData data, DelegateCommand<UnitInfoBoxData> closeCommand)
        {
            _data = data;
            
            // A fuel level of 40 gives "Driving level: 40%"; no value gives an empty string.
            FuelLevel = data.FuelLevel.HasValue ? string.Format("Driving level: {0}%", data.FuelLevel.Value) : string.Empty;
            
            CloseInfoboxCommand = closeCommand;

            // Data reads _data, so this check must stay after the assignment above. An
            // 80-character address becomes "Address: " plus its first 65 characters plus "...".
            // The prefix-and-suffix test stops an address already shortened this way, which is 77
            // characters long, from being wrapped again.
            if (Data.Address.Length > 65 && !(Data.Address.StartsWith("Address: ") && Data.Address.EndsWith("..."))) {
               
                Data.Address = string.Format("Address: {0}...", this.Data.Address.Substring(0, 65));
            }
            ShowUnitSettingsCommand = new DelegateCommand(ShowUnitSettings);
        }

        #endregion





        private readonly UnitInfoBoxData _data;
        private string _fuelLevel;
        private DelegateCommand _showUnitSettingsCommand;

        private DelegateCommand<UnitInfoBoxData> _closeInfoboxCommand;

        public UnitInfoBoxData Data
        {
            get { return _data; }
        }

        public string MotorEnabledTitle
        {
            get
            {
                // No value gives an empty title, true gives "Motor's on" and false gives "Motor
                // off".
                if (!Data.IsMotorEnabled.HasValue)
                    return string.Empty;

                return Data.IsMotorEnabled.Value ? "Motor's on" : "Motor off";
            }
        }

        public string FuelLevel
        {
            get { return _fuelLevel; }
            set
            {
                _fuelLevel = value;
                RaisePropertyChanged("FuelLevel");
            }
        }
        /// <summary>
        /// Collapses the fuel line when the data has no fuel level, the same case in which the
        /// constructor leaves FuelLevel empty.
        /// </summary>
        public Visibility FuelVisibility
        {
            get
            {
                return Data.FuelLevel.HasValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public DelegateCommand ShowUnitSettingsCommand
        {
            get { return _showUnitSettingsCommand; }
            set { _showUnitSettingsCommand = value; }
        }

        public DelegateCommand<UnitInfoBoxData> CloseInfoboxCommand
        {
            get { return _closeInfoboxCommand; }
            set { _closeInfoboxCommand = value; }
        }



        #region Private Methods

        /// <summary>
        /// Opens the unit groups settings page for this unit's group and unit ids.
        /// </summary>
        private void ShowUnitSettings()
        {
            UnitGroupsSettingParams parameters = new UnitGroupsSettingParams { GroupId = Data.GroupId, UnitId = Data.UnitId };
            SettingsController.Instance.ShowSettings(UnitGroupsSetting.Id, parameters);
        }
        #endregion
    }
}
