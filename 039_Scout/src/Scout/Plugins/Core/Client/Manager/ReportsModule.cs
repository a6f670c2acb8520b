/*
 * A plugin that configures the reports model when the host starts it. Plug touches
 * ReportsModel.Instance. Start reads the supported-services and client-limitation capabilities,
 * blocking on each fetch, and passes the polling periods, build timeout, quick-computing threshold
 * and computing-server flag to ReportsModel.Init. UnPlug and Stop do nothing.
 */
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.Reports;
using Scout.Platform.Metadata.ClientLimitations;
using Scout.Platform.Metadata.SupportedServices;

namespace Scout.Plugins.Core.Client.Manager
{
    public class ReportsModule : IPlugin
    {
        
        public void Plug()
        {
            // Only the access matters; the value is discarded.
            var _ = ReportsModel.Instance;
        }

        public void UnPlug()
        {
        }

        public void Start()
        {
            var supported = Capabilities();
            
            var clientLimitations = ClientLimitations();
            var queueResponsePolling = clientLimitations.ReportPollingPeriodFirst;
            var queueResponsePollingStep = clientLimitations.ReportPollingPerioSecond;
            var queueResponseMinPollingPeriod = clientLimitations.ReportPollingPeriodRegular;
            var buildTimeout = clientLimitations.ReportBuildTimeout;
            var queuePollingThreshold = clientLimitations.ReportQuickComputingDays;
            // If the flag is nullable, comparing with true treats null as false.
            var computingService = supported.UseComputingServer == true;
            ReportsModel.Init(computingService,
                queueResponsePolling,
                queueResponsePollingStep,
                queueResponseMinPollingPeriod,
                buildTimeout,
                null,
                queuePollingThreshold);
        }

        public void Stop()
        {
        }

        private static SupportedServicesMetadataView Capabilities()
        {
            // .Result blocks the calling thread until the capabilities arrive. A failed fetch
            // surfaces as an AggregateException.
            return new SupportedServicesMetadataView(CapabilityModel.Instance.GetCapabilitiesAsync(SupportedServicesMetadataView.Key).Result);
        }

        private static ClientLimitationMetadataView ClientLimitations()
        {
            return new ClientLimitationMetadataView(CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result);
        }

        private void ReportsModel_LocalReportResponseEvent(object sender, ReportResponseEventArgs2 e)
        {
            // The handler's work is marshalled onto the UI thread.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                var _ = e.OpenReportModuleOnReportStarted;
            });
        }

        private void ReportsModel_ReportStatusChangedEvent(object sender, ReportStatusChangedEventArgs2 e)
        {
            // A null argument returns before anything is sent to the UI thread.
            if (e == null) { return; }

            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
            });
        }

        private void ReportsModel_ReportDataEvent(object sender, ReportDataEventArgs2 e)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
            });
        }

        private void ReportsModel_ReportWizardRequestEvent(object sender, ReportWizardRequestEventArgs e)
        {
        }
    }
}
