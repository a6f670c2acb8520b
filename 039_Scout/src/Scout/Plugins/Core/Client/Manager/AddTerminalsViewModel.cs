/*
 * A view model for adding many terminals at once: it collects a serial list, a device type,
 * firmware details, flags, a configuration access mode and scope assignments, then sends one bulk
 * creation request. The serial text is expanded into single serials and zero-padded ranges by
 * ParseSerials, which validation, IsValid and CreateTerminalsAsync all call again on each use.
 * CreateTerminalsAsync waits for the callback-based request through a TaskCompletionSource and
 * adds the created terminals and units to the Terminals and Units arrays. On any failure it
 * rewrites Serial as compact intervals of the failed serials and colours the field red, so only
 * those can be retried.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Client.Manager
{
    internal sealed class AddTerminalsViewModel : ViewModelBase
    {
        /// <summary>
        /// Private delegate field raised only when Serial or SelectedProtocol changes; subscribers
        /// attach through AddChangedHandler and RemoveChangedHandler.
        /// </summary>
        private EventHandler ConfigurationChanged;

        readonly Color BlackColor = Colors.Black;
        readonly Color ValidationErrorColor = Colors.Red;

        private readonly int _companyId;
        private readonly int _bfmCompanyId;
        
        private ScopeAccessRightAssignmentViewModel _accessViewModel;
        private string _serial;
        private string _deviceRevision;
        private string _firmwareVersion;
        private DeviceTypeViewModel _SelectedProtocol;
        private readonly DeviceTypeViewModel[] _protocols;
        private string _password;
        private bool _enableLog;
        private bool _enableAutoUpdateFirmware;
        private bool _showAutoUpdateFirmware;
        private bool _createUnits;
        private readonly ObservableCollection<TerminalConfigAccessViewModel> _availableConfigAccess;
        private TerminalConfigAccessViewModel _selectedConfigAccess;
        private bool _isAdmin;
        private bool _forbidDataReceive;
        private Color _serialTextColor;

        /// <summary>
        /// Both arrays grow across calls to CreateTerminalsAsync, because each call copies the
        /// previous contents before appending the new results.
        /// </summary>
        private TerminalDto[] _terminals;
        private UnitDto[] _units;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddTerminalsViewModel"/> class.
        /// </summary>
        public AddTerminalsViewModel(Func<ScopeDto[]> getAvailableScopesHandler, int companyId, int bfmCompanyId, bool isAdmin)
        {
            // Both company ids feed the scope view model's assigned companies, and _bfmCompanyId
            // alone becomes CompanyId on every terminal and unit built later.
            _companyId = companyId;
            _bfmCompanyId = bfmCompanyId;
            IsAdmin = isAdmin;

            // A null list from the model becomes an empty array, and device types whose creation
            // is restricted are removed, so AvailableProtocols lists only creatable types.
            _protocols = DeviceTypeModel.Instance.GetDeviceTypes() ?? new DeviceTypeViewModel[0];
            _protocols = _protocols.Where(viewModel => !DeviceTypeRestrictionsController.Instance.IsDeviceCreationRestricted(viewModel.DeviceType)).ToArray();
            // Runs the full setter, which raises change notifications; ConfigurationChanged is
            // still null here, so no outside handler sees it.
            SelectedProtocol = null;

            _availableConfigAccess = new ObservableCollection<TerminalConfigAccessViewModel>(TerminalConfigAccessViewModel.GetAvailableConfigAccess());
            // Picks the first offered access mode, or null if none is offered;
            // CreateTerminalsAsync falls back to BIDirectional when this is null.
            SelectedConfigAccess = _availableConfigAccess.FirstOrDefault();

            // A null scope handler or a null result both give an empty scope list instead of
            // failing.
            var scopes = getAvailableScopesHandler?.Invoke() ?? new ScopeDto[0];
            var assingedCompanyIds = new List<int>() { _bfmCompanyId, _companyId };
            AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes, assingedCompanyIds.ToArray(), new int[0], null, true, Resources.SimpleAddManyTerminalsViewModel_SelectAllNotificationText);

            SerialTextColor = BlackColor;
        }

        public void AddChangedHandler(EventHandler handler)
        {
            ConfigurationChanged += handler;
        }

        public void RemoveChangedHandler(EventHandler handler)
        {
            ConfigurationChanged -= handler;
        }

        public string Serial
        {
            get
            {
                return _serial;
            }

            set
            {
                if (_serial == value)
                    return;

                _serial = value;
                // Skipped when the value is unchanged, so neither the colour reset nor
                // ConfigurationChanged runs for a repeated assignment.
                RaisePropertyChanged(() => Serial);

                // Any edit clears the red error colour set after a failed create. SerialTextColor
                // has a private setter without notification, so the change is announced by hand.
                SerialTextColor = BlackColor;
                RaisePropertyChanged(() => SerialTextColor);

                ConfigurationChanged?.Invoke(this, null);
            }
        }

        public string DeviceRevision
        {
            get
            {
                return _deviceRevision;
            }

            set
            {
                if (_deviceRevision == value)
                    return;

                _deviceRevision = value;
                RaisePropertyChanged(() => DeviceRevision);
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }

            set
            {
                if (_firmwareVersion == value)
                    return;

                _firmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        public DeviceTypeViewModel SelectedProtocol
        {
            get
            {
                return _SelectedProtocol;
            }

            set
            {
                // No equality check, so assigning the same protocol still clears firmware data and
                // fires ConfigurationChanged.
                _SelectedProtocol = value;

                if (_SelectedProtocol != null)
                {
                    // A new device type clears firmware version and revision entered for the
                    // previous type. With a null protocol these values and
                    // IsShowAutoUpdateFirmware keep their last values.
                    FirmwareVersion = null;
                    DeviceRevision = null;

                    IsShowAutoUpdateFirmware = _SelectedProtocol.DeviceType.IsSupportAutoUpdate();
                }

                RaisePropertyChanged(() => SelectedProtocol);
                // CanChangeFirmwareInformation depends only on the protocol, so it is re-announced
                // here.
                RaisePropertyChanged(() => CanChangeFirmwareInformation);

                ConfigurationChanged?.Invoke(this, null);
            }
        }

        public DeviceTypeViewModel[] AvailableProtocols
        {
            get
            {
                return _protocols;
            }
        }

        /// <summary>
        /// True only once a protocol is chosen, which is also when the firmware fields were last
        /// cleared.
        /// </summary>
        public bool CanChangeFirmwareInformation
        {
            get
            {
                if (_SelectedProtocol == null)
                    return false;
                
                return true;
            }
        }
        /// <summary>
        /// Follows IsAdmin, which is set only in the constructor, so the value never changes for an
        /// instance.
        /// </summary>
        public bool CanChangeEnableLog
        {
            get
            {
                return IsAdmin;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool EnableLog
        {
            get
            {
                return _enableLog;
            }

            set
            {
                if (_enableLog == value)
                    return;

                _enableLog = value;
                RaisePropertyChanged(() => EnableLog);
            }
        }

        public bool EnableAutoUpdateFirmware
        {
            get
            {
                return _enableAutoUpdateFirmware;
            }

            set
            {
                if (_enableAutoUpdateFirmware == value)
                    return;

                _enableAutoUpdateFirmware = value;
                RaisePropertyChanged(() => EnableAutoUpdateFirmware);
            }
        }

        public bool ForbidDataReceive
        {
            get
            {
                return _forbidDataReceive;
            }

            set
            {
                if (_forbidDataReceive == value)
                    return;

                _forbidDataReceive = value;
                RaisePropertyChanged(() => ForbidDataReceive);
            }
        }

        public bool IsShowAutoUpdateFirmware
        {
            get
            {
                return _showAutoUpdateFirmware;
            }

            set
            {
                _showAutoUpdateFirmware = value;
                RaisePropertyChanged(() => IsShowAutoUpdateFirmware);
            }
        }

        public bool CreateUnits
        {
            get
            {
                return _createUnits;
            }

            set
            {
                if (_createUnits == value)
                    return;

                _createUnits = value;
                RaisePropertyChanged(() => CreateUnits);
            }
        }

        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get
            {
                return _accessViewModel;
            }

            private set
            {
                _accessViewModel = value;
                RaisePropertyChanged(() => AccessViewModel);
            }
        }

        public ObservableCollection<TerminalConfigAccessViewModel> AvailableConfigAccess
        {
            get
            {
                return _availableConfigAccess;
            }
        }

        public TerminalConfigAccessViewModel SelectedConfigAccess
        {
            get
            {
                return _selectedConfigAccess;
            }

            set
            {
                _selectedConfigAccess = value;
                RaisePropertyChanged(() => SelectedConfigAccess);
            }
        }

        /// <summary>
        /// The private setter raises no notification, which is enough because only the constructor
        /// assigns it.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                return _isAdmin;
            }

            private set
            {
                _isAdmin = value;
            }
        }

        /// <summary>
        /// Has no notifying setter; both places that change it call RaisePropertyChanged
        /// themselves.
        /// </summary>
        public Color SerialTextColor
        {
            get
            {
                return _serialTextColor;
            }

            private set
            {
                _serialTextColor = value;
            }
        }

        /// <summary>
        /// Per-property error text for the bound view: an empty string means valid. Serial errors
        /// come from a full reparse, so the message matches what CreateTerminalsAsync would reject.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Serial))
                {
                    var result = ParseSerials(out var _);
                    if (!result)
                        return result.ErrorText;
                }

                if (columnName == nameof(SelectedProtocol))
                {
                    if (SelectedProtocol == null)
                        return Resources.Validation_EmptyField;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// ObjectOperationResponse converts to bool here, so a failed parse yields false. Beyond
        /// that the view model must not be busy and must have a scope view model.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (SelectedProtocol == null)
                    return false;

                var result = ParseSerials(out var _);
                if (!result)
                    return result;

                return !IsBusy && AccessViewModel != null;
            }
        }

        /// <summary>
        /// Expands comma-separated parts into serial strings, stopping at the first bad part with
        /// an error response and ids left null. For example "5, 0098-0101" gives "5", then 98 to
        /// 101 padded to four digits: "0098", "0099", "0100", "0101". An empty part, as in "1,,2",
        /// and a leading minus, which splits into an empty start, both fail as invalid serials.
        /// </summary>
        public ObjectOperationResponse ParseSerials(out IReadOnlyList<string> ids)
        {
            ids = null;

            // 1000 is only the starting capacity. The size limit below applies to each range, so
            // several comma parts together can produce more serials.
            var newSerials = new List<string>(1000);
            if (string.IsNullOrEmpty(Serial))
                return new ObjectOperationResponse(false, Resources.Validation_EmptyField);

            foreach (var part in Serial.Split(','))
            {
                var intervalParts = part.Split('-');
                // A part with exactly one dash is a range; "1-2-3" has three pieces and is
                // rejected as an invalid interval.
                if (intervalParts.Length > 1)
                {
                    if (intervalParts.Length > 2)
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_InvalidSerialInterval);

                    if (!ulong.TryParse(intervalParts[0], out var from))
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_InvalidSerial);

                    if (!ulong.TryParse(intervalParts[1], out var to))
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_InvalidSerial);

                    // Ranges keep the width of the wider endpoint, so "8-12" gives "08" through
                    // "12", and "0098-101" pads to four digits.
                    var minLength = Math.Max(intervalParts[0].Trim().Length , intervalParts[1].Trim().Length);

                    if (from > to)
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_InvalidRange);

                    // A difference of up to 1000 is allowed, so one range yields at most 1001
                    // serials, for example 0-1000.
                    if (to - from > 1000)
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_BigRange);

                    // The loop stops once to has been added, before i++ could wrap past
                    // ulong.MaxValue.
                    for (ulong i = from; ; i++)
                    {
                        newSerials.Add(i.ToString().PadLeft(minLength, '0'));
                        if (i == to)
                            break;
                    }
                }
                else
                {
                    // A single serial is added as typed without the surrounding spaces that
                    // ulong.TryParse accepts, not reformatted, so its leading zeros are kept.
                    if (ulong.TryParse(part, out var _))
                        newSerials.Add(part.Trim());
                    else
                        return new ObjectOperationResponse(false, Resources.AddTerminalsViewModel_InvalidSerial);
                }
            }

            // Set only after every part parsed, so callers never receive a partial list.
            ids = newSerials;

            return new ObjectOperationResponse(true);
        }

        /// <summary>
        /// Returns null when there is no scope view model. If the scope view model returns no
        /// assignment, the result is an empty assignment with object id 0.
        /// </summary>
        public ObjectScopesAssignment BuildScopesAssignment()
        {
            var accessViewModel = AccessViewModel;
            if (accessViewModel == null)
                return null;

            var scopesAssignment = accessViewModel.GetScopesAssignment(0);
            return scopesAssignment ?? new ObjectScopesAssignment(0, new int[0], new int[0]);
        }

        public TerminalDto[] Terminals
        {
            get
            {
                return _terminals;
            }

            private set
            {
                _terminals = value;
            }
        }

        public UnitDto[] Units
        {
            get
            {
                return _units;
            }

            private set
            {
                _units = value;
            }
        }

        /// <summary>
        /// Parses again instead of trusting earlier validation, since Serial may have changed after
        /// IsValid was last read.
        /// </summary>
        public async Task<ObjectOperationResponse> CreateTerminalsAsync()
        {
            var result = ParseSerials(out var newSerials);
            if (!result)
                return new ObjectOperationResponse(false, result.ErrorText);

            var errorTextStringBuilder = new StringBuilder();
            // Bridges the callback-based RequestCreateTerminals to await. Every branch of the
            // callback must call SetResult exactly once, or the await below never finishes.
            var createTerminalsTask = new TaskCompletionSource<bool>();
            var request = new CreateTerminalsRequestV2() { Serials = newSerials.ToArray() };
            // Template carries the shared settings with an empty serial; the serial list travels
            // separately in Serials.
            request.TerminalTemplate = new TerminalDto
            {
                CompanyId = _bfmCompanyId,
                DeviceId = new DeviceId(string.Empty, SelectedProtocol?.DeviceType ?? ScoutDevices.ScoutOpen),
                EnableLog = EnableLog,
                Password = Password,
                FirmwareVersion = FirmwareVersion,
                DeviceRevision = DeviceRevision,
                ConfiguratorAccessType = SelectedConfigAccess?.ConfigAccessType ?? TerminalConfigAccessType.BIDirectional,
                EnableAutoUpdateFirmware = EnableAutoUpdateFirmware,
                ForbidDataReceive = ForbidDataReceive
            };
            request.ScopeIds = BuildScopesAssignment().AssignedScopeIds;
            request.CreateUnits = CreateUnits;
            // A unit template is sent only when units are requested, and it sets only the company.
            request.UnitTemplate = CreateUnits ? new UnitDto() { CompanyId = _bfmCompanyId } : null;

            // Starts empty rather than null so CreateErrorIntervals yields an empty string when
            // the response itself is null.
            IReadOnlyList<string> failedIds = new string[0];
            List<TerminalDto> newTerminalDtos = null;
            List<UnitDto> newUnitDtos = null;

            TerminalsModel.Instance.RequestCreateTerminals(request, response =>
            {
                // A null response records only the generic message. Terminals and Units stay
                // unchanged, and with no failed ids Serial is later set to an empty string.
                if (response == null)
                {
                    errorTextStringBuilder.Append(Resources.TerminalTabViewModel_AddGroup_NullResponseReceivedDialogMessage);
                    createTerminalsTask.SetResult(false);
                    return;
                }

                // Failed serials add a message but do not stop processing, so successes in the
                // same response are still recorded.
                if ((response.FailureTerminalsSerialIds != null) && (response.FailureTerminalsSerialIds.Count > 0))
                {
                    failedIds = response.FailureTerminalsSerialIds;
                    errorTextStringBuilder.Append(CreateErrorText(failedIds));
                }

                // Copies earlier results first, so after two batches of 3 and 2 terminals,
                // Terminals holds 5 entries.
                newTerminalDtos = new List<TerminalDto>(1000);
                if (Terminals != null)
                    newTerminalDtos.AddRange(Terminals);
                newUnitDtos = new List<UnitDto>(1000);
                if (Units != null)
                    newUnitDtos.AddRange(Units);

                foreach (var createTerminalsResponseItem in response.SuccessTerminals)
                {
                    // Entries without a serial are skipped, as the serial is needed for the
                    // DeviceId and the unit name.
                    if (!string.IsNullOrEmpty(createTerminalsResponseItem?.SerialId))
                    {
                        // Rebuilt locally from the entered settings and the returned id and
                        // serial, rather than taken from the server, with Role fixed to
                        // Controlled.
                        var newTerminalDto = new TerminalDto
                        {
                            TerminalId = createTerminalsResponseItem.TerminalId,
                            CompanyId = _bfmCompanyId,
                            DeviceId = new DeviceId(createTerminalsResponseItem.SerialId, SelectedProtocol?.DeviceType ?? ScoutDevices.ScoutOpen),
                            EnableLog = EnableLog,
                            Password = Password,
                            FirmwareVersion = FirmwareVersion,
                            DeviceRevision = DeviceRevision,
                            ConfiguratorAccessType = SelectedConfigAccess?.ConfigAccessType ?? TerminalConfigAccessType.BIDirectional,
                            Role = PositionRole.Controlled,
                            EnableAutoUpdateFirmware = EnableAutoUpdateFirmware,
                            ForbidDataReceive = ForbidDataReceive
                        };
                        newTerminalDtos.Add(newTerminalDto);

                        // When the server also created a unit, terminal and unit point at each
                        // other, and the unit is named after the serial.
                        if (createTerminalsResponseItem.UnitId != null)
                        {
                            newTerminalDto.UnitId = createTerminalsResponseItem.UnitId.Value;
                            var newUnitDto = new UnitDto
                            {
                                UnitId = createTerminalsResponseItem.UnitId.Value,
                                CompanyId = newTerminalDto.CompanyId,
                                Name = createTerminalsResponseItem.SerialId,
                                Terminal = newTerminalDto,
                                Role = newTerminalDto.Role
                            };
                            newTerminalDto.Unit = newUnitDto;
                            newUnitDtos.Add(newUnitDto);
                        }
                    }
                }

                // Any failed serial makes the whole call report failure even if others succeeded.
                if (failedIds != null && failedIds.Count > 0)
                {
                    createTerminalsTask.SetResult(false);
                    return;
                }

                createTerminalsTask.SetResult(true);
            });

            // Awaiting WhenAll on the single task just waits until the callback has called
            // SetResult.
            await Task.WhenAll(createTerminalsTask.Task);

            if (createTerminalsTask.Task.Result)
                result = new ObjectOperationResponse(true);
            else
            {
                result = new ObjectOperationResponse(false, errorTextStringBuilder.ToString());
                // Must come before the colour change: the Serial setter resets the colour to
                // black, so red set earlier would be overwritten.
                Serial = CreateErrorIntervals(failedIds);
                SerialTextColor = ValidationErrorColor;
                RaisePropertyChanged(() => SerialTextColor);
            }

            // Null only when the response was null; otherwise the arrays are replaced even when
            // some serials failed.
            if (newTerminalDtos != null)
                Terminals = newTerminalDtos.ToArray();
            if (newUnitDtos != null)
                Units = newUnitDtos.ToArray();

            return result;
        }

        /// <summary>
        /// Builds "prefix id1, id2" plus a line break and a description, using resources from the
        /// client properties namespace rather than the manager one used elsewhere.
        /// </summary>
        private static string CreateErrorText(IReadOnlyList<string> failedIds)
        {
            var errorText = new StringBuilder();
            errorText.Append(Scout.Plugins.Core.Client.Properties.Resources.Terminals_CreateTerminalsError);
            errorText.Append(" ");
            var first = true;
            foreach (var failedId in failedIds)
            {
                if (!first)
                    errorText.Append(", ");

                first = false;
                errorText.Append(failedId);
            }

            errorText.Append(Environment.NewLine);
            errorText.Append(Scout.Plugins.Core.Client.Properties.Resources.Terminals_CreateTerminalsDescription);

            return errorText.ToString();
        }

        /// <summary>
        /// Turns failed serials back into the text format ParseSerials accepts, joining adjacent
        /// numbers into ranges. For "0010", "0011", "0012", "0015": 11-10 and 12-11 are 1, so the
        /// range grows; 15-12 is 3, so "0010-0012" is written and a new range starts. The tail adds
        /// "0015", giving "0010-0012, 0015".
        /// </summary>
        private string CreateErrorIntervals(IReadOnlyList<string> failedIds)
        {
            if (failedIds == null || failedIds.Count == 0)
                return string.Empty;

            if (failedIds.Count == 1)
                return failedIds[0];

            var result = new StringBuilder();
            // Numbers are used only to test adjacency, while output uses the original strings, so
            // leading zeros from padded ranges are kept.
            ulong.TryParse(failedIds[0], out var prevValue);
            var intervalFrom = failedIds[0];
            var intervalTo = failedIds[0];
            for (int i = 1; i < failedIds.Count; i++)
            {
                var newValueStr = failedIds[i];
                ulong.TryParse(newValueStr, out var newValue);
                // A gap larger than one closes the current range, written as one serial if it
                // holds a single id, else as "from-to".
                if (newValue - prevValue > 1)
                {
                    if (result.Length > 0)
                        result.Append(", ");
                    if (string.Equals(intervalFrom, intervalTo))
                        result.Append(intervalFrom);
                    else
                    {
                        result.Append(intervalFrom);
                        result.Append("-");
                        result.Append(intervalTo);
                    }
                    intervalFrom = newValueStr;
                }
                intervalTo = newValueStr;
                prevValue = newValue;
            }
            // The last open range is never closed inside the loop, so it is written here.
            if (result.Length > 0)
                result.Append(", ");
            if (string.Equals(intervalFrom, intervalTo))
                result.Append(intervalFrom);
            else
            {
                result.Append(intervalFrom);
                result.Append("-");
                result.Append(intervalTo);
            }

            return result.ToString();
        }
    }
}
