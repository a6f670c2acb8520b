/*
 * Tracks one HTTP service connection: its address, the optional authorization session, and a state
 * of TryConnect, Connected or Disconnected. The internal members take in request outcomes.
 * CheckConnection gates a request on the state and the session event. NotifySuccess and
 * NotifyFailure move the state. TryRelogin renews the session. TrySwitchConnection rotates the
 * base address within a cluster group. State changes happen under _locker, and _inRelogin marks a
 * renewal in progress so that concurrent notifications stay out of the way. StartSession and
 * StopSession let callers install or end a session, and StartSession releases any threads waiting
 * in CheckConnection.
 */
using System;
using System.Net;
using System.Threading;

using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;

// ReSharper disable PublicConstructorInAbstractClass
namespace Scout.Infrastructure.Net.ScoutHttp
{
    /// <summary>
    /// Соединение через http с поросом авторизации
    /// </summary>
    public class ScoutHttpConnection
    {
        /// <summary>
        /// Заголовок авторизации
        /// </summary>
        public const string AuthorizationHeader = "ScoutAuthorization";

        #region Public properties

        /// <summary>
        /// true, если соединение активно
        /// </summary>
        public bool IsEnabled { get; protected set; }

        /// <summary>
        /// Состояние соединения
        /// </summary>
        public ScoutHttpConnectionState ConnectionState
        {
            get => _connectionState;
            protected set
            {
                // Assigning the same state again raises no event. Several callers assign this
                // while holding _locker, so the handlers run under that lock.
                if (_connectionState == value)
                {
                    return;
                }

                _connectionState = value;

                RaiseConnectionStateChanged();
            }
        }

        /// <summary>
        /// Состояние подключения
        /// </summary>
        public bool IsConnected => _connectionState == ScoutHttpConnectionState.Connected;

        /// <summary>
        /// Состояние подключения
        /// </summary>
        public bool IsDisconnected => _connectionState == ScoutHttpConnectionState.Disconnected;

        /// <summary>
        /// Извещение об изменении состояния соединения
        /// </summary>
        protected void RaiseConnectionStateChanged()
        {
            try
            {
                // A handler's exception is logged and not rethrown, so the state change still
                // completes.
                ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog?.ErrorException(ex);
            }
        }

        /// <summary>
        /// Событие изменения состояния подключения
        /// </summary>
        public event EventHandler ConnectionStateChanged;

        /// <summary>
        /// Необходимо ли использовать авторизацию
        /// </summary>
        public bool UseAuthorization { get; set; }

        /// <summary>
        /// Renews a session opened with tokens from its refresh token; when set, a relogin uses it
        /// in place of ILoginRepository.Login.
        /// </summary>
        public Func<string, SessionCookie> RefreshTokenFunc { get; set; }

        /// <summary>
        /// Путь к сервису
        /// </summary>
        public Uri Uri
        {
            get => _uri;
            protected set => _uri = value;
        }
        /// <summary>
        /// TrySwitchConnection writes this field directly when it rotates the cluster address.
        /// </summary>
        private Uri _uri;

        /// <summary>
        /// Признак того, что соединение - кластерное
        /// </summary>
        public bool IsClusterConnection => _uris != null && _uris.Length > 1;

        /// <summary>
        /// Количество соединений в кластере
        /// </summary>
        public int ClusterConnectionsCount => _uris?.Length ?? 1;
        #endregion


        #region Constructor

