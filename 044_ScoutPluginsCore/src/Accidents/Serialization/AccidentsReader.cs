/*
 * Reads an accident package from a stream in a fixed field order that must match AccidentsWriter.
 * The order is a version number, the accident number, two timestamps, then an optional info
 * section and an optional data section. Each nested part has its own static reader. These readers
 * are passed as delegates to the stream's nullable and array helpers, so ReadAccidentPackage
 * drives the whole tree from one entry point.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Accidents.Serialization;
using Scout.Plugins.Core.Accidents;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Accidents.Serialization
{
    public class AccidentsReader : ICustomReader<AccidentPackage>
    {
        AccidentPackage ICustomReader<AccidentPackage>.Read(DeserializationStream stream)
        {
            return ReadAccidentPackage(stream);
        }


        private static AccidentPackage ReadAccidentPackage(DeserializationStream stream)
        {
            ushort version = stream.ReadUInt16();
            // Only format version 2 is accepted. Any other value throws a SerializationException
            // before any further field is read.
            if (version != 2)
            {
                throw new SerializationException();
            }

            uint accidentNumber = stream.ReadUInt32();
            DateTime timestampUtc = stream.ReadDateTime();
            DateTime receiveTimeUtc = stream.ReadDateTime();
            // Info is read before data because the writer emits them in that order; swapping these
            // two calls would misread the stream.
            AccidentInfo? accidentInfo = stream.ReadNullable(ReadAccidentInfo);
            AccidentData? accidentData = stream.ReadNullable(ReadAccidentData);

            return new AccidentPackage
                {
                    AccidentNumber = accidentNumber,
                    TimestampUtc = timestampUtc,
                    ReceiveTimeUtc = receiveTimeUtc,
                    AccidentInfo = accidentInfo,
                    AccidentData = accidentData
                };
        }


        private static AccidentInfo ReadAccidentInfo(DeserializationStream stream)
        {
            DateTime accidentDateUtc = stream.ReadDateTime();
            
            return new AccidentInfo { AccidentDateUtc = accidentDateUtc };
        }


        private static AccidentData ReadAccidentData(DeserializationStream stream)
        {
            ushort dataBlockNumber = stream.ReadUInt16();
            // The acceleration samples arrive as an array, and the stream helper calls
            // ReadAccelerationData once for each element.
            AccidentAccelerationData[] acceleration = stream.ReadArray(ReadAccelerationData);

            return new AccidentData
                {
                    DataBlockNumber = dataBlockNumber,
                    Acceleration = acceleration
                };
        }


        private static AccidentAccelerationData ReadAccelerationData(DeserializationStream stream)
        {
            // Each sample is three signed 16-bit values read in X, Y, Z order, matching
            // WriteAccelerationData.
            short x = stream.ReadInt16();
            short y = stream.ReadInt16();
            short z = stream.ReadInt16();

            return new AccidentAccelerationData
                {
                    StateX = x,
                    StateY = y,
                    StateZ = z
                };
        }
    }
}
