using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Scopes;

/// <summary>
/// Модель представления редактирования водителей в группе.
/// </summary>
internal sealed class EditEmployeeGroupViewModel : ViewModelBase, IDialog
{
    private bool _closedApply;
    private ScopeAccessRightAssignmentViewModel _accessViewModel;

    /// <summary>
    /// Команда подтверждения диалога.
    /// </summary>
    private DelegateCommand _okCommand;

    /// <summary>
    /// Команда отмены диалога.
    /// </summary>
    private DelegateCommand _cancelCommand;

    /// <summary>
    /// Группа водителей для редактирования.
    /// </summary>
    private readonly DriversGroupDto _group;

    /// <summary>
    /// Флаг: создание.
    /// </summary>
    private readonly bool _isCreating;

    /// <summary>
    /// Канал уведомления о событии <see cref="Completed"/>.
    /// </summary>
    private EventHandler<DialogResultEventArgs> _dialogCloseChanel;

    /// <summary>
    /// Настройки заголовка и футера.
    /// </summary>
    private readonly DialogHeaderSettings _headerSettings;

    /// <summary>
    /// Настройки футера.
    /// </summary>
    private readonly DialogFooterSettings _footerSettings;

    /// <summary>
    /// Экземляр <see cref="DriversGroupDto"/> для изменения.
    /// </summary>
    public DriversGroupDto Group
    {
        get { return _group; }
    }

