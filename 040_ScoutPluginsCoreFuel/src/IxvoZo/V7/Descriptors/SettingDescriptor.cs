namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    /// <summary>
    /// The description of a setting.
    /// </summary>
    public class SettingDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingDescriptor"/> class.
        /// </summary>
        /// <param name="typeId">
        /// The unique ID for this type of setting.
        /// </param>
        /// <param name="name">
        /// The name of the setting.
        /// </param>
        /// <param name="description">
        /// The description of the setting.
        /// </param>
        /// <param name="valueType">
        /// The value type of the setting.
        /// </param>
        /// <param name="lowerLimit">
        /// The inclusive lower limit of the valid range of possible values.
        /// </param>
        /// <param name="upperLimit">
        /// The inclusive upper limit of the valid range of possible values.
        /// </param>
        internal SettingDescriptor(string typeId, string name, string description, SettingValueType valueType, System.ValueType lowerLimit, System.ValueType upperLimit)
        {
            // Unlike the other descriptors this class is not sealed, so subclasses can exist.
            // TypeId is documented as the unique ID that component descriptors use in their
            // settings lists.
            this.TypeId = typeId;
            this.Name = name;
            this.Description = description;
            this.ValueType = valueType;
            // The limits are boxed as System.ValueType, so their runtime type is not tied to
            // ValueType by this constructor; nothing checks that they match it or that the lower
            // limit does not exceed the upper. Both ends are inclusive: with limits 1 and 10, the
            // values 1 and 10 are both valid. Either limit may also be null.
            this.LowerLimit = lowerLimit;
            this.UpperLimit = upperLimit;
        }

        /// <summary>
        /// Gets the unique ID for this type of setting.
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// Gets the name of the setting.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the setting.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the value type of the setting.
        /// </summary>
        public SettingValueType ValueType { get; private set; }

        /// <summary>
        /// Gets the inclusive lower limit of the valid range of possible values.
        /// </summary>
        public System.ValueType LowerLimit { get; private set; }

        /// <summary>
        /// Gets the inclusive upper limit of the valid range of possible values.
        /// </summary>
        public System.ValueType UpperLimit { get; private set; }
    }
}
