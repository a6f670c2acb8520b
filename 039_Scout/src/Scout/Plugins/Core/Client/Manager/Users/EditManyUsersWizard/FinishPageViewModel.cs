using System.Threading;
using System.Windows;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Завершающая страница мастера массового редактирования пользователей
    /// </summary>
    public sealed class FinishPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Source of cancellation states
        /// </summary>
        private readonly CancellationTokenSource _CancellationTokenSource;

        /// <summary>
        /// Header text shown on the finish page.
        /// </summary>
        private string _Header;

        /// <summary>
        /// The description
        /// </summary>
        private string _Comment;

        /// <summary>
        /// The retry button visibility
        /// </summary>
        private Visibility _RetryButtonVisibility;

        /// <summary>
        /// Создает экземпляр класса <see cref="FinishPageViewModel" />
        /// </summary>
        public FinishPageViewModel()
        {
            // These initial texts are immediately replaced by the success texts set through the
            // properties below.
            this._Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            this._Comment = Resources.FinishPageViewModel_PrepairingComment;
            this._RetryButtonVisibility = Visibility.Hidden;
            // Owned by this page and signalled only from Cancel.
            this._CancellationTokenSource = new CancellationTokenSource();

            // The finish page is always valid, so finishing is never blocked here.
            this.IsValid = true;
            this.Header = Resources.FinishPageViewModel_SuccessHeader;
            this.Comment = Resources.FinishPageViewModel_SuccessComment;
        }

        #region Bindings

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return this._Header; }

            set
            {
                // Equal values are ignored so no redundant change notification is raised; Comment
                // and RetryButtonVisibility follow the same rule.
                if (this._Header == value)
                {
                    return;
                }

                this._Header = value;
                this.RaisePropertyChanged("Header");
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Comment
        {
            get { return this._Comment; }

            set
            {
                if (this._Comment == value)
                {
                    return;
                }

                this._Comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Gets or sets the retry button visibility.
        /// </summary>
        /// <value>
        /// The retry button visibility.
        /// </value>
        public Visibility RetryButtonVisibility
        {
            get { return this._RetryButtonVisibility; }

            set
            {
                if (this._RetryButtonVisibility == value)
                {
                    return;
                }

                this._RetryButtonVisibility = value;
                this.RaisePropertyChanged("RetryButtonVisibility");
            }
        }

        /// <summary>
        /// Валидирует страницу
        /// </summary>
        /// <returns>
        /// true если данные валидны; в противном случае false
        /// </returns>
        public bool Validate()
        {
            return this.IsValid;
        }

        #endregion

        #region Realization

        /// <summary>
        /// Действия при переходе
        /// </summary>
        /// <returns>
        /// Признак успешного перехода
        /// </returns>
        public override bool ApplyPageChanges()
        {
            // Nothing is applied here; the result only reflects IsValid, which the constructor
            // sets to true.
            return this.IsValid;
        }

        /// <summary>
        /// Calls when wizard rejected
        /// </summary>
        public override void Cancel()
        {
            // Cancelling the wizard signals the token; listeners of that token, if any, see the
            // request.
            this._CancellationTokenSource.Cancel();
        }

        #endregion
    }
}
