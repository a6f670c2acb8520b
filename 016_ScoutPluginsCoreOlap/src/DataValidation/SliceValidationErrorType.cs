namespace Scout.Plugins.Core.Olap.DataValidation
{
    public enum SliceValidationErrorType : byte
    {
        /// <summary>
        /// Unknown is pinned to 0, and the other values follow declaration order.
        /// </summary>
        Unknown = 0,
        Custom,
        // A required value is null.
        NotDefined,
        InvalidType,
        ValueLessMin,
        ValueGreaterMax,
        // The part does not start where the previous one ended.
        ValueNonSubsequent,
        // The part starts before the previous one ended.
        ValueOverlapped
    }
}
