/*
 * Runs a login dialog that authenticates against a user-entered server address through a
 * KerberosAuthenticator, then opens a session on the application server named in the reply. The
 * constructor builds the culture and time zone lists, then restores recent addresses, the time
 * zone and the culture from a local settings file chosen by client type, and preselects the first
 * address. TryLogin runs Authenticate on a background AsyncWorker. Its callback shows an error,
 * offers or forces an update, or records the address, starts the app server session, saves
 * settings and raises Completed with true. Accepting an update downloads an updater, writes a
 * restart script, launches it and exits the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Media.Imaging;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Client.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.TimeZone;
using Scout.Plugins.Core.Client.Login.Authenticators;
using Scout.Plugins.Core.Client.Login.LocalSettings;
using Scout.Plugins.Core.Client.Login.Properties;
using Scout.Plugins.Core.Client.Login.Update;
using Scout.Plugins.Core.CoreHttpRepositories;
using Scout.Plugins.Core.Sensors;
// System.Data, used here for NoNullAllowedException, has an UpdateStatus too.
using UpdateStatus = Scout.Infrastructure.Authorization.Updates.UpdateStatus;

namespace Scout.Plugins.Core.Client.Login {
	/// <summary>
	/// Viewmodel for login views.
	/// </summary>
	public class LoginViewModelWithoutCredentials : ViewModelBase, IDialog {
		/// <summary>Gets the client type.</summary>
		public Guid ClientType { get; }

		/// <summary>
		/// Set once in the constructor from ClientType and read by both LoadSettings and
		/// SaveSettigns, so it must be assigned before LoadSettings runs.
		/// </summary>
		private readonly string _clientSettingsKeyName;

		[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "This is not a static holder type")]
		public override bool IsBusy {
			get { return base.IsBusy; }
			set {
				// CanExecuteLoginCommand reads IsBusy, so every change re-evaluates the login
				// button.
				base.IsBusy = value;
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		#region Setup

		/// <summary>
		/// Order matters here: LoginCommand must exist before anything sets HostUrl, IsBusy or
		/// IsLoginInProgress, because their setters call it. AvailableCultures, the settings key
		/// and AvaliableHostUrls must all exist before LoadSettings uses them.
		/// </summary>
		public LoginViewModelWithoutCredentials(Guid clientType, string[] appServerUris) {
			AvailableTimeZones = new ObservableCollection<ScoutTimeZoneInfo>();
			// Entry order matters: when no saved culture matches, LoadSettings falls back to the
			// first entry, Russian.
			AvailableCultures = new ObservableCollection<CultureViewModel>{
				new CultureViewModel { 
					CultureInfo = CreateCultureInfo("ru-RU"),
					FlagImage = new BitmapImage(new Uri("./Resources/fl_ru.png", UriKind.Relative)) ,
					Name = Resources.LoginViewModel_FlagName_Russian
				},
				new CultureViewModel {
					CultureInfo = CreateCultureInfo("en-US"),
					FlagImage = new BitmapImage(new Uri("./Resources/fl_eng.png", UriKind.Relative)),
					Name = Resources.LoginViewModel_FlagName_English
				}
			};

			ClientType = clientType;
			_clientSettingsKeyName = GetClientSettingsKeyName(ClientType);

			LoginCommand = new DelegateCommand(TryLogin, CanExecuteLoginCommand);
			ExitCommand = new DelegateCommand(Exit);

	

			// Fills AvailableTimeZones first so that LoadSettings can match the saved Olson id
			// against it.
			LoadTimeZoneList();
			AvaliableHostUrls = new ObservableCollection<string>();

			LoadSettings(appServerUris);

		}

		/// <summary>
		/// Each of the three known application ids gets its own settings file, and any other id
		/// shares the single fallback file.
		/// </summary>
		private string GetClientSettingsKeyName(Guid clientTypeId) {
			if(clientTypeId == ScoutApplicationId.ManagerId)
				return "Login_Manager.dat";
			if(clientTypeId == ScoutApplicationId.StudioId)
				return "Login_Studio.dat";
			if(clientTypeId == ScoutApplicationId.SilverstudioId)
				return "Login_Silverstudio.dat";

			return "Login_Unknown-client-type.dat";
		}
		/// <summary>
		/// Rebuilds the zone list sorted by UTC offset. The selection is the controller's current
		/// zone if listed, else the first zone. A zone selected before the call wins if it is still
		/// listed. For example, if Europe/Berlin was selected and the controller reports
		/// Europe/Moscow, Berlin stays selected after the reload. With no controller, the list is
		/// empty and SelectedTimeZone becomes null.
		/// </summary>
		public void LoadTimeZoneList() {
			string tmpZoneId = null;
			if(SelectedTimeZone?.OlsonId != null) {
				tmpZoneId = SelectedTimeZone.OlsonId;
			}

			TimeZoneController.Instance?.UpdateTimeZones();
			ScoutTimeZoneInfo[] Ta = TimeZoneController.Instance?.GetTimeZones() ?? new ScoutTimeZoneInfo[0];

			//Sorting zones by UTC Offset
			Ta = Ta.OrderBy(tz => tz.UtcOffset).ToArray();

			// The collection is replaced rather than cleared, and the property setter raises
			// nothing, so the explicit change notification below is what refreshes bindings.
			AvailableTimeZones = new ObservableCollection<ScoutTimeZoneInfo>(Ta);
			RaisePropertyChanged("AvailableTimeZones");
			ScoutTimeZoneInfo currentTimeZone = TimeZoneController.Instance?.GetCurrentTimeZone();
			if(currentTimeZone == null || !AvailableTimeZones.Any(zone => zone != null && zone.OlsonId == currentTimeZone.OlsonId)) {
				SelectedTimeZone = AvailableTimeZones.FirstOrDefault();
			} else {
				SelectedTimeZone = AvailableTimeZones.FirstOrDefault(zone => zone != null && zone.OlsonId == currentTimeZone.OlsonId);
			}
			//User could already set TimeZoneController from remote session
			// In this case, the TimeZone info should not be changed and last change is taken
			if(tmpZoneId != null) {
				ScoutTimeZoneInfo setTimeZone = AvailableTimeZones.FirstOrDefault(zone => zone != null && zone.OlsonId == tmpZoneId);
				if(setTimeZone != null) {
					SelectedTimeZone = setTimeZone;
				}
			}
		}

		#endregion Setup

		#region State

		private string _hostUrl;

		/// <summary>
		/// Gets or sets the Url of the application server to login at.
		/// </summary>
		
		public string HostUrl {
			get { return _hostUrl; }
			// CanExecuteLoginCommand depends on HostUrl, so the command is re-evaluated on every
			// assignment, including the scheme prefix added in TryLogin.
			set {
				_hostUrl = value;
				RaisePropertyChanged("HostUrl");
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		public string AppServerUrl { get; private set; }

		public ScoutHttpConnection Connection { get; private set; }

		public IAuthenticator Authenticator { get; private set; }

		public ScoutHttpConnection AppServerConnection { get; private set; }

		#endregion State

		#region Error Handling

		public bool IsErrorVisible {
			// Derived only from the message text, so setting LoginErrorMessage to empty, as
			// TryLogin does before each attempt, hides the error.
			get { return !string.IsNullOrEmpty(_loginErrorMessage); }
		}

		private string _loginErrorMessage;

		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Error", Justification = "Error is the reasonable part of this property's name.")]
		public string LoginErrorMessage {
			get { return _loginErrorMessage; }
			set {
				_loginErrorMessage = value;
				RaisePropertyChanged("LoginErrorMessage");
				RaisePropertyChanged("IsErrorVisible");
			}
		}

		#endregion Error Handling

		#region State Blocking

		private string _blockingDescription;

		/// <summary>
		/// Gets or sets the blocking description.
		/// </summary>
		/// <value>The blocking description.</value>

		public string BlockingDescription {
			get { return _blockingDescription; }
			set {
				_blockingDescription = value;
				RaisePropertyChanged("BlockingDescription");
				RaisePropertyChanged("IsErrorVisible");
			}
		}

		#endregion State Blocking

		#region AvaliableHostUrls

		private ObservableCollection<string> _hostUrls;

		/// <summary>
		/// Newest-first history of server addresses, reordered after each successful login and
		/// capped at ten entries there.
		/// </summary>
		public ObservableCollection<string> AvaliableHostUrls {
			get { return _hostUrls; }
			set { _hostUrls = value; }
		}

		#endregion

		#region AvailableTimeZones

		private ObservableCollection<ScoutTimeZoneInfo> _availableTimeZones;

		public ObservableCollection<ScoutTimeZoneInfo> AvailableTimeZones {
			get { return _availableTimeZones; }
			set { _availableTimeZones = value; }
		}

		private ScoutTimeZoneInfo _selectedTimeZone;
		public ScoutTimeZoneInfo SelectedTimeZone {
			get { return _selectedTimeZone; }
			set {
				_selectedTimeZone = value;
				RaisePropertyChanged("SelectedTimeZone");
			}
		}

		#endregion

		#region IsOpened

		private bool _isOpened;

		public bool IsOpened {
			get { return _isOpened; }
			set {
				_isOpened = value;
				RaisePropertyChanged("IsOpened");
			}
		}

		#endregion

		#region IsLoginInProgress

		private bool _isLoginInProgress;

		/// <summary>
		/// Whether the login viewmodel is in progress to run its login command.
		/// </summary>
		public bool IsLoginInProgress {
			get { return _isLoginInProgress; }
			// Raises no PropertyChanged; it only re-evaluates the login command, which is disabled
			// while this flag is set.
			set {
				_isLoginInProgress = value;
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		#endregion IsLoginInProgress

		#region Login Command

		/// <summary>
		/// Gets the command used for sending the password to the server.
		/// </summary>
		public DelegateCommand LoginCommand { get; }

		/// <summary>
		/// Enabled only for a non-blank address with no space characters while neither flag is set;
		/// for example, "host :8080" keeps the button disabled.
		/// </summary>
		private bool CanExecuteLoginCommand() { return !string.IsNullOrWhiteSpace(HostUrl) && !string.IsNullOrEmpty(HostUrl) && !HostUrl.Contains(" ") && !IsBusy && !IsLoginInProgress; }

		#endregion Login Command

		#region Exit Command

		/// <summary>
		/// Gets the command used for exiting the application.
		/// </summary>
		public DelegateCommand ExitCommand { get; }

		public void Exit() {
			// Completed is raised with false before the process terminates with exit code 0.
			Completed?.Invoke(this, new DialogResultEventArgs(false));
			Environment.Exit(0);
		}

		#endregion Exit Command

		#region Login Command Implementation

		public void TryLogin() {
			// An empty address is rejected before any connection or flag change.
			if(string.IsNullOrEmpty(HostUrl)) {
				LoginErrorMessage = Resources.Validation_ServerAddressEmptyError;
				return;
			}

			if(!HostUrl.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) && !HostUrl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				HostUrl = "http://" + HostUrl;

			Uri hostUri;
			if(!Uri.TryCreate(HostUrl, UriKind.Absolute, out hostUri)) {
				LoginErrorMessage = Scout.Infrastructure.Client.Properties.Resources.HttpStatus_Unavailable;
				return;
			}

			// A new connection and authenticator are built for the login host on each attempt.
			Connection = new ScoutHttpConnection(hostUri, false);

			//Start Login operation
			Authenticator = new KerberosAuthenticator(Connection.Uri, ClientType);

			// Both flags are set before the worker starts, so LoginCommand stays disabled until
			// the callback clears them.
			IsBusy = true;
			LoginErrorMessage = string.Empty;
			IsLoginInProgress = true;

			RequestActiveDirectoryLogin(SelectedTimeZone, result => {
				// The flags are cleared first so the command becomes usable again on every outcome
				// below.
				IsLoginInProgress = false;
				IsBusy = false;

				// Null means Authenticate threw or no authenticator was set, and is shown as
				// server unavailable.
				if(result == null) {
					LoginErrorMessage = Scout.Infrastructure.Client.Properties.Resources.HttpStatus_Unavailable;
					return;
				}

				if(!result.IsAuthenticated) {
					LoginErrorMessage = Scout.Infrastructure.Client.Properties.Resources.HttpStatus_UnauthorizedWithoutUsername;
					BlockingDescription = result.BlockingDescription;
					return;
				}

				string hostUrl;
				// Authenticated but not authorized. UpdateRequired opens a forced update dialog
				// whose closing exits the app. UpdateAvailable also needs ClientInfo; accepting it
				// runs UpdateApplication, and declining exits. Any other case shows the
				// unauthorized message.
				if(!result.IsAuthorized) {
					if(result.UpdatesInfo != null && result.UpdatesInfo.Status == UpdateStatus.UpdateRequired) {
						var updateModel = new UpdateViewModel(ClientType,
							VersionHelper.CurrentExeVersion,
							result.UpdatesInfo.Version);

						DialogHelper.ShowWindow(new UpdateView { Model = updateModel }, updateModel, UpdatesRequired_Callback);

						LoginErrorMessage = Resources.Authorization_UpdatesRequiredError;
					} else if((result.UpdatesInfo != null && result.ClientInfo != null) && result.UpdatesInfo.Status == UpdateStatus.UpdateAvailable) {
						var updateModel = new UpdateViewModel(result.UpdatesInfo.Version);

						DialogHelper.ShowWindow(new UpdateView { Model = updateModel }, updateModel, dialogResult => {
							if(dialogResult.GetValueOrDefault(false) == true) {
								IsBusy = true;
								UpdateApplication(new ClientInfo {
									ClientApplicationId = result.ClientInfo.ClientApplicationId,
									Version = result.UpdatesInfo.Version
								});
							} else {
								Exit();
							}
						});

						LoginErrorMessage = Resources.Authorization_UpdatesRequiredError;
					} else {
						LoginErrorMessage = Scout.Infrastructure.Client.Properties.Resources.HttpStatus_UnauthorizedWithoutUsername;
					}

					return;
				}

				// Moves the address to the front of the history: with [b, a, c] and a successful
				// login to a, the list becomes [a, b, c]. HostUrl is then restored from the copy
				// taken before the list was edited.
				hostUrl = HostUrl;
				if(AvaliableHostUrls.Contains(hostUrl))
					AvaliableHostUrls.Remove(hostUrl);

				AvaliableHostUrls.Insert(0, hostUrl);
				HostUrl = hostUrl;
				AppServerUrl = result.AppServerHostUrl;
				AppServerConnection = new ScoutHttpConnection(new Uri(AppServerUrl), true);

				// The session is started from the authentication result, and token refresh is
				// delegated to the same authenticator that produced it.
				AppServerConnection.StartSession(new UserInfo { ClientInfo = result.ClientInfo }, result);
				AppServerConnection.RefreshTokenFunc = Authenticator.RefreshToken;

				// Drops entries from the end, the oldest, until at most ten remain.
				while(AvaliableHostUrls.Count > 10) {
					AvaliableHostUrls.RemoveAt(AvaliableHostUrls.Count - 1);
				}


				// Settings are saved before Completed is raised, so the history, zone and culture
				// persist for the next start.
				SaveSettigns();

				Completed?.Invoke(this, new DialogResultEventArgs(true));
			});
		}

		private void UpdatesRequired_Callback(bool? dialogResult) {
			Exit();
		}

		private void UpdateApplication(ClientInfo clientInfo) {
			RequestDistributive(clientInfo, distrib => {
				// A missing or empty download shows a message and exits when it is dismissed.
				if(distrib == null || distrib.Data == null || distrib.Data.Length == 0) {
					DialogHelper.ShowMessage(Resources.LoginViewModel_UpdateApplication_, Resources.LoginViewModel_UpdateApplication_ApplicationUpdate, Scout.Infrastructure.Client.Dialog.Message.MessageButtons.Ok, flag => Exit());
					return;
				}

				//save full updater file
				var fileName = string.Format((distrib.ClientInfo?.ClientApplicationId == ScoutApplicationId.ManagerId) ? "Scout Admin 2 Updater v.{0}.exe" : "Scout Silverstudio 2 Updater v.{0}.exe", distrib.ClientInfo?.Version);
				// The updater is written to the current directory, replacing any file with the
				// same name.
				var path = Path.Combine(Environment.CurrentDirectory, fileName);
				if(File.Exists(path))
					File.Delete(path);

				File.WriteAllBytes(path, distrib.Data);

				//create cmd-file with restart script
				var location = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);

				// This exception is thrown inside the callback, after the updater file has already
				// been written.
				if(location == null)
					throw new NoNullAllowedException();

				var script = new StringBuilder();
				// The script loops until the "Updater_Obsolete" folder under the entry assembly's
				// directory can no longer be found. It then runs the updater with that directory
				// as its argument, and finally deletes itself through "%~0".
				script.AppendFormat(
				@":Repeat{0}",
				Environment.NewLine);
				script.AppendFormat(
				@"	rd ""{0}""{1}" +
				@"	if exist ""{0}"" goto Repeat{1}",
				Path.Combine(location, "Updater_Obsolete"),
				Environment.NewLine);
				// The updater name is relative; the child cmd.exe inherits this process's working
				// directory, where the file was written.
				script.AppendFormat(
				@"""{0}"" {1}{2}",
				fileName,
				location,
				Environment.NewLine);
				script.AppendFormat(
				@"del ""%~0"" /q");

				var cmd = Path.Combine(Environment.CurrentDirectory, "restartUpdater.cmd");
				if(File.Exists(cmd))
					File.Delete(cmd);

				File.WriteAllText(cmd, script.ToString());

				// The script runs in a hidden cmd.exe, and this process then exits through Exit,
				// which raises Completed with false first.
				System.Diagnostics.Process.Start(new ProcessStartInfo() {
					FileName = "cmd.exe",
					Arguments = "/C call \"" + cmd + "\"",
					CreateNoWindow = true,
					UseShellExecute = false
				});

				//exit
				Exit();
			});
		}

		private void RequestDistributive(ClientInfo clientInfo, Action<Distributive> callback) {
			// Any exception is handed to ExceptionPolicy and yields null, which UpdateApplication
			// treats as a failed download.
			new AsyncWorker<Distributive>(() => {
				Distributive result;
				try {
					// Downloads through the login host's Connection, not AppServerConnection.
					var repository = new HttpLoginRepository(Connection);
					result = repository.GetDistributive(clientInfo);
				} catch(Exception ex) {
					ExceptionPolicy.Instance?.HandleException(ex);
					return null;
				}

				return result;
			}, true).GetResult(callback);
		}

		#endregion Login Command Implementation

		#region Update Error if Field is Empty

		/// <summary>Gets error string from property <see cref="HostUrl"/> (if `columnName` specified).</summary>
		/// <param name="columnName">Property name for validation.</param>
		/// <returns>If no field error - empty string, otherwise - error string.</returns>
		public override string this[string columnName] {
			get {
				// Only HostUrl is validated: null or empty returns the empty-field error, and an
				// address with a space returns the spaces error. Any other column returns an empty
				// string, meaning no error.
				if(columnName == "HostUrl") {
					if(string.IsNullOrEmpty(HostUrl)) {
						return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
					}
					if(HostUrl.Contains(" ")) {
						return Resources.LoginViewModel_HostUrlMustExcludeSpaces;
					}
					if(string.IsNullOrEmpty(HostUrl))
						return Scout.Infrastructure.Client.Properties.Resources.Validation_MustBeSpecifiedError;
				}
				return string.Empty;
			}
		}

		#endregion

		#region IDialog Members

		public event EventHandler<DialogResultEventArgs> Completed;

		/// <summary>Configuration for header in dialog window.</summary>
		public DialogHeaderSettings HeaderSettings {
			// The title combines the window title, the version label and the running executable's
			// version, and a new settings object is built on every read.
			get { return new DialogHeaderSettings(string.Format("{0}    {1}  {2}", Resources.LoginWindow_ExplorerTitle, Resources.LoginWindow_VersionText, VersionHelper.CurrentExeVersion)) { CanClose = false }; }
		}

		/// <summary>Configuration for footer in dialog window.</summary>
		public DialogFooterSettings FooterSettings {
			get {
				// Built anew on each read; the first button is bound to LoginCommand, so it
				// follows CanExecuteLoginCommand.
				var result = new DialogFooterSettings(new[]
				{
					new DialogButton
						{
							Command = LoginCommand,
							Icon = new DialogIcon(new Uri("./Resources/Ok.png", UriKind.Relative), 16, 16),
							Text = Resources.LoginWindow_LoginCommand
						},
					new DialogButton
						{
							Command = ExitCommand,
							Icon = new DialogIcon(new Uri("./Resources/Exit.png", UriKind.Relative), 16, 16),
							Text = Resources.LoginWindow_ExitCommand
						}
				});
				return result;
			}
		}

		#endregion

		#region sending to SERVER
		private void RequestLogin(string login, string password, ScoutTimeZoneInfo timeZone, Action<SessionCookie> callback) {
			// Sends the login and password together with this client's type and executable
			// version, adding the zone's Olson id only when a zone is given.
			var userInfo = new UserInfo(login, password) {
				ClientInfo = new ClientInfo {
					ClientApplicationId = ClientType,
					Version = VersionHelper.CurrentExeVersion
				}
			};

			if(timeZone != null)
				userInfo.TimeZoneOlsonId = timeZone.OlsonId;

			new AsyncWorker<SessionCookie>(() => {
				SessionCookie result;
				try {
					// Without a connection the request yields null instead of throwing.
					if(Connection == null)
						return null;

					var reposotory = new HttpLoginRepository(Connection);
					result = reposotory.Login(userInfo);
				} catch(ScoutHttpException) {
					result = null;
				} catch(Exception ex) {
					ExceptionPolicy.Instance?.HandleException(ex);
					result = null;
				}

				return result;
			}, true).GetResult(callback);
		}

		private void RequestActiveDirectoryLogin(ScoutTimeZoneInfo timeZone, Action<SessionCookie> callback) {
			new AsyncWorker<SessionCookie>(() => {
				SessionCookie result;
				try {
					// A null Authenticator yields a null result, which TryLogin's callback shows
					// as server unavailable.
					result = Authenticator?.Authenticate(timeZone);
				} catch(ScoutHttpException) {
					result = null;
				} catch(Exception ex) {
					ExceptionPolicy.Instance?.HandleException(ex);
					result = null;
				}

				return result;
			}, true).GetResult(callback);
		}
		#endregion SERVER
		#region Save connections
		private void SaveSettigns() {
			// Stores the history in its current newest-first order; the zone and culture are
			// stored as null when nothing is selected.
			var settings = new LoginLocalSettings {
				RecentConnections = AvaliableHostUrls.ToArray(),
				TimeZoneOlsonId = SelectedTimeZone?.OlsonId,
				Culture = SelectedCulture?.Name
			};

			LocalSettingsManager.Instance?.Save(settings, _clientSettingsKeyName);
		}

		private void LoadSettings(string[] appServerUris) {
			// Steps: match the saved zone, then append saved addresses not already listed, then
			// apply the saved culture (matched by Name) or the first culture. After that the zone
			// list is reloaded, and addresses passed to the constructor are appended. For example,
			// saved [a, b] and arguments [b, c] give [a, b, c], with HostUrl set to a.
			LoginLocalSettings settings = LocalSettingsManager.Instance?.Load(_clientSettingsKeyName);

			if(settings != null) {
				var recentTimeZoneId = settings.TimeZoneOlsonId;
				if(!string.IsNullOrEmpty(recentTimeZoneId)) {
					var item = AvailableTimeZones.FirstOrDefault(zone => zone?.OlsonId == recentTimeZoneId);
					if(item != null)
						SelectedTimeZone = item;
				}

				var recentConnections = settings.RecentConnections?.Where(recentConnection => !AvaliableHostUrls.Contains(recentConnection));

				foreach(var recentConnection in recentConnections ?? new List<string>(0))
					AvaliableHostUrls.Add(recentConnection);

				var culture = AvailableCultures.FirstOrDefault(item => item?.Name == settings.Culture) ?? AvailableCultures.FirstOrDefault();
				if(culture != null)
					ApplyCulture(culture);
			} else {
				var culture = AvailableCultures.FirstOrDefault();
				if(culture != null)
					ApplyCulture(culture);
			}

			// Reloading keeps the zone chosen above, because LoadTimeZoneList reselects a
			// previously selected zone that is still listed.
			LoadTimeZoneList();

			foreach(var appServerUri in appServerUris) {
				if(!string.IsNullOrEmpty(appServerUri) && !AvaliableHostUrls.Contains(appServerUri))
					AvaliableHostUrls.Add(appServerUri);
			}

			// With an empty history HostUrl stays null, leaving the login command disabled.
			if(AvaliableHostUrls.Count > 0)
				HostUrl = AvaliableHostUrls[0];
		}
		#endregion Save connections
		#region Languages
		public ObservableCollection<CultureViewModel> AvailableCultures { get; }

		private CultureViewModel _selectedCulture;
		public CultureViewModel SelectedCulture {
			get { return _selectedCulture; }
			set {
				if(ReferenceEquals(_selectedCulture, value))
					return; //If the value is not changed, return (onCulture procedure is slow, eliminate the extra calls)

				_selectedCulture = value;
				RaisePropertyChanged("SelectedCulture");
				// Only user selections go through this setter; ApplyCulture writes the field
				// directly, so loading settings does not set IsChanged.
				IsChanged = true;

				//Apply culture
				if(value != null)
					ApplyCulture(value);
			}
		}

		private void ApplyCulture(CultureViewModel value) {
			// The field is written directly rather than through SelectedCulture, which skips the
			// setter's IsChanged flag and its second ApplyCulture call.
			_selectedCulture = value;

			GlobalizationController.Instance?.SetCulture(value.CultureInfo);
			GlobalizationController.Instance?.SetUiCulture(value.CultureInfo);

			// Reloading the zones keeps the current selection, and sensors are updated after the
			// culture has changed.
			LoadTimeZoneList();
			SensorManager.Instance.Update();

			RaisePropertyChanged("SelectedCulture");
		}

		private static CultureInfo CreateCultureInfo(string name) {
			// Monday as the first day plus the first-four-day-week rule gives ISO 8601 week
			// numbering for both cultures, overriding their defaults.
			return new CultureInfo(name) { DateTimeFormat = {
				FirstDayOfWeek = DayOfWeek.Monday,
				CalendarWeekRule = CalendarWeekRule.FirstFourDayWeek
			} };
		}
		#endregion Languages
	}
}
