/*
 * Encodes an AccidentPackage in the version 2 layout that AccidentsReader expects: version,
 * number, both timestamps, then the nullable info and data sections. Each Write appends in a fixed
 * order, so any added or moved field needs the same change in the reader.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.Serialization
{
    public class AccidentsWriter : ICustomWriter<AccidentPackage>
    {
        /// <summary>
        /// Must equal the single version that AccidentsReader accepts, or every payload is
        /// rejected.
        /// </summary>
        private const ushort Version = 2;

        public void Write(SerializationStream stream, AccidentPackage package)
        {
            WriteAccidentPackage(stream, package);
        }

        private static void WriteAccidentPackage(SerializationStream stream, AccidentPackage package)
        {
            stream.Write(Version);
            stream.Write(package.AccidentNumber);
            stream.Write(package.TimestampUtc);
            stream.Write(package.ReceiveTimeUtc);
            stream.WriteNullable(package.AccidentInfo, WriteAccidentInfo);
            stream.WriteNullable(package.AccidentData, WriteAccidentData);
        }

        private static void WriteAccidentInfo(SerializationStream stream, AccidentInfo accidentInfo)
        {
            stream.Write(accidentInfo.AccidentDateUtc);
        }
        private static void WriteAccidentData(SerializationStream stream, AccidentData accidentData)
        {
            stream.Write(accidentData.DataBlockNumber);
            // A null sample array is written as an empty one, so the stream always contains an
            // array for the data section.
            stream.WriteArray(accidentData.Acceleration ?? new AccidentAccelerationData[0], WriteAccelerationData);
        }
        private static void WriteAccelerationData(SerializationStream stream, AccidentAccelerationData accelerationData)
        {
            stream.Write(accelerationData.StateX);
            stream.Write(accelerationData.StateY);
            stream.Write(accelerationData.StateZ);
        }
    }
}
