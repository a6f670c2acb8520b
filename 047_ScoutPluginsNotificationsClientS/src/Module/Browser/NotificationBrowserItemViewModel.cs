/*
 * Presents one delivered notification as a list item. The constructor copies the notification's
 * times, title, text and colour into display properties and formats a date range. When the
 * notification names a known unit and a track callback is given, it also prepares a command that
 * requests that unit's track, with time margins and markers around the event. Read state lives in
 * ReadTimestamp, and collapsing an unread item or running MarkAsReadCommand switches it to the
 * read look. The owner is called back on close, on every expand or collapse, on the first
 * mark-as-read, and when a requested track arrives.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Core.Notifications.Core;
using Environment = System.Environment;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Browser
{
    public class NotificationBrowserItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The notification may be null, in which case only the commands are created and the
        /// display properties keep their defaults. DeleteCommand stays null when no close callback
        /// is given.
        /// </summary>
        public NotificationBrowserItemViewModel(StudioNotificationItem notification, Action<NotificationBrowserItemViewModel> onCloseCallback, Action<NotificationBrowserItemViewModel> onExpandCallback, Action onMarkAsReadCallback, 
            Action<TrackViewModel> onBuildTrackCallback)
        {
            if (onCloseCallback != null)
                DeleteCommand = new DelegateCommand(() => onCloseCallback(this));

            _onExpandCallback = onExpandCallback;
            _onMarkAsReadCallback = onMarkAsReadCallback;

            MarkAsReadCommand = new DelegateCommand(MarkAsReadExecute);

            if (notification != null)
            {
                // A null Properties bag gives a null id and skips the track setup. The unit must
                // also be found in the shared UnitsModel and a track callback supplied.
                var unitId = notification.Properties?.GetInt32(CoreNotificationProperties.Unit.Id);

                if (unitId != null && UnitsModel.Instance.TryGetUnit(unitId.Value, out var unitViewModel) && unitViewModel != null && (onBuildTrackCallback != null))
                {
                    // The track window extends TrackTimeMargin (ten minutes) on each side, so an
                    // event from 12:00:00 to 12:05:00 requests 11:50:00 to 12:15:00.
                    var beginTrackDateTime = notification.EventBegin - TrackTimeMargin;
                    var endTrackDateTime = notification.EventEnd + TrackTimeMargin;

                    TrackMarkerInfo marker;
                    TrackCustomizationInfo customization;

                    // An instant event gets one marker whose text is just the formatted date and
                    // time. A span gets separate begin and end markers, each prefixed with a
                    // localized label.
                    if (notification.EventBegin == notification.EventEnd)
                    {
                        marker = new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,
                            Text = notification.EventBegin.ToString(MarkersDateTimeFormat),
                            Timestamp = notification.EventBegin
                        };
                        customization = new TrackCustomizationInfo {Markers = new[] {marker}};
                    }
                    else
                    {
                        var beginMarker = new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,
                            Text = Properties.Resources.NotificationMarker_TrackBeginText+Environment.NewLine+notification.EventBegin.ToString(MarkersDateTimeFormat),
                            Timestamp = notification.EventBegin
                        };

                        var endMarker = new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,
                            Text = Properties.Resources.NotificationMarker_TrackEndText+Environment.NewLine+notification.EventEnd.ToString(MarkersDateTimeFormat),
                            Timestamp = notification.EventEnd
                        };

                        customization = new TrackCustomizationInfo {Markers = new[] {beginMarker, endMarker}};
                    }

                    this.ShowBuildTrackButton = true;
                    // IsBusy is set and CanExecute refreshed before the request starts, so the
                    // command is disabled while the track loads.
                    this.BuildTrackCommand = new DelegateCommand(() =>
                    {
                        IsBusy = true;
                        BuildTrackCommand.RaiseCanExecuteChanged();
                        TracksModel.Instance.RequestTrack(unitViewModel, new DateTimeRange(beginTrackDateTime, endTrackDateTime),
                                ShowTrackOnMap, customization).ContinueWith(task =>
                            {
                                // Runs on a pool thread; task.Result rethrows if the request
                                // failed, and IsBusy is reset either way.
                                try
                                {
                                    onBuildTrackCallback(task.Result);
                                }
                                finally
                                {
                                    // The reset is marshalled to the UI thread so the IsBusy
                                    // binding and the CanExecute refresh happen there.
                                    ThreadExtensions.BeginInvokeInUiThread(()=>
                                    {
                                        IsBusy = false;
                                        BuildTrackCommand.RaiseCanExecuteChanged();
                                    });
                                }
                            });
                    },()=>
                    {
                        // The command is enabled only while no track request is in flight.
                        return !IsBusy;
                    });
                }

                // Type stays null when no descriptor is registered for the trigger type.
                var notificationType = NotificationTriggerDescriptionController.Instance.GetDescriptor(notification.TriggerType);

                if (notificationType != null)
                    Type = notificationType.Title;

                EventBegin = notification.EventBegin;
                EventEnd = notification.EventEnd;
                ReceiveTimeUtc = notification.ReceiveTimeUtc;

                var eventBeginDateTimeText = EventBegin.ToString(NotificationDateTimeFormat);
                var eventEndDateTimeText = EventEnd.ToString(NotificationDateTimeFormat);
                // Equal begin and end give a single dd.MM.yy HH:mm:ss timestamp; otherwise the
                // text is "begin - end" in that format.
                DateTimeRangeText = EventBegin == EventEnd ? eventEndDateTimeText : string.Format("{0} - {1}", eventBeginDateTimeText, eventEndDateTimeText);

                Topic = notification.Title;
                Body = notification.Text;
                // Built from the notification's own ARGB components, so each item shows its type
                // in the colour sent with it.
                TypeBrush = new SolidColorBrush(Color.FromArgb(notification.Color.Alpha, notification.Color.Red, notification.Color.Green, notification.Color.Blue));
                // Assigns the field rather than the property, so no change notification is raised;
                // each new item starts on the unread background.
                this._backgroundBrush = UnreadBackgroundBrush;
            }
        }
                
        private bool _isExpanded;
        private SolidColorBrush _typeBrush;
        private SolidColorBrush _backgroundBrush;
        /// <summary>
        /// Starts bold so new items look unread; MarkAsRead switches it to normal.
        /// </summary>
        private FontWeight _typeFontWeight = FontWeights.Bold;
        private readonly Action<NotificationBrowserItemViewModel> _onExpandCallback;
        private readonly Action _onMarkAsReadCallback;
        private bool _showBuildTrackButton;
        private DateTime? _readTimestamp;

        /// <summary>
        /// These brushes are static, so one instance of each is shared by all items.
        /// </summary>
        private static readonly SolidColorBrush UnreadBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 235, 246, 252));
        private static readonly SolidColorBrush ReadBackgroundBrush = new SolidColorBrush(Colors.White);
        private static readonly string NotificationDateTimeFormat = "dd.MM.yy HH:mm:ss";
        
        private static readonly TimeSpan TrackTimeMargin = TimeSpan.FromMinutes(10);
        private static readonly Color MarkersBackgroundColor = Color.FromArgb(255, 255, 182, 42);
        private static readonly Color MarkersBorderColor = Colors.Black;
        private static readonly Color MarkersTextColor = Colors.Black;
        private static readonly bool ShowTrackOnMap = true;
        /// <summary>
        /// Puts the date and the time on two separate lines inside the track markers.
        /// </summary>
        private static readonly string MarkersDateTimeFormat = "dd.MM.yyyy" + Environment.NewLine + "HH:mm:ss";

        /// <summary>
        /// Null unless a unit was found and a track callback was given, the same case in which
        /// ShowBuildTrackButton is set to true.
        /// </summary>
        public DelegateCommand BuildTrackCommand { get;  }
        public DelegateCommand DeleteCommand { get; }
        public DelegateCommand MarkAsReadCommand { get; }

        public string Type { get; }
        public string DateTimeRangeText { get; }
        public string Topic { get; }
        public string Body { get; }
        public DateTime ReceiveTimeUtc { get; }
        public DateTime EventBegin { get; }
        public DateTime EventEnd { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Collapsing an unread item marks it read, but expanding does not. The expand
                // callback then runs on every assignment, including one that repeats the same
                // value, so the owner sees the updated read state.
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));

                if (!_isExpanded && !IsRead)
                    MarkAsReadExecute();

                _onExpandCallback?.Invoke(this);
            }
        }

        public bool IsRead
        {
            // Read state is derived only from ReadTimestamp having a value.
            get { return ReadTimestamp.HasValue; }
        }

        public DateTime? ReadTimestamp
        {
            get { return _readTimestamp; }
            // Also raises IsRead, because IsRead has no field of its own and bindings to it would
            // otherwise go stale.
            private set
            {
                _readTimestamp = value;
                RaisePropertyChanged(nameof(ReadTimestamp));
                RaisePropertyChanged(nameof(IsRead));
            }
        }

        public bool ShowBuildTrackButton
        {
            get { return _showBuildTrackButton; }
            set
            {
                _showBuildTrackButton = value;
                RaisePropertyChanged(nameof(ShowBuildTrackButton));
            }
        }

        public SolidColorBrush TypeBrush
        {
            get { return _typeBrush; }
            private set
            {
                _typeBrush = value;
                RaisePropertyChanged(nameof(TypeBrush));
            }
        }

        public FontWeight TypeFontWeight
        {
            get { return _typeFontWeight; }
            private set
            {
                _typeFontWeight = value;
                RaisePropertyChanged(nameof(TypeFontWeight));
            }
        }

        public SolidColorBrush BackgroundBrush
        {
            get { return _backgroundBrush; }
            private set
            {
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        /// <summary>
        /// Unlike MarkAsReadExecute, this does not invoke the mark-as-read callback. A repeated
        /// call overwrites ReadTimestamp with the current time.
        /// </summary>
        internal void MarkAsRead()
        {
            ReadTimestamp = DateTimeHelper.Now;
            TypeFontWeight = FontWeights.Normal;
            BackgroundBrush = ReadBackgroundBrush;
        }

        /// <summary>
        /// The owner is notified only on the transition to read, which is checked before MarkAsRead
        /// sets the timestamp. An item that is already read just gets its timestamp refreshed.
        /// </summary>
        private void MarkAsReadExecute()
        {
            if (!IsRead)
                this._onMarkAsReadCallback?.Invoke();

            MarkAsRead();
        }
    }
}
