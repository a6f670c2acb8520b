using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    /// <summary>
    /// The description of a setting whose value is one of a fixed set of steps
    /// (<see cref="SettingValueType.SteppedTimespan"/>); the editor snaps to them.
    /// </summary>
    public sealed class SteppedSettingDescriptor<T> : SettingDescriptor
        where T : struct
    {
        internal SteppedSettingDescriptor(string typeId, string name, string description, SettingValueType valueType, T lowerLimit, T upperLimit, IReadOnlySet<T> steps)
            : base(typeId, name, description, valueType, lowerLimit, upperLimit)
        {
            Steps = steps;
        }

        /// <summary>
        /// Gets the values the setting may take.
        /// </summary>
        public IReadOnlySet<T> Steps { get; private set; }
    }
}
