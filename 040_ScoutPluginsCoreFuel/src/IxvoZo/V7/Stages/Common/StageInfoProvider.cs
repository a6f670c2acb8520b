/*
 * Keeps a lookup of stage info providers keyed by each provider's Id, filled through Register and
 * read through GetInfo.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    internal sealed class StageInfoProvider
    {
        readonly Dictionary<string, IStageInfoProvider> _stages;
        
        #region C-tor

        public StageInfoProvider()
        {
            this._stages = new Dictionary<string, IStageInfoProvider>();
        }

        #endregion

        public void Register(IStageInfoProvider info)
        {
            if (info == null) return;
            // A null provider is ignored, and registering a second provider with an existing Id
            // replaces the first.
            this._stages[info.Id] = info;
        }

        public IStageInfoProvider GetInfo(string id)
        {
            IStageInfoProvider result;
            // An unknown id gives null instead of throwing.
            if (!this._stages.TryGetValue(id, out result)) return null;
            
            return result;
        }

    }
}
