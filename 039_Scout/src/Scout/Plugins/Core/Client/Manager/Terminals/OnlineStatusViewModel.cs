/*
 * Maps an OnlineStatus value to what a view binds to: a three-state IsOnline flag, a localized
 * status text and a color. All four properties have private setters that raise no notifications.
 * SetStatus is the only writer, and it raises change events for all four after every value is
 * assigned, so bindings never see a half-updated state. The constructor applies Unknown, so the
 * text and color are set from the start.
 */
using Scout.Infrastructure.Client.Converters;
using Scout.Infrastructure.Client;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public class OnlineStatusViewModel : ViewModelBase
    {
        public OnlineStatusViewModel()
        {
            SetStatus(OnlineStatus.Unknown);
        }

        public Color StatusColor
        {
            get { return _statusBrush; }
            private set { _statusBrush = value; }
        }
        private Color _statusBrush;

        public string StatusText
        {
            get { return _statusText; }
            private set { _statusText = value; }
        }
        private string _statusText;

        public OnlineStatus Status
        {
            get { return _status; }
            private set { _status = value; }
        }
        private OnlineStatus _status;

        public bool? IsOnline
        {
            get { return _isOnline; }
            private set { _isOnline = value; }
        }
        private bool? _isOnline;

        /// <summary>
        /// Fixed colors built once from packed integers by ColorConverter.IntToColor and shared by
        /// every instance; the unknown state uses a named WPF color instead.
        /// </summary>
        private static readonly Color _onlineBrush = Scout.Infrastructure.Client.Converters.ColorConverter.IntToColor(1355846399);
        private static readonly Color _delayBrush = Scout.Infrastructure.Client.Converters.ColorConverter.IntToColor(16777215);
        private static readonly Color _offlineBrush = Scout.Infrastructure.Client.Converters.ColorConverter.IntToColor(65535);
        private static readonly Color _unknowBrush = Colors.LightGray;

        public void SetStatus(OnlineStatus status)
        {
            // Online is the only case that sets IsOnline to true. Delay and Offline both set it to
            // false, and Unknown or any value outside the named cases falls to the default branch
            // and sets it to null.
            switch (status)
            {
                case OnlineStatus.Online:
                    {
                        IsOnline = true;
                        StatusText = Properties.Resources.ScopeTerminalsView_StatusOnline;
                        StatusColor = _onlineBrush;
                    }
                    break;

                case OnlineStatus.Delay:
                    {
                        IsOnline = false;
                        StatusText = Properties.Resources.ScopeTerminalsView_StatusDelay;
                        StatusColor = _delayBrush;
                    }
                    break;

                case OnlineStatus.Offline:
                    {
                        IsOnline = false;
                        StatusText = Properties.Resources.ScopeTerminalsView_StatusOffline;
                        StatusColor = _offlineBrush;
                    }
                    break;

                default:
                    {
                        IsOnline = null;
                        StatusText = Properties.Resources.ScopeTerminalsView_StatusUnknown;
                        StatusColor = _unknowBrush;
                    }
                    break;
            }

            // The raw value is stored even when it matched no named case, so Status can hold a
            // value other than Unknown while the text and color show the unknown state.
            Status = status;

            RaisePropertyChanged("StatusColor");
            RaisePropertyChanged("StatusText");
            RaisePropertyChanged("Status");
            RaisePropertyChanged("IsOnline");
        }
    }
}
