/*
 * Routes statistics and cancel requests to TrackFastStatisticsModel when ScopesModel reports IsXl
 * as true, and to TrackStatisticsModel for any other value. The choice is made anew on every call;
 * nothing is stored between the start of a request and its cancellation.
 */
using System;
using System.Threading.Tasks;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.TrackStatistics
{
    public class TrackStatisticsProxyModel
    {
        private static readonly Lazy<TrackStatisticsProxyModel> InstanceFactory = new Lazy<TrackStatisticsProxyModel>(() => new TrackStatisticsProxyModel(), true);

        public static TrackStatisticsProxyModel Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }
        
        private TrackStatisticsProxyModel()
        {
        }
               
        /// <summary>
        /// Both models accept the same arguments and callbacks; only the repository and the way
        /// results are collected differ.
        /// </summary>
        public Task<IStatistics[]> RequestStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            var isXl = ScopesModel.Instance.IsXl;
            if (isXl == true)
            {
                return TrackFastStatisticsModel.Instance.RequestStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback);
            }
            else
            {
                return TrackStatisticsModel.Instance.RequestStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback);
            }
        }

        public Task RequestCancelStatistics(Guid statisticsSessionId)
        {
            // IsXl is read again here. The cancel therefore reaches the model that started the
            // session only if IsXl still has the value it had when RequestStatistics ran.
            var isXl = ScopesModel.Instance.IsXl;
            if (isXl == true)
            {
                return TrackFastStatisticsModel.Instance.RequestCancelStatistics(statisticsSessionId);
            }
            else
            {
                return TrackStatisticsModel.Instance.RequestCancelStatistics(statisticsSessionId);
            }
        }
    }
}
