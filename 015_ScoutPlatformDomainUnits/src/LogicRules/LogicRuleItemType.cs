namespace Scout.Platform.Domain.Units.LogicRules
{
    /// <summary>
    /// Type names of available logic rule items.
    /// </summary>
    public static class LogicRuleItemType
    {
        /// <summary>
        /// Logic rule items with logical functions.
        /// </summary>
        public static class Functions
        {
            /// <summary>
            /// Boolean AND operation.
            /// </summary>
            public const string And = "and";
        }
        
        /// <summary>
        /// Logic rule items with logical values.
        /// </summary>
        public static class Values
        {
            /// <summary>
            /// <see cref="Items.Sensor.LogicRuleItemSensor"/>. 
            /// </summary>
            public const string Sensor = "sensor";

            /// <summary>
            /// <see cref="Items.Driver.LogicRuleItemDriver"/>. 
            /// </summary>
            public const string Driver = "driver";
        }
    }
}
