using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Scopes;
using System;
using System.Linq;

namespace ScopeMapsDialogs
{
    /// <summary>
    /// Модель-представления области видимости лицензии.
    /// </summary>
    internal sealed class ScopeMapsDialogViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Флаг закрытия диалога.
        /// </summary>
        private bool completed;

        /// <summary>
        /// Модель-представления закладки выдачи прав на области видимости для лицензирования.
        /// </summary>
        private ScopeAccessRightAssignmentViewModel accessViewModel;

        /// <summary>
        /// Идентификатор лицензии.
        /// </summary>
        private readonly Guid licenseId;

        /// <summary>
        /// Команда нажатия на кнопку "OK".
        /// </summary>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// Команда нажатия на кнопку "Отмена".
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Модель-представление доступа к назначенным областям видимости.
        /// </summary>
        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get { return accessViewModel; }
            private set
            {
                accessViewModel = value;

                RaisePropertyChanged("AccessViewModel");
            }
        }

        /// <summary>
        /// Событие завершения диалога.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Заголовок.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; private set; }

        /// <summary>
        /// Подвал.
        /// </summary>
        public DialogFooterSettings FooterSettings { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр типа <see cref="ScopeMapsDialogViewModel"/>.
        /// </summary>
        public ScopeMapsDialogViewModel(Guid licenseId, Func<ScopeDto[]> returnFullScopeListFunc, int[] availableScopeIds)
        {
            // The dialog starts busy, so CanClose keeps OK disabled until AccessControlDataLoaded
            // clears the flag.
            IsBusy = true;

            // OK is enabled only while CanClose holds; Cancel has no such check and stays
            // available during loading.
            OkCommand = new DelegateCommand(Ok, CanClose);
            CancelCommand = new DelegateCommand(Cancel);
            this.licenseId = licenseId;

            var title = Resources.LicenseScopeMapsViewModel_Title;

            var buttons = new[]
            {
                DialogButton.CreateOkButton(OkCommand, false),
                DialogButton.CreateCancelButton(CancelCommand, false)
            };

            HeaderSettings = new DialogHeaderSettings(title);
            FooterSettings = new DialogFooterSettings(buttons);

            // A null delegate or a null result gives an empty scope list, so the assignment view
            // model never gets null.
            var fullScopeList = returnFullScopeListFunc == null ? new ScopeDto[0] : (returnFullScopeListFunc() ?? new ScopeDto[0]);

            var assignedScopeIds = availableScopeIds ?? new int[0];
            // ToArray gives a separate array, so the assigned and unpopulated lists do not share
            // one instance.
            var unpopulatedIds = assignedScopeIds.ToArray();

            // The callback runs once the access data has loaded and then enables the buttons.
            AccessViewModel = new ScopeAccessRightAssignmentViewModel(fullScopeList, assignedScopeIds, unpopulatedIds, AccessControlDataLoaded, true);
        }

        /// <summary>
        /// Вернуть назначения.
        /// </summary>
        /// <returns>Назначения.</returns>
        public GuidObjectScopesAssignment ReturnCompletionResult()
        {
            // The argument 0 is passed as is to GetScopesAssignment.
            var assignment = AccessViewModel.GetScopesAssignment(0);

            var scopesAssignment =
                new GuidObjectScopesAssignment(licenseId, assignment.AssignedScopeIds, assignment.UnassignedScopeIds);

            return scopesAssignment;
        }

        /// <summary>
        /// Проверить, возможно ли применить изменения (разрешить закрытие диалога).
        /// </summary>
        /// <returns>Возможность закрытия диалога.</returns>
        private bool CanClose()
        {
            // The null check covers the time before AccessViewModel is set in the constructor.
            return AccessViewModel != null && !IsBusy;
        }

        /// <summary>
        /// Подтвердить изменения.
        /// </summary>
        private void Ok()
        {
            // At most two scopes may be checked; with three or more the message is shown,
            // completed stays false and the dialog stays open.
            if (AccessViewModel.GetCheckedScopesCount() > 2)
            {
                DialogHelper.ShowMessage(Resources.LicenseScopeMapsViewModel_LimitError);
                return;
            }

            // completed guards against repeat presses, so Completed is raised with true only once.
            if (completed)
            {
                return;
            }

            completed = true;

            // Форма закрывается, результатом является true.
            var handler = Completed;
            if (handler != null)
            {
                handler(this, new DialogResultEventArgs(true));
            }
        }

        /// <summary>
        /// Отменить изменения.
        /// </summary>
        private void Cancel()
        {
            // Cancel does not set completed, so it can raise Completed with false more than once
            // and even after OK.
            var handler = Completed;
            if (handler != null)
            {
                handler(this, new DialogResultEventArgs(false));
            }
        }

        /// <summary>
        /// Управляет включением кнопок.
        /// </summary>
        private void AccessControlDataLoaded()
        {
            // The load callback may arrive on another thread; IsBusy and the CanExecute
            // notifications must change on the UI thread.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                IsBusy = false;
                CancelCommand.RaiseCanExecuteChanged();
                OkCommand.RaiseCanExecuteChanged();
            });
        }
    }
}