        /// <summary>
        /// Инициализирует новый экземпляр авторизации по http
        /// </summary>
        /// <param name="uri">Путь к сервису</param>
        /// <param name="useAuthorization">Необходимо ли использовать авторизацию</param>
        public ScoutHttpConnection(Uri uri, bool useAuthorization)
        {
            this.IsEnabled = true;
            this.Uri = uri;
            this.UseAuthorization = useAuthorization;
            this._locker = new object();
            // Starting in TryConnect lets the first request pass CheckConnection before any
            // session exists.
            this._connectionState = ScoutHttpConnectionState.TryConnect;
            this._inRelogin = false;
            // This stays null when the address is not in a known cluster group.
            _uris = ScoutClusterConnectionKeeper.GetClusterConnectionsOrNull(uri);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Проверка состояния подключения
        /// </summary>
        protected internal bool CheckConnection()
        {
            if (!UseAuthorization)
            {
                return true;
            }

            if (!this.IsEnabled)
            {
                return false;
            }

            // In TryConnect with no relogin running, the request passes at once, so a login
            // request can go out. Otherwise the call waits up to three seconds for the session
            // event. For example, after a failure has set Disconnected and reset the event, this
            // returns false after three seconds unless StartSession or NotifySuccess sets the
            // event.
            return (!_inRelogin && this.ConnectionState == ScoutHttpConnectionState.TryConnect)
                       || this._sessionOpennedEvent.WaitOne(TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Попытака переавторизации
        /// </summary>
        /// <returns>Состояние операции</returns>
        protected internal bool? TryRelogin(out SessionCookie sessionCookie)
        {
            sessionCookie = null;

            try
            {
                // A snapshot of the session reference. If StartSession installs a newer session
                // meanwhile, the reference check fails and the call returns null, meaning another
                // thread has already renewed.
                var session = GetCurrentSession();
                if (!ReferenceEquals(this._currentSession, session))
                {
                    return null;
                }

                if (_inRelogin)
                {
                    return null;
                }

                // The checks are repeated inside the lock, because another thread may have started
                // or finished a relogin between the unlocked checks and acquiring the lock.
                lock (_locker)
                {
                    if (!ReferenceEquals(this._currentSession, session))
                    {
                        return null;
                    }

                    if (_inRelogin)
                    {
                        return null;
                    }

                    _inRelogin = true;
                    ConnectionState = ScoutHttpConnectionState.TryConnect;
                    // With _inRelogin set and the event reset, CheckConnection no longer takes its
                    // TryConnect shortcut, so other requests wait until the new session is opened.
                    _sessionOpennedEvent.Reset();

                    var user = GetCurrentUser();

                    var refreshTokenFunc = RefreshTokenFunc;
                    if (refreshTokenFunc != null)
                    {
                        // A missing current session passes a null refresh token. A reply that is
                        // not both authenticated and authorized starts no session, so the state
                        // stays TryConnect with the event reset.
                        sessionCookie = refreshTokenFunc(session?.RefreshToken);
                        if (sessionCookie != null && sessionCookie.IsAuthenticated && sessionCookie.IsAuthorized)
                        {
                            StartSession(user, sessionCookie);
                        }
                    }
                    else
                    {
                        var repository = RepositoryController.Instance.GetRepository<ILoginRepository>();
                        if (repository == null)
                        {
                            _inRelogin = false;
                            return false;
                        }

                        // On this path the cookie is only returned; this method does not call
                        // StartSession for it.
                        sessionCookie = repository.Login(user);
                    }

                    _inRelogin = false;

                    if (sessionCookie == null)
                    {
                        return false;
                    }

                    // The result is null when another thread handled the renewal, false on a
                    // missing repository, a null cookie or an exception, and otherwise whether the
                    // cookie is both authenticated and authorized.
                    return sessionCookie.IsAuthenticated && sessionCookie.IsAuthorized;
                }
            }
            catch (Exception ex)
            {
                // _inRelogin is cleared on this path too, so an exception thrown by Login does not
                // leave it set.
                _inRelogin = false;
                LogManager.ExceptionLog.ErrorException(ex);
                return false;
            }
        }

        /// <summary>
        /// Извещение о неудачном запросе
        /// </summary>
        /// <param name="description">Описание проблемы</param>
        /// <param name="exception">Возникшее исключение</param>
        /// <param name="statusCode">Код ошибки</param>
        protected internal virtual void NotifyFailure(HttpStatusCode statusCode, Exception exception, string description = null)
        {
            // A failure is ignored without authorization, during a relogin, when the connection is
            // disabled, or in TryConnect, so failures during login do not escalate.
            if (!UseAuthorization)
            {
                return;
            }

            if (_inRelogin)
            {
                return;
            }

            lock (_locker)
            {
                if (this._inRelogin)
                {
                    return;
                }

                if (!this.IsEnabled)
                {
                    return;
                }

                if (ConnectionState == ScoutHttpConnectionState.TryConnect)
                {
                    return;
                }

                // A conflict or a request timeout is handed to the exception policy without
                // changing the state.
                if (statusCode == HttpStatusCode.Conflict)
                {
                    ExceptionPolicy.Instance.HandleException(new ScoutHttpException(this, HttpStatusCode.Conflict));
                    return;
                }

                if (statusCode == HttpStatusCode.RequestTimeout)
                {
                    ExceptionPolicy.Instance.HandleException(new ScoutHttpException(this, HttpStatusCode.RequestTimeout));
                    return;
                }

                this._sessionOpennedEvent.Reset();
                ConnectionState = ScoutHttpConnectionState.Disconnected;

                // Any other status resets the session event and marks the connection Disconnected
                // before this throws to the caller. Later CheckConnection calls then wait up to
                // three seconds.
                throw new ScoutHttpException(this, statusCode, exception, description);
            }
        }

        /// <summary>
        /// Извещение об удачном запросе
        /// </summary>
        protected internal void NotifySuccess()
        {
            // This is an unlocked fast path for the common case. The real transition is rechecked
            // under the lock.
            if (ConnectionState == ScoutHttpConnectionState.Connected)
            {
                return;
            }

            if (_inRelogin)
            {
                return;
            }

            lock (_locker)
            {
                if (this._inRelogin)
                {
                    return;
                }

                // After StopSession, a successful request does not revive the connection; only
                // StartSession does.
                if (!this.IsEnabled)
                {
                    return;
                }

                // Setting the event releases threads waiting in CheckConnection.
                this._sessionOpennedEvent.Set();
                ConnectionState = ScoutHttpConnectionState.Connected;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Вынужденная переавторизация
        /// </summary>
        public void ForcedRelogin()
        {
            SessionCookie session;
            var result = TryRelogin(out session);
            // A rejected login marks the connection Disconnected, so NotifyFailure below reports it.
            if (result == false)
            {
                ConnectionState = ScoutHttpConnectionState.Disconnected;
            }
            // A null cookie can come from a missing repository, an exception or a null reply, and
            // is reported as BadGateway. When TryRelogin returned null because another relogin is
            // running, NotifyFailure returns early because _inRelogin is set. When the state is
            // Disconnected, the call throws a ScoutHttpException.
            if (session == null)
            {
                NotifyFailure(HttpStatusCode.BadGateway, null);
                return;
            }

            // A non-null cookie that was rejected is reported as Unauthorized. A successful
            // renewal reports nothing.
            if (result == false)
            {
                NotifyFailure(HttpStatusCode.Unauthorized, null);
            }
        }

        /// <summary>
        /// Возвращает информацию о текущей активной сессии
        /// </summary>
        public SessionCookie GetCurrentSession()
        {
            return this._currentSession;
        }

        /// <summary>
        /// Возвращает информацию о пользователе
        /// </summary>
        public UserInfo GetCurrentUser()
        {
            return this._currentUser;
        }

        /// <summary>
        /// Начать сессию
        /// </summary>
        /// <param name="user">Информация о пользователе</param>
        /// <param name="session">Открытая сессия</param>
        public void StartSession(UserInfo user, SessionCookie session)
        {
            // A null session is ignored and leaves the state unchanged.
            if (session == null)
            {
                return;
            }

            // While a relogin is in progress, the fields are set without taking _locker. Otherwise
            // they are set under it. Both branches re-enable the connection, even after
            // StopSession.
            if (_inRelogin)
            {
                _currentUser = user;
                _currentSession = session;
                ConnectionState = ScoutHttpConnectionState.Connected;
                IsEnabled = true;
            }
            else
            {
                lock (_locker)
                {
                    _currentUser = user;
                    _currentSession = session;
                    ConnectionState = ScoutHttpConnectionState.Connected;
                    IsEnabled = true;
                }
            }
            // The event is set after the state has moved to Connected, so released waiters see the
            // new session.
            this._sessionOpennedEvent.Set();
        }

        /// <summary>
        /// Начать сессию
        /// </summary>
        /// <param name="sessionId">Открытая сессия</param>
        public void StartSession(string sessionId)
        {
            // This builds a session from an id alone, with no user information.
            var session = new SessionCookie(null)
            {
                SessionId = sessionId,
            };

            StartSession(null, session);
        }

        /// <summary>
        /// Закрыть сессию
        /// </summary>
        public void StopSession()
        {
            lock (_locker)
            {
                // While disabled, CheckConnection returns false, and NotifySuccess and
                // NotifyFailure do nothing until StartSession re-enables the connection.
                this.IsEnabled = false;
                ConnectionState = ScoutHttpConnectionState.Disconnected;
                this._sessionOpennedEvent.Reset();
            }
        }

        #endregion

        #region Private and protected fields

        /// <summary>
        /// Текущая активная сессия
        /// </summary>
        protected SessionCookie _currentSession;

        /// <summary>
        /// Информация о текущем пользователе
        /// </summary>
        protected UserInfo _currentUser;

        /// <summary>
        /// Состояние соединения 
        /// </summary>
        protected ScoutHttpConnectionState _connectionState;

        /// <summary>
        /// Возможность выполнения запроса
        /// </summary>
        protected readonly ManualResetEvent _sessionOpennedEvent = new ManualResetEvent(false);

        /// <summary>
        /// Объект блокировки 
        /// </summary>
        protected readonly object _locker;

        /// <summary>
        /// Признак того, что идет авторизация
        /// </summary>
        protected bool _inRelogin;

        #endregion

        #region Перебор адресов соединения в кластере

        /// <summary>
        /// This holds the address group of the cluster, or null for a single address.
        /// </summary>
        private readonly Uri[] _uris;

        private readonly object _connectionSwitchLocker = new object();
        /// <summary>
        /// This starts at the default minimum time, so the first switch is never throttled.
        /// </summary>
        private DateTime _lastConnectionSwitchTimestampUtc;

        private static readonly TimeSpan MinConnectionSwitchPeriod = TimeSpan.FromSeconds(1);
        internal bool TrySwitchConnection(Uri currentRequestBaseUri)
        {
            // A missing list or a single address means there is nothing to rotate to.
            if (_uris == null || _uris.Length <= 1)
            {
                return false;
            }

            lock (_connectionSwitchLocker)
            {
                // Uri equality compares by value. A caller whose base address no longer matches
                // the current one is told to retry on the address another thread already chose.
                if (currentRequestBaseUri != _uri)
                {
                    return true; // connection has been already switched to other uri by concurrent thread
                }

                var currentTimeUtc = DateTime.UtcNow;
                // At most one switch per second is allowed, so a burst of failing requests does
                // not spin through the list.
                if (currentTimeUtc - _lastConnectionSwitchTimestampUtc < MinConnectionSwitchPeriod)
                {
                    return false; // reject too frequent switching conditions
                }

                // find current connection index and calculate next connection index
                var currentConnectionIndex = 0;
                for (var i = 0; i < _uris.Length; i++)
                {
                    if (_uris[i] == currentRequestBaseUri)
                    {
                        currentConnectionIndex = i;
                        break;
                    }
                }

                // The index wraps around. For example, with two addresses and the current one at
                // index 1, the next index 2 wraps to 0. An address not found in the list counts as
                // index 0, so the switch goes to index 1.
                var nextConnectionIndex = currentConnectionIndex + 1;
                if (nextConnectionIndex >= _uris.Length)
                {
                    nextConnectionIndex = 0;
                }

                // switch connection
                _uri = _uris[nextConnectionIndex];
                _lastConnectionSwitchTimestampUtc = currentTimeUtc;

                return true;
            }
        }

        #endregion
    }

}
