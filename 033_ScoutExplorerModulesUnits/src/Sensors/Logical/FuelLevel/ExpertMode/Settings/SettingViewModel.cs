/*
 * Base for the editable setting view models: a SettingDescriptor supplies the id, name and
 * description, and a callback passed in by the creator is fired through WasChanged when a
 * subclass's value changes. Each subclass turns its value into a SettingConfiguration and builds
 * copies of itself.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal abstract class SettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Protected so that Copy implementations can hand the same callback to the new instance.
        /// </summary>
        protected readonly Action _wasChanged;

        private readonly SettingDescriptor _descriptor;

        public string Id
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _descriptor.TypeId; }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _descriptor.Name; }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _descriptor.Description; }
        }

        protected SettingDescriptor Descriptor
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _descriptor; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected SettingViewModel(SettingDescriptor descriptor, Action wasChanged)
        {
            _wasChanged = wasChanged;
            _descriptor = descriptor;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void WasChanged()
        {
            // There is no null check, so wasChanged must be non-null; subclass constructors
            // already reach this line because they assign Value through its setter.
            _wasChanged();
        }

        public abstract SettingConfiguration GetConfiguration();

        public abstract SettingViewModel Copy();
    }
}
