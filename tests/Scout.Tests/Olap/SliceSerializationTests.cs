using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints;
using Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving;
using Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving.Serialization;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.DataValidation.TrackMileage;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.SafeDriving;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.DataValidation;
using Xunit;
using StandardMileageReader = Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Standard.TrackMileageSliceReader;
using StandardMileageWriter = Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Standard.TrackMileageSliceWriter;
using StandardOlapReader = Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard.OlapReader;
using StandardOlapWriter = Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard.OlapWriter;

namespace Scout.Tests.Olap
{
    public class SliceSerializationTests
    {
        private static readonly SliceTimestamp Slice = new SliceTimestamp(new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc));

        private static DateTime At(int minutes, int seconds = 0)
        {
            return Slice.Range.Begin.AddMinutes(minutes).AddSeconds(seconds);
        }

        private static TrackMileageSlice MileageSlice(params double[] totals)
        {
            var points = totals.Select((total, i) => new TrackMileageSlicePoint(At(i * 7, i), total, i % 2 == 0)).ToArray();
            return new TrackMileageSlice(
                new TrackMileageSlicePoint(Slice.Range.Begin.AddMinutes(-20), 100.5, true), points,
                null, new TrackMileageSlicePoint[0]);
        }

        private static byte[] WriteStandard(TrackMileageSlice slice)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StandardOlapWriter(stream))
                    new StandardMileageWriter().Write(writer, Slice, slice);
                return stream.ToArray();
            }
        }

        private static TrackMileageSlice ReadStandard(byte[] data)
        {
            using (var reader = new StandardOlapReader(new MemoryStream(data)))
                return new StandardMileageReader().Read(reader, Slice);
        }

        /// <summary>
        /// Writes the slice with the named internal Standard writer and reads it back with the
        /// named reader.
        /// </summary>
        private static T RoundTripStandard<T>(string writerTypeName, string readerTypeName, T slice)
        {
            var assembly = typeof(T).Assembly;
            byte[] data;
            using (var stream = new MemoryStream())
            {
                using (var writer = new StandardOlapWriter(stream))
                {
                    var sliceWriter = Activator.CreateInstance(assembly.GetType(writerTypeName, true));
                    sliceWriter.GetType().GetMethod("Write").Invoke(sliceWriter, new object[] { writer, Slice, slice });
                }
                data = stream.ToArray();
            }

            using (var reader = new StandardOlapReader(new MemoryStream(data)))
            {
                var sliceReader = Activator.CreateInstance(assembly.GetType(readerTypeName, true));
                return (T)sliceReader.GetType().GetMethod("Read").Invoke(sliceReader, new object[] { reader, Slice });
            }
        }

        private static void AssertSame(TrackMileageSlice expected, TrackMileageSlice actual, double tolerance)
        {
            Assert.Equal(expected.InitialMovementPoint, actual.InitialMovementPoint);
            Assert.Null(actual.InitialBreakPoint);
            Assert.Empty(actual.BreakPoints);
            Assert.Equal(expected.MovementPoints.Count, actual.MovementPoints.Count);
            for (var i = 0; i < expected.MovementPoints.Count; i++)
            {
                Assert.Equal(expected.MovementPoints[i].TimestampUtc, actual.MovementPoints[i].TimestampUtc);
                Assert.InRange(actual.MovementPoints[i].TotalMileageKm - expected.MovementPoints[i].TotalMileageKm, -tolerance, tolerance);
                Assert.Equal(expected.MovementPoints[i].IsOpenned, actual.MovementPoints[i].IsOpenned);
            }
        }

        [Fact]
        public void MileageSliceRoundTripsThroughItsSerializerInTheObsoleteFormat()
        {
            ISliceDataSerializer serializer = new TrackMileageSliceSerializer();
            var slice = MileageSlice(101.25, 102.5, 104.125, 110);

            var data = serializer.SerializeSliceData(Slice, slice);
            var read = (TrackMileageSlice)serializer.DeserializeSliceData(Slice, data);

            AssertSame(slice, read, 0);
            Assert.Null(serializer.SerializeSliceData(Slice, new TrackPeriodStatisticsSlice(null, null, null, null, null, null)));
        }

        [Theory]
        // Fewer than five points: offsets from the slice and absolute totals.
        [InlineData(new[] { 101.25, 102.5, 104.125 })]
        // Five or more: a bounds header and deltas packed to the bits the bounds need; the
        // smallest change (0.1237 km) lies between two thousandths.
        [InlineData(new[] { 101.25, 101.3737, 102.5, 104.125, 110.0, 110.9 })]
        public void MileageSliceRoundTripsInTheStandardFormat(double[] totals)
        {
            var slice = MileageSlice(totals);

            var read = ReadStandard(WriteStandard(slice));

            // Deltas keep three decimal places (MileagePlacesCount); for these totals their
            // rounding stays within a thousandth.
            AssertSame(slice, read, 0.001);
        }

        [Fact]
        public void MileageSliceWithSubMillisecondTimestampsKeepsItsMillisecondGaps()
        {
            // 0.9 ms and 2.0 ms are 1.1 ms apart, but 2 ms apart once each is cut to whole
            // milliseconds as the written gaps are.
            var points = new long[] { 9000, 20000, 30000, 40000, 50000 }
                .Select((ticks, i) => new TrackMileageSlicePoint(At(1).AddTicks(ticks), 100 + i, true)).ToArray();
            var slice = new TrackMileageSlice(null, points, null, new TrackMileageSlicePoint[0]);

            var read = ReadStandard(WriteStandard(slice));

            Assert.Equal(
                points.Select(p => p.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond),
                read.MovementPoints.Select(p => p.TimestampUtc.Ticks));
        }

        [Fact]
        public void OlapBoundedDoubleKeepsItsLastDecimalAndSingleReadsBackAsFloat()
        {
            // 0.29 * 100 is 28.999999999999996 in doubles: the value must round to 29 while the
            // bound stays 28, as the reader takes it.
            var bounds = new CoreValidationRealValueBounds(0.29, 1);
            byte[] data;
            using (var stream = new MemoryStream())
            {
                using (var writer = new StandardOlapWriter(stream))
                {
                    writer.WriteDouble(0.29, bounds, DecimalPlaces.Two);
                    writer.WriteValueType(1.5f, ClrType.Single);
                }
                data = stream.ToArray();
            }

            using (var reader = new StandardOlapReader(new MemoryStream(data)))
            {
                Assert.Equal(0.29, reader.ReadDouble(bounds, DecimalPlaces.Two));
                Assert.Equal(1.5f, Assert.IsType<float>(reader.ReadValueType(ClrType.Single)));
            }
        }

        [Fact]
        public void IxvozoPointsWithFinerVolumeStepsKeepEachVolumeToTheLastDecimal()
        {
            // Each step of 0.004 l rounds to 0.00 when packed to two decimals; a volume may be off
            // by half a hundredth, but the error must not grow along the list.
            const string standard = "Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Standard.";
            var points = Enumerable.Range(0, 20).Select(i => new IxvozoPointSlicePoint(At(i), 100 + i * 0.004)).ToArray();
            var slice = new IxvozoPointSlice(new Dictionary<ushort, IxvozoPointSliceTank>
            {
                { 1, new IxvozoPointSliceTank(null, new IxvozoPointSlicePoint[0], null, points, null) }
            });
            var read = RoundTripStandard(standard + "IxvozoPointSliceWriter", standard + "IxvozoPointSliceReader", slice);

            var readPoints = read.Tanks[1].IxvozoPoints;
            Assert.Equal(points.Length, readPoints.Count);
            for (var i = 0; i < points.Length; i++)
                Assert.InRange(readPoints[i].FuelVolumeL - points[i].FuelVolumeL, -0.0051, 0.0051);
        }

        [Fact]
        public void SafeDrivingSpeedProfileDefianceKeepsItsAddress()
        {
            ISliceDataSerializer serializer = new SafeDrivingSliceSerializer();
            var address = new GeocodingOlapAddress(GeocodingOlapAddressType.Street, "Main street", 12.5);
            var defiance = new SafeDrivingSliceDefiance(DefianceOlapType.AllowedSpeedOverdraft,
                new DateTimeRange(At(1), At(2)), 95, null, new Location(55.75, 37.61), address);
            var speed = new SafeDrivingSliceProfileSpeed(new SafeDrivingSliceProfileInfo(7, "Town", 60, 90),
                new[] { defiance }, new SafeDrivingSliceDefiance[0]);
            var slice = new SafeDrivingSlice(new SafeDrivingSliceAnalyzePeriod[0],
                new Dictionary<int, SafeDrivingSliceProfile> { { 7, new SafeDrivingSliceProfile(speed, new SafeDrivingSliceAnalyzePeriod[0]) } },
                new Dictionary<int, SafeDrivingSliceProfileSpeed>(),
                new Dictionary<DefianceOlapType, IReadOnlyList<SafeDrivingSliceDefiance>>());

            var read = (SafeDrivingSlice)serializer.DeserializeSliceData(Slice, serializer.SerializeSliceData(Slice, slice));

            var readDefiance = read.SpeedProfileDefiances[7].SpeedDefiances.AllowedSpeedDefiances.Single();
            Assert.Equal(address, readDefiance.Address);
            Assert.Equal(defiance.PeriodUtc, readDefiance.PeriodUtc);
        }

        [Fact]
        public void PeriodStatisticsSliceKeepsDurationsRelativeToItsInitialPoint()
        {
            ISliceDataSerializer serializer = new TrackPeriodStatisticsSliceSerializer();
            var initialMovement = new TrackPeriodStatisticsSlicePoint(Slice.Range.Begin.AddDays(-40), TimeSpan.FromDays(30), false);
            var movements = new[]
            {
                new TrackPeriodStatisticsSlicePoint(At(5), TimeSpan.FromDays(30) + TimeSpan.FromMinutes(4), true),
                new TrackPeriodStatisticsSlicePoint(At(50, 30), TimeSpan.FromDays(30) + TimeSpan.FromMinutes(40.5), false),
            };
            var parkings = new[] { new TrackPeriodStatisticsSlicePoint(At(20), TimeSpan.FromHours(2), true) };
            var slice = new TrackPeriodStatisticsSlice(initialMovement, movements, null, parkings, null, null);

            var read = (TrackPeriodStatisticsSlice)serializer.DeserializeSliceData(Slice, serializer.SerializeSliceData(Slice, slice));

            Assert.Equal(initialMovement, read.InitialMovementPoint);
            Assert.Equal(movements, read.MovementPoints);
            Assert.Null(read.InitialParkingPoint);
            Assert.Equal(parkings, read.ParkingPoints);
            Assert.Empty(read.BreakPoints);
        }

        [Fact]
        public void MotorPeriodSliceWithFivePeriodsKeepsItsEndsInTheStandardFormat()
        {
            var ends = new[] { 3, 10, 12, 30, 45 }.Select(minutes => At(minutes)).ToArray();
            var periods = ends.Select((end, i) => new TrackMotorPeriodSlicePeriod(TrackMotorPeriodOlapType.Movement,
                i == 0 ? At(0) : ends[i - 1], new DateTimeRange(i == 0 ? At(0) : ends[i - 1], end)) { IsMotorOn = true }).ToArray();
            byte[] data;
            using (var stream = new MemoryStream())
            {
                using (var writer = new StandardOlapWriter(stream))
                    new TrackMotorPeriodSliceWriter().Write(writer, Slice, new TrackMotorPeriodSlice(null, periods));
                data = stream.ToArray();
            }

            TrackMotorPeriodSlice read;
            using (var reader = new StandardOlapReader(new MemoryStream(data)))
                read = new TrackMotorPeriodSliceReader().Read(reader, Slice);

            Assert.Equal(ends.Select(end => end.Ticks), read.Periods.Select(p => p.PartRangeUtc.End.Ticks));
            Assert.All(read.Periods, p => Assert.True(p.IsMotorOn));
        }

        [Fact]
        public void LogicalSensorSliceKeepsBinaryDataTextAndTheItemAfterItInTheStandardFormat()
        {
            const string standard = "Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Standard.";
            var texts = new[] { "0A", "0B", "0C", "0D", "0E" };
            var slice = new LogicalSensorSlice(new[]
            {
                new LogicalSensorSliceItem(1, ClrType.BinaryData, null,
                    texts.Select((text, i) => new LogicalSensorSlicePoint(At(i), (ScoutString)text)).ToArray()),
                new LogicalSensorSliceItem(2, ClrType.Boolean, null, new[] { new LogicalSensorSlicePoint(At(7), true) }),
            });
            var read = RoundTripStandard(standard + "LogicalSensorSliceWriter", standard + "LogicalSensorSliceReader", slice);

            Assert.Equal(texts, read.Items[0].Points.Select(p => p.Value?.ToString()));
            Assert.Equal(2, read.Items[1].SensorNumber);
            Assert.Equal(true, read.Items[1].Points.Single().Value);
        }

        [Fact]
        public void MileageValidatorReportsPointsOutsideTheSliceAndNullLists()
        {
            ISliceValidator validator = new TrackMileageSliceValidator();
            var slice = new TrackMileageSlice(
                null, new[] { new TrackMileageSlicePoint(At(10), 5, false), new TrackMileageSlicePoint(Slice.Range.End.AddMinutes(1), 6, false) },
                null, null);

            var errors = validator.Validate(slice, Guid.NewGuid(), Slice).Errors;

            Assert.Equal(2, errors.Count);
            Assert.Equal("Movement.Point.Timestamp", errors[0].DataName);
            Assert.Equal(SliceValidationErrorType.ValueGreaterMax, errors[0].ErrorType);
            Assert.Equal("Break.Points", errors[1].DataName);
            Assert.Equal(SliceValidationErrorType.NotDefined, errors[1].ErrorType);
        }
    }
}
