namespace Scout.Plugins.Core.Olap.DataValidation
{
    public enum SliceValidationErrorType : byte
    {
        /// <summary>
        /// Unknown is pinned to 0, and the other values follow declaration order.
        /// </summary>
        Unknown = 0,
        Custom,
        NullReference,
        InvalidType,
        LessThanMin,
        GreaterThanMax,
        NotEquals,
        Intersected
    }
}
