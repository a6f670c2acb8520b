/*
 * Wraps one boolean setting for editing: it holds the value, notifies both the view and the shared
 * change callback on each assignment, and turns the value back into a SettingConfiguration keyed
 * by the descriptor's type id.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal sealed class BooleanSettingViewModel : SettingViewModel
    {
        private bool _value;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public BooleanSettingViewModel(SettingDescriptor descriptor, bool value, Action wasChanged)
            : base(descriptor, wasChanged)
        {
            // Going through the property rather than the field means construction already raises
            // PropertyChanged and runs the callback once.
            Value = value;
        }

        public bool Value
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _value; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
                WasChanged();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override SettingConfiguration GetConfiguration()
        {
            return SettingConfiguration.FromBooleanValue(Id, Value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override SettingViewModel Copy()
        {
            // The copy keeps the same descriptor and callback, so its edits report to the same
            // listener as the original.
            return new BooleanSettingViewModel(Descriptor, _value, _wasChanged);
        }
    }
}
