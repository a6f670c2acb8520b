using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.View;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.UnitHistories;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Units.SimpleAddEditUnit
{
    /// <summary>
    /// The simple unit form: the unit's own data and scopes, its terminal password and the custom
    /// data tabs, without the terminal, licence, port and history tabs of the extended form. The
    /// dialog host (<c>Scout.Plugins.Core.Client.Manager.Units.AddEditUnitViewModel</c>) calls the members below and
    /// hands the field masks on to the extended form when switching.
    /// </summary>
    internal sealed class AddEditUnitViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly bool _isAddUnit;
        private readonly ExtendedEditUnitViewModels.UnitEditViewModel _unitTabViewModel;
        private readonly List<FieldValidationCustomData> _fieldValidationSchemas = new List<FieldValidationCustomData>();
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> _customDataViewProviders;
        private readonly Dictionary<Guid, ViewInfo> _viewsByCustomData;
        private EventHandler _validationChanged;

        #endregion

        #region ctor

        public AddEditUnitViewModel(
            Func<ScopeDto[]> getUserScopesServiceCall,
            int[] allowedUnitAdministratorIds,
            OlsonTimeZoneViewModel[] timeZones,
            UnitDto originalUnit,
            IReadOnlyList<UnitTypeDto> allUnitTypes,
            IReadOnlyList<UnitHistoryItemDto> histories,
            int? ownTerminalId,
            int licenseObjectTypeId,
            bool isAddUnit)
        {
            _isAddUnit = isAddUnit;

            // The field masks of the unit's scopes are read before the unit tab is built, as the
            // employee form does; the wait blocks until both mask requests have replied.
            UnitsModel.Instance.RequestMasks(allowedUnitAdministratorIds ?? new int[0],
                masks => _fieldValidationSchemas.AddRange(masks.Values)).Wait();

            _unitTabViewModel = new ExtendedEditUnitViewModels.UnitEditViewModel(originalUnit, allUnitTypes,
                getUserScopesServiceCall, allowedUnitAdministratorIds ?? new int[0], isAddUnit, ownTerminalId,
                licenseObjectTypeId, timeZones, _fieldValidationSchemas);
            _unitTabViewModel.ContentChanged += OnValidationChanged;

            _viewsByCustomData = new Dictionary<Guid, ViewInfo>();
            _customDataViewProviders = new Dictionary<Guid, IEditCustomDataViewProvider>();
            FillCustomDataViewProviders();
        }

        private void OnValidationChanged(object sender, EventArgs e)
        {
            _validationChanged?.Invoke(this, null);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The unit's data and scopes, shown by the unit tab view.
        /// </summary>
        public ExtendedEditUnitViewModels.UnitEditViewModel UnitTabViewModel => _unitTabViewModel;

        public override bool IsValid => _unitTabViewModel?.IsValid ?? false;

        /// <summary>
        /// The password of the unit's terminal; empty when the unit has none.
        /// </summary>
        public string Password
        {
            get { return _unitTabViewModel?.GetUnit()?.Terminal?.Password ?? string.Empty; }
            set
            {
                var terminal = _unitTabViewModel?.GetUnit()?.Terminal;
                if (terminal == null || terminal.Password == value)
                    return;

                terminal.Password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        #endregion

        #region Host members (called by the dialog host)

        /// <summary>
        /// Adds a handler of validation changes.
        /// </summary>
        public void AddChanged(EventHandler handler)
        {
            _validationChanged += handler;
        }

        /// <summary>
        /// Removes a handler of validation changes.
        /// </summary>
        public void RemoveChanged(EventHandler handler)
        {
            _validationChanged -= handler;
        }

        /// <summary>
        /// Saves the unit: create or update, then its scopes and the custom data of the opened
        /// tabs, as the extended form does without its terminal, licence and port steps.
        /// </summary>
        public async Task<ObjectOperationResponse> SaveAsync()
        {
            var unit = _unitTabViewModel?.GetUnit();
            if (unit == null)
                return new ObjectOperationResponse(false);

            var errorTextStringBuilder = new StringBuilder();
            var unitCreateUpdateTask = new TaskCompletionSource<bool>();
            var terminalUpdateTask = new TaskCompletionSource<bool>();

            // The terminal is written only when editing a unit that has one (its password is
            // edited here); a new unit has no terminal yet.
            var terminal = _isAddUnit ? null : unit.Terminal;
            if (terminal != null)
                TerminalsModel.Instance.RequestUpdateTerminal(terminal, response =>
                {
                    if (response == null || !response.Result)
                    {
                        errorTextStringBuilder.Append(response != null && !string.IsNullOrWhiteSpace(response.ErrorText)
                            ? response.ErrorText
                            : Resources.Terminals_UpdateTerminalError);
                        terminalUpdateTask.SetResult(false);
                        return;
                    }

                    terminalUpdateTask.SetResult(true);
                });
            else
                terminalUpdateTask.SetResult(true);

            if (_isAddUnit)
                UnitsModel.Instance.RequestCreateUnit(unit, response =>
                {
                    if (response == null || !response.Result || !response.Id.HasValue)
                    {
                        errorTextStringBuilder.Append(response != null && !string.IsNullOrWhiteSpace(response.ErrorText)
                            ? response.ErrorText
                            : Resources.Units_UpdateUnitError);
                        unitCreateUpdateTask.SetResult(false);
                        return;
                    }

                    // Scopes and custom data are keyed on the id the server gave.
                    unit.UnitId = response.Id.Value;
                    unitCreateUpdateTask.SetResult(true);
                });
            else
                UnitsModel.Instance.RequestUpdateUnit(unit, response =>
                {
                    if (response == null || !response.Result)
                    {
                        errorTextStringBuilder.Append(response != null && !string.IsNullOrWhiteSpace(response.ErrorText)
                            ? response.ErrorText
                            : Resources.Units_UpdateUnitError);
                        unitCreateUpdateTask.SetResult(false);
                        return;
                    }

                    unitCreateUpdateTask.SetResult(true);
                });

            await Task.WhenAll(unitCreateUpdateTask.Task, terminalUpdateTask.Task);
            if (!unitCreateUpdateTask.Task.Result || !terminalUpdateTask.Task.Result)
                return new ObjectOperationResponse(false, errorTextStringBuilder.ToString());

            var unitAssignScopesUpdateTask = new TaskCompletionSource<bool>();
            UnitsModel.Instance.RequestAssignScopes(_unitTabViewModel.BuildScopesAssignment(), () => unitAssignScopesUpdateTask.SetResult(true));

            Task<ObjectOperationResponse> updateCustomDataTask = null;
            var customDatas = GetCustomDataForSave();
            if (customDatas.Length > 0)
            {
                foreach (var customData in customDatas)
                {
                    // A new unit's items were built before the server gave its id.
                    customData.DomainObjectId = unit.UnitId;
                }

                updateCustomDataTask = CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection
                {
                    CustomDatas = customDatas
                });
                await Task.WhenAll(unitAssignScopesUpdateTask.Task, updateCustomDataTask);
            }
            else
            {
                await unitAssignScopesUpdateTask.Task;
            }

            if (updateCustomDataTask != null && !(bool)updateCustomDataTask.Result)
                return new ObjectOperationResponse(false, errorTextStringBuilder.ToString());

            _unitTabViewModel.ContentChanged -= OnValidationChanged;
            return new ObjectOperationResponse(true);
        }

        /// <summary>
        /// The scope changes of the unit.
        /// </summary>
        public ObjectScopesAssignment GetScopesAssignment()
        {
            return _unitTabViewModel?.BuildScopesAssignment();
        }

        /// <summary>
        /// The unit as edited.
        /// </summary>
        public UnitDto GetUnit()
        {
            return _unitTabViewModel?.GetUnit();
        }

        /// <summary>
        /// The custom data of the tabs that were opened, for saving.
        /// </summary>
        public CustomData[] GetCustomDataForSave()
        {
            var unitDto = GetUnit();
            if (unitDto == null)
                return new CustomData[0];

            var customDataArray = new List<CustomData>(_viewsByCustomData.Count);
            foreach (var view in _viewsByCustomData)
            {
                if (!_customDataViewProviders.TryGetValue(view.Key, out var showViewProvider) || showViewProvider == null)
                    continue;

                var customDataValue = showViewProvider.GetCustomData(view.Value.ViewModel);
                if (customDataValue == null)
                    continue;

                customDataArray.Add(new CustomData
                {
                    CustomDataType = showViewProvider.GetCustomDataType(),
                    DomainObjectType = CoreDomainObject.Unit,
                    DomainObjectId = unitDto.UnitId,
                    Data = customDataValue
                });
            }

            return customDataArray.ToArray();
        }

        /// <summary>
        /// The field masks read for the unit's scopes, handed on to the extended form.
        /// </summary>
        public List<FieldValidationCustomData> GetFieldValidationSchemas()
        {
            return _fieldValidationSchemas;
        }

        #endregion

        #region Custom data tabs

        /// <summary>
        /// One (custom data type, title) pair per tab.
        /// </summary>
        public Tuple<Guid, string>[] GetSchemas()
        {
            return _customDataViewProviders
                .Where(p => p.Value != null)
                .Select(p => new Tuple<Guid, string>(p.Key, p.Value.GetTitle()))
                .ToArray();
        }

        /// <summary>
        /// The edit view of a custom data tab, built on first request and kept with its edits.
        /// </summary>
        public async Task<FrameworkElement> CreateEditingControlAsync(Guid customDataType)
        {
            if (!_customDataViewProviders.TryGetValue(customDataType, out var viewProvider) || viewProvider == null)
                return null;

            if (!_viewsByCustomData.TryGetValue(customDataType, out var view) || view == null)
            {
                try
                {
                    IsBusy = true;
                    var showResponse = await GetCustomDataEditTab(viewProvider);
                    view = viewProvider.GetViewToEdit(showResponse);
                    _viewsByCustomData.Add(viewProvider.GetCustomDataType(), view);
                }
                finally
                {
                    IsBusy = false;
                }
            }

            return view?.View;
        }

        private void FillCustomDataViewProviders()
        {
            foreach (var provider in CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Unit))
            {
                if (provider == null)
                    continue;

                // Providers that need an existing unit offer no tab while adding.
                if (!provider.IsCreationTimeAvailable && _isAddUnit)
                    continue;

                _customDataViewProviders.Add(provider.GetCustomDataType(), provider);
            }
        }

        /// <summary>
        /// The stored data of the tab, or the provider's default data when the unit has none.
        /// </summary>
        private async Task<CustomDataResponse> GetCustomDataEditTab(IShowCustomDataViewProvider viewProvider)
        {
            var unit = GetUnit();
            if (unit == null)
                return new CustomDataResponse {ErrorCode = CustomDataErrorCode.NotFound};

            var getCustomDataResponse = await CustomDataModel.Instance.GetCustomData(new CustomDataRequest
            {
                CustomDataType = viewProvider.GetCustomDataType(),
                DomainObjectType = CoreDomainObject.Unit,
                DomainObjectId = unit.UnitId
            });

            if (getCustomDataResponse?.ErrorCode == CustomDataErrorCode.NotFound)
            {
                return new CustomDataResponse
                {
                    CustomData = new CustomData
                    {
                        CustomDataType = viewProvider.GetCustomDataType(),
                        DomainObjectId = unit.UnitId,
                        DomainObjectType = CoreDomainObject.Unit,
                        Data = viewProvider.GetDefaultCustomData()
                    }
                };
            }

            return getCustomDataResponse;
        }

        #endregion
    }
}
