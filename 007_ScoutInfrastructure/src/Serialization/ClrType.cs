namespace Scout.Infrastructure.Serialization
{
    /// <summary>
    /// Byte tags for primitive CLR types.
    /// </summary>
    public enum ClrType : byte
    {
        Unknown,
        Byte,
        SByte,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Single,
        Double,
        Boolean,
        Char,
        String,
        Guid,
        BinaryData,
        // Written in place of a value that is null; no value bytes follow it.
        Null,

        // Other names the slice and device serializers use for the same tags.
        Other = Unknown,
        Sbyte = SByte,
        Int8 = SByte,
        Float = Single,
        ScoutString = String
    }
}
