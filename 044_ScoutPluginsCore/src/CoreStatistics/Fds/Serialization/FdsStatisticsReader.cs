/*
 * Deserializes fuel statistics records from a binary stream into FdsStatistics objects. The public
 * Read passes a versioned callback to the stream. The callback dispatches on the version byte to
 * the V1 or V2 reader, each of which reads one nullable FdsUnitStatisticData field by field in a
 * fixed order, including a nullable array of drivers, and wraps it in FdsStatistics. The two
 * layouts differ only in one extra by-norms value that V1 carries and discards. The class also
 * implements the settings reader interface, but that path reads nothing and returns null.
 */
namespace Scout.Plugins.Core.CoreStatistics.Fds.Serialization
{
    using System;

    using Scout.Plugins.Core.Statistics;

    internal class FdsStatisticsReader : Scout.Infrastructure.Serialization.ICustomReader<IStatistics>, Scout.Infrastructure.Serialization.ICustomReader<IStatisticsSettings>
    {
        public IStatistics Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            // The stream helper calls ReadFdsStatisticsWithVersion with a version byte, and the
            // result is returned unchanged, so a null can reach the caller for a version this
            // class does not handle.
            return stream.ReadNullableClassWithVersion<IStatistics>(this.ReadFdsStatisticsWithVersion);
        }

