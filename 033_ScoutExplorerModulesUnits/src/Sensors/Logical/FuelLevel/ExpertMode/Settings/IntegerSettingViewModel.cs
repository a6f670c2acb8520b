/*
 * Integer version of the floating-point setting. It casts the descriptor's limits to int and
 * clamps every assigned value into them. It then raises a change notification and calls the change
 * callback only if one was given. GetConfiguration pairs the clamped value with the setting's Id.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using System;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal sealed class IntegerSettingViewModel : SettingViewModel
    {
        private int _value;
        public IntegerSettingViewModel(SettingDescriptor descriptor, int value, Action wasChanged)
            : base(descriptor, wasChanged)
        {
            // The limits must be set before Value, because the setter clamps against them.
            MinValue = (int)Descriptor.LowerLimit;
            MaxValue = (int)Descriptor.UpperLimit;
            Value = value;
        }

        public int Value
        {
            get => _value;
            set
            {
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                else if (value < MinValue)
                {
                    value = MinValue;
                }

                // Like the decimal setting, this setter invokes the change callback.
                _value = value;
                RaisePropertyChanged(nameof(IntegerSettingViewModel.Value));
                _wasChanged?.Invoke();
            }
        }

        public int MinValue { get; private set; }
        public int MaxValue { get; private set; }

        public override SettingConfiguration GetConfiguration() => SettingConfiguration.FromIntegerValue(Id, Value);

        #region CopyRegion
        /// <summary>
        /// The copy is built from the stored value, so its constructor assignment fires the change
        /// callback again.
        /// </summary>
        public override SettingViewModel Copy() => new IntegerSettingViewModel(Descriptor, _value, _wasChanged);
        #endregion
    }
}
