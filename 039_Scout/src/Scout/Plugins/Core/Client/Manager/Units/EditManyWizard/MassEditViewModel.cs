/*
 * Runs a wizard page that edits many selected units at once: shared core properties plus each
 * custom data type registered for units. OnNavigated builds the tab list, with the core properties
 * tab first and then one empty tab per custom data provider. It also asks once for the field
 * validation masks of every scope the selected units belong to. Selecting a custom data tab loads
 * that type's data for the selected units and builds its view on first use. ApplyPageChanges
 * writes the entered values onto each selected unit and passes every loaded tab through its
 * provider's mass edit. Results and Year validation warnings go into the shared
 * UnitMassEditWizardContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Scopes;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CustomizableMasks.Data;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    public class MassEditViewModel : WizardPageViewModelBase
    {
        private CorePropertiesViewModel _corePropertiesViewModel;
        private CorePropertiesView _corePropertiesView;
        private string _corePropertiesTitle;
        /// <summary>
        /// Maps a custom data type Guid to the provider that edits it. Tabs are looked up by their
        /// Id here, and tabs with no entry (or a null entry) are skipped when loading and applying.
        /// </summary>
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> _customDataTypeToEditViewProviderMap;
        private readonly UnitMassEditWizardContext _context;
        /// <summary>
        /// Set on the first UpdateMasks call, so masks are requested at most once per page instance
        /// even if the page is navigated to again.
        /// </summary>
        private bool _masksRequested;
        /// <summary>
        /// Keyed by scope id. MassCustomDataUnitFieldsValidationMask replaces the whole dictionary,
        /// so it holds only what the latest mask request returned.
        /// </summary>
        private Dictionary<int, FieldValidationCustomData> _customDataUnitFieldsValidationMasks = new Dictionary<int, FieldValidationCustomData>();

        public DomainObjectCustomViewInfo[] CustomViewsInfo
        {
            get { return _customViewsInfo; }
            set
            {
                _customViewsInfo = value;
                RaisePropertyChanged(nameof(CustomViewsInfo));
            }
        }

        public DomainObjectCustomViewInfo SelectedViewInfo
        {
            get { return _customViewInfo; }
            set
            {
                _customViewInfo = value;
                // OnSelectedViewInfoChanged is async void, so for a custom data tab the loading
                // may still be running when the change notification below is raised.
                OnSelectedViewInfoChanged();
                RaisePropertyChanged(nameof(SelectedViewInfo));
            }
        }

        private DomainObjectCustomViewInfo[] _customViewsInfo;
        private DomainObjectCustomViewInfo _customViewInfo;

        public CorePropertiesViewModel UnitCoreProperties { get; set; }

        /// <summary>
        /// Replaces the context's custom data dictionary and warning list, so anything left in them
        /// from before this page was built is discarded.
        /// </summary>
        public MassEditViewModel(UnitMassEditWizardContext context)
        {
            _context = context;
            _context.UnitCustomData = new Dictionary<Guid, CustomDataCollection>();
            _customDataTypeToEditViewProviderMap = new Dictionary<Guid, IEditCustomDataViewProvider>();
            _context.NotValidationUnitFields = new List<UnitFieldValidation>();
        }

        /// <summary>
        /// Validation of changes for change
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        public override void OnNavigated()
        {
            // Cleared before the early return, so with no units the page shows no tabs rather than
            // ones from an earlier navigation.
            CustomViewsInfo = new DomainObjectCustomViewInfo[0];
            if (_context?.Units == null)
            {
                return;
            }

            // A new core properties model is built on each navigation. ApplyPageChanges reads this
            // instance, so it needs OnNavigated to have run with units first.
            _corePropertiesViewModel = new CorePropertiesViewModel(_context);
            _corePropertiesView = new CorePropertiesView { Model = _corePropertiesViewModel };
            _corePropertiesTitle = global::Scout.Plugins.Core.Client.Manager.Properties.Resources.UnitMassEditView_CorePropertiesTitle_Text;

            var corePropertiesViewInfo = new DomainObjectCustomViewInfo
            {
                Id = CoreScoutId.ManagerPackageId.Id,
                ViewInfo = new Infrastructure.Client.View.ViewInfo()
                {
                    View = _corePropertiesView,
                    ViewModel = _corePropertiesViewModel
                },
                Title = _corePropertiesTitle
            };
            // When several providers report the same custom data type, the map keeps the first
            // one. Every non-null provider still gets its own tab in GetCustomDataViewInfo.
            var editCustomDataViewProviders =
                CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(
                    CoreDomainObject.Unit);
            foreach (var viewProvider in editCustomDataViewProviders)
            {
                if (_customDataTypeToEditViewProviderMap.ContainsKey(viewProvider.GetCustomDataType()))
                {
                    continue;
                }

                _customDataTypeToEditViewProviderMap.Add(viewProvider.GetCustomDataType(), viewProvider);
            }
            // Custom data tabs start without ViewInfo. Their views are built lazily the first time
            // each tab is selected.
            var viewInfoCollection = new List<DomainObjectCustomViewInfo> {corePropertiesViewInfo};
            viewInfoCollection.AddRange(GetCustomDataViewInfo(editCustomDataViewProviders));
            CustomViewsInfo = viewInfoCollection.ToArray();
            // The core tab already has ViewInfo, so OnSelectedViewInfoChanged returns at once and
            // loads nothing.
            SelectedViewInfo = corePropertiesViewInfo;

            // Blocks this call until the mask request finishes (see UpdateScopes), so the masks
            // are in place before any Year validation.
            UpdateMasks();
        }

        public override bool ApplyPageChanges()
        {
            var currentUnits = GetCurrentUnits();
            // Custom data is applied before the core fields. The result is false only when
            // CustomViewsInfo is null; otherwise it is true even if every tab was skipped.
            var result = ApplyCustomDataChanges(CustomViewsInfo);

            // An empty or null TimeZoneId means "keep each unit's own time zone"; only a non-empty
            // id is written.
            var isNeedSetOlsonId = !string.IsNullOrEmpty(_corePropertiesViewModel.SelectedTimeZone.TimeZoneId);

            // Cleared on every apply so that pressing apply again does not pile up warnings from
            // earlier attempts.
            _context.NotValidationUnitFields.Clear();
            foreach (var unitViewModel in currentUnits)
            {
                var unit = unitViewModel.Unit;
                // Text fields follow one rule: an empty or null value leaves the unit's own value
                // as it is, and only non-empty input overwrites it.
                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Brand))
                {
                    unit.Brand = _corePropertiesViewModel.Brand;
                }

                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Color))
                {
                    unit.Color = _corePropertiesViewModel.Color;
                }

                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Description))
                {
                    unit.Description = _corePropertiesViewModel.Description;
                }

                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Model))
                {
                    unit.Model = _corePropertiesViewModel.Model;
                }

                // UnitType has three cases. A positive id assigns that type, a negative id (for
                // example -1) clears both UnitType and UnitTypeId, and null or id 0 leaves the
                // unit unchanged.
                if (_corePropertiesViewModel.UnitType != null && _corePropertiesViewModel.UnitType.UnitTypeId > 0)
                {
                    unit.UnitType = _corePropertiesViewModel.UnitType;
                    unit.UnitTypeId = unit.UnitType.UnitTypeId;
                }
                else if (_corePropertiesViewModel.UnitType != null && _corePropertiesViewModel.UnitType.UnitTypeId < 0)
                {
                    unit.UnitType = null;
                    unit.UnitTypeId = null;
                }

                if (isNeedSetOlsonId)
                {
                    unit.OlsonId = _corePropertiesViewModel.SelectedTimeZone.TimeZoneId;
                }

                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Owner))
                {
                    unit.Owner = _corePropertiesViewModel.Owner;
                }

                // Year is the only field checked against the scope masks, and only when it is
                // actually being overwritten.
                if (!string.IsNullOrEmpty(_corePropertiesViewModel.Year))
                {
                    unit.Year = _corePropertiesViewModel.Year;
                    UnitFieldsValidationForChange(unitViewModel);
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the unit's scopes in order and skips scopes that have no mask. The first scope
        /// whose mask checks Year decides the outcome: a match ends the check, a mismatch adds one
        /// warning and ends it. A unit therefore gets at most one warning. For example, with scopes
        /// [3, 7], where 3 has no mask and 7 checks Year with ^\d{4}$, a Year of "19" produces a
        /// warning. The test uses the view model's Year property.
        /// </summary>
        private void UnitFieldsValidationForChange(UnitViewModel unitModel)
        {
            foreach (var scopeId in unitModel.AssignedScopes ?? Enumerable.Empty<int>())
            {
                if (!_customDataUnitFieldsValidationMasks.TryGetValue(scopeId, out FieldValidationCustomData validationMask))
                {
                    LogManager.DebugLog.Warning($"[MassEditViewModel.UnitFieldsValidationForChange] Scope {unitModel.UnitId} not contains custom data for scope {scopeId}");
                    continue; // If scope not contains custom data (masks) with id 'scopeId' - move to the nest scope
                }

                if (validationMask.UnitFieldsValidationCustomData.IsFieldChecked(UnitField.Year))
                {
                    // A new Regex is built from the mask on every call. IsMatch succeeds if the
                    // pattern matches anywhere in the text, unless the mask itself is anchored.
                    var yearRegex = new Regex(validationMask.UnitFieldsValidationCustomData.GetMask(UnitField.Year));
                    if (yearRegex.IsMatch(unitModel.Year))
                    {
                        break;
                    }

                    UnitFieldValidation warn = new UnitFieldValidation
                    {
                        UnitName = unitModel.Name,
                        Year = string.Format(Resources.MassEditView_YearValidateMessage_Format, unitModel.Year),
                        WarmingMessage = validationMask.UnitFieldsValidationCustomData.YearMessage,
                        UnitId = unitModel.UnitId
                    };
                    _context.NotValidationUnitFields.Add(warn);
                    break;
                }
            }
        }

        private void UpdateMasks()
        {
            if (_masksRequested)
            {
                return;
            }

            _masksRequested = true;

            var units = GetCurrentUnits();
            UpdateScopes(units);
        }

        /// <summary>
        /// Gathers the distinct scope ids of all given units; for example [1,2] and [2,5] become a
        /// request for [1,2,5]. Wait() blocks the calling thread until RequestMasks completes, and
        /// its callback stores the returned masks.
        /// </summary>
        private void UpdateScopes(UnitViewModel[] units)
        {
            var scopes = new HashSet<int>();
            foreach (var unit in units)
            {
                LoadAssignedScopes(unit);

                // AssignedScopes stays null when no repository was available, and such units add
                // no scopes.
                if (unit.AssignedScopes != null)
                {
                    scopes.UnionWith(unit.AssignedScopes);
                }
            }
            UnitsModel.Instance.RequestMasks(scopes.ToArray(), MassCustomDataUnitFieldsValidationMask).Wait();
        }

        /// <summary>
        /// Fetches scopes only when the unit has none cached yet, and stores the result on the unit
        /// view model. A null reply is stored as an empty array, so the unit is not queried again.
        /// </summary>
        private void LoadAssignedScopes(UnitViewModel unit)
        {
            if (unit.AssignedScopes == null)
            {
                var repository = RepositoryController.Instance?.GetRepository<IUnitsRepository>();
                if (repository != null)
                {
                    var response = repository.GetUnitAssignedScopes(new ObjectIdRequest(unit.UnitId));
                    int[] assignedScopes = response?.AssignedScopes;
                    if (assignedScopes == null)
                    {
                        assignedScopes = new int[0];
                    }
                    unit.AssignedScopes = assignedScopes;
                }
            }
        }

        /// <summary>
        /// Only tabs with a provider and a collection already stored in the context are applied. A
        /// collection is stored only after the tab was opened and loaded, so tabs never opened
        /// leave their custom data untouched.
        /// </summary>
        private bool ApplyCustomDataChanges(IEnumerable<DomainObjectCustomViewInfo> dataInfo)
        {
            if (dataInfo == null)
            {
                return false;
            }

            foreach (var info in dataInfo)
            {
                try
                {
                    // Each tab runs in its own try, so an exception from one provider is logged
                    // and the other tabs are still applied.
                    if(!_customDataTypeToEditViewProviderMap.TryGetValue(info.Id, out var editViewProvider) || editViewProvider == null)
                    {
                        continue;
                    }

                    var customDataCollection = GetCustomDataCollection(editViewProvider.GetCustomDataType());
                    if (customDataCollection == null)
                    {
                        continue;
                    }

                    // The provider receives the tab's view model together with the collection
                    // loaded when the tab was opened, and returns the edited collection.
                    var updatedCollection = editViewProvider.ApplyMassEdit(info.ViewInfo.ViewModel, customDataCollection);
                    // A null result is ignored and the loaded collection stays in the context.
                    SetCustomDataCollection(editViewProvider.GetCustomDataType(), updatedCollection);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.Error(ex);
                }
            }
            return true;
        }

        private IEnumerable<DomainObjectCustomViewInfo> GetCustomDataViewInfo(IEditCustomDataViewProvider[] editCustomDataViewProviders)
        {
            if (editCustomDataViewProviders == null || editCustomDataViewProviders.Length == 0)
            {
                return new DomainObjectCustomViewInfo[0];
            }
            var result = new List<DomainObjectCustomViewInfo>(editCustomDataViewProviders.Length);
            foreach (var editCustomDataViewProvider in editCustomDataViewProviders)
            {
                if (editCustomDataViewProvider == null)
                {
                    continue;
                }

                // Each tab's Id is the provider's custom data type, which is how the provider map
                // finds the provider again later.
                var viewInfo = new DomainObjectCustomViewInfo
                                   {
                                       Id = editCustomDataViewProvider.GetCustomDataType(),
                                       Title = editCustomDataViewProvider.GetTitle()
                                   };
                result.Add(viewInfo);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Only non-null units with IsSelected set take part in loading, masks and applying.
        /// </summary>
        private UnitViewModel[] GetCurrentUnits()
        {
            var units = _context.Units;
            if (units == null)
            {
                return new UnitViewModel[0];
            }

            var result = new List<UnitViewModel>(units.Length);
            foreach (var unit in units)
            {
                if (unit == null || !unit.IsSelected)
                {
                    continue;
                }
                result.Add(unit);
            }
            return result.ToArray();
        }

        private int[] GetCurrentUnitIds()
        {
            var units = GetCurrentUnits();
            if (units == null)
            {
                return new int[0];
            }
            var result = new List<int>(units.Length);
            foreach (var unit in units)
            {
                if (unit != null)
                {
                    result.Add(unit.UnitId);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Loads a custom data tab lazily. It returns at once for tabs that already have a view,
        /// such as the core tab or a tab loaded before. If loading fails, ViewInfo stays null, so
        /// selecting the tab again retries.
        /// </summary>
        private async void OnSelectedViewInfoChanged()
        {
            var selectedViewInfo = SelectedViewInfo;
            if (selectedViewInfo == null || selectedViewInfo.ViewInfo != null)
            {
                return;
            }

            if(!_customDataTypeToEditViewProviderMap.TryGetValue(selectedViewInfo.Id, out var editViewProvider) || editViewProvider == null)
            {
                return;
            }

            var unitsIds = GetCurrentUnitIds();

            try
            {
                // IsBusy is reset in finally, so the busy state ends whether loading succeeds or
                // throws.
                IsBusy = true;
                var customDataResponse = await GetCustomDataResponse(editViewProvider, unitsIds);
                // The view gets clones, while the original responses become the baseline
                // collection in the context. Edits made in the view therefore stay out of that
                // collection until ApplyMassEdit is called.
                var copiedDataResponses = customDataResponse.Select(data => data.Clone()).ToArray();

                selectedViewInfo.ViewInfo = editViewProvider.GetViewToMassEdit(copiedDataResponses);

                SetCustomDataCollection(customDataResponse);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns exactly one response per requested unit id, keyed by DomainObjectId. For ids [4,
        /// 9], when the service returns data only for 4, unit 9 gets a new response holding the
        /// provider's default data. A NotFound error has its data replaced by the default. Other
        /// error codes are kept with whatever data they carried.
        /// </summary>
        private async Task<CustomDataResponse[]> GetCustomDataResponse(IEditCustomDataViewProvider viewProvider, int[] unitsIds)
        {
            if (viewProvider == null || unitsIds == null)
            {
                return new CustomDataResponse[0];
            }

            var response =
                await
                    CustomDataModel.Instance.GetCustomDataCollection(new CustomDataCollectionRequest
                        {
                            CustomDataType = viewProvider.GetCustomDataType(),
                            DomainObjectType = CoreDomainObject.Unit,
                            DomainObjectIds = unitsIds
                        });

            var dictionary = new Dictionary<int, CustomDataResponse>(response.Length);
            foreach (var item in response)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.ErrorCode != null)
                {
                    var value = item.ErrorCode.Value;
                    if (value == CustomDataErrorCode.NotFound)
                    {
                        item.CustomData.Data = viewProvider.GetDefaultCustomData();
                    }
                }

                // If the service returns more than one item for the same unit, the last one
                // overwrites the earlier ones.
                dictionary[item.CustomData.DomainObjectId] = item;
            }

            foreach (var unitId in unitsIds)
            {
                if (!dictionary.ContainsKey(unitId))
                {
                    dictionary[unitId] = new CustomDataResponse
                    {
                        CustomData = new CustomData
                        {
                            CustomDataType = viewProvider.GetCustomDataType(),
                            DomainObjectType = CoreDomainObject.Unit,
                            DomainObjectId = unitId,
                            Data = viewProvider.GetDefaultCustomData()
                        }
                    };
                }
            }

            return dictionary.Values.ToArray();
        }

        /// <summary>
        /// Builds one collection from the responses and replaces the context entry for its custom
        /// data type, so reloading a type overwrites its previous baseline.
        /// </summary>
        private void SetCustomDataCollection(CustomDataResponse[] responses)
        {
            if (responses == null)
            {
                return;
            }

            var collection = GetCustomDataCollection(responses);
            if (collection == null)
            {
                return;
            }

            if (_context.UnitCustomData == null)
            {
                _context.UnitCustomData = new Dictionary<Guid, CustomDataCollection>();
            }

            _context.UnitCustomData[collection.CustomDataType] = collection;
        }

        private CustomDataCollection GetCustomDataCollection(Guid type)
        {
            // Returns null both when the type was never loaded and when its entry is null; callers
            // treat either case as "not loaded".
            if (!_context.UnitCustomData.TryGetValue(type, out var collection) || collection == null)
            {
                return null;
            }

            return collection;
        }

        private void SetCustomDataCollection(Guid type, CustomDataCollection collection)
        {
            if (collection == null)
            {
                return;
            }

            _context.UnitCustomData[type] = collection;
        }

        /// <summary>
        /// Takes the type and domain object type from the first response that has data. Items are
        /// made from every response with data, so null entries are dropped and the item count can
        /// be smaller than responses.Length.
        /// </summary>
        private CustomDataCollection GetCustomDataCollection(CustomDataResponse[] responses)
        {
            var response = responses?.FirstOrDefault(r => r?.CustomData != null);
            if (response == null)
            {
                return null;
            }

            var collectionItems = new List<CustomDataCollectionItem>(responses.Length);
            foreach (var customDataResponse in responses)
            {
                if (customDataResponse?.CustomData != null)
                {
                    collectionItems.Add(new CustomDataCollectionItem
                    {
                        DomainObjectId = customDataResponse.CustomData.DomainObjectId,
                        Data = customDataResponse.CustomData.Data
                    });
                }
            }

            return new CustomDataCollection
            {
                CustomDataType = response.CustomData.CustomDataType,
                DomainObjectType = response.CustomData.DomainObjectType,
                CustomData = collectionItems.ToArray()
            };
        }

        /// <summary>
        /// Callback for RequestMasks. It replaces the mask dictionary, which
        /// UnitFieldsValidationForChange then reads by scope id.
        /// </summary>
        private void MassCustomDataUnitFieldsValidationMask(Dictionary<int, FieldValidationCustomData> fieldsValidationMasks)
        {
            _customDataUnitFieldsValidationMasks = fieldsValidationMasks;
        }
    }
}
