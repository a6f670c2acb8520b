namespace Scout.Platform.Domain.Units.LogicRules.Items.Driver
{
    /// <summary>
    /// Predefined types of the <see cref="LogicRuleItemDriver"/> value. 
    /// </summary>
    public enum LogicRuleItemDriverValue
    {
        /// <summary>
        /// The values are implicit: None 0, Any 1, Unknown 2, Correct 3.
        /// </summary>
        None,
        Any,
        Unknown,
        Correct
    }
}
