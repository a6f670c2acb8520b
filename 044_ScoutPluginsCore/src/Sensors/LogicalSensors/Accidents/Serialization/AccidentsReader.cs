/*
 * Decodes version 2 accident payloads into AccidentPackage, and any other version throws
 * SerializationException. Fields are read in a strict order: version, accident number, timestamp,
 * receive time, then an optional AccidentInfo and an optional AccidentData, each through
 * ReadNullable with a helper. AccidentData holds a block number and an array of samples, each made
 * of three Int16 values. The order must match AccidentsWriter field for field, or every later
 * field is misread.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.Serialization
{
    public class AccidentsReader : ICustomReader<AccidentPackage>
    {
        /// <summary>
        /// As an explicit interface implementation, Read can only be called through an
        /// ICustomReader&lt;AccidentPackage&gt; reference.
        /// </summary>
        AccidentPackage ICustomReader<AccidentPackage>.Read(DeserializationStream stream)
        {
            return ReadAccidentPackage(stream);
        }

        private static AccidentPackage ReadAccidentPackage(DeserializationStream stream)
        {
            ushort version = stream.ReadUInt16();
            if (version != 2)
                throw new SerializationException();

            uint accidentNumber = stream.ReadUInt32();
            var timestampUtc = stream.ReadDateTime();
            var receiveTimeUtc = stream.ReadDateTime();

            // Info is read before data, matching the order in which the writer emits its two
            // WriteNullable sections.
            AccidentInfo? accidentInfo = stream.ReadNullable(ReadAccidentInfo);
            AccidentData? accidentData = stream.ReadNullable(ReadAccidentData);

            var package = new AccidentPackage
            {
                AccidentNumber = accidentNumber,
                TimestampUtc = timestampUtc,
                ReceiveTimeUtc = receiveTimeUtc,
                AccidentInfo = accidentInfo,
                AccidentData = accidentData
            };
            return package;
        }

        private static AccidentInfo ReadAccidentInfo(DeserializationStream stream)
        {
            var datetime = stream.ReadDateTime();

            return new AccidentInfo
            {
                AccidentDateUtc = datetime
            };
        }
        private static AccidentData ReadAccidentData(DeserializationStream stream)
        {
            ushort dataBlockNumber = stream.ReadUInt16();
            // ReadArray calls ReadAccelerationData once for each element, consuming six bytes of
            // Int16 values per sample.
            AccidentAccelerationData[] accelerationData = stream.ReadArray(ReadAccelerationData);
            
            var data = new AccidentData
            {
                DataBlockNumber = dataBlockNumber,
                Acceleration = accelerationData
            };
            return data;
        }
        private static AccidentAccelerationData ReadAccelerationData(DeserializationStream stream)
        {
            short stateX = stream.ReadInt16();
            short stateY = stream.ReadInt16();
            short stateZ = stream.ReadInt16();

            var data = new AccidentAccelerationData
            {
                StateX = stateX,
                StateY = stateY,
                StateZ = stateZ
            };
            return data;
        }
    }
}
