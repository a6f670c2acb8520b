/*
 * Backs the dialog that adds or edits one driver: category checkboxes are combined into the
 * driver's flag value, the class list comes from an enum, a photo can be loaded or cleared, tokens
 * are edited as a list, and extra tabs come from registered custom-data edit providers. The
 * constructor builds these collections and registers the providers. It also loads the tokens and
 * blocks until input masks for the driver group's assigned scopes have been requested. Tabs are
 * built lazily and cached on first opening, and GetCustomData() later reads only those cached
 * tabs. Confirm trims changed token text and raises Completed(true); Cancel raises
 * Completed(false).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.View;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.DriverTokens;
using Scout.Plugins.Core.Client.Manager.Employees.Wrappers;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.Client.Manager.Employees
{
    /// <summary>
    /// Implements IDialog, so whoever shows it learns the outcome only through Completed, with true
    /// for save and false for cancel.
    /// </summary>
    public class EditEmployeeViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Keyed by custom data type and filled only when a tab is first opened; GetCustomData()
        /// walks this cache, not the provider map.
        /// </summary>
        private readonly Dictionary<Guid, ViewInfo> _editViewsCache;
        /// <summary>
        /// Filled once in the constructor; in add mode it holds only providers with
        /// IsCreationTimeAvailable.
        /// </summary>
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> _editViewsProvidersByCustomDataType;
        [NotNull] public DriverViewModel Employee { get; }
        [NotNull] public DriverCategoryViewModel[] DriverCategories { get; private set; }
        [NotNull] public DriverClassViewModel[] DriverClasses { get; private set; }
        private ObservableCollection<ListEmployeeTokenViewModel> _driverTokens;

        /// <summary>
        /// True only for a non-null, non-empty photo. Nothing raises its change automatically, so
        /// LoadImage and DeletePhoto raise it by hand.
        /// </summary>
        [UsedImplicitly] public bool IsDeletePhotoButtonVisible =>
            Employee?.Photo != null &&
            Employee.Photo.Length > 0;

        [NotNull]
        public ObservableCollection<ListEmployeeTokenViewModel> DriverTokens
        {
            get => _driverTokens;
            // Moves the CollectionChanged subscription from the old collection to the new one,
            // then hooks the new items and notifies bindings.
            set
            {
                if (_driverTokens != null)
                {
                    _driverTokens.CollectionChanged -= OnDriverTokensCollectionChanged;
                }

                _driverTokens = value;
                if (_driverTokens != null)
                {
                    _driverTokens.CollectionChanged += OnDriverTokensCollectionChanged;
                }

                // Passes null because no items are being detached; it hooks PropertyChanged and
                // OnRemove on every current item.
                AttachCollectionItems(null);
                RaisePropertyChanged(NotifyTokens.ObjectModelPropertyName<EditEmployeeViewModel>(d => d.DriverTokens));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditEmployeeViewModel(
            DriverViewModel employee,
            IEnumerable<DriverTokenViewModel> tokenViewModels,
            bool isAdding)
        {
            // Must be set before SetupEditCustomViewProviders, which reads it to filter providers.
            _isAdding = isAdding;
            Employee = employee;
            // Removing before adding keeps one subscription even if the same employee instance was
            // hooked before.
            Employee.PropertyChanged -= OnViewModelPropertyChanged;
            Employee.PropertyChanged += OnViewModelPropertyChanged;

            DriverClasses = CreateDriverClasses();
            DriverCategories = CreateDriverCategories(Employee);
            _editViewsCache = new Dictionary<Guid, ViewInfo>();
            _editViewsProvidersByCustomDataType = new Dictionary<Guid, IEditCustomDataViewProvider>();
            SetupEditCustomViewProviders();

            // Save is enabled only while the employee's indexer returns null for a null key; it is
            // re-queried on employee changes and on custom-tab indexer changes.
            SaveCommand = new DelegateCommand(Confirm, () =>
                Employee[null] == null);
            CancelCommand = new DelegateCommand(Cancel);
            LoadImageCommand = new DelegateCommand(LoadImage);
            // Clearing the photo needs both an existing photo and a live server connection.
            DeletePhotoCommand = new DelegateCommand(DeletePhoto, () =>
                IsDeletePhotoButtonVisible &&
                ScoutServerConnection.Instance.IsConnected);
            // Blocked while any token row has null or empty Data, so a blank row must be filled
            // before another can be added.
            AddTokenCommand = new DelegateCommand(AddToken, () =>
                DriverTokens != null &&
                !DriverTokens.Any(val => val != null && string.IsNullOrEmpty(val.Data)));
            HeaderSettings = new DialogHeaderSettings(Resources.EditDriverViewModel_Title);

            // CreateDialogButtons reads SaveCommand and CancelCommand, so this must come after
            // both are created.
            FooterSettings = new DialogFooterSettings(CreateDialogButtons());

            // Goes through the setter, so the new collection is subscribed before tokens are
            // added.
            DriverTokens = new ObservableCollection<ListEmployeeTokenViewModel>();

            if (tokenViewModels != null)
            {
                foreach (var dtvm in tokenViewModels)
                {
                    // Null entries are skipped; only each entry's Token is wrapped in a new row
                    // view model.
                    if (dtvm != null)
                    {
                        DriverTokens.Add(new ListEmployeeTokenViewModel(dtvm.Token));
                    }
                }
            }

            DriverTokens.CollectionChanged += OnDriverTokensCollectionChanged;
            AttachCollectionItems(null);

            // With no drivers repository registered, no masks are requested and
            // FieldValidationCustomData is left unchanged.
            var driversRepository = RepositoryController.Instance.GetRepository<IDriversRepository>();
            if (driversRepository != null)
            {
                // The scopes come from the employee's driver group. Wait blocks the constructor
                // until the mask request task completes.
                var assignedScopesResponse = driversRepository.GetAssignedScopes(
                    new ObjectIdRequest
                    {
                        Id = employee.Driver.GroupId
                    });
                DriversModel.Instance.RequestMasks(assignedScopesResponse.AssignedScopes,
                    RequestMasksCallback).Wait();
            }
        }

        //SEV-3290: 2.0.8.1
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any employee property may change the indexer result, so Save's enabled state is
            // re-queried on every change.
            SaveCommand.RaiseCanExecuteChanged();
        }

        //2.0.8.1: Бывают непонятные кейсы, когда список не пересоздается, а добавлять элементы/менять их свойства надо.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDriverTokensCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unhooks rows listed in OldItems, hooks the rows now present, then re-checks whether
            // a token can be added.
            AttachCollectionItems(e.OldItems);
            AddTokenCommand.RaiseCanExecuteChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachCollectionItems(System.Collections.IList removed)
        {
            // Guards calls made while the collection is unset.
            if (DriverTokens == null) return;
            if (removed != null)
            {
                foreach (var item in removed)
                {
                    if (item is ListEmployeeTokenViewModel tvm)
                    {
                        tvm.PropertyChanged -= OnDriverTokenVmPropertyChanged;
                        tvm.OnRemove -= OnDriverTokenRemove;
                    }
                }
            }

            foreach (var tvm in DriverTokens)
            {
                tvm.PropertyChanged += OnDriverTokenVmPropertyChanged;
                tvm.OnRemove += OnDriverTokenRemove;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDriverTokenRemove(object sender, EventArgs e)
        {
            // A row raises OnRemove to ask for its own removal; the resulting CollectionChanged
            // unhooks it through OldItems.
            DriverTokens.Remove(sender as ListEmployeeTokenViewModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDriverTokenVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Data matters here, because AddTokenCommand's condition depends on no other row
            // property.
            if (e.PropertyName == NotifyTokens.ObjectModelPropertyName<ListEmployeeTokenViewModel>(d => d.Data))
            {
                AddTokenCommand.RaiseCanExecuteChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<DialogButton> CreateDialogButtons()
        {
            return new[]
            {
                DialogButton.CreateOkButton(SaveCommand, false),
                DialogButton.CreateCancelButton(CancelCommand, false)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DriverClassViewModel[] CreateDriverClasses()
        {
            var categories = new List<DriverClassViewModel>();
            // Builds one view model per DriverClass value, in the order Enum.GetValues returns.
            var classes = Enum.GetValues(typeof(DriverClass));
            for (var i = 0; i < classes.Length; i++)
            {
                categories.Add(new DriverClassViewModel((DriverClass) classes.GetValue(i)));
            }

            return categories.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DriverCategoryViewModel[] CreateDriverCategories([JetBrains.Annotations.NotNull] DriverViewModel driver)
        {
            var categories = new List<DriverCategoryViewModel>();
            var categoryValues = Enum.GetValues(typeof(DriverCategory));
            // Categories are treated as bit flags: a value is checked when its bits overlap
            // driver.Category. With values 1, 2 and 4 and a Category of 5, the entries for 1 and 4
            // are checked. A zero-valued member is never checked.
            foreach (DriverCategory category in categoryValues)
            {
                var categoryViewModel = new DriverCategoryViewModel(category,
                    driver != null && (category & driver.Category) != 0);

                categories.Add(categoryViewModel);
                // Remove-before-add keeps a single handler per category view model.
                categoryViewModel.PropertyChanged -= OnCategoryPropertyChanged;
                categoryViewModel.PropertyChanged += OnCategoryPropertyChanged;
            }

            return categories.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == NotifyTokens.ObjectModelPropertyName<DriverCategoryViewModel>(m => m.IsChecked))
            {
                // Rebuilds Category as the OR of all checked entries. With 1 and 4 checked it
                // becomes 5, and with none checked it becomes default(DriverCategory).
                Employee.Category = DriverCategories
                    .Where(category => category.IsChecked)
                    .Aggregate(default(DriverCategory),
                        (current, category) => current | category.Category);
            }
        }

        #region Implementation of IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }
        public DialogFooterSettings FooterSettings { get; }

        private DelegateCommand SaveCommand { get; set; }

        private DelegateCommand CancelCommand { get; set; }

        public DelegateCommand LoadImageCommand { get; private set; }

        public DelegateCommand DeletePhotoCommand { get; private set; }

        public DelegateCommand AddTokenCommand { get; private set; }

        /// <summary>
        /// Trimming happens before Completed fires, so handlers see trimmed token text. Custom tab
        /// data is gathered separately through GetCustomData().
        /// </summary>
        private void Confirm()
        {
            SaveCustomData();
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private void AddToken()
        {
            // Adds a row with a fresh DTO; the CollectionChanged handler hooks its events and
            // re-checks AddTokenCommand.
            DriverTokens.Add(new ListEmployeeTokenViewModel(new DriverTokenDto()));
        }

        private void Cancel()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        private void LoadImage()
        {
            // The file callback can run off the UI thread, so the photo and its notifications are
            // applied through the UI dispatcher.
            DialogHelper.ShowLoadFileDialog(LoadFileSettings.Image, (bytes) =>
            {
                ThreadExtensions.GetUiDispatcher().BeginInvoke(() =>
                {
                    Employee.Photo = bytes;
                    RaisePropertyChanged(
                        NotifyTokens.ObjectModelPropertyName<EditEmployeeViewModel>(
                            m => m.IsDeletePhotoButtonVisible));
                    // The photo's presence feeds DeletePhotoCommand's condition, so it is
                    // re-queried after loading.
                    DeletePhotoCommand.RaiseCanExecuteChanged();
                });
            });
        }

        private void DeletePhoto()
        {
            Employee.Photo = null;
            RaisePropertyChanged(NotifyTokens.ObjectModelPropertyName<EditEmployeeViewModel>(
                m => m.IsDeletePhotoButtonVisible));
        }

        #endregion

        private readonly bool _isAdding;

        /// <summary>
        /// Returns one (type, title) pair per registered non-null provider, in dictionary
        /// enumeration order, or an empty array when none exist.
        /// </summary>
        public Tuple<Guid, string>[] GetCustomViewsHeaders()
        {
            var needProviders = _editViewsProvidersByCustomDataType;
            if (needProviders == null) return new Tuple<Guid, string>[0];
            var headers = new List<Tuple<Guid, string>>(needProviders.Count);
            foreach (var pair in needProviders)
            {
                if (pair.Value != null)
                {
                    headers.Add(new Tuple<Guid, string>(pair.Key, pair.Value.GetTitle()));
                }
            }

            return headers.ToArray();
        }

        public async Task<FrameworkElement> GetCustomSettingsView(Guid customDataType)
        {
            // An unregistered type or a null provider yields a null view.
            if (!_editViewsProvidersByCustomDataType.TryGetValue(customDataType, out var provider)) return null;
            if (provider == null) return null;

            // The view is built once per type; later calls return the cached one without fetching
            // again.
            if (!_editViewsCache.TryGetValue(customDataType, out var viewInfo) || viewInfo == null)
            {
                try
                {
                    // IsBusy is reset in finally even if the fetch or view creation throws. On a
                    // throw nothing is cached, so the next call retries.
                    IsBusy = true;
                    //NOTE: Не надо посылать DriverGroupId, потому что таб "Доступ" реально может измениться ДО сохранения окна.
                    //      Выбранные scope-ы не сохранены. Значит для data-modifiers при сохранении можно исходить, что scope выбранные.
                    var response = await GetCustomData(provider);
                    viewInfo = provider.GetViewToEdit(response);
                    // The provider was registered under its own GetCustomDataType(), so this key
                    // matches customDataType.
                    _editViewsCache.Add(provider.GetCustomDataType(), viewInfo);
                    if (viewInfo?.ViewModel != null)
                    {
                        // Hooked once, since the view model is created only once per cached entry,
                        // and lets the tab's indexer state toggle Save.
                        viewInfo.ViewModel.PropertyChanged += OnCustomDataChanged;
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            }

            return viewInfo?.View;
        }

        private void OnCustomDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the indexer's property name is acted on; other custom-tab changes leave Save
            // alone.
            if (e.PropertyName == NotifyTokens.ObjectModelPropertyName<ViewModelBase>(f => f[null]))
            {
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        private async Task<CustomDataResponse> GetCustomData([NotNull] IShowCustomDataViewProvider viewProvider)
        {
            //Попробовать получить данные для настройки окна.
            var response = await CustomDataModel.Instance.GetCustomData(new CustomDataRequest
            {
                CustomDataType = viewProvider.GetCustomDataType(),
                DomainObjectType = CoreDomainObject.Driver,
                DomainObjectId = Employee.Id
            });
            // A null response is passed on unchanged, so GetViewToEdit receives null.
            if (response == null) return null;
            // NotFound is turned into a response carrying the provider's default data, so a driver
            // with nothing stored still gets an editable tab. Other error codes are returned as
            // they are.
            if (response.ErrorCode.HasValue &&
                response.ErrorCode.Value == CustomDataErrorCode.NotFound)
            {
                return new CustomDataResponse
                {
                    CustomData = new CustomData
                    {
                        CustomDataType = viewProvider.GetCustomDataType(),
                        DomainObjectId = Employee.Id,
                        DomainObjectType = CoreDomainObject.Driver,
                        Data = viewProvider.GetDefaultCustomData()
                    }
                };
            }

            return response;
        }

        public CustomData[] GetCustomData()
        {
            var needProviders = _editViewsProvidersByCustomDataType;
            if (needProviders == null) return new CustomData[0];
            // Because the cache is walked, tabs never opened add nothing to the result.
            var result = new List<CustomData>(_editViewsCache.Count);
            //Не по _editViewsProviderByCustomDataType, т.к. кэш может быть уже существующий, но табы все равно должны загруситься (который _editViewsCache),

            foreach (var pair in _editViewsCache)
            {
                IEditCustomDataViewProvider provider = null;
                try
                {
                    // Cached entries whose type has no registered non-null provider are skipped.
                    if (!needProviders.TryGetValue(pair.Key, out provider) || provider == null)
                    {
                        continue;
                    }

                    var info = pair.Value;
                    var data = provider.GetCustomData(info.ViewModel);
                    // A null result from the provider means the tab contributes nothing.
                    if (data == null) continue;
                    var dto = new CustomData
                    {
                        CustomDataType = provider.GetCustomDataType(),
                        DomainObjectType = CoreDomainObject.Driver,
                        //NOTE: При добавлении объекта здесь будет Guid.Empty
                        //      Клиент должен этот Guid заменить на новый полученный от сервера.
                        //      Чтобы не создавались внутренние зависимости интерфейса от внешнего интерфейса
                        //      (и здесь не пришлось ничего менять при добавлении серверных data-modifiers)
                        DomainObjectId = Employee.Id,
                        Data = data
                    };
                    result.Add(dto);
                }
                catch (Exception exc)
                {
                    // One failing tab is logged and skipped, and the remaining tabs are still
                    // collected.
                    LogManager.ExceptionLog.Error(exc);
                }
            }

            return result.ToArray();
        }

        private void SetupEditCustomViewProviders()
        {
            // The constructor assigns Employee before this call.
            if (Employee == null) return;

            var editProviders = CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(
                CoreDomainObject.Driver);
            foreach (var editProvider in editProviders)
            {
                if (editProvider == null) continue;
                // In add mode, providers unavailable at creation time are left out, so their tabs
                // never appear.
                if (!editProvider.IsCreationTimeAvailable && _isAdding) continue;

                var customDataType = editProvider.GetCustomDataType();
                // Dictionary.Add throws ArgumentException if two providers report the same custom
                // data type.
                _editViewsProvidersByCustomDataType.Add(customDataType, editProvider);
            }
        }

        private void SaveCustomData()
        {
            // Despite its name, this only trims token text; custom tab data is not touched.
            var inputViews = DriverTokens;
            if (inputViews == null) return;
            foreach (var inputView in inputViews)
            {
                // Only non-null rows marked IsChanged are trimmed; for example " AB12 " becomes
                // "AB12".
                if (inputView.Data != null && inputView.IsChanged)
                {
                    inputView.Data = inputView.Data.Trim();
                }
            }
        }

        private void RequestMasksCallback(Dictionary<int, FieldValidationCustomData> maskData)
        {
            // Only the dictionary's values are kept, and its integer keys are dropped.
            Employee.FieldValidationCustomData = new List<FieldValidationCustomData>(maskData.Values);
            //SEV-1767: При обновлении клиента почему-то не перерисовывает маску ввода телефона
            RaisePropertyChanged(NotifyTokens.ObjectModelPropertyName<ViewModelBase>(f => f[null]));
        }
    }
}
