/*
 * Relays chart requests from callers to subscribers through a lazily created singleton that keeps
 * no state of its own. Each Request method wraps the given ChartsRequest in fresh event args and
 * raises one of three events synchronously on the caller's thread, so a request made while nobody
 * is subscribed is simply dropped. ChartsRequest carries a new Guid plus the unit, terminal
 * profile, period and chart selections that handlers read.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Plugins.Core.Client.Charts
{
    public class ChartsModel
    {
        /// <summary>
        /// Passing true makes the Lazy thread-safe, so concurrent first reads of Instance still
        /// build exactly one model.
        /// </summary>
        private static readonly Lazy<ChartsModel> InstanceFactory = new Lazy<ChartsModel>(() => new ChartsModel(), true);

        public static ChartsModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        private ChartsModel()
        {
        }

        public event EventHandler<ChartsRequestEventArgs> ChartsRequestsEvent;
        public event EventHandler<SelectChartsRequestEventArgs> SelectChartsRequestEvent;
        public event EventHandler<SelectChartsRequestEventArgs> SelectComputedChartsRequestEvent;

        private void RaiseChartsRequestsEvent(ChartsRequestEventArgs e)
        {
            // The null-conditional invoke uses the handler list as read at that moment, so an
            // unsubscribe racing with the raise cannot cause a null reference.
            ChartsRequestsEvent?.Invoke(this, e);
        }

        private void RaiseSelectChartsRequestEvent(SelectChartsRequestEventArgs e)
        {
            SelectChartsRequestEvent?.Invoke(this, e);
        }

        private void RaiseSelectComputedChartsRequestEvent(SelectChartsRequestEventArgs e)
        {
            SelectComputedChartsRequestEvent?.Invoke(this, e);
        }

        public void RequestCharts(ChartsRequest request)
        {
            RaiseChartsRequestsEvent(new ChartsRequestEventArgs
            {
                ChartsRequest = request
            });
        }

        public void RequestSelectCharts(ChartsRequest request, bool hasAssociatedTrack = false, bool openExistsPanel = false)
        {
            // Only hasAssociatedTrack is carried into the event args; handlers get it as a field
            // fixed at construction.
            RaiseSelectChartsRequestEvent(new SelectChartsRequestEventArgs(hasAssociatedTrack)
            {
                ChartsRequest = request
            });
        }

        /// <summary>
        /// Same shape as RequestSelectCharts but raised on SelectComputedChartsRequestEvent, so
        /// handlers can tell computed-chart selection apart from plain selection.
        /// </summary>
        public void RequestSelectComputedCharts(ChartsRequest request, bool hasAssociatedTrack = false, bool openExistsPanel = false)
        {
            RaiseSelectComputedChartsRequestEvent(new SelectChartsRequestEventArgs(hasAssociatedTrack)
            {
                ChartsRequest = request
            });
        }
    }

    public class ChartPositionInfoEventArgs : EventArgs
    {
        public ChartsRequest ChartRequest { get; set; }
        public DateTime Position { get; set; }
        public object EventSource { get; set; }
    }

    public class ChartsRequest
    {
        public ChartsRequest()
        {
            // Every request gets a unique id at creation; the public setter still lets a caller
            // replace it.
            RequestId = Guid.NewGuid();
        }

        public Guid RequestId { get; set; }

        /// <summary>
        /// The constructor does not create CustomCharts or SensorCharts, so handlers see null
        /// unless the caller assigns them.
        /// </summary>
        public Dictionary<ChartInfo, bool> CustomCharts { get; set; }

        public Dictionary<SensorDefinition, ChartInfo> SensorCharts { get; set; }

        public UnitViewModel Unit { get; set; }

        public TerminalProfileDto Profile { get; set; }

        public DateTimeRange RequestPeriod { get; set; }
    }

    public class ChartsRequestEventArgs : EventArgs
    {
        public ChartsRequest ChartsRequest { get; set; }
    }

    public sealed class SelectChartsRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        public bool HasAssociatedTrack;
        public ChartsRequest ChartsRequest { get; set; }

        public SelectChartsRequestEventArgs(bool hasAssociatedTrack)
        {
            HasAssociatedTrack = hasAssociatedTrack;
        }
    }

    public class ChartsValueEventArgs : EventArgs
    {
        public double Value { get; set; }

        public ChartsValueEventArgs(double value)
        {
            Value = value;
        }
    }
}
