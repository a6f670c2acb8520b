/*
 * Serializes target collections, target-info collections and target-error collections, all at
 * version 1. A target collection gets the version before its null marker, while the other two get
 * it inside the null-guarded body. This matches where ReportTargetsReader expects it. Null arrays
 * or lists are replaced by empty ones, so they read back as empty.
 */
using Scout.Infrastructure.Serialization;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Reports.Targets.Serialization
{
    public class ReportTargetsWriter :
        ICustomWriter<ReportTargetCollection>,
        ICustomWriter<ReportTargetInfoCollection>,
        ICustomWriter<ReportTargetErrorInfoCollection>
    {
        public static readonly int Version = 1;

        public void Write(SerializationStream stream, ReportTargetCollection data)
        {
            // The version is written even when data is null, so the reader always consumes an int
            // first.
            stream.Write(Version);
            stream.WriteNullableClass(data, WriteReportTargets);
        }
        
        public void Write(SerializationStream stream, ReportTargetInfoCollection data)
        {
            stream.WriteNullableClass(data, WriteReportTargetInfoCollection);
        }

        public void Write(SerializationStream stream, ReportTargetErrorInfoCollection data)
        {
            stream.WriteNullableClass(data, WriteReportTargetErrorInfoCollection);
        }


        private static void WriteReportTargetInfoCollection(SerializationStream stream, ReportTargetInfoCollection data)
        {
            stream.Write(Version);
            // A null Targets array is written as an empty array, which reads back as an empty
            // collection.
            stream.WriteArray(data.Targets ?? new ReportTargetInfo[0], WriteReportTargetInfo);
        }


        private static void WriteReportTargetErrorInfoCollection(SerializationStream stream, ReportTargetErrorInfoCollection data)
        {
            stream.Write(Version);
            // A null TargetErrors is replaced by a new ReadOnlyList before writing.
            stream.WriteCollection(data.TargetErrors ?? new ReadOnlyList<ReportTargetErrorInfo>(), WriteReportTargetErrorInfo);
        }




        private static void WriteReportTargets(SerializationStream stream, ReportTargetCollection data)
        {
            // The ids come first, then the two bytes of the target info.
            stream.WriteArray(data.TargetIds ?? new int[0], stream.Write);
            WriteReportTargetInfo(stream, data.ReportTargetInfo);
        }
 
        private static void WriteReportTargetInfo(SerializationStream stream, ReportTargetInfo data)
        {
            // Each enum is narrowed to one byte, with type first and cardinality second.
            stream.Write((byte)data.ReportTargetType);
            stream.Write((byte)data.ReportTargetCardinality);
        }

        private static void WriteReportTargetErrorInfo(SerializationStream stream, ReportTargetErrorInfo targetErrorInfo)
        {
            stream.Write(targetErrorInfo.TargetTitle);
            stream.Write((byte)targetErrorInfo.ErrorCode);
            stream.Write(targetErrorInfo.ErrorText);
        }
    }
}
