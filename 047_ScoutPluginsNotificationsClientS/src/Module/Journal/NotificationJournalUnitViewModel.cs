/*
 * Dockable journal panel for one unit. It loads that unit's notifications for a time period on a
 * background task, in chunks that page backwards through time, and hands each chunk to the UI
 * thread to append to an observable list. It can export the rows the view currently shows to a
 * semicolon-separated CSV file. For a selected notification it can request a map track around the
 * event's time span, with markers at its begin and end. The IsRefreshing and SelectedNotification
 * setters re-evaluate the command states.
 */
using Microsoft.Win32;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public sealed class NotificationJournalUnitViewModel : ViewModelBase, IDockable
    {
        /// <summary>
        /// Rows asked for per request; a chunk that returns exactly this many is taken to mean more
        /// rows may remain.
        /// </summary>
        private const int NotificationsChunkSize = 1000;
        /// <summary>
        /// Stops paging once this many rows have been counted; also the denominator of
        /// RefreshingProgress.
        /// </summary>
        private const int NotificationsCountMaximum = 100000;

        private readonly NotificationTrackProvider _notificationTrackProvider;

        private bool _isVisible;
        private string _currentUnitTitle;
        private int _currentUnitId;
        private NotificationJournalItemViewModel _selectedNotification;
        private DateTime _beginPeriodDateTime;
        private DateTime _endPeriodDateTime;
        private bool _isRefreshing;
        /// <summary>
        /// Set by the view to return the grid's current rows; the export uses it instead of
        /// Notifications and writes only a header when it is unset.
        /// </summary>
        public Func<IEnumerable<NotificationJournalItemViewModel>> VisualNotifications;
        private double _refreshingProgress;

        public String Title => Resources.NotificationJournalViewModel_Title;
        public bool CanUserClose => true;

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public String CurrentUnitTitle
        {
            get => _currentUnitTitle;
            set
            {
                _currentUnitTitle = value;

                RaisePropertyChanged(nameof(CurrentUnitTitle));
            }
        }

        /// <summary>
        /// Filled only on the UI thread during a refresh; every change raises NotificationCount
        /// through the handler attached in the constructor.
        /// </summary>
        public ObservableCollection<NotificationJournalItemViewModel> Notifications { get; }

        /// <summary>
        /// Changing the selection re-evaluates BuildTrackCommand, because CanBuildTrack depends on
        /// the selected row's unit and times.
        /// </summary>
        public NotificationJournalItemViewModel SelectedNotification
        {
            get => _selectedNotification;
            set
            {
                _selectedNotification = value;

                RaisePropertyChanged(nameof(SelectedNotification));
                BuildTrackCommand.RaiseCanExecuteChanged();
            }
        }

        public int NotificationCount => Notifications.Count;

        public DateTime BeginPeriodDateTime
        {
            get => _beginPeriodDateTime;
            set
            {
                _beginPeriodDateTime = value;

                RaisePropertyChanged(nameof(BeginPeriodDateTime));
            }
        }

        public DateTime EndPeriodDateTime
        {
            get => _endPeriodDateTime;
            set
            {
                _endPeriodDateTime = value;

                RaisePropertyChanged(nameof(EndPeriodDateTime));
            }
        }

        /// <summary>
        /// Both the refresh and export commands are disabled while this is true, so the setter
        /// re-evaluates them on every change.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;

                RefreshNotificationsCommand.RaiseCanExecuteChanged();
                LoadExcelCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Percentage in the range 0 to 100, measured against NotificationsCountMaximum rather than
        /// the real number of rows.
        /// </summary>
        public double RefreshingProgress
        {
            get => _refreshingProgress;
            set
            {
                _refreshingProgress = value;

                RaisePropertyChanged(nameof(RefreshingProgress));
            }
        }

        public DelegateCommand RefreshNotificationsCommand { get; }
        public DelegateCommand LoadExcelCommand { get; }
        public DelegateCommand BuildTrackCommand { get; }

        /// <summary>
        /// A semicolon separates the CSV columns; CsvEscaping also quotes any field that contains
        /// it.
        /// </summary>
        private readonly Char CsvSeparator = ';';

        public NotificationJournalUnitViewModel(NotificationTrackProvider notificationTrackProvider)
        {
            // Default period runs from midnight seven days ago to 23:59:59 today; for example,
            // with today as the 10th it covers the 3rd at 00:00 to the 10th at 23:59:59.
            var now = DateTimeHelper.Now.Date;
            BeginPeriodDateTime = now - TimeSpan.FromDays(7);
            EndPeriodDateTime = now + new TimeSpan(23, 59, 59);

            Notifications = new ObservableCollection<NotificationJournalItemViewModel>();
            // NotificationCount is computed, so it needs an explicit change notice whenever the
            // collection changes.
            Notifications.CollectionChanged += (sender, e) =>
            {
                RaisePropertyChanged(nameof(NotificationCount));
            };

            RefreshNotificationsCommand = new DelegateCommand(RefreshNotificationsForUnit, CanRefreshNotificationsForUnit);
            LoadExcelCommand = new DelegateCommand(LoadExcel, CanLoadExcel);
            BuildTrackCommand = new DelegateCommand(BuildTrack, CanBuildTrack);

            // Stays false until SetTimeRangeContext supplies a period, so callers can tell the
            // default week from a period they supplied.
            IsTimeRangeContextInitialized = false;

            _notificationTrackProvider = notificationTrackProvider;
        }

        /// <summary>
        /// The unit id is always stored, but the title changes only when the unit is found;
        /// otherwise the previous title stays.
        /// </summary>
        public void SetUnitContext(Int32 unitId)
        {
            _currentUnitId = unitId;

            if (UnitsModel.Instance.TryGetUnit(unitId, out UnitViewModel unit) && unit != null)
            {
                CurrentUnitTitle = unit.CompositeName;
            }
        }

        /// <summary>
        /// Raises change notices for both dates, but does not re-evaluate
        /// RefreshNotificationsCommand.
        /// </summary>
        public void SetTimeRangeContext(DateTime begin, DateTime end)
        {
            BeginPeriodDateTime = begin;
            EndPeriodDateTime = end;

            IsTimeRangeContextInitialized = true;
        }

        public Boolean IsTimeRangeContextInitialized { get; private set; }

        /// <summary>
        /// Opens a separate dialog showing the row's name, end time, type and content; a null row
        /// is ignored.
        /// </summary>
        public void ShowNotificationDetails(NotificationJournalItemViewModel notification)
        {
            if (notification is null)
            {
                return;
            }

            var notificationViewModel = new NotificationJournalWindowViewModel(notification.Name, notification.EventEnd, notification.Type, notification.Content);
            var notificationView = new NotificationJournalWindowView() { ViewModel = notificationViewModel };

            DialogHelper.ShowWindow(notificationView, notificationViewModel, null);
        }

        /// <summary>
        /// Refresh is refused for an inverted period or while a refresh is already running.
        /// </summary>
        private bool CanRefreshNotificationsForUnit()
        {
            if (BeginPeriodDateTime > EndPeriodDateTime)
            {
                return false;
            }

            if (IsRefreshing)
            {
                return false;
            }

            return true;
        }

        private void RefreshNotificationsForUnit()
        {
            var baseRequest = new StudioNotificationJournalRequest(NotificationsChunkSize, BeginPeriodDateTime, EndPeriodDateTime, _currentUnitId);

            RefreshNotifications(baseRequest);
        }

        /// <summary>
        /// Clears the list on the calling thread, then pages on a background task. Each request
        /// keeps the same begin and moves its end back to the earliest EventEnd seen so far, so the
        /// next chunk continues from there. Paging stops when a chunk is null or short, or when the
        /// cap is reached.
        /// </summary>
        private void RefreshNotifications(StudioNotificationJournalRequest baseRequest)
        {
            if (baseRequest is null)
            {
                return;
            }

            IsRefreshing = true;
            Notifications.Clear();

            var requester = new NotificationsJournalProvider();

            // Written only by the background loop; it starts at the period end and only ever moves
            // earlier.
            var currentRequestEnd = baseRequest.End;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    var notificationsCount = 0;
                    while (notificationsCount < NotificationsCountMaximum)
                    {
                        // Only the end bound changes between requests; the chunk size, begin and
                        // unit are copied from the base request.
                        var currentRequest = new StudioNotificationJournalRequest(baseRequest.ChunkSize, baseRequest.Begin, currentRequestEnd, baseRequest.UnitId);

                        var currentChunkNotificationsCount = 0;
                        var currentNotifications = requester.RequestNotificationChunk(currentRequest);
                        if (currentNotifications is null)
                        {
                            break;
                        }

                        // First pass over the chunk counts the non-null rows and finds the
                        // earliest EventEnd; rows without an end time are counted but do not move
                        // the bound.
                        foreach (var notification in currentNotifications)
                        {
                            if (notification is null)
                            {
                                continue;
                            }

                            notificationsCount++;
                            currentChunkNotificationsCount++;

                            if (notification.EventEnd.HasValue)
                            {
                                if (currentRequestEnd > notification.EventEnd.Value)
                                {
                                    currentRequestEnd = notification.EventEnd.Value;
                                }
                            }
                        }

                        // Collection changes must happen on the UI thread, so the chunk is
                        // appended there while the loop goes on to the next request.
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            foreach (var notification in currentNotifications)
                            {
                                if (notification is null)
                                {
                                    continue;
                                }

                                Notifications.Add(notification);
                            }

                            // For example, with 2500 rows loaded, progress is 100 × 2500 / 100000
                            // = 2.5.
                            RefreshingProgress = 100 * Notifications.Count / (double)NotificationsCountMaximum;
                        });

                        // Null rows are not counted, so a full chunk with one null entry also ends
                        // paging.
                        if (currentChunkNotificationsCount != NotificationsChunkSize)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Request errors end paging silently apart from this log entry; rows already
                    // appended stay in the list.
                    LogManager.ExceptionLog?.ErrorException("[journal.refresh] request error.", ex);
                }
                finally
                {
                    // Runs after success, break or error, so the commands are always enabled again
                    // when the task finishes.
                    ThreadExtensions.BeginInvokeInUiThread(() => { IsRefreshing = false; });
                }
            });
        }

        /// <summary>
        /// Export needs at least one loaded row and no refresh in progress.
        /// </summary>
        private bool CanLoadExcel()
        {
            if (IsRefreshing)
            {
                return false;
            }

            if (NotificationCount <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for a target path and writes the CSV there; cancelling the dialog does nothing.
        /// </summary>
        private void LoadExcel()
        {
            var dlg = new SaveFileDialog() { Filter = "CSV (*.csv)|*.csv" };
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // FileMode.Create replaces an existing file, and Encoding.UTF8 writes a
                    // byte-order mark at the start.
                    using (var writer = new StreamWriter(File.Open(dlg.FileName, FileMode.Create), Encoding.UTF8))
                    {
                        WriteToExcel(writer);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while opening or writing is reported to the user with an alert
                    // and also logged.
                    var message = Resources.NotificationJournal_SaveToExcel_Error;
                    DialogHelper.ShowAlertMessage(message);

                    LogManager.ExceptionLog?.ErrorException("[journal.excel] io error.", ex);
                }
            }
        }

        /// <summary>
        /// Writes a header row, then one numbered row per non-null visible item. Each row is
        /// preceded by a line break, so the file does not end with one. The number counts only
        /// written rows, so skipped nulls leave no gaps.
        /// </summary>
        private void WriteToExcel(TextWriter writer)
        {
            var notifications = VisualNotifications?.Invoke() ?? new NotificationJournalItemViewModel[0];

            // The first header cell is written as it is, without escaping.
            writer.Write("№");

            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_Name_Header));
            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_Type_Header));
            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_GeneratedAt_Header));
            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_When_Header));
            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_Content_Header));
            writer.Write(CsvSeparator);
            writer.Write(CsvEscaping(Resources.NotificationJournalViewModel_Address_Header));

            var index = 0;
            foreach (var notification in notifications)
            {
                if(notification is null)
                {
                    continue;
                }

                ++index;

                writer.WriteLine();
                writer.Write(index);

                writer.Write(CsvSeparator);
                writer.Write(CsvEscaping(notification.Name));
                writer.Write(CsvSeparator);
                writer.Write(CsvEscaping(notification.Type));
                writer.Write(CsvSeparator);
                // Dates are not escaped, since this format contains no separator or quote; a
                // missing value leaves the column empty.
                writer.Write(notification.GenerationTimestamp?.ToString("dd.MM.yyyy HH:mm:ss"));
                writer.Write(CsvSeparator);
                writer.Write(notification.EventEnd?.ToString("dd.MM.yyyy HH:mm:ss"));
                writer.Write(CsvSeparator);
                writer.Write(CsvEscaping(notification.Content));
                writer.Write(CsvSeparator);
                writer.Write(CsvEscaping(notification.Address));
            }

            writer.Flush();
        }

        /// <summary>
        /// Null or empty text becomes an empty field. Text containing the separator, a double
        /// quote, CR or LF is wrapped in quotes with each inner quote doubled; any other text is
        /// returned unchanged.
        /// </summary>
        private String CsvEscaping(String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            var separatorPresence = false;
            foreach (var letter in text)
            {
                if (letter == CsvSeparator || letter == '"' || letter == '\r' || letter == '\n')
                {
                    separatorPresence = true;
                    break;
                }
            }

            if (!separatorPresence)
            {
                return text;
            }

            // For example, a;"b becomes "a;""b".
            text = text.Replace("\"", "\"\"");

            return String.Format("\"{0}\"", text);
        }

        /// <summary>
        /// The track window is widened by this margin on both sides of the event.
        /// </summary>
        private static readonly TimeSpan TrackTimeMargin = TimeSpan.FromMinutes(10);
        private static readonly Color MarkersBackgroundColor = Color.FromArgb(255, 255, 182, 042);
        private static readonly Color MarkersBorderColor = Colors.Black;
        private static readonly Color MarkersTextColor = Colors.Black;
        private static readonly Boolean ShowTrackOnMap = true;

        /// <summary>
        /// The date and the time are placed on separate lines of the marker text.
        /// </summary>
        private static readonly String MarkersDateTimeFormat = $"dd.MM.yyyy{Environment.NewLine}HH:mm:ss";

        /// <summary>
        /// Needs a selected row with both event times and a unit id. Widens the span by the margin,
        /// builds one marker for an instant event or begin and end markers otherwise, then requests
        /// the track for the unit. The result is passed to the track provider.
        /// </summary>
        private void BuildTrack()
        {
            var notification = SelectedNotification;
            if (notification?.EventBegin is null || notification?.EventEnd is null || !notification.UnitId.HasValue)
            {
                return;
            }

            // For example, an event from 12:00 to 12:05 gives a track window from 11:50 to 12:15.
            var begin = notification.EventBegin.Value - TrackTimeMargin;
            var end = notification.EventEnd.Value + TrackTimeMargin;

            TrackCustomizationInfo customizationInfo;
            // When both times are equal, a single marker replaces the begin and end markers, which
            // would otherwise overlap.
            if (notification.EventBegin == notification.EventEnd)
            {
                var marker = new TrackMarkerInfo()
                {
                    BackgroundColor = MarkersBackgroundColor,
                    BorderColor = MarkersBorderColor,
                    TextColor = MarkersTextColor,
                    Text = notification.EventBegin.Value.ToString(MarkersDateTimeFormat),
                    Timestamp = notification.EventBegin.Value,
                };

                customizationInfo = new TrackCustomizationInfo
                {
                    Markers = new[] { marker },
                };
            }
            else
            {
                var beginMarker = new TrackMarkerInfo()
                {
                    BackgroundColor = MarkersBackgroundColor,
                    BorderColor = MarkersBorderColor,
                    TextColor = MarkersTextColor,
                    Text = Resources.NotificationMarker_TrackBeginText + Environment.NewLine + notification.EventBegin.Value.ToString(MarkersDateTimeFormat),
                    Timestamp = notification.EventBegin.Value,
                };
                var endMarker = new TrackMarkerInfo()
                {
                    BackgroundColor = MarkersBackgroundColor,
                    BorderColor = MarkersBorderColor,
                    TextColor = MarkersTextColor,
                    Text = Resources.NotificationMarker_TrackEndText + Environment.NewLine + notification.EventEnd.Value.ToString(MarkersDateTimeFormat),
                    Timestamp = notification.EventEnd.Value,
                };

                customizationInfo = new TrackCustomizationInfo
                {
                    Markers = new[] { beginMarker, endMarker },
                };
            }

            // Nothing is requested if the unit id does not resolve to a known unit.
            if (UnitsModel.Instance.TryGetUnit(notification.UnitId.Value, out UnitViewModel unit) && unit != null)
            {
                // Busy is set before the request and cleared when the returned task finishes.
                IsBusy = true;
                BuildTrackCommand.RaiseCanExecuteChanged();

                TracksModel.Instance.RequestTrack(unit, new DateTimeRange(begin, end), ShowTrackOnMap, customizationInfo)?.ContinueWith(task =>
                {
                    if (task.Status == TaskStatus.RanToCompletion)
                    {
                        // Only a successful request reaches the provider; faulted or cancelled
                        // requests just clear the busy state.
                        _notificationTrackProvider?.OnTrackBuilt(task.Result);
                    }

                    // The continuation may run off the UI thread, so the state change is sent back
                    // to it.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        IsBusy = false;
                        BuildTrackCommand.RaiseCanExecuteChanged();
                    });
                });
            }
        }

        /// <summary>
        /// Uses the same test as the guard at the start of BuildTrack, so the command is enabled
        /// only when BuildTrack would act.
        /// </summary>
        private bool CanBuildTrack()
        {
            var notification = SelectedNotification;
            if (notification?.EventBegin is null || notification?.EventEnd is null || !notification.UnitId.HasValue)
            {
                return false;
            }

            return true;
        }

        public event EventHandler Closed;
        
        /// <summary>
        /// Only announces the closing to subscribers; cancel is never set, so closing always goes
        /// ahead.
        /// </summary>
        public void OnUserClosing(ref Boolean cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
