/*
 * Writes an accident package to a stream in the field order AccidentsReader expects. The order is
 * version, accident number, two timestamps, then the optional info and optional data sections.
 * Nested parts are written by static helpers handed to the stream's nullable and array writers.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Accidents.Serialization;
using Scout.Plugins.Core.Accidents;

namespace Scout.Plugins.Core.Accidents.Serialization
{
    public class AccidentsWriter : ICustomWriter<AccidentPackage>
    {
        /// <summary>
        /// Written first in every package. The reader rejects any value other than 2, so both sides
        /// must change together.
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
            // A null acceleration array is written as an empty array, so a reader gets zero
            // samples rather than a malformed section.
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
