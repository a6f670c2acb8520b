/*
 * Pairs a statistics type id with optional type-specific settings and gives it value equality. Two
 * definitions with the same type and equal settings compare equal and hash alike.
 */
using System;

namespace Scout.Plugins.Core.Statistics
{
    public class StatisticsDefinition : IEquatable<StatisticsDefinition>
    {
        public StatisticsDefinition(
            Guid statisticsTypeId, IStatisticsSettings statisticsSettings = null)
        {
            StatisticsTypeId = statisticsTypeId;
            StatisticsSettings = statisticsSettings;
        }

        public Guid StatisticsTypeId { get; private set; }

        public IStatisticsSettings StatisticsSettings { get; private set; }

        public bool Equals(StatisticsDefinition other)
        {
            if(other == null)
            {
                return false;
            }

            if(ReferenceEquals(this, other))
            {
                return true;
            }

            if(!StatisticsTypeId.Equals(other.StatisticsTypeId))
            {
                return false;
            }

            // Identical references also cover the case where both settings are null, so same-type
            // definitions without settings are equal.
            if(ReferenceEquals(StatisticsSettings, other.StatisticsSettings))
            {
                return true;
            }

            // When this side's settings are null, the other's are not, so the definitions differ.
            // Otherwise the comparison falls to the settings' own Equals.
            if(StatisticsSettings == null)
            {
                return false;
            }

            return StatisticsSettings.Equals(other.StatisticsSettings);
        }

        public override int GetHashCode()
        {
            // Null settings contribute 0, which is consistent with Equals treating null settings
            // as equal only to null.
            return StatisticsTypeId.GetHashCode() * 397 ^
                (StatisticsSettings != null ? StatisticsSettings.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StatisticsDefinition);
        }
    }
}
