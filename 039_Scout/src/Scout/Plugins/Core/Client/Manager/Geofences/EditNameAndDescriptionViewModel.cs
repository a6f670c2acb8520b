/*
 * Backs a dialog that edits a name, an optional description and extra tabs of custom data for one
 * domain object. The constructor wires the OK and Cancel buttons to Save and Cancel, and, when a
 * domain object type is given, collects that type's edit view providers keyed by custom data type.
 * Each tab's view is built only when GetCustomSettingsView is first asked for it; it loads the
 * data through GetCustomData(provider) and caches the view in customDataViews. GetCustomData()
 * later reads the edited values back from those cached views. Save asks the saving-capable
 * providers to store their data and closes the dialog with a true result, while Cancel closes it
 * with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.View;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Units;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client;
using Scout.Infrastructure;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.Manager.Geofences
{
    /// <summary>
    /// Класс, предоставляющий функциональность для работы с диалоговым окном для ввода/просмотра 
    /// наименования и описания геозона
    /// </summary> 
    public class EditNameAndDescriptionViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Представления отображения пользовательских данных домен-объектов.
        /// </summary>
        private readonly Dictionary<Guid, ViewInfo> customDataViews = new Dictionary<Guid, ViewInfo>();

        /// <summary>
        /// Провайдеры представлений отображения пользовательских данных домен-объектов.
        /// коллекция типов пользовательских данных, по которым загружены представления редактирования.
        /// </summary>

        private readonly Dictionary<Guid, IEditCustomDataViewProvider> editCustomDataViews =
            new Dictionary<Guid, IEditCustomDataViewProvider>();

        /// <summary>
        /// A new source is created for each save attempt, and its token is passed to SaveAsync.
        /// </summary>
        private CancellationTokenSource customDataSavingCancellationTokenSource;
        private bool isSaving;
        /// <summary>
        /// This is 0 when no id was passed, and CreateCustomDataViewModels treats 0 as a new
        /// object.
        /// </summary>
        private readonly int customDataDomainObjectId;
        private readonly Guid customDataDomainObjectType;
        private readonly bool isDescriptionVisible;

        /// <summary>
        ///  Конструктор класса EditNameAndDescriptionViewModel
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditNameAndDescriptionViewModel(string title, string tabTitle, bool isDescriptionVisible = true,
            bool isReadOnly = false, Guid? domainObjectType = null, int? domainObjectId = null)
        {
            // The OK button is enabled only while not busy and while Name is non-empty; the Name
            // setter calls RaiseCanExecuteChanged, so typing re-evaluates this check.
            SaveCommand = new DelegateCommand(Save, () => !IsBusy && !string.IsNullOrEmpty(Name));
            CancelCommand = new DelegateCommand(Cancel);
            this.isDescriptionVisible = isDescriptionVisible;
            IsReadOnly = isReadOnly;

            MainTabTitle = tabTitle;
            HeaderSettings = new DialogHeaderSettings(title);

            FooterSettings = new DialogFooterSettings(new[]
            {
                DialogButton.CreateOkButton(SaveCommand),
                DialogButton.CreateCancelButton(CancelCommand)
            });

            // Custom data tabs are set up only when a type is given; a null domainObjectId becomes
            // 0 through GetValueOrDefault and so marks a new object.
            if (domainObjectType != null)
            {
                this.customDataDomainObjectId = domainObjectId.GetValueOrDefault();
                this.customDataDomainObjectType = domainObjectType.Value;
                CreateCustomDataViewModels();
            }

            // IsAdmin stays false when there is no connection instance or no current session.
            IsAdmin = ScoutServerConnection.Instance?.CurrentSession != null && ScoutServerConnection.Instance.CurrentSession.IsAdmin();
        }

        /// <summary>
        ///  Команда на сохранение изменений
        /// </summary>
        /// 
        public DelegateCommand SaveCommand { get; private set; }

        /// <summary>
        ///  Команда на отмену изменений
        /// </summary>
        /// 
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        ///  Обработчик команды отмены изменений
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cancel()
        {
            // A false result tells the dialog host that the user cancelled.
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }
        /// <summary>
        /// Holds the user's Yes (true) or No (false) answer to the scopes question; it stays null
        /// when the question is not asked or is cancelled.
        /// </summary>
        public bool? DialogResultCustomizableMasks { get; private set; }

        /// <summary>
        ///  Обработчик команды сохранения изменений
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void Save()
        {
            IsBusy = true;

            // The available scopes are looked up by the edited object's id, and the confirmation
            // is asked only when more than one scope comes back.
            var scopeDtoColl = RepositoryController.Instance.GetRepository<IScopesRepository>().GetAvailableScopes(new ObjectIdRequest(this.customDataDomainObjectId));
            //Если маска является объектом
            bool isCustomizableMasksCancelled = false;
            if (scopeDtoColl.Scopes.Length > 1)
            {

                DialogHelper.ShowQuestion(Resources.Confirmation_ApplyingScopesToIncludedObjects, answer =>
                {
                    // A null answer means Cancel: it sets the flag checked inside the try block
                    // and clears IsBusy.
                    if (!answer.HasValue)
                    {
                        isCustomizableMasksCancelled = true;
                        IsBusy = false;
                    }
                    else
                    {
                        DialogResultCustomizableMasks = answer;
                    }
                    }, MessageButtons.YesNoCancel);
                
            }
            try
            {
                // The return sits inside the try block, so the finally block still clears IsBusy.
                if (isCustomizableMasksCancelled)
                    return;
                customDataSavingCancellationTokenSource = new CancellationTokenSource();

                // Only providers that also implement ISavingCustomDataViewProvider take part, and
                // ToArray snapshots them. SelectDataToSave is passed along with the token; it is
                // the step that closes the dialog with a true result.
                await   editCustomDataViews.Values.OfType<ISavingCustomDataViewProvider>().ToArray().SaveAsync(SelectDataToSave, customDataSavingCancellationTokenSource.Token);
            }
            finally
            {
                // IsBusy is reset even when saving throws, so the OK button's busy check does not
                // stay stuck.
                IsBusy = false;
            }
        }

        private void SelectDataToSave()
        {
            // Copying the handler first means the delegate invoked later on the UI thread is the
            // subscriber list as it stood at this call.
            var handler = Completed;
            ThreadExtensions.BeginInvokeInUiThread(() => handler?.Invoke(this, new DialogResultEventArgs(true)));
        }

        #region ViewModels


        /// <summary>
        /// Can user edit this object?
        /// </summary>
        public bool IsAdmin { get; set; }


        /// <summary>
        /// Заголовок главной вкладки 
        /// </summary>
        public string MainTabTitle
        {
            get { return tabTitle; }
            set
            {
                tabTitle = value;
                RaisePropertyChanged(nameof(MainTabTitle));
            }
        }
        private string tabTitle;
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
                // Notifying SaveCommand keeps the OK button in step with the empty-Name rule.
                SaveCommand.RaiseCanExecuteChanged();
            }
        }
        private string name;
        /// <summary>
        ///Описание
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }
        private string description;
        /// <summary>
        /// The field is readonly and set once in the constructor, so this value never changes and
        /// needs no change notification.
        /// </summary>
        public Visibility DescriptionVisibility =>
            isDescriptionVisible ? Visibility.Visible : Visibility.Collapsed;
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }
        private bool isReadOnly;
        #endregion

        #region Ошибки валидации

        /// <summary>
        /// Индексатор для перекрытия реакции на валидацию значений свойств формы
        /// </summary>
        /// <param name="columnName">Имя обрабатываемого свойства</param>
        /// <returns>Текст ошибки с причиной невалидного состояния значения свойства</returns>
        public override string this[string columnName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only Name is validated. For any other column, or a filled Name, the empty string
                // means no error.
                if (columnName == nameof(Name) && string.IsNullOrEmpty(Name))
                    return Resources.Validation_EmptyField;

                return string.Empty;
            }
        }

        #endregion

        #region IDialog implementation

        /// <summary>
        /// Событие изменения результата диалогового окна
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Настройки параметров диалогового окна 
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; }

        /// <summary>
        /// Настройки параметров диалогового окна 
        /// </summary>
        public DialogFooterSettings FooterSettings { get; }

        #endregion

        #region Пользовательские данные


        /// <summary>
        /// Получить названия представлений пользовательских данных
        /// </summary>
        /// <returns>Хедеры пользовательских полей</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<Guid, string>[] GetCustomViewsHeaders()
        {
            var views = editCustomDataViews;

            if (views == null)
                return new Tuple<Guid, string>[0];

            var headers = new List<Tuple<Guid, string>>(views.Count);

            // Returns one (custom data type, title) pair per registered provider, skipping null
            // entries, in the dictionary's enumeration order.
            foreach (var view in views)
            {
                if (view.Value == null)
                    continue;

                headers.Add(new Tuple<Guid, string>(view.Key, view.Value.GetTitle()));
            }

            return headers.ToArray();
        }

        /// <summary>
        /// Создает ViewModels для представлений, созданных провайдерами.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateCustomDataViewModels()
        {


            // Providers are queried by the object type given to the constructor.
            var viewProviders = CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(customDataDomainObjectType);

            foreach (var viewProvider in viewProviders)
            {
                if (viewProvider == null)
                    continue;

                // For a new object (id 0), providers without
                // IsCreationTimeAvailable are skipped.
                if (!viewProvider.IsCreationTimeAvailable && this.customDataDomainObjectId == 0)
                {

                    continue;
                }

                var id = viewProvider.GetCustomDataType();
                // Dictionary.Add throws on a duplicate key, so two providers reporting the same
                // custom data type would make the constructor throw.
                editCustomDataViews.Add(id, viewProvider);
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Returns null for a type with no registered provider. The first call for a type loads its
        /// data, builds the view and caches it; later calls return the cached View without another
        /// request. For example, opening tab T twice sends one data request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FrameworkElement> GetCustomSettingsView(Guid customDataType)
        {
            IEditCustomDataViewProvider viewProvider;

            if (!editCustomDataViews.TryGetValue(customDataType, out viewProvider))
                return null;

            if (viewProvider == null)
                return null;

            if (customDataViews.TryGetValue(customDataType, out var customDataView) && customDataView != null)
                return customDataView.View;

            try
            {
                // IsBusy covers the data load, so the OK button is disabled while a tab is
                // loading.
                IsBusy = true;

                var customDataResponse = await GetCustomData(viewProvider);
  

                customDataView = viewProvider.GetViewToEdit(customDataResponse);

                // The cache key is the provider's own type, which equals customDataType because
                // editCustomDataViews was filled under that same key. GetCustomData() later reads
                // its view model from this entry.
                this.customDataViews.Add(viewProvider.GetCustomDataType(), customDataView);

                if (customDataView?.ViewModel != null)
                {
                    customDataView.ViewModel.PropertyChanged +=
                        new System.ComponentModel.PropertyChangedEventHandler(this.ViewModel_PropertyChanged);
                }

                return customDataView?.View;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds a request for this provider's type and the dialog's object. A null response is
        /// passed through as null.
        /// </summary>
        private async Task<CustomDataResponse> GetCustomData(IShowCustomDataViewProvider viewProvider)
        {
            var baseViewProviderRequest = new CustomDataRequest
            {
                CustomDataType = viewProvider.GetCustomDataType(),
                DomainObjectType = this.customDataDomainObjectType,
                DomainObjectId = this.customDataDomainObjectId
            };

             var customDataResponse = await CustomDataModel.Instance.GetCustomData(baseViewProviderRequest);


            if (customDataResponse == null)
                return null;

            if (customDataResponse.ErrorCode.HasValue)
            {
                // When the object has no stored data of this type, a response carrying the
                // provider's default data is built, so the tab still opens with editable defaults.
                // Other error codes fall through and are returned unchanged.
                if (customDataResponse.ErrorCode == CustomDataErrorCode.NotFound)
                    return new CustomDataResponse {CustomData = new CustomData
                    {
                        CustomDataType = viewProvider.GetCustomDataType(),
                        DomainObjectId = customDataDomainObjectId,
                        DomainObjectType = customDataDomainObjectType,
                        Data = viewProvider.GetDefaultCustomData()
                    } };
            }

            return customDataResponse;
            
        }

        /// <summary>
        /// Получает введённые на вкладках формы пользовательские данные
        /// </summary>
        /// <returns>Массив объектов с пользовательскими данными</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomData[] GetCustomData()
        {
            var views = this.editCustomDataViews;

            if (views == null)
                return new CustomData[0];

            var customData = new List<CustomData>(customDataViews.Count);

            foreach (var view in customDataViews)
            {
                // Each view is handled in its own try block, so one provider's exception is logged
                // and skipped without losing the other tabs' data.
                try
                {
                    IEditCustomDataViewProvider viewProvider;

                    // A view is skipped when its provider is missing or null, since there is no
                    // provider to read its view model.
                    if (!views.TryGetValue(view.Key, out viewProvider) || viewProvider == null)
                        continue;

                    // The provider pulls the edited values from the view model that its own
                    // GetViewToEdit created.
                    var data = viewProvider.GetCustomData(view.Value.ViewModel);

                    if (data == null)
                        continue;

                    // Every item is stamped with the dialog's object type and id, so all the
                    // returned data belongs to the edited object.
                    customData.Add(new CustomData
                    {
                        CustomDataType = viewProvider.GetCustomDataType(),
                        DomainObjectType = this.customDataDomainObjectType,
                        DomainObjectId = this.customDataDomainObjectId,
                        Data = data,
                    });
                }
                catch (Exception exc)
                {
                    LogManager.ExceptionLog.Error(exc);
                }
            }

            return customData.ToArray();
        }

        #endregion

    }
}