        /// <summary>
        /// Explicit implementation, reachable only through the settings interface: it consumes
        /// nothing from the stream and always returns null.
        /// </summary>
        IStatisticsSettings Scout.Infrastructure.Serialization.ICustomReader<IStatisticsSettings>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            return null;
        }

        /// <summary>
        /// Versions 1 and 2 have separate readers. The version must match the layout that was
        /// written, since the two readers consume a different number of values.
        /// </summary>
        private IStatistics ReadFdsStatisticsWithVersion(Scout.Infrastructure.Serialization.DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return this.ReadFdsStatisticsV1(stream);
            }

            if (version == 2)
            {
                return this.ReadFdsStatisticsV2(stream);
            }

            // Any other version returns null without reading any payload here.
            return null;
        }

        /// <summary>
        /// An FdsStatistics is created even when the stream holds a null unit record, so callers
        /// get an object with null UnitData, which the aggregator treats as a chunk without data.
        /// </summary>
        private IStatistics ReadFdsStatisticsV1(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            var result = stream.ReadNullableClass<FdsUnitStatisticData>(this.ReadFdsUnitDataV1);
            return new FdsStatistics { UnitData = result };
        }

        /// <summary>
        /// Each read takes the next value in sequence, so the order of these calls is the record
        /// layout: identity, drivers, fueling and draining, engine times, balances, totals,
        /// by-norms totals, then the moving, idling and break sections. Moving, inserting or
        /// dropping a read shifts every later field.
        /// </summary>
        private FdsUnitStatisticData ReadFdsUnitDataV1(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            // UnitId is read as a plain Int32, unlike the numeric and time values after the
            // drivers, which all go through ReadNullable.
            var unitId = stream.ReadInt32();
            string unitName = stream.ReadString();
            string unitDescriptrion = stream.ReadString();
            // Drivers come as a nullable array whose elements are read by ReadFdsUnitsDriverV1.
            FdsUnitsDriver[] drivers = stream.ReadNullableArray<FdsUnitsDriver>(this.ReadFdsUnitsDriverV1);

            int? fuelingsCount = stream.ReadNullable<int>(stream.ReadInt32);
            double? fuelingsVolume = stream.ReadNullable<double>(stream.ReadDouble);
            int? defuelingsCount = stream.ReadNullable<int>(stream.ReadInt32);
            double? defuelingsVolume = stream.ReadNullable<double>(stream.ReadDouble);

            DateTime? engineOnTime = stream.ReadNullable<System.DateTime>(stream.ReadDateTime);
            DateTime? engineOffTime = stream.ReadNullable<System.DateTime>(stream.ReadDateTime);

            // Stored rates, such as the per-100-km and per-hour values, are taken as written and
            // not recomputed from the totals.
            double? beginFuelBalance = stream.ReadNullable<double>(stream.ReadDouble);
            double? endFuelBalance = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumMileage = stream.ReadNullable<double>(stream.ReadDouble);
            TimeSpan? sumMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? sumConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumConsumptionLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            double? sumByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            // V1 has one more nullable double in this position. It is read to keep the stream
            // aligned for the fields that follow, then discarded; V2 has no such slot.
            stream.ReadNullable<double>(stream.ReadDouble);
            double? sumByNormsConsumptionLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            TimeSpan? inMoveMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? inMoveConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? inMoveConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);

            double? inMoveByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? inMoveByNormsConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);

            // Five idling values, mapped by the initializer below to IdlingFactMotohours,
            // IdlingFactConsumptionAll, IdlingFactConsumptionLiterPerHours,
            // IdlingByNormsConsumptionAll and IdlingByNormsConsumptionLiterPerHours, in that
            // order.
            TimeSpan? idlingMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? idlingConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingLiter = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingByNormsLiter = stream.ReadNullable<double>(stream.ReadDouble);

            // Break section in order: InBreakFactMileage, InBreakFactMotohours,
            // InBreakFactConsumptionAll, InBreakFactConsumption100Km,
            // InBreakFactConsumptionLiterPerHours.
            double? breakMilage = stream.ReadNullable<double>(stream.ReadDouble);
            TimeSpan? breakMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? breakConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? breakLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);
            double? breakLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            // After the unit identity, the initializer lists properties alphabetically, not in
            // read order. To find a property's slot in the stream, follow its local variable back
            // to its read. Every value read except the discarded one is assigned.
            return new FdsUnitStatisticData 
                       {
                           UnitId = unitId,
                           UnitName = unitName,
                           UnitDescription = unitDescriptrion,
                           BeginFuelBalance = beginFuelBalance,
                           DefuelingsCount = defuelingsCount,
                           DefuelingsVolume = defuelingsVolume,
                           Drivers = drivers,
                           EndFuelBalance = endFuelBalance,
                           EngineOffTime = engineOffTime,
                           EngineOnTime = engineOnTime,
                           FuelingsCount = fuelingsCount,
                           FuelingsVolume = fuelingsVolume,
                           IdlingByNormsConsumptionAll = idlingByNormsConsumption,
                           IdlingByNormsConsumptionLiterPerHours = idlingByNormsLiter,
                           IdlingFactConsumptionAll = idlingConsumption,
                           IdlingFactConsumptionLiterPerHours = idlingLiter,
                           IdlingFactMotohours = idlingMotohour,
                           InBreakFactConsumption100Km = breakLiter100Km,
                           InBreakFactConsumptionAll = breakConsumption,
                           InBreakFactConsumptionLiterPerHours = breakLiterHour,
                           InBreakFactMileage = breakMilage,
                           InBreakFactMotohours = breakMotohour,
                           InMoveByNormsConsumption100Km = inMoveByNormsConsumptionLiter100Km,
                           InMoveByNormsConsumptionAll = inMoveByNormsConsumption,
                           InMoveFactConsumption100Km = inMoveConsumptionLiter100Km,
                           InMoveFactConsumptionAll = inMoveConsumption,
                           InMoveFactMotohours = inMoveMotohour,
                           SummoryByNormsConsumptionAll = sumByNormsConsumption,
                           SummoryByNormsConsumptionLiterPerHours = sumByNormsConsumptionLiterHour,
                           SummoryFactConsumption100Km = sumConsumptionLiter100Km,
                           SummoryFactConsumptionAll = sumConsumption,
                           SummoryFactConsumptionLiterPerHours = sumConsumptionLiterHour,
                           SummoryFactMileage = sumMileage,
                           SummoryFactMotohours = sumMotohour,
                       };
        }

        /// <summary>
        /// A driver is a nullable id followed by a name. An absent id is keyed as -1 when the
        /// aggregator merges drivers.
        /// </summary>
        private FdsUnitsDriver ReadFdsUnitsDriverV1(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            int? driverId = stream.ReadNullable<int>(stream.ReadInt32);
            string driverName = stream.ReadString();
            return new FdsUnitsDriver { DriverId = driverId, DriverName = driverName };
        }

        /// <summary>
        /// Same wrapping as V1: a null unit record still yields an FdsStatistics with null
        /// UnitData.
        /// </summary>
        private IStatistics ReadFdsStatisticsV2(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            var result = stream.ReadNullableClass<FdsUnitStatisticData>(this.ReadFdsUnitDataV2);
            return new FdsStatistics { UnitData = result };
        }

        /// <summary>
        /// Same layout and order as V1, except that the by-norms per-hour total directly follows
        /// the by-norms total, with no discarded value between them.
        /// </summary>
        private FdsUnitStatisticData ReadFdsUnitDataV2(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            string unitName = stream.ReadString();
            string unitDescriptrion = stream.ReadString();
            // Drivers use the V2 element reader, whose layout matches V1's.
            FdsUnitsDriver[] drivers = stream.ReadNullableArray<FdsUnitsDriver>(this.ReadFdsUnitsDriverV2);

            int? fuelingsCount = stream.ReadNullable<int>(stream.ReadInt32);
            double? fuelingsVolume = stream.ReadNullable<double>(stream.ReadDouble);
            int? defuelingsCount = stream.ReadNullable<int>(stream.ReadInt32);
            double? defuelingsVolume = stream.ReadNullable<double>(stream.ReadDouble);

            DateTime? engineOnTime = stream.ReadNullable<System.DateTime>(stream.ReadDateTime);
            DateTime? engineOffTime = stream.ReadNullable<System.DateTime>(stream.ReadDateTime);

            double? beginFuelBalance = stream.ReadNullable<double>(stream.ReadDouble);
            double? endFuelBalance = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumMileage = stream.ReadNullable<double>(stream.ReadDouble);
            TimeSpan? sumMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? sumConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumConsumptionLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            double? sumByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? sumByNormsConsumptionLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            TimeSpan? inMoveMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? inMoveConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? inMoveConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);

            double? inMoveByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? inMoveByNormsConsumptionLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);

            TimeSpan? idlingMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? idlingConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingLiter = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingByNormsConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? idlingByNormsLiter = stream.ReadNullable<double>(stream.ReadDouble);

            double? breakMilage = stream.ReadNullable<double>(stream.ReadDouble);
            TimeSpan? breakMotohour = stream.ReadNullable<System.TimeSpan>(stream.ReadTimeSpan);
            double? breakConsumption = stream.ReadNullable<double>(stream.ReadDouble);
            double? breakLiter100Km = stream.ReadNullable<double>(stream.ReadDouble);
            double? breakLiterHour = stream.ReadNullable<double>(stream.ReadDouble);

            // Maps the same 34 values to the same properties as the V1 initializer.
            return new FdsUnitStatisticData
            {
                UnitId = unitId,
                UnitName = unitName,
                UnitDescription = unitDescriptrion,
                BeginFuelBalance = beginFuelBalance,
                DefuelingsCount = defuelingsCount,
                DefuelingsVolume = defuelingsVolume,
                Drivers = drivers,
                EndFuelBalance = endFuelBalance,
                EngineOffTime = engineOffTime,
                EngineOnTime = engineOnTime,
                FuelingsCount = fuelingsCount,
                FuelingsVolume = fuelingsVolume,
                IdlingByNormsConsumptionAll = idlingByNormsConsumption,
                IdlingByNormsConsumptionLiterPerHours = idlingByNormsLiter,
                IdlingFactConsumptionAll = idlingConsumption,
                IdlingFactConsumptionLiterPerHours = idlingLiter,
                IdlingFactMotohours = idlingMotohour,
                InBreakFactConsumption100Km = breakLiter100Km,
                InBreakFactConsumptionAll = breakConsumption,
                InBreakFactConsumptionLiterPerHours = breakLiterHour,
                InBreakFactMileage = breakMilage,
                InBreakFactMotohours = breakMotohour,
                InMoveByNormsConsumption100Km = inMoveByNormsConsumptionLiter100Km,
                InMoveByNormsConsumptionAll = inMoveByNormsConsumption,
                InMoveFactConsumption100Km = inMoveConsumptionLiter100Km,
                InMoveFactConsumptionAll = inMoveConsumption,
                InMoveFactMotohours = inMoveMotohour,
                SummoryByNormsConsumptionAll = sumByNormsConsumption,
                SummoryByNormsConsumptionLiterPerHours = sumByNormsConsumptionLiterHour,
                SummoryFactConsumption100Km = sumConsumptionLiter100Km,
                SummoryFactConsumptionAll = sumConsumption,
                SummoryFactConsumptionLiterPerHours = sumConsumptionLiterHour,
                SummoryFactMileage = sumMileage,
                SummoryFactMotohours = sumMotohour,
            };
        }

        /// <summary>
        /// Reads the same nullable id followed by a name as ReadFdsUnitsDriverV1.
        /// </summary>
        private FdsUnitsDriver ReadFdsUnitsDriverV2(Scout.Infrastructure.Serialization.DeserializationStream stream)
        {
            int? driverId = stream.ReadNullable<int>(stream.ReadInt32);
            string driverName = stream.ReadString();
            return new FdsUnitsDriver { DriverId = driverId, DriverName = driverName };
        }
    }
}
