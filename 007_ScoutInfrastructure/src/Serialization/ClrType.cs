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
        String
    }
}
