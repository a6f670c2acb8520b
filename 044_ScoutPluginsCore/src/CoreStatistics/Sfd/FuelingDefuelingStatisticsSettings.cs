/*
 * Settings holding an optional fuel sensor number. Equality and hashing depend only on
 * FuelSensorNumber, so two instances with the same number, or with both numbers null, compare
 * equal.
 */
using System;

using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    public class FuelingDefuelingStatisticsSettings : IStatisticsSettings, IEquatable<FuelingDefuelingStatisticsSettings>
    {
        public ushort? FuelSensorNumber { get; set; }

        #region Equality

        /// <summary>
        /// A null number hashes to 0, which stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return FuelSensorNumber.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FuelingDefuelingStatisticsSettings);
        }

        /// <summary>
        /// A null argument returns false. Otherwise the lifted comparison makes null equal null,
        /// but never equal to 0.
        /// </summary>
        public bool Equals(FuelingDefuelingStatisticsSettings other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return FuelSensorNumber == other.FuelSensorNumber;
        }

        public bool Equals(IStatisticsSettings other)
        {
            return Equals(other as FuelingDefuelingStatisticsSettings);
        }

        #endregion
    }
}
