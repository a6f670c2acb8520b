using System;
using System.Collections.Generic;

using Scout.Infrastructure;

namespace Scout.Plugins.Core.Statistics.Serialization
{
    /// <summary>
    /// This is a process-wide registry mapping a statistics type id to its plugin serializer.
    /// </summary>
    public class StatisticsSerializationController
    {
        private readonly static Lazy<StatisticsSerializationController> insfanceFactory =
            new Lazy<StatisticsSerializationController>(() => new StatisticsSerializationController());

        public static StatisticsSerializationController Instance
        {
            get
            {
                return insfanceFactory.Value;
            }
        }

        private readonly Dictionary<Guid, IStatisticsSerializer> _serializers =
            new Dictionary<Guid, IStatisticsSerializer>();
        private readonly object _locker = new object();

        private StatisticsSerializationController()
        {
        }

        public bool RegisterSerializer(Guid statisticsTypeId, IStatisticsSerializer serializer)
        {
            // A null serializer is rejected up front; the duplicate check runs under the
            // lock so two concurrent registrations cannot both succeed.
            if(serializer == null)
            {
                return false;
            }

            lock(_locker)
            {
                if(_serializers.ContainsKey(statisticsTypeId))
                {
                    return false;
                }

                // The first registration for a type id wins; later ones return false and leave it
                // in place.
                _serializers[statisticsTypeId] = serializer;
            }
            return true;
        } 

        public void UnregisterSerializer(Guid statisticsTypeId)
        {
            // The check runs under the lock so the dictionary is never read while another
            // thread changes it.
            lock(_locker)
            {
                if(_serializers.ContainsKey(statisticsTypeId))
                {
                    _serializers.Remove(statisticsTypeId);
                }
            }
        }

        /// <summary>
        /// This returns null for an unknown type, and readers then fall back to raw bytes. The read
        /// is done under the lock.
        /// </summary>
        public IStatisticsSerializer GetSerializer(Guid statisticsTypeId)
        {
            IStatisticsSerializer serializer;
            lock(_locker)
            {
                return _serializers.TryGetValue(statisticsTypeId, out serializer)
                    ? serializer : null;
            }
        }
    }
}
