/*
 * Contracts for writing a type to a binary stream and reading it back; writers expose the version
 * byte that WriteClass stores, and every Read takes a version byte plus up to two extra
 * parameters.
 */
using System;

namespace Scout.Platform.Library.BinarySerialization
{
    public interface IBinaryStreamWriter<in TData>
    {
        byte Version { get; }
        void Write(BinaryWriteStream stream, TData data);
    }

    public interface IBinaryStreamReader<out TData>
    {
        TData Read(BinaryReadStream stream, byte version);
    }

    public interface IBinaryStreamReader<out TData, TParam>
    {
        TData Read(BinaryReadStream stream, byte version, TParam param);
    }

    public interface IBinaryStreamReader<out TData, TParam1, TParam2>
    {
        TData Read(BinaryReadStream stream, byte version, TParam1 param1, TParam2 param2);
    }
}
