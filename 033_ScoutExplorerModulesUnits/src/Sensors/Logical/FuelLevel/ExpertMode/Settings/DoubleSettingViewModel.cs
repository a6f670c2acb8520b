/*
 * Holds one floating-point setting described by a descriptor and turns it into a configuration
 * entry. The value is always clamped into the descriptor's limits. Every assignment, including the
 * one in the constructor, raises a property-change notification and then calls the change callback
 * held by the base class.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using System;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal sealed class DoubleSettingViewModel : SettingViewModel
    {
        private double _value;
        public DoubleSettingViewModel(SettingDescriptor descriptor, double value, Action wasChanged)
            : base(descriptor, wasChanged)
        {
            // The limits are set before Value because the setter clamps against them.
            MinValue = (double)Descriptor.LowerLimit;
            MaxValue = (double)Descriptor.UpperLimit;
            Value = value;
        }

        public double Value
        {
            get => _value;
            set
            {
                // Example: with limits 0 and 100, assigning 150 stores 100 and assigning -5 stores
                // 0.
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                else if (value < MinValue)
                {
                    value = MinValue;
                }

                _value = value;
                RaisePropertyChanged(nameof(DoubleSettingViewModel.Value));
                WasChanged();
            }

        }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }

        public override SettingConfiguration GetConfiguration() => SettingConfiguration.FromDoubleValue(Id, Value);

        #region CopyRegion
        /// <summary>
        /// The copy goes through the constructor, so building it calls the change callback once
        /// more.
        /// </summary>
        public override SettingViewModel Copy() => new DoubleSettingViewModel(Descriptor, _value, _wasChanged);
        #endregion
    }
}
