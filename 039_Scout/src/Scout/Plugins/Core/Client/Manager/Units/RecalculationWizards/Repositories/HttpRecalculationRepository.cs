/*
 * Sends recalculation requests over HTTP through a ScoutHttpProxy based at /api/recalculation, and
 * checks the service's health. Send posts the request to the recalculation path and returns the
 * deserialized response. Health does a GET on recalculation/health and returns true only for a
 * non-empty body; any exception is logged and turned into false rather than thrown.
 */
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts;
using System;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories
{
    public class HttpRecalculationRepository : IRecalculationRepository, IRepository
    {
        private static readonly TimeSpan HttpTimeout = TimeSpan.FromMinutes(1);
        private ScoutHttpProxy _ScoutHttpProxy;

        public HttpRecalculationRepository(ScoutHttpConnection connection, TimeSpan? timeout = default)
        {
            _ScoutHttpProxy = new ScoutHttpProxy(connection, "/api/recalculation", false);

            // A null timeout falls back to one minute.
            _ScoutHttpProxy.Timeout = timeout ?? HttpTimeout;
        }
        public RecalculationResponse Send(RecalculationRequest recalculationRequest)
        {
            if (recalculationRequest == null)
                throw new ArgumentNullException("recalculationRequest");
            return _ScoutHttpProxy.Post<RecalculationRequest, RecalculationResponse>(recalculationRequest, "recalculation");
        }
        public bool Health()
        {
            try
            {
                return !String.IsNullOrEmpty(this._ScoutHttpProxy.Get<string>("recalculation/health"));
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
                return false;
            }
        }
    }
}