    /// <summary>
    /// Инициализирует экземпляр класса.
    /// </summary>
    /// <param name="getAllScopes">Метод, возвращающий все области доступа.</param>
    /// <param name="inAssignedScopeIds">Список Id областей доступа, в которые входит изменяемая группа.</param>
    /// <param name="driversGroupDto">Экземпляр <see cref="DriversGroupDto"/> для изменения.</param>
    /// <param name="options">Список Id прав на других объектах.</param>
    /// <param name="authBranchId">Id филиала авторизованного пользователя.</param>
    /// <param name="isCreating">Флаг: создание.</param>
    public EditEmployeeGroupViewModel(Func<ScopeDto[]> getAllScopes, int[] inAssignedScopeIds, DriversGroupDto driversGroupDto, int? options, int authBranchId, bool isCreating)
    {
        _group = driversGroupDto;
        _isCreating = isCreating;
        // OK stays disabled from here until the scope model reports through OnIsBusyChanched that
        // loading has finished.
        IsBusy = true;
        // Both commands must exist before CreateButtons runs below, because the buttons capture
        // the command instances.
        OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
        CancelCommand = new DelegateCommand(ExecuteCancel);

        // если создаём, заранее определяем подразделение создаваемой группы
        if (_isCreating)
            _group.CompanyId = authBranchId;

        string header = _isCreating ? Resources.EditDriversGroupViewModel_AddTitle : Resources.EditDriversGroupViewModel_EditTitle;
        _headerSettings = new DialogHeaderSettings(header);
        _footerSettings = new DialogFooterSettings(CreateButtons());

        // Either a null delegate or a null result gives an empty scope list, so the assignment
        // model never receives null.
        ScopeDto[] scopes = getAllScopes == null ? new ScopeDto[0] : getAllScopes() ?? new ScopeDto[0];

        int[] notAssignScopes;
        // For a new group, the preselected scopes are the user's branch plus options when it has a
        // value. For example, authBranchId 5 with options 9 gives {5, 9}. Nothing goes in the
        // second list.
        if (_isCreating)
        {
            var scopeList = new List<int> { authBranchId };
            if (options.HasValue) scopeList.Add(options.Value);

            inAssignedScopeIds = scopeList.ToArray();
            notAssignScopes = new int[0];
        }
        else
        {
            // For an existing group, a null id list becomes empty. Its ids are then copied into a
            // separate array for the second list, so both lists start with the same contents but
            // are different instances.
            inAssignedScopeIds = inAssignedScopeIds ?? new int[0];
            notAssignScopes = inAssignedScopeIds.ToArray();
        }

        // The callback may fire from a loading thread, which is why OnIsBusyChanched marshals to
        // the UI thread.
        AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes, inAssignedScopeIds, notAssignScopes, OnIsBusyChanched, true, Resources.EditEmployeeGroupViewModel_SelectAllNotificationText);
    }

    /// <summary>
    /// Возвращает кнопки на футере.
    /// </summary>
    private IEnumerable<DialogButton> CreateButtons()
    {
        return new []
                   {
                       DialogButton.CreateOkButton(OkCommand, false),
                       DialogButton.CreateCancelButton(CancelCommand, false) 
                   };
    }

    #region События

    /// <summary>
    /// Закрытие диалога, при успешной отработке команд приёма или отказа.
    /// </summary>
    public event EventHandler<DialogResultEventArgs> Completed
    {
        add { _dialogCloseChanel += value; }
        remove { _dialogCloseChanel -= value; }
    }

    #endregion

    #region Свойства

    public DialogHeaderSettings HeaderSettings { get { return _headerSettings; } }
    public DialogFooterSettings FooterSettings { get { return _footerSettings; } }

    /// <summary>
    /// Команда подтверждения диалога.
    /// </summary>
    private DelegateCommand OkCommand
    {
        get { return _okCommand; }
        set { _okCommand = value; }
    }

    /// <summary>
    /// Команда отмены диалога.
    /// </summary>
    private DelegateCommand CancelCommand
    {
        get { return _cancelCommand; }
        set { _cancelCommand = value; }
    }

    /// <summary>
    /// Наименование группы водителей.
    /// </summary>
    public string Name
    {
        get { return _group.Name; }
        set
        {
            _group.Name = value;
            RaisePropertyChanged("Name");
            // OK depends on Name being non-empty, so every edit re-queries the command.
            OkCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Описание группы водителей.
    /// </summary>
    public string Description
    {
        get { return _group.Description; }
        set
        {
            _group.Description = value;
            RaisePropertyChanged("Description");
        }
    }

    /// <summary>
    /// ViewModel с параметрами назначения групп.
    /// </summary>
    public ScopeAccessRightAssignmentViewModel AccessViewModel
    {
        get { return _accessViewModel; }
        private set
        {
            _accessViewModel = value;
            RaisePropertyChanged("AccessViewModel");
        }
    }

    #endregion

    /// <summary>
    /// Возвращает назначения для изменяемой группы водителей.
    /// </summary>
    public ObjectScopesAssignment BuildScopesAssignment()
    {
        if (_accessViewModel == null) return null;
        // When there is no group, Id 0 is passed.
        return _accessViewModel.GetScopesAssignment(_group != null ? _group.Id : 0);
    }

    #region Валидация

    ///<summary>Получает ошибку свойства</summary>
    ///<returns>Сообщение об ошибке</returns>
    ///<param name="propertyName">Имя свойства.</param>
    public override string this[string propertyName]
    {
        get
        {
            var resultString = string.Empty;

            if (propertyName == "Name")
            {
                // Only null or empty fails here; a whitespace-only name passes, and CanExecuteOk
                // applies the same test.
                if (string.IsNullOrEmpty(Name))
                {
                    resultString = Resources.Validation_EmptyField;
                }
            }


            return resultString;
        }
    }

    #endregion

    private void OnIsBusyChanched()
    {
        // The work runs through BeginInvokeInUiThread so IsBusy and command re-queries happen on
        // the UI thread. Both commands are refreshed because their enabled state depends on
        // IsBusy.
        ThreadExtensions.BeginInvokeInUiThread(() =>
        {
            IsBusy = false;
            CancelCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        });
    }

    #region Команды формы

    /// <summary>
    /// Действия для команды подтверждения.
    /// </summary>
    private void ExecuteOk()
    {
        // The flag lets OK raise Completed at most once per instance, even if the command fires
        // again before the dialog closes.
        if (_closedApply) return;
        _closedApply = true;
        // The handler is copied to a local first, so an unsubscribe between the null check and the
        // call cannot make it null.
        var handler = _dialogCloseChanel; if (handler != null) handler(this, new DialogResultEventArgs(true));
    }

    /// <summary>
    /// Проверка возможности выполнения действия для команды подтверждения.
    /// </summary>
    private bool CanExecuteOk()
    { return !string.IsNullOrEmpty(Name) && _accessViewModel != null && !IsBusy; }

    /// <summary>
    /// Действия для команды отмены.
    /// </summary>
    private void ExecuteCancel()
    {
        var handler = _dialogCloseChanel; if (handler != null) handler(this, new DialogResultEventArgs(false));
    }

    #endregion
}
