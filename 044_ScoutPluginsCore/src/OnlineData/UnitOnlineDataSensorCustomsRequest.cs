/*
 * Request for custom sensor texts: unit ids and sensor definitions are sent together, both stored
 * as given. HttpOnlineDataRepositoryGuid posts it with the "4" argument.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.OnlineData
{
    public class UnitOnlineDataSensorCustomsRequest
    {
        public IReadOnlyList<int> UnitIds { get; private set; }

        public IReadOnlyList<SensorDefinition> Sensors { get; private set; }

        public UnitOnlineDataSensorCustomsRequest(IReadOnlyList<int> unitIds, IReadOnlyList<SensorDefinition> sensors)
        {
            UnitIds = unitIds;
            Sensors = sensors;
        }
    }
}
