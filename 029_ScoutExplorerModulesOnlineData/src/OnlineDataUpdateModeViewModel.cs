using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Pairs a caption with an optional period; private setters fix both values once the
    /// constructor runs.
    /// </summary>
    public class OnlineDataUpdateModeViewModel : ViewModelBase
    {
        public string Title { get; private set; }

        /// <summary>
        /// A null period is stored as given, with no check or default.
        /// </summary>
        public TimeSpan? UpdatePeriod { get; private set; }

        public OnlineDataUpdateModeViewModel(TimeSpan? updatePeriod, string title)
        {
            this.UpdatePeriod = updatePeriod;
            this.Title = title;
        }
    }
}
