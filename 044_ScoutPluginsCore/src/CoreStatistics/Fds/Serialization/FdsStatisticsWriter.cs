/*
 * Writes FDS statistics in binary. The object is cast to FdsStatistics and written through a
 * versioned nullable wrapper, followed by its nullable unit data. The unit data is a fixed run of
 * fields: identity and name fields, a nullable array of drivers, then thirty nullable numeric
 * values. Settings take no bytes at all, because their Write is empty. The stream carries no field
 * names, so any reader must follow exactly this order.
 */
using Scout.Plugins.Core.Statistics;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Fds.Serialization
{
    internal class FdsStatisticsWriter : ICustomWriter<IStatistics>, ICustomWriter<IStatisticsSettings>
    {
        public void Write(SerializationStream stream, IStatistics statistics)
        {
            // Any IStatistics that is not an FdsStatistics becomes null here and takes the null
            // branch of the versioned write.
            var fdsStatistics = statistics as FdsStatistics;
            stream.WriteNullableClassWithVersion(fdsStatistics, 2, WriteFdsStatistics);
        }

        public void Write(SerializationStream stream, IStatisticsSettings statistics)
        {
        }

        private void WriteFdsStatistics(SerializationStream stream, FdsStatistics statistics)
        {
            stream.WriteNullableClass(statistics.UnitData, WriteFdsUnitData);
        }

        private void WriteFdsUnitData(SerializationStream stream, FdsUnitStatisticData unitData)
        {
            stream.Write(unitData.UnitId);
            stream.Write(unitData.UnitName);
            stream.Write(unitData.UnitDescription);
            // Drivers come before all numeric fields; each driver is written by
            // WriteFdsUnitsDriver.
            stream.WriteNullableArray(unitData.Drivers, WriteFdsUnitsDriver);

            // Each value uses WriteNullable with the stream's Write method group, the overload
            // being picked by the field's type. Their order from here to the last field is fixed
            // and is the only thing that tells the fields apart when reading.
            stream.WriteNullable(unitData.FuelingsCount, stream.Write);
            stream.WriteNullable(unitData.FuelingsVolume, stream.Write);
            stream.WriteNullable(unitData.DefuelingsCount, stream.Write);
            stream.WriteNullable(unitData.DefuelingsVolume, stream.Write);
            stream.WriteNullable(unitData.EngineOnTime, stream.Write);
            stream.WriteNullable(unitData.EngineOffTime, stream.Write);
            stream.WriteNullable(unitData.BeginFuelBalance, stream.Write);
            stream.WriteNullable(unitData.EndFuelBalance, stream.Write);
            stream.WriteNullable(unitData.SummoryFactMileage, stream.Write);
            stream.WriteNullable(unitData.SummoryFactMotohours, stream.Write);
            stream.WriteNullable(unitData.SummoryFactConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.SummoryFactConsumption100Km, stream.Write);
            stream.WriteNullable(unitData.SummoryFactConsumptionLiterPerHours, stream.Write);
            stream.WriteNullable(unitData.SummoryByNormsConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.SummoryByNormsConsumptionLiterPerHours, stream.Write);
            stream.WriteNullable(unitData.InMoveFactMotohours, stream.Write);
            stream.WriteNullable(unitData.InMoveFactConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.InMoveFactConsumption100Km, stream.Write);
            stream.WriteNullable(unitData.InMoveByNormsConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.InMoveByNormsConsumption100Km, stream.Write);
            stream.WriteNullable(unitData.IdlingFactMotohours, stream.Write);
            stream.WriteNullable(unitData.IdlingFactConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.IdlingFactConsumptionLiterPerHours, stream.Write);
            stream.WriteNullable(unitData.IdlingByNormsConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.IdlingByNormsConsumptionLiterPerHours, stream.Write);
            stream.WriteNullable(unitData.InBreakFactMileage, stream.Write);
            stream.WriteNullable(unitData.InBreakFactMotohours, stream.Write);
            stream.WriteNullable(unitData.InBreakFactConsumptionAll, stream.Write);
            stream.WriteNullable(unitData.InBreakFactConsumption100Km, stream.Write);
            stream.WriteNullable(unitData.InBreakFactConsumptionLiterPerHours, stream.Write);
        }

        private void WriteFdsUnitsDriver(SerializationStream stream, FdsUnitsDriver driver)
        {
            // The driver id is nullable and written first, followed by the driver name.
            stream.WriteNullable(driver.DriverId, stream.Write);
            stream.Write(driver.DriverName);
        }
    }
}
