/*
 * Turns one retranslator's status record into display-ready text and a list of per-retranslation
 * status rows. The constructor formats memory, timestamps and uptime into strings and picks a
 * started or stopped colour. It builds one RetranslationStatusViewModel per non-null retranslation
 * status, joining each to its preview record by retranslation id through the supplied dictionary.
 * All values are fixed at construction, so refreshing means building a new instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Scout.Infrastructure.Client.Converters;
using Scout.Plugins.Core.Retranslations;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslators
{
    public sealed class RetranslatorViewModel : Scout.Infrastructure.Client.ViewModelBase
    {
        #region Colors
        private static readonly Color Color_Started = ColorConverter.IntToColor( unchecked(0x50_D0_92_FF) );
        private static readonly Color Color_Stoped = Colors.LightGray;
        #endregion Colors

        #region Public properties
        public Color StateColor { get; }

        public int Id { get; }

        public uint TotalTerminals { get; }

        public string MemoryUsed { get; }

        public string LastUpdateTimestampUtc { get; }

        public string UpTime { get; }

        public string StartedTimestampUtc { get; }

        public ObservableCollection<RetranslationStatusViewModel> RetranslationStatuses { get; }

        public string Name { get; }
        #endregion Public properties

        public RetranslatorViewModel( RetranslatorStatusDto retranslatorStatusDto, IReadOnlyDictionary<int, RetranslationPreviewDto> retranslationDtos )
        {
            // A null IsStarted is treated as stopped.
            var isStarted = retranslatorStatusDto.IsStarted ?? false;

            // Divides bytes by 1,048,576 (2^20) to get megabytes. For example, 3,145,728 becomes
            // "3 Мб".
            var memoryUsed = retranslatorStatusDto.MemoryUsed / 1_048_576 + " Мб";
            // The "F" format with the invariant culture gives a full date and long time,
            // independent of the user's locale.
            var lastUpdateTimeStamp = retranslatorStatusDto.LastUpdateTimestampUtc.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
            // Shows only hours and minutes; the colon is escaped as a literal separator in the
            // custom format string.
            var upTime = retranslatorStatusDto.UpTime.ToString(@"hh\:mm");
            var startedTimestampUtc = retranslatorStatusDto.StartedTimestampUtc.ToString("F", System.Globalization.CultureInfo.InvariantCulture);

            // Capacity is preset from the source count, which is 0 when the status list is null.
            var retranslationStatuses = new List<RetranslationStatusViewModel>( retranslatorStatusDto.RetranslationStatuses?.Count ?? 0 );
            if( retranslatorStatusDto.RetranslationStatuses != null )
                foreach( var state in retranslatorStatusDto.RetranslationStatuses )
                    if( state != null )
                    {
                        // Stays null when the dictionary is null or has no entry for the id; the
                        // status row then shows an empty name and protocol.
                        RetranslationPreviewDto retranslationPreviewDto = null;
                        if( retranslationDtos != null )
                            retranslationDtos.TryGetValue( state.RetranslationId, out retranslationPreviewDto );
                        var stateViewModel = new RetranslationStatusViewModel( state, retranslationPreviewDto );
                        retranslationStatuses.Add( stateViewModel );
                    }

            this.StateColor = isStarted ? Color_Started : Color_Stoped;

            this.Id = retranslatorStatusDto.RetranslatorId;
            this.TotalTerminals = retranslatorStatusDto.TotalTerminals;
            this.MemoryUsed = memoryUsed;
            this.LastUpdateTimestampUtc = lastUpdateTimeStamp;
            this.UpTime = upTime;
            this.StartedTimestampUtc = startedTimestampUtc;
            // Copied into an ObservableCollection so the view can bind to it.
            this.RetranslationStatuses = new ObservableCollection<RetranslationStatusViewModel>( retranslationStatuses );
            this.Name = retranslatorStatusDto.RetranslatorName;
        }
    }
}
