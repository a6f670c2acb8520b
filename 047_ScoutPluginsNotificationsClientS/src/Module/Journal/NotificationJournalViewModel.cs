/*
 * Drives the notification journal panel. A background task loads entries for a chosen period in
 * chunks and adds each chunk to an observable list on the UI thread. The view model also exports
 * the rows supplied by VisualNotifications to a semicolon-separated CSV file, opens a details
 * dialog for one entry, and requests a map track around the selected entry's event for its unit.
 * IsRefreshing controls whether refresh and export are available, and SelectedNotification
 * controls whether a track can be built. When the user closes the panel, OnUserClosing raises
 * Closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Win32;

using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Platform.Library;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public sealed class NotificationJournalViewModel : ViewModelBase, IDockable
    {
        /// <summary>
        /// Each request asks for this many entries. A chunk of exactly this size is taken to mean
        /// that more entries may follow.
        /// </summary>
        private const int NotificationsChunkSize = 1000;
        /// <summary>
        /// Loading stops once this many entries have been counted. This value is also the
        /// denominator of the progress value, so 25,000 loaded rows show as 25.
        /// </summary>
        private const int NotificationsCountMaximum = 100000;

        /// <summary>
        /// The track period is widened by this amount on each side of the event. An event from
        /// 12:00 to 12:05 gives a track from 11:50 to 12:15.
        /// </summary>
        private static readonly TimeSpan TrackTimeMargin = TimeSpan.FromMinutes(10.0);
        private static readonly Color MarkersBackgroundColor = Color.FromArgb(0xFF, 0xFF, 0xB6, 0x2A);
        private static readonly Color MarkersBorderColor = Colors.Black;
        private static readonly Color MarkersTextColor = Colors.Black;
        private static readonly bool ShowTrackOnMap = true;

        /// <summary>
        /// Marker labels show the date on one line and the time on the next.
        /// </summary>
        private static readonly string MarkersDateTimeFormat = $"dd.MM.yyyy{Environment.NewLine}HH:mm:ss";

        /// <summary>
        /// Receives each built track. It may be null, in which case the result is dropped.
        /// </summary>
        private readonly NotificationTrackProvider _notificationTrackProvider;

        private bool _isVisible;
        private NotificationJournalItemViewModel _selectedNotification;
        private DateTime _beginPeriodDateTime;
        private DateTime _endPeriodDateTime;

        private bool _isRefreshing;
        private double _refreshingProgress;

        /// <summary>
        /// Supplies the rows that export writes, and these can differ from Notifications. If this
        /// is unset or returns null, the export contains only the header row.
        /// </summary>
        public Func<IEnumerable<NotificationJournalItemViewModel>> VisualNotifications;

        public string Title => Properties.Resources.NotificationJournalViewModel_Title;

        public bool CanUserClose => true;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public ObservableCollection<NotificationJournalItemViewModel> Notifications { get; }

        public NotificationJournalItemViewModel SelectedNotification
        {
            get
            {
                return _selectedNotification;
            }
            set
            {
                _selectedNotification = value;
                RaisePropertyChanged(nameof(SelectedNotification));

                // The selection decides whether a track can be built, so the command is
                // re-evaluated on every change.
                BuildTrackCommand.RaiseCanExecuteChanged();
            }
        }

        public int NotificationCount => Notifications.Count;

        public DateTime BeginPeriodDateTime
        {
            get
            {
                return _beginPeriodDateTime;
            }
            set
            {
                _beginPeriodDateTime = value;
                RaisePropertyChanged(nameof(BeginPeriodDateTime));
            }
        }

        public DateTime EndPeriodDateTime
        {
            get
            {
                return _endPeriodDateTime;
            }
            set
            {
                _endPeriodDateTime = value;
                RaisePropertyChanged(nameof(EndPeriodDateTime));
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                // Refresh and export both depend on this flag, so their availability is refreshed
                // before the property change is raised.
                RefreshNotificationsCommand.RaiseCanExecuteChanged();
                LoadExcelCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        public double RefreshingProgress
        {
            get
            {
                return _refreshingProgress;
            }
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
        /// Used both as the output delimiter and as one of the characters that force quoting in
        /// CsvEscaping.
        /// </summary>
        private readonly char CsvSeparator = ';';

        public NotificationJournalViewModel(NotificationTrackProvider notificationTrackProvider)
        {

            // The default period runs from midnight seven days ago to 23:59:59 today. On the 10th
            // of a month, that is the 3rd at 00:00 through the 10th at 23:59:59.
            DateTime requestBeginPeriod = DateTimeHelper.Now.Date;
            BeginPeriodDateTime = requestBeginPeriod - TimeSpan.FromDays(7);
            EndPeriodDateTime = requestBeginPeriod + new TimeSpan(23, 59, 59);

            Notifications = new ObservableCollection<NotificationJournalItemViewModel>();
            // Keeps bindings to NotificationCount up to date as chunks are added or the list is
            // cleared.
            Notifications.CollectionChanged +=
                    (sender, e) =>
                    {
                        RaisePropertyChanged(nameof(NotificationCount));
                    };

            RefreshNotificationsCommand = new DelegateCommand(RefreshNotificationsForAccount, CanRefreshNotifications);
            LoadExcelCommand = new DelegateCommand(LoadExcel, CanLoadExcel);
            BuildTrackCommand = new DelegateCommand(BuildTrack, CanBuildTrack);

            _notificationTrackProvider = notificationTrackProvider;
        }

        /// <summary>
        /// A null entry is ignored. Otherwise a dialog shows the entry's name, event end, type and
        /// content.
        /// </summary>
        public void ShowNotificationDetails(NotificationJournalItemViewModel notification)
        {
            if (notification == null)
            {
                return;
            }

            NotificationJournalWindowViewModel viewModel =
                        new NotificationJournalWindowViewModel(
                                    notification.Name,
                                    notification.EventEnd,
                                    notification.Type,
                                    notification.Content);

            FrameworkElement content =
                        new NotificationJournalWindowView
                        {
                            ViewModel = viewModel
                        };

            DialogHelper.ShowWindow(content, viewModel);
        }

        /// <summary>
        /// A null unit id requests entries for every unit within the chosen period.
        /// </summary>
        private void RefreshNotificationsForAccount()
        {
            StudioNotificationJournalRequest request =
                    new StudioNotificationJournalRequest(
                            chunkSize: NotificationsChunkSize,
                            begin: BeginPeriodDateTime,
                            end: EndPeriodDateTime,
                            unitId: null);

            RefreshNotifications(request);
        }

        /// <summary>
        /// Pages backwards through the period. Each request keeps the same begin but ends at the
        /// earliest EventEnd seen so far. For example, if the first chunk's earliest end is the 9th
        /// at 08:00, the next request covers begin through the 9th at 08:00.
        /// </summary>
        private void RefreshNotifications(StudioNotificationJournalRequest baseRequest)
        {
            if (baseRequest == null)
            {
                return;
            }

            // These steps run on the calling UI thread before the task starts. The commands are
            // disabled and the old rows are removed before any new chunk can arrive.
            IsRefreshing = true;
            Notifications.Clear();

            NotificationsJournalProvider provider = new NotificationsJournalProvider();
            // Captured by the task and moved earlier after each chunk. This is the only value that
            // changes between requests.
            DateTime currentRequestEnd = baseRequest.End;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    int requestedCount = 0;
                    int currentReceivedCount;
                    // Stops after a chunk shorter than the chunk size (including an empty one) or
                    // once the count reaches the maximum. Chunks of 1000, 1000 and 400 give three
                    // requests, and 100 full chunks reach 100,000 exactly.
                    do
                    {
                        StudioNotificationJournalRequest request =
                                new StudioNotificationJournalRequest(
                                        chunkSize: baseRequest.ChunkSize,
                                        begin: baseRequest.Begin,
                                        end: currentRequestEnd,
                                        unitId: baseRequest.UnitId);

                        // Reset for each chunk, so the loop condition sees only the size of the
                        // latest chunk.
                        currentReceivedCount = 0;

                        IReadOnlyList<NotificationJournalItemViewModel> currentNotifications = provider.RequestNotificationChunk(request);
                        // The provider returns null when there is no repository, no response or an
                        // error. That ends loading quietly and keeps the chunks already added.
                        if (currentNotifications == null)
                        {
                            break;
                        }

                        foreach (NotificationJournalItemViewModel notification in currentNotifications)
                        {
                            // Null items are neither counted nor added.
                            if (notification == null)
                            {
                                continue;
                            }

                            ++requestedCount;
                            ++currentReceivedCount;

                            // Entries without an EventEnd are counted but do not move the window.
                            if (notification.EventEnd.HasValue &&
                                currentRequestEnd > notification.EventEnd.Value)
                            {
                                currentRequestEnd = notification.EventEnd.Value;
                            }
                        }

                        // Rows are added through the UI thread because the collection is bound to
                        // the view. The loop does not wait for this callback before sending the
                        // next request.
                        ThreadExtensions.BeginInvokeInUiThread(
                                () =>
                                {
                                    foreach (NotificationJournalItemViewModel notification in currentNotifications)
                                    {
                                        if (notification != null)
                                        {
                                            Notifications.Add(notification);
                                        }
                                    }

                                    // Progress uses the list size at the moment this callback
                                    // runs. With 3000 rows it reads 3.0.
                                    RefreshingProgress = 100.0 * Notifications.Count / NotificationsCountMaximum;
                                });
                    } while ((requestedCount < NotificationsCountMaximum) &&
                             (currentReceivedCount == NotificationsChunkSize));

                }
                catch (Exception ex)
                {
                    // Any failure ends loading, is logged and keeps the chunks already added. The
                    // finally block still clears IsRefreshing.
                    LogManager
                        .ExceptionLog?
                        .ErrorException("[journal.refresh] request error.", ex);
                    return;
                }
                finally
                {
                    // The setter re-evaluates the commands, so the reset is sent through the UI
                    // thread like the row additions.
                    ThreadExtensions.BeginInvokeInUiThread(
                            () =>
                            {
                                IsRefreshing = false;
                            });
                }
            });
        }

        /// <summary>
        /// Refresh is allowed only when no load is running and begin is not after end. Equal begin
        /// and end values are accepted.
        /// </summary>
        private bool CanRefreshNotifications()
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

        /// <summary>
        /// Export needs a finished load and at least one loaded row. The rows actually written come
        /// from VisualNotifications.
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

        private void LoadExcel()
        {
            SaveFileDialog saveFileDialog =
                        new SaveFileDialog
                        {
                             Filter = "CSV (*.csv)|*.csv",
                        };

            bool? result = saveFileDialog.ShowDialog();
            // ShowDialog returns false or null when the user cancels, and nothing is written in
            // that case.
            if (result == true)
            {
                try
                {
                    // FileMode.Create replaces an existing file. With Encoding.UTF8, the writer
                    // puts a byte order mark at the start of the new file.
                    using (StreamWriter writer = new StreamWriter(File.Open(saveFileDialog.FileName, FileMode.Create), Encoding.UTF8))
                    {
                        WriteToExcel(writer);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure to open or write the file shows an alert and is logged. The
                    // exception does not propagate.
                    DialogHelper.ShowAlertMessage(Properties.Resources.NotificationJournal_SaveToExcel_Error);

                    LogManager
                        .ExceptionLog?
                        .ErrorException("[journal.excel] io error.", ex);
                }
            }
        }

        /// <summary>
        /// Writes a header row, then one line per non-null row. Each row begins with a line break,
        /// so the file has no line break after the last row. The column order here must match the
        /// header order: number, name, type, generated at, when, target, content, address.
        /// </summary>
        private void WriteToExcel(TextWriter writer)
        {
            IEnumerable<NotificationJournalItemViewModel> visualNotifications = VisualNotifications?.Invoke();
            if (visualNotifications == null)
            {
                visualNotifications = new NotificationJournalItemViewModel[0];
            }

            // The number column heading is written as is, without escaping.
            writer.Write("№");
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_Name_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_Type_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_GeneratedAt_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_When_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_Target_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_Content_Header));
            writer.Write(CsvSeparator);

            writer.Write(CsvEscaping(Properties.Resources.NotificationJournalViewModel_Address_Header));

            // Only rows that are written are numbered, so skipped null entries leave no gaps in
            // the numbering.
            int number = 0;
            foreach (NotificationJournalItemViewModel notification in visualNotifications)
            {
                if (notification == null)
                {
                    continue;
                }

                ++number;

                writer.WriteLine();

                writer.Write(number);
                writer.Write(CsvSeparator);

                writer.Write(CsvEscaping(notification.Name));
                writer.Write(CsvSeparator);

                writer.Write(CsvEscaping(notification.Type));
                writer.Write(CsvSeparator);

                // Timestamps use a fixed format that contains no separator, so they are not
                // escaped. A null timestamp writes nothing and leaves the field empty.
                writer.Write(notification.GenerationTimestamp?.ToString("dd.MM.yyyy HH:mm:ss"));
                writer.Write(CsvSeparator);

                writer.Write(notification.EventEnd?.ToString("dd.MM.yyyy HH:mm:ss"));
                writer.Write(CsvSeparator);

                writer.Write(CsvEscaping(notification.Target));
                writer.Write(CsvSeparator);

                writer.Write(CsvEscaping(notification.Content));
                writer.Write(CsvSeparator);

                writer.Write(CsvEscaping(notification.Address));
            }

            writer.Flush();
        }

        /// <summary>
        /// A null or empty value becomes an empty field. A value containing the separator, a quote,
        /// CR or LF is wrapped in quotes with each inner quote doubled, so a;"b" becomes "a;""b""".
        /// Any other value is returned unchanged.
        /// </summary>
        private string CsvEscaping(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            bool needEscaping = false;
            foreach (char ch in text)
            {
                if (ch == CsvSeparator ||
                    ch == '"' ||
                    ch == '\r' ||
                    ch == '\n')
                {
                    needEscaping = true;
                    break;
                }
            }

            if (!needEscaping)
            {
                return text;
            }

            text = text.Replace("\"", "\"\"");
            return $"\"{text}\"";
        }

        private void BuildTrack()
        {
            NotificationJournalItemViewModel notification = SelectedNotification;
            // This is the same guard as CanBuildTrack. A track needs an event begin, an event end
            // and a unit id.
            if (notification?.EventBegin == null ||
                notification.EventEnd == null ||
                notification.UnitId == null)
            {
                return;
            }

            DateTime beginTrackTime = notification.EventBegin.Value - TrackTimeMargin;
            DateTime endTrackTime = notification.EventEnd.Value + TrackTimeMargin;
            DateTimeRange trackDateTimeRange = new DateTimeRange(beginTrackTime, endTrackTime);

            TrackMarkerInfo[] markers;
            // An event that begins and ends at the same time gets one marker with only its
            // timestamp. Otherwise the track gets separate begin and end markers, each with a text
            // prefix.
            if (notification.EventBegin == notification.EventEnd)
            {
                TrackMarkerInfo beginEndMarker =
                        new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,

                            Text = notification.EventBegin.Value.ToString(MarkersDateTimeFormat),
                            Timestamp = notification.EventBegin.Value,
                        };

                markers = new[] { beginEndMarker };
            }
            else
            {
                TrackMarkerInfo beginMarker =
                        new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,

                            Text = Properties.Resources.NotificationMarker_TrackBeginText + Environment.NewLine +
                                   notification.EventBegin.Value.ToString(MarkersDateTimeFormat),

                            Timestamp = notification.EventBegin.Value,
                        };

                TrackMarkerInfo endMarker =
                        new TrackMarkerInfo
                        {
                            BackgroundColor = MarkersBackgroundColor,
                            BorderColor = MarkersBorderColor,
                            TextColor = MarkersTextColor,

                            Text = Properties.Resources.NotificationMarker_TrackEndText + Environment.NewLine +
                                   notification.EventEnd.Value.ToString(MarkersDateTimeFormat),

                            Timestamp = notification.EventEnd.Value,
                        };

                markers = new[] { beginMarker, endMarker };
            }

            TrackCustomizationInfo customizationInfos =
                        new TrackCustomizationInfo
                        {
                            Markers = markers,
                        };

            // If the unit id is unknown or maps to a null unit, the method returns before the busy
            // state is set.
            if (!UnitsModel.Instance.TryGetUnit(notification.UnitId.Value, out var unit))
            {
                return;
            }

            if (unit == null)
            {
                return;
            }

            // IsBusy is set on the UI thread before the request starts, and the command is asked
            // to re-evaluate.
            IsBusy = true;
            BuildTrackCommand.RaiseCanExecuteChanged();

            // The built track is handed to the track provider when the request finishes.
            TracksModel
                .Instance
                .RequestTrack(unit, trackDateTimeRange, ShowTrackOnMap, customizationInfos, statistics: null)?
                .ContinueWith(
                        task =>
                        {
                            // This continuation runs on a pool thread. task.Result rethrows if the
                            // request faulted or was cancelled; IsBusy is reset in every case.
                            try
                            {
                                _notificationTrackProvider?.OnTrackBuilt(task?.Result);
                            }
                            catch (Exception ex)
                            {
                                LogManager
                                    .ExceptionLog?
                                    .ErrorException("[journal.track] request error.", ex);
                            }
                            finally
                            {
                                ThreadExtensions.BeginInvokeInUiThread(
                                        () =>
                                        {
                                            IsBusy = false;
                                            BuildTrackCommand.RaiseCanExecuteChanged();
                                        });
                            }
                        });
        }

        /// <summary>
        /// Mirrors the guard at the top of BuildTrack, so the command is enabled only when that
        /// method can get past its own check.
        /// </summary>
        private bool CanBuildTrack()
        {
            NotificationJournalItemViewModel notification = SelectedNotification;
            if (notification?.EventBegin == null ||
                notification.EventEnd == null ||
                notification.UnitId == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raises Closed and leaves cancel as it was passed in.
        /// </summary>
        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Closed;
    }
}
