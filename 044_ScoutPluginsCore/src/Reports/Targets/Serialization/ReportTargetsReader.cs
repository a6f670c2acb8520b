/*
 * Deserializes three target types from the layouts ReportTargetsWriter produces. For a target
 * collection, the version comes before the null marker. For target-info and target-error
 * collections, the null marker comes first and the version sits inside. Each read accepts only
 * version 1 and otherwise throws SerializationException. The private helpers decode each element
 * in the writer's order.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Reports.Targets.Serialization
{
    public class ReportTargetsReader :
        ICustomReader<ReportTargetCollection>,
        ICustomReader<ReportTargetInfoCollection>,
        ICustomReader<ReportTargetErrorInfoCollection>
    {

        /// <summary>
        /// When true, no version int is read from the stream, and the data is decoded as version 1.
        /// </summary>
        private readonly bool _noVersionControl;

        public ReportTargetsReader(bool noVersionControl = false, bool supportMultipleTargets = true)
        {
            _noVersionControl = noVersionControl;
        }

        ReportTargetCollection ICustomReader<ReportTargetCollection>.Read(DeserializationStream stream)
        {
            // The version is read here, outside ReadNullableClass, to match ReportTargetsWriter,
            // which writes it before the null marker.
            var version = _noVersionControl ? 1 : stream.ReadInt32();
            if (version == 1)
            {
                return stream.ReadNullableClass(ReadReportTargets);
            }
            throw new SerializationException("Неизвестная версия ReportTargetCollection");
        }

        ReportTargetInfoCollection ICustomReader<ReportTargetInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportTargetInfoCollection);
        }

        ReportTargetErrorInfoCollection ICustomReader<ReportTargetErrorInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportTargetErrorInfoCollection);
        }

        private ReportTargetInfoCollection ReadReportTargetInfoCollection(DeserializationStream stream)
        {
            var version = _noVersionControl ? 1 : stream.ReadInt32();
            if (version == 1)
            {
                return ReadReportTargetinfoCollectionV1(stream);
            }
            throw new SerializationException("Неизвестная версия ReportTargetInfoCollection");
        }

        private static ReportTargetInfoCollection ReadReportTargetinfoCollectionV1(DeserializationStream stream)
        {
            // The target-info elements use the same two-byte layout as the info embedded in a
            // target collection.
            var reportTargetInfos = stream.ReadArray(ReadReportTargetInfo);
            return new ReportTargetInfoCollection(reportTargetInfos);
        }

        private ReportTargetErrorInfoCollection ReadReportTargetErrorInfoCollection(DeserializationStream stream)
        {
            var version = _noVersionControl ? 1 : stream.ReadInt32();
            if (version == 1)
            {
                return ReadReportTargetErrorInfoCollectionV1(stream);
            }
            throw new SerializationException("Неизвестная версия ReportTargetErrorInfoCollection");
        }

        private static ReportTargetErrorInfoCollection ReadReportTargetErrorInfoCollectionV1(DeserializationStream stream)
        {
            var targetErrorInfoCollection = stream.ReadCollection(ReadReportTargetErrorInfo);
            return new ReportTargetErrorInfoCollection(targetErrorInfoCollection);
        }

        private static ReportTargetCollection ReadReportTargets(DeserializationStream stream)
        {
            // The id array must come before the target info, matching WriteReportTargets.
            var targetIds = stream.ReadArray(stream.ReadInt32);
            var reportTargetInfo = ReadReportTargetInfo(stream);
            return new ReportTargetCollection(reportTargetInfo, targetIds);
        }

        private static ReportTargetInfo ReadReportTargetInfo(DeserializationStream stream)
        {
            // The type byte precedes the cardinality byte, and each is cast back to its enum
            // without range checking.
            var reportTargetType = stream.ReadByte();
            var cardinality = (ReportTargetCardinality)stream.ReadByte();
            return new ReportTargetInfo((ReportTargetType) reportTargetType, cardinality);
        }

        private static ReportTargetErrorInfo ReadReportTargetErrorInfo(DeserializationStream stream)
        {
            // Reads title, code byte and text in the order WriteReportTargetErrorInfo writes them.
            var displayTitle = stream.ReadString();
            var errorCode = (ReportTargetErrorCode)stream.ReadByte();
            var errorText = stream.ReadString();
            return new ReportTargetErrorInfo(displayTitle, errorCode, errorText);
        }
    }


}
