/*
 * Drives a dialog for adding many terminals at once, built from five tab view models: general
 * terminal settings, a unit template, terminal licenses, unit licenses and gateway ports. The
 * terminal tab reports edits through the ValidateTabs and OnAddTerminals callbacks. Those
 * callbacks set the overall validity and ask both license tabs to recheck against the parsed
 * serial count. CreateTerminalsAsync sends one create request, turns the callback reply into
 * TerminalDto and UnitDto objects, binds terminal licenses and ports in parallel, then binds unit
 * licenses. Error text from every stage is gathered into one message. Terminals and Units keep the
 * results between calls, and each later call starts from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AsyncHelpers;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Scopes;
using UnitEditor;
using Manager = Scout.Plugins.Core.Client.Manager;

namespace ExtendedAddManyTerminals
{
    /// <summary>
    /// Validity is held in _isValid and changes only through SetValidState. Listeners added through
    /// AddValidityChanged are called on every set, even when the value does not change.
    /// </summary>
    internal sealed class ExtendedAddManyTerminalsViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the "name: message" pattern used by the three Check methods to put a license or
        /// port name in front of each error line.
        /// </summary>
        private static class LitString
        {
            ///<summary>{0}: {1}</summary>
            public const string Lit_FormatNameValue = "{0}: {1}";
        }

        /// <summary>
        /// The terminal tab parses serials, builds the terminal template and the scope assignment,
        /// and calls back into ValidateTabs and OnAddTerminals.
        /// </summary>
        private TerminalTabs.ExtendedAddManyTerminalsViewModel _terminalTabViewModel;
        private UnitEditorViewModel _unitTabViewModel;
        private ExtendedAddManyTerminalLicenseTabViewModel _terminalLicensesTabViewModel;
        private ExtendedAddManyUnitLicenseTabViewModel _unitLicensesTabViewModel;
        private ExtendedAddManyTerminalPortsViewModel _terminalPortsViewModel;
        /// <summary>
        /// Only SetValidState writes this field, and IsValid and GetValidState read it back
        /// unchanged.
        /// </summary>
        private bool _isValid;
        /// <summary>
        /// A plain delegate rather than an event, so callers join and leave through
        /// AddValidityChanged and RemoveValidityChanged.
        /// </summary>
        private EventHandler _isValidChanged;
        private bool _hasUnits;

        // NOTE: some references may be null if response was not received.
        // Don't reuse these properties for checking something in validation code -- only for displaying after results of the operation.
        // For validation, use the view model references directly.
        public TerminalDto[] Terminals { get; private set; }
        /// <summary>
        /// Each UnitDto here points at its TerminalDto, and that terminal points back through its
        /// Unit property.
        /// </summary>
        public UnitDto[] Units { get; private set; }

        /// <summary>
        /// Every argument is passed on to one of the tab view models. None of them is kept on this
        /// class directly.
        /// </summary>
        public ExtendedAddManyTerminalsViewModel(Func<ScopeDto[]> getScopes,
                                                  IReadOnlyList<UnitTypeDto> unitTypes,
                                                  int terminalsLimit,
                                                  int companyId,
                                                  bool isSystemAdmin,
                                                  int? licenseId,
                                                  OlsonTimeZoneViewModel[] timeZoneVms,
                                                  TerminalLicense[] terminalLicenses,
                                                  ExtensionLicense[] unitLicenses,
                                                  Dictionary<int, string> licenseConfigNameDict,
                                                  GatewayPort[] mdcGatewayPorts)
        {
            // Without a current session the constructor returns before any tab is created, so all
            // tab fields stay null. Members that use ?. then give false or null.
            if (ScoutServerConnection.Instance.CurrentSession == null)
            {
                return;
            }

            // ValidateTabs and OnAddTerminals are passed as callbacks, so the terminal tab decides
            // when validity and HasUnits are recomputed.
            _terminalTabViewModel = new TerminalTabs.ExtendedAddManyTerminalsViewModel(getScopes, terminalsLimit, companyId, isSystemAdmin, ValidateTabs, OnAddTerminals);

            // Unit template default role is server
            var unitTemplateDeviceId = new UnitDto { Role = PositionRole.Server, CompanyId = companyId };
            // The unit tab edits this template. Its result is read back with GetUnit and sent as
            // the unit template for every created unit.
            _unitTabViewModel = new UnitEditorViewModel(unitTemplateDeviceId, unitTypes, timeZoneVms);

            _terminalLicensesTabViewModel = new ExtendedAddManyTerminalLicenseTabViewModel(terminalLicenses);
            _unitLicensesTabViewModel = new ExtendedAddManyUnitLicenseTabViewModel(unitLicenses, licenseConfigNameDict, isSystemAdmin, licenseId);
            _terminalPortsViewModel = new ExtendedAddManyTerminalPortsViewModel(mdcGatewayPorts, isSystemAdmin);

            // Raised after all tabs are assigned, so bindings read the new tab view models and the
            // starting validity together.
            RaiseAllPropertiesChanged();
            RaiseIsValidChanged();
        }

        /// <summary>
        /// HasUnits copies the terminal tab's CreateUnits flag and falls back to false when that
        /// tab was never created.
        /// </summary>
        private void OnAddTerminals()
        {
            HasUnits = _terminalTabViewModel?.CreateUnits ?? false;
        }

        /// <summary>
        /// General terminal tab -- TabItem DataContext binding.
        /// </summary>
        public TerminalTabs.ExtendedAddManyTerminalsViewModel TerminalTabViewModel
        {
            get => _terminalTabViewModel;
            set
            {
                _terminalTabViewModel = value;
                RaisePropertyChanged(nameof(TerminalTabViewModel));
            }
        }

        /// <summary>
        /// Terminal Licenses tab -- TabItem DataContext binding
        /// </summary>
        public ExtendedAddManyTerminalLicenseTabViewModel TerminalLicensesTabViewModel
        {
            get => _terminalLicensesTabViewModel;
            set
            {
                _terminalLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(TerminalLicensesTabViewModel));
            }
        }

        /// <summary>
        /// Computed on each read from the license tab and false when that tab is absent. The class
        /// raises no change notice for it by name.
        /// </summary>
        public bool IsTerminalLicenseTabEnabled => _terminalLicensesTabViewModel?.IsTabEnabled ?? false;

        public UnitEditorViewModel UnitTabViewModel
        {
            get => _unitTabViewModel;
            set
            {
                _unitTabViewModel = value;
                RaisePropertyChanged(nameof(UnitTabViewModel));
            }
        }
        
        /// <summary>
        /// Overall validity follows only the terminal tab's IsValid. Only when that is true are the
        /// license tabs asked to check that their licenses can cover the serial count. For example,
        /// 10 parsed serials ask each license tab about 10 bindings. The terminal license check
        /// also gets the selected protocol's device type, or Guid.Empty when there is none.
        /// </summary>
        private void ValidateTabs()
        {
            SetValidState(_terminalTabViewModel?.IsValid ?? false);

            if (IsValid)
            {
                _terminalLicensesTabViewModel?.ValidateLicensesCanBound(_terminalTabViewModel?.ReadParsedSerials()?.Count ?? 0, _terminalTabViewModel?.SelectedProtocol?.DeviceType ?? Guid.Empty);
                _unitLicensesTabViewModel?.ValidateLicensesCanBound(_terminalTabViewModel?.ReadParsedSerials()?.Count ?? 0);
            }

            // This runs after SetValidState has already invoked _isValidChanged, so both the
            // handler list and the base class's notice fire on each validation.
            RaiseIsValidChanged();
        }

        /// <summary>
        /// Handlers added here are invoked by SetValidState with this view model as sender.
        /// </summary>
        public void AddValidityChanged(EventHandler handler)
        {
            _isValidChanged += handler;
        }

        public void RemoveValidityChanged(EventHandler handler)
        {
            _isValidChanged -= handler;
        }


        /// <summary>
        /// The override reads the stored flag and does not validate again. ValidateTabs is what
        /// refreshes it.
        /// </summary>
        public override bool IsValid => GetValidState();

        public bool GetValidState() => _isValid;

        /// <summary>
        /// Handlers get null event args, so they must not rely on the args.
        /// </summary>
        public void SetValidState(bool value)
        {
            _isValid = value;
            _isValidChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Unit Licenses tab -- TabItem DataContext binding
        /// </summary>
        public ExtendedAddManyUnitLicenseTabViewModel ExtensionLicensesTabViewModel
        {
            get => _unitLicensesTabViewModel;
            set
            {
                _unitLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(ExtensionLicensesTabViewModel));
            }
        }

        /// <summary>
        /// False when the unit license tab is absent.
        /// </summary>
        public bool IsExtensionlLicenseTabEnabled => _unitLicensesTabViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// Terminal ports tab -- TabItem DataContext binding
        /// </summary>
        public ExtendedAddManyTerminalPortsViewModel TerminalPortsViewModel
        {
            get => _terminalPortsViewModel;
            set
            {
                _terminalPortsViewModel = value;
                RaisePropertyChanged(nameof(TerminalPortsViewModel));
            }
        }

        /// <summary>
        /// False when the ports tab is absent.
        /// </summary>
        public bool IsPortsTabEnabled => _terminalPortsViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// The setter raises the change notice even when the value is the same.
        /// </summary>
        public bool HasUnits
        {
            get => _hasUnits;
            set
            {
                _hasUnits = value;
                RaisePropertyChanged(nameof(HasUnits));
            }
        }

        /// <summary>
        /// Returns success only when creation, terminal license binding, port assignment and unit
        /// license binding all succeed. On any failure the response carries every collected error
        /// message. Steps run in this order: serial parse, create request, terminal licenses
        /// together with ports, then unit licenses.
        /// </summary>
        public async Task<ObjectOperationResponse> CreateTerminalsAsync()
        {
            // The parse result converts to bool and carries ErrorText. A parse failure returns at
            // once, before any request is sent.
            var serialsValidation = _terminalTabViewModel.TryParseSerials(out var serials);
            if (!serialsValidation)
            {
                return new ObjectOperationResponse(false, serialsValidation.ErrorText);
            }

            // Collects messages from every stage. It reaches the caller only when the overall
            // result is a failure.
            var errorTextStringBuilder = new StringBuilder();
            
            var unitTemplateDeviceId = _unitTabViewModel.GetUnit();
            var terminalTemplate = _terminalTabViewModel.BuildTerminalDto();

            // Turns the callback-based RequestCreateTerminals into something that can be awaited.
            // Each path through the callback calls SetResult once, and that is what lets the await
            // go on.
            var createTerminalsTask = new TaskCompletionSource<bool>();

            var request = new CreateTerminalsRequestV2()
            {
                Serials = serials.ToArray(),
                TerminalTemplate = terminalTemplate,
                ScopeIds = _terminalTabViewModel.BuildScopesAssignment().AssignedScopeIds,
                CreateUnits = _terminalTabViewModel.CreateUnits,
                UnitTemplate = unitTemplateDeviceId
            };

            // Starts empty so FormatSerialRanges gets an empty list when the reply never sets it.
            // For example, a null response leaves the serial field as an empty string.
            IReadOnlyList<string> failedIds = new string[0];
            // Stays null when the response is null. That skips the terminal license and port
            // stages below.
            List<TerminalDto> newTerminalDtos = null;
            List<UnitDto> newUnitDtos = null;

            TerminalsModel.Instance.RequestCreateTerminals(request,
                response =>
                {
                    // With a null response no DTOs are built, and the error message is the only
                    // output of the request.
                    if (response == null)
                    {
                        errorTextStringBuilder.Append(Manager.Properties.Resources.TerminalTabViewModel_AddGroup_NullResponseReceivedDialogMessage);
                        createTerminalsTask.SetResult(false);
                        return;
                    }
                    
                    // Failed serials are recorded, but successful terminals in the same response
                    // are still processed below.
                    if (response.FailureTerminalsSerialIds != null && response.FailureTerminalsSerialIds.Count > 0)
                    {
                        failedIds = response.FailureTerminalsSerialIds;
                        errorTextStringBuilder.Append(CreateCurrentAddTerminalsErrorText(failedIds));
                    }

                    // get the new TerminalDtos from the response
                    var capacity = _terminalTabViewModel.MaxSerialRange;
                    // The capacity comes from MaxSerialRange and only sets the list's starting
                    // size.
                    newTerminalDtos = new List<TerminalDto>(capacity);
                    // Results saved by an earlier call are carried in. Because of this, the
                    // license and port stages below get both earlier and newly created objects.
                    if (Terminals != null)
                        newTerminalDtos.AddRange(Terminals);
                    newUnitDtos = new List<UnitDto>(capacity);
                    if (Units != null)
                        newUnitDtos.AddRange(Units);

                    // Entries that are null or have an empty SerialId are skipped, so they produce
                    // no DTO.
                    foreach (var terminal in response.SuccessTerminals)
                    {
                        if (!string.IsNullOrEmpty(terminal?.SerialId))
                        {
                            // Each new terminal copies the template's settings. Its DeviceId pairs
                            // the serial returned by the server with the template's device type.
                            var newTerminalDto = new TerminalDto
                            {
                                TerminalId = terminal.TerminalId,
                                CompanyId = terminalTemplate.CompanyId,
                                DeviceId = new DeviceId(terminal.SerialId, terminalTemplate.DeviceId.DeviceType),
                                EnableLog = terminalTemplate.EnableLog,
                                Password = terminalTemplate.Password,
                                FirmwareVersion = terminalTemplate.FirmwareVersion,
                                DeviceRevision = terminalTemplate.DeviceRevision,
                                ConfiguratorAccessType = terminalTemplate.ConfiguratorAccessType,
                                Role = terminalTemplate.Role,
                                EnableAutoUpdateFirmware = terminalTemplate.EnableAutoUpdateFirmware,
                                ForbidDataReceive = terminalTemplate.ForbidDataReceive,
                            };
                            newTerminalDtos.Add(newTerminalDto);

                            // A UnitId in the reply means a unit was created with the terminal.
                            // The unit is named after the serial and takes the terminal's company
                            // and role.
                            if (terminal.UnitId.HasValue)
                            {
                                newTerminalDto.UnitId = terminal.UnitId;
                                var newUnit = new UnitDto()
                                {
                                    UnitId = terminal.UnitId.Value,
                                    CompanyId = newTerminalDto.CompanyId,
                                    Name = terminal.SerialId,
                                    Terminal = newTerminalDto,
                                    Role = newTerminalDto.Role
                                };
                                newTerminalDto.Unit = newUnit;
                                newUnitDtos.Add(newUnit);
                            }
                        }
                    }
                    
                    // Any failed serial makes the creation step false, even when other serials
                    // were created.
                    if (failedIds != null && failedIds.Count > 0)
                        createTerminalsTask.SetResult(false);
                    else
                        createTerminalsTask.SetResult(true);
                });

            // wait for terminals creation response
            await Task.WhenAll(createTerminalsTask.Task);

            // Both start as true, so stages that are skipped because nothing was created do not
            // fail the result.
            bool updateTerminalsLicensesResult = true;
            bool updateTerminalsPortsResult = true;
            if (newTerminalDtos != null && newTerminalDtos.Count > 0)
            {
                // Licenses are bound by DeviceId, while ports are assigned by TerminalId.
                var deviceIds = newTerminalDtos.Select(x => x.DeviceId).ToArray();
                var terminalLicenses = _terminalLicensesTabViewModel.GetBindingActionsForDevices(deviceIds);
                var licensesBindTask = LicenseService.GetInstance().UpdateTerminalLicenseBindings(terminalLicenses);

                var terminalIds = newTerminalDtos.Select(x => x.TerminalId).ToArray();
                var terminalPorts = _terminalPortsViewModel.GetAssignmentRequestsForTerminals(terminalIds);
                var assignPortsTask = P2GatewaysModel.Instance.ApplyTerminalPortAssignments(terminalPorts);

                // Both requests run at the same time. Reading .Result after WhenAll does not block
                // because both tasks are already complete.
                await Task.WhenAll(licensesBindTask, assignPortsTask);
                var assignLicenseResponse = licensesBindTask.Result;
                // A null list means the binding call returned nothing at all. Then only the
                // generic license update error is appended.
                if (assignLicenseResponse != null)
                {
                    // The header line is kept only if at least one entry fails. Each failing entry
                    // then adds one line below it.
                    var sb = new StringBuilder();
                    sb.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateTerminalLicenses).Append(Environment.NewLine);
                    var hasErrors = false;
                    foreach (var license in assignLicenseResponse)
                    {
                        if (!CheckTerminalLicenseResponse(license, out var text))
                        {
                            hasErrors = true;
                            sb.Append(text).Append(Environment.NewLine);
                        }
                    }

                    if (hasErrors)
                    {
                        errorTextStringBuilder.Append(sb);
                    }
                    updateTerminalsLicensesResult = !hasErrors;
                }
                else
                {
                    errorTextStringBuilder.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_TerminalLicensesUpdateError);
                }

                // Port replies are handled the same way as license replies: a header, one line per
                // failed port, and the result flag set from whether any failed.
                var portsAssignResponse = assignPortsTask.Result;
                if (portsAssignResponse != null)
                {
                    var sb = new StringBuilder();
                    sb.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_CantAssignToPorts).Append(Environment.NewLine);
                    var hasErrors = false;
                    foreach (var port in portsAssignResponse)
                    {
                        if (!CheckPortResponse(port, out var text))
                        {
                            hasErrors = true;
                            sb.Append(text).Append(Environment.NewLine);
                        }
                    }

                    if (hasErrors)
                    {
                        errorTextStringBuilder.Append(sb);
                    }
                    updateTerminalsPortsResult = !hasErrors;
                }
                else
                {
                    errorTextStringBuilder.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                }
            }

            // bind unit licenses for the created units
            bool updateUnitsLicensesResult = true;
            // Unit licenses are bound only after the terminal stages finish, and only when there
            // are units.
            if (newUnitDtos != null && newUnitDtos.Count > 0)
            {
                var unitIds = newUnitDtos.Select(x => x.UnitId).ToArray();
                var unitLicenses = _unitLicensesTabViewModel.GetBindingActionsForUnits(unitIds);
                var assignLicenseTask = LicenseService.GetInstance().UpdateUnitLicenseBindings(unitLicenses);

                // wait for unit license response
                await assignLicenseTask;

                var response = assignLicenseTask.Result;
                
                if (response != null)
                {
                    var sb = new StringBuilder();
                    sb.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateUnitLicenses).Append(Environment.NewLine);
                    var hasErrors = false;
                    foreach (var license in response)
                    {
                        if (!CheckUnitLicenseResponse(license, out var text))
                        {
                            hasErrors = true;
                            sb.Append(text).Append(Environment.NewLine);
                        }
                    }

                    if (hasErrors)
                    {
                        errorTextStringBuilder.Append(sb);
                    }
                    updateUnitsLicensesResult = !hasErrors;
                }
                else
                {
                    errorTextStringBuilder.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_UnitLicensesUpdateError);
                }
            }

            // operation result
            ObjectOperationResponse result;
            // The creation task is already complete here, so reading Result returns at once.
            if (createTerminalsTask.Task.Result && updateTerminalsLicensesResult && updateUnitsLicensesResult && updateTerminalsPortsResult)
            {
                result = new ObjectOperationResponse(true);
            }
            else
            {
                result = new ObjectOperationResponse(false, errorTextStringBuilder.ToString());

                // The serial box is filled with the failed serials in compact form and shown in
                // the error color, so a retry sends only those. For example, failed
                // ["100","101","102","105"] gives "100 - 102, 105". If only a later stage failed,
                // failedIds is empty and the box is cleared.
                _terminalTabViewModel.Serial = FormatSerialRanges(failedIds);
                _terminalTabViewModel.SerialTextColor = _terminalTabViewModel.ErrorSerialColor;

                // Don't show licenses that could not be bound
                _terminalLicensesTabViewModel.ValidateLicensesCanBound(newTerminalDtos?.Count ?? 0, _terminalTabViewModel?.SelectedProtocol?.DeviceType ?? Guid.Empty);
                // Unit licenses are rechecked against the number of units actually created.
                _unitLicensesTabViewModel.ValidateLicensesCanBound(newUnitDtos?.Count ?? 0);
            }

            // save data for further binding operations
            Terminals = newTerminalDtos?.ToArray();
            // Saved on both success and failure, and null when no response was received. The next
            // call builds on these.
            Units = newUnitDtos?.ToArray();

            return result;
        }

        /// <summary>
        /// Produces a header, the failed serials joined by ", ", and a description line. For
        /// example, ["A1","A2"] gives the header, then "A1, A2", then the description.
        /// </summary>
        private static string CreateCurrentAddTerminalsErrorText(IReadOnlyList<string> failedSerials)
        {
            var sb = new StringBuilder();
            sb.Append(Scout.Plugins.Core.Client.Properties.Resources.Terminals_CreateTerminalsError);
            sb.Append(Environment.NewLine);
            var first = true;
            foreach (var item in failedSerials)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                first = false;
                sb.Append(item);
            }
            sb.Append(Environment.NewLine);
            sb.Append(Scout.Plugins.Core.Client.Properties.Resources.Terminals_CreateTerminalsDescription);
            return sb.ToString();
        }

        /// <summary>
        /// Collapses runs of serials whose numbers step by at most 1 into "first - last". Each
        /// range is written with the original strings, so leading zeros are kept. One serial is
        /// returned as is, and null or empty input gives an empty string.
        /// </summary>
        private string FormatSerialRanges(IReadOnlyList<string> serials)
        {
            if (serials == null || serials.Count == 0)
            {
                return string.Empty;
            }

            if (serials.Count == 1)
            {
                return serials[0];
            }

            var sb = new StringBuilder();
            // The numeric value of the previous serial, compared with each next one.
            ulong.TryParse(serials[0], out var number); //Remains 0 if error occurred

            var firstStr = serials[0];
            var prevStr = serials[0];
            for (var i = 1; i < serials.Count; i++)
            {
                var curStr = serials[i];

                // Serials that are not numbers parse to 0. Two such serials in a row differ by 0
                // and merge, so ["X","Y"] gives "X - Y".
                ulong.TryParse(curStr, out var current);

                // The subtraction is unsigned, so a smaller number after a larger one wraps to a
                // huge value and starts a new range. For example, "105" then "100" gives "105,
                // 100". An equal number differs by 0 and stays in the current range.
                if (current - number > 1)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    // A run of one serial prints alone, and a longer run prints as "first - last".
                    if (string.Equals(firstStr, prevStr))
                    {
                        sb.Append(firstStr);
                    }
                    else
                    {
                        sb.Append(firstStr);
                        sb.Append(" - ");
                        sb.Append(prevStr);
                    }

                    // The current serial opens the next run.
                    firstStr = curStr;
                }

                prevStr = curStr;
                number = current;
            }

            // Writes the last open run, which the loop never writes itself. Tracing
            // ["100","101","102","105"], the loop writes "100 - 102", and this part adds ", 105".
            if (sb.Length > 0)
            {
                sb.Append(", ");
            }

            if (string.Equals(firstStr, prevStr))
            {
                sb.Append(firstStr);
            }
            else
            {
                sb.Append(firstStr);
                sb.Append(" - ");
                sb.Append(prevStr);
            }

            return sb.ToString();
        }

        /// <summary>
        /// A null entry fails with a generic message, and a null ErrorCode counts as success with
        /// empty text. Any other code fails, with text formatted as "LicenseName: message". Custom
        /// uses the server's ErrorText, and unknown codes fall back to a general updating error.
        /// </summary>
        private bool CheckTerminalLicenseResponse(TerminalLicenseBindingActionResponse response, out string text)
        {
            if (response == null)
            {
                text = Manager.Properties.Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (response.ErrorCode == null)
            {
                text = string.Empty;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case BindingActionErrorCode.Custom:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, response.ErrorText);
                    return false;
                case BindingActionErrorCode.LicenseNotFound:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                    return false;
                case BindingActionErrorCode.LicenseGettingError:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                    return false;
                case BindingActionErrorCode.LicenseUpdatingError:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                    return false;
                default:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                    return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as the license check but uses the port name and port error
        /// codes. On success the text is null rather than empty, and the caller ignores it.
        /// </summary>
        private bool CheckPortResponse(TerminalPortAssignmentResponse response, out string text)
        {
            if (response == null)
            {
                text = Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_ResponseEmpty;
                return false;
            }

            if (response.ErrorCode == null)
            {
                text = null;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case TerminalPortAssignmentErrorCode.Custom:
                    text = string.Format(LitString.Lit_FormatNameValue, response.PortName, response.ErrorText);
                    return false;
                case TerminalPortAssignmentErrorCode.PortNotFound:
                    text = string.Format(LitString.Lit_FormatNameValue, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_PortNotFound);
                    return false;
                case TerminalPortAssignmentErrorCode.UpdateResponseIsNull:
                    text = string.Format(LitString.Lit_FormatNameValue, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_UpdateResponseIsEmpty);
                    return false;
                default:
                    text = string.Format(LitString.Lit_FormatNameValue, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                    return false;
            }
        }

        /// <summary>
        /// Works the same way as CheckTerminalLicenseResponse but reads unit license binding
        /// replies.
        /// </summary>
        private bool CheckUnitLicenseResponse(UnitLicenseBindingActionResponse response, out string text)
        {
            if (response == null)
            {
                text = Manager.Properties.Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (response.ErrorCode == null)
            {
                text = string.Empty;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case BindingActionErrorCode.Custom:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, response.ErrorText);
                    return false;
                case BindingActionErrorCode.LicenseNotFound:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                    return false;
                case BindingActionErrorCode.LicenseGettingError:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                    return false;
                case BindingActionErrorCode.LicenseUpdatingError:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                    return false;
                default:
                    text = string.Format(LitString.Lit_FormatNameValue, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                    return false;
            }
        }

        /// <summary>
        /// Returns null when the terminal tab was never created, which happens when there was no
        /// session at construction.
        /// </summary>
        public ObjectScopesAssignment GetObjectScopesAssignment()
        {
            return _terminalTabViewModel?.BuildScopesAssignment();
        }
    }
}
