/*
 * Holds the state of a form that creates many terminals at once: serial text, device type,
 * firmware fields, flags, password, configurator access and scope assignment. TryParseSerials
 * turns comma-separated serial text into a list of strings, where each item is a single number or
 * an inclusive range such as 0098-0101. The indexer reports parse errors per property, and IsValid
 * reruns the parse and caches the list that ReadParsedSerials returns. The setters of Serial,
 * SelectedProtocol and CreateUnits call the two callbacks given to the constructor so the owner
 * can revalidate or recheck unit creation. BuildTerminalDto and BuildScopesAssignment turn the
 * current state into a TerminalDto and an ObjectScopesAssignment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;

namespace TerminalTabs
{
	/// <summary>
	/// Представление данных для вкладки настроек группы терминалов.
	/// </summary>
	internal sealed class ExtendedAddManyTerminalsViewModel:ViewModelBase
	{
		/// <summary>
		/// triggerValidation and checkUnitsCreation are called from setters without null checks.
		/// scopeProvider may be null or may return null, which gives an empty scope list.
		/// </summary>
		public ExtendedAddManyTerminalsViewModel(Func<ScopeDto[]> scopeProvider,int scopeId,int companyId,bool isAdmin,Action triggerValidation,Action checkUnitsCreation)
		{
			// Caps end minus begin for one range: 1000 still accepts 1-1001, which is 1001
			// serials.
			MaxSerialRange = 1000;
			_scopeId = scopeId;
			_companyId = companyId;
			IsAdmin = isAdmin;
			_triggerValidation = triggerValidation;
			_checkUnitsCreation = checkUnitsCreation;
			var devices = DeviceTypeModel.Instance.GetDeviceTypes() ?? new DeviceTypeViewModel[0];
			// Device types whose creation is restricted are dropped, and a null result from
			// GetDeviceTypes becomes an empty list.
			this._availableProtocols = devices.Where(viewModel => !DeviceTypeRestrictionsController.Instance.IsDeviceCreationRestricted(viewModel.DeviceType)).ToArray();
			// Runs the SelectedProtocol setter, which already invokes _triggerValidation, so this
			// must come after that field is assigned.
			this.SelectedProtocol = null;
			AvailableConfigAccess = new ObservableCollection<TerminalConfigAccessViewModel>(TerminalConfigAccessViewModel.GetAvailableConfigAccess());
			// Defaults to the first access level, or to null if there is none.
			SelectedConfigAccess = AvailableConfigAccess.FirstOrDefault();
			var scopes=scopeProvider?.Invoke()?? new ScopeDto[0];
			// The company id and the current scope id are the only available scopes; when the two
			// ids are equal, the array holds the same id twice.
			var availableScopes = new List<int>(){_companyId,_scopeId};
			AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes,availableScopes.ToArray(),new int[0],null,true,
				Resources.ExtendedAddManyTerminalsTabViewModel_SelectAllNotificationText);
			SerialTextColor = DefaultSerialColor;
		}

		/// <summary>
		/// Серийные номера терминалов.
		/// </summary>
		public string Serial
		{
			get => _serial;
			set
			{
				if (_serial == value)
				{
					return;
				}
				_serial = value;
				RaisePropertyChanged(nameof(this.Serial));
				// Any edit resets the colour to the default, which clears an error colour set
				// through SerialTextColor.
				SerialTextColor = DefaultSerialColor;
				// Runs after the change notification, so the owner validates against the new text.
				this._triggerValidation();
			}
		}

		/// <summary>
		/// Разобранные серийные номера терминалов.
		/// </summary>
		/// <returns></returns>
		public IReadOnlyList<string> ReadParsedSerials()
		{
			// Returns the list cached by the last IsValid read that parsed successfully. It is
			// null before that, and editing Serial alone does not refresh it.
			return _serials;
		}

		/// <summary>
		/// Получить сериалы терминалов.
		/// </summary>
		/// <returns></returns>
		public ObjectOperationResponse TryParseSerials(out IReadOnlyList<string> serials)
		{
			// serials stays null on every failure path and is assigned only after all items parse.
			serials = null;
			// The capacity is only a hint: each comma item can add up to MaxSerialRange + 1
			// serials, so the list can grow past it.
			List<string> serialsCollection = new List<string>(MaxSerialRange);
			// Whitespace-only text passes this check and then fails below as an invalid serial.
			if (string.IsNullOrEmpty(this.Serial))
			{
				return new ObjectOperationResponse(false,Resources.Validation_EmptyField);
			}
			// Parsing stops at the first bad item. An empty item, such as the one left by the
			// trailing comma in "5,", fails TryParse and rejects the whole input.
			foreach (string ser in Serial.Split(','))
			{
				var splittedSer = ser.Split('-');
				// One hyphen marks an inclusive range, and two or more are rejected. A leading
				// minus, as in "-5", splits into an empty first bound that then fails parsing.
				if (splittedSer.Length > 1)
				{
					if (splittedSer.Length > 2)
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_WrongFormateInputingSerials);
					}
					if (!ulong.TryParse(splittedSer[0],out var begin))
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_InvalidSerial);
					}
					if (!ulong.TryParse(splittedSer[1],out var end))
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_InvalidSerial);
					}
					// The padding width is the length of the longer trimmed bound, so "0098-0101"
					// gives 0098, 0099, 0100, 0101 and "8-10" gives 08, 09, 10.
					int padding = Math.Max(splittedSer[0].Trim().Length,splittedSer[1].Trim().Length);
					if (begin > end)
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_InvalidRange);
					}
					// The subtraction cannot underflow, because begin <= end was checked just
					// before.
					if((end - begin) > (ulong)MaxSerialRange)
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_BigRange);
					}
					// The loop stops once end has been added, before i++ could wrap past
					// ulong.MaxValue.
					for (ulong i = begin; ; i++)
					{
						serialsCollection.Add(i.ToString().PadLeft(padding,'0'));
						if (i == end)
						{
							break;
						}
					}
				}
				else
				{
					if (ulong.TryParse(ser,out _))
					{
						// Single serials are kept as typed without the surrounding spaces that
						// ulong.TryParse accepted, unlike range bounds, which are re-rendered from numbers.
						serialsCollection.Add(ser.Trim());
					}
					else
					{
						return new ObjectOperationResponse(false,Resources.AddTerminalsViewModel_InvalidSerial);
					}
				}
			}

			// Duplicates from overlapping ranges or repeated items are kept.
			serials = serialsCollection;
			return new ObjectOperationResponse(true); ;
		}

		/// <summary>
		/// Ревизия выбранного типа устройства.
		/// </summary>
		public string DeviceRevision
		{
			get => _deviceRevision;
			set
			{
				if (_deviceRevision==value)
				{
					return;
				}
				_deviceRevision = value;
				RaisePropertyChanged(nameof(this.DeviceRevision));
			}
		}

		/// <summary>
		/// Версия прошивки.
		/// </summary>
		public string FirmwareVersion
		{
			get => _firmwareVersion;
			set
			{
				if (_firmwareVersion == value)
				{
					return;
				}
				_firmwareVersion = value;
				RaisePropertyChanged(nameof(this.FirmwareVersion));
			}
		}

		/// <summary>
		/// выбранный тип устройства.
		/// </summary>
		public DeviceTypeViewModel SelectedProtocol
		{
			get => _selectedProtocol;
			set
			{
				// There is no equality check, so every assignment, including null, raises
				// notifications and triggers validation. Choosing a type clears the firmware
				// version and revision; assigning null leaves them, and IsShowAutoUpdateFirmware,
				// as they were.
				_selectedProtocol = value;
				if (_selectedProtocol != null)
				{
					FirmwareVersion = null;
					DeviceRevision = null;
					// Only the visibility follows the chosen type; EnableAutoUpdateFirmware keeps
					// its value.
					IsShowAutoUpdateFirmware = _selectedProtocol.DeviceType.IsSupportAutoUpdate();
				}
				this.RaisePropertyChanged(nameof(SelectedProtocol));
				// CanChangeFirmwareInformation is derived from SelectedProtocol and has no setter,
				// so its notification has to be raised here.
				this.RaisePropertyChanged(nameof(this.CanChangeFirmwareInformation));
				this._triggerValidation.Invoke();
			}
		}

		/// <summary>
		/// Доступные типы устрйоств.
		/// </summary>
		public DeviceTypeViewModel[] AvailableProtocols
		{
			get => _availableProtocols;
		}

		/// <summary>
		/// Можно ли редактировать информацию о параметрах прошивки.
		/// </summary>
		public bool CanChangeFirmwareInformation
		{
			get => this.SelectedProtocol != null;
		}

		/// <summary>
		/// Можно ли менять логирование.
		/// </summary>
		public bool CanChangeEnableLog
		{
			// Fixed at construction: IsAdmin has a private setter and raises no notification.
			get => this.IsAdmin;
		}

		/// <summary>
		/// Пароль шифрования.
		/// </summary>
		public string Password
		{
			get => _password;
			set
			{
				// With no equality check, the value echoed back by the view's PasswordChanged
				// handler still raises a notification.
				_password = value;
				RaisePropertyChanged(nameof(this.Password));
			}
		}

		/// <summary>
		/// Включить логирование.
		/// </summary>
		public bool EnableLog
		{
			get => _enableLog;
			set
			{
				if (_enableLog == value)
				{
					return;
				}
				_enableLog = value;
				RaisePropertyChanged(nameof(this.EnableLog));
			}
		}

		/// <summary>
		/// Включить автообновление прошивки.
		/// </summary>
		public bool EnableAutoUpdateFirmware
		{
			get => _enableAutoUpdateFirmware;
			set
			{
				if (_enableAutoUpdateFirmware == value)
				{
					return;
				}
				_enableAutoUpdateFirmware = value;
				RaisePropertyChanged(nameof(this.EnableAutoUpdateFirmware));
			}
		}

		/// <summary>
		/// Запретить прием данных на терминал.
		/// </summary>
		public bool ForbidDataReceive
		{
			get => _forbidDataReceive;
			set
			{
				if (_forbidDataReceive == value)
				{
					return;
				}
				_forbidDataReceive = value;
				RaisePropertyChanged(nameof(this.ForbidDataReceive));
			}
		}

		/// <summary>
		/// Показывать ли параметры автообновления прошивки.
		/// </summary>
		public bool IsShowAutoUpdateFirmware
		{
			get { return _isShowAutoUpdateFirmware; }
			set
			{
				_isShowAutoUpdateFirmware = value;
				this.RaisePropertyChanged(nameof(this.IsShowAutoUpdateFirmware));
			}
		}

		/// <summary>
		/// Создавать ли юнит с данным именем.
		/// </summary>
		public bool CreateUnits
		{
			get => this._createUnits;
			set
			{
				if (this._createUnits == value)
				{
					return;
				}
				this._createUnits = value;
				RaisePropertyChanged(nameof(CreateUnits));
				// Runs only when the flag actually changes, after the notification.
				this._checkUnitsCreation();
			}
		}

		/// <inheritdoc cref="AvailableConfigAccess"/>
		private TerminalConfigAccessViewModel _selectedConfigAccess;

		/// <summary>
		/// Область видимости.
		/// </summary>
		public ScopeAccessRightAssignmentViewModel AccessViewModel
		{
			get => _accessViewModel;
			private set
			{
				_accessViewModel = value;
				RaisePropertyChanged(nameof(AccessViewModel));
			}
		}

		/// <inheritdoc cref="AvailableConfigAccess"/>
		public ObservableCollection<TerminalConfigAccessViewModel> AvailableConfigAccess { get; }

		/// <summary>
		/// Уровень доступа к конфигуратору
		/// </summary>
		public TerminalConfigAccessViewModel SelectedConfigAccess
		{
			get { return _selectedConfigAccess; }
			set
			{
				_selectedConfigAccess = value;
				this.RaisePropertyChanged(nameof(this.SelectedConfigAccess));
			}
		}
		private bool _isAdmin;
		/// <summary>
		/// Является ли администратором.
		/// </summary>
		public bool IsAdmin
		{
			get { return _isAdmin; }
			private set { _isAdmin = value; }
		}

		public Color SerialTextColor
		{
			get => _serialTextColor;
			set
			{
				if (value.Equals(_serialTextColor))
				{
					return;
				}
				_serialTextColor = value;
				RaisePropertyChanged(nameof(this.SerialTextColor));
			}
		}

		/// <summary>
		/// Validation message per bound property; an empty string means valid. For Serial it reruns
		/// the full parse on each query but leaves the cached list unchanged.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				if (columnName == nameof(Serial))
				{
					var res = TryParseSerials(out var serials);
					// ObjectOperationResponse is tested as a bool here and in IsValid, through its
					// conversion to the success flag.
					if (!res)
					{
						return res.ErrorText;
					}
				}
				if (columnName == nameof(SelectedProtocol))
				{
					if (SelectedProtocol == null)
					{
						return Resources.Validation_EmptyField;
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Checks the device type first and then the serials. The parsed list is cached even when
		/// AccessViewModel turns out null, so callers must read IsValid before ReadParsedSerials.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				if (SelectedProtocol == null)
				{
					return false;
				}

				var response = TryParseSerials(out var serials);
				if (!response)
				{
					// The failed response converts to false.
					return response;
				}
				_serials = serials;
				return this.AccessViewModel != null;
			}
		}

		/// <summary>
		/// Цвет надписи серийного номера.
		/// </summary>
		public readonly Color DefaultSerialColor = Colors.Black;

		/// <summary>
		/// Цвет надписи серийного номера при ошибке.
		/// </summary>
		public readonly Color ErrorSerialColor = Colors.Red;

		/// <summary>
		/// Максимальное количество прибиндинговых терминалов за один раз.
		/// </summary>
		public readonly int MaxSerialRange;

		/// <summary>
		/// Used only to seed the available scopes, while _companyId is also copied into the built
		/// TerminalDto.
		/// </summary>
		private readonly int _scopeId;
		private readonly int _companyId;
		/// <summary>
		/// Область видимости.
		/// </summary>
		private ScopeAccessRightAssignmentViewModel _accessViewModel;
		private readonly Action _triggerValidation;
		private readonly Action _checkUnitsCreation;
		private string _serial;
		private IReadOnlyList<string> _serials;
		private string _deviceRevision;
		private string _firmwareVersion;
		private DeviceTypeViewModel _selectedProtocol;
		private readonly DeviceTypeViewModel[] _availableProtocols;
		private string _password;
		private bool _enableLog = false;
		private bool _enableAutoUpdateFirmware=false;
		private bool _forbidDataReceive=false;
		private bool _isShowAutoUpdateFirmware;
		private bool _createUnits;
		private Color _serialTextColor;

		/// <summary>
		/// Получить выбранные области видимости.
		/// </summary>
		/// <returns></returns>
		public ObjectScopesAssignment BuildScopesAssignment()
		{
			if (this.AccessViewModel == null)
			{
				return null;
			}
			// Falls back to id 0 with empty arrays when GetScopesAssignment returns null. The null
			// branch above cannot be taken, because the constructor always assigns AccessViewModel
			// and its setter is private.
			return this.AccessViewModel.GetScopesAssignment(0) ??
				new ObjectScopesAssignment(0,new int[0],new int[0]);
		}

		/// <summary>
		/// Получить терминал.
		/// </summary>
		/// <returns></returns>
		public TerminalDto BuildTerminalDto()
		{
			// The device id string is empty and no serial is set here. ScoutOpen is used only when
			// no protocol is selected, configurator access falls back to Unknown, and Role is
			// always User.
			return new TerminalDto
			{
				CompanyId = _companyId,
				DeviceId = new Scout.Infrastructure.Devices.DeviceId(string.Empty,
					SelectedProtocol?.DeviceType ?? Scout.Plugins.Core.CoreDevices.ScoutDevices.ScoutOpen),
				EnableLog = EnableLog,
				Password = Password,
				FirmwareVersion = FirmwareVersion,
				DeviceRevision = DeviceRevision,
				ConfiguratorAccessType = SelectedConfigAccess?.ConfigAccessType ?? TerminalConfigAccessType.Unknown,
				Role = PositionRole.User,
				EnableAutoUpdateFirmware = EnableAutoUpdateFirmware,
				ForbidDataReceive = ForbidDataReceive
			};
		}
	}
}
