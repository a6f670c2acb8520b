/*
 * Runs the last page of the unit mass-edit wizard. On arrival, or on retry, it sends the context's
 * valid selected units to be updated. If that update succeeds, it saves the custom data
 * collections on a background task, then shows a success or error header and comment. IsValid
 * stays false until both steps succeed, so Validate and ApplyPageChanges return false while saving
 * or after a failure. IsBusy is set at the start of Update and cleared only in OnFinished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    public class FinishPageViewModel : WizardPageViewModelBase
    {
        #region Private members

        /// <summary>
        /// Shared wizard state: supplies the valid selected units and the custom data collections
        /// keyed by Guid.
        /// </summary>
        private readonly UnitMassEditWizardContext wizardContext;
        private readonly CancellationTokenSource cancelProductsLoadingTokenSource;
        private string header;
        private string comment;
        private Visibility retryButtonVisibility;

        #endregion

        #region Public members

        #region Properties

        /// <summary>Header.</summary>
        public string Header
        {
            get { return header; }
            set
            {
                if (header == value)
                    return;

                header = value;
                RaisePropertyChanged("Header");
            }
        }

        /// <summary>Comment.</summary>
        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment == value)
                    return;

                comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Get retry button visibility
        /// </summary>
        public Visibility RetryButtonVisibility
        {
            get { return retryButtonVisibility; }
            set
            {
                if (retryButtonVisibility == value)
                    return;

                retryButtonVisibility = value;
                RaisePropertyChanged("RetryButtonVisibility");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// RetryCommand
        /// </summary>
        public DelegateCommand RetryCommand { get; private set; }

        #endregion

        #region Ctors

        /// <summary>
        /// Ctor
        /// </summary>
        public FinishPageViewModel(UnitMassEditWizardContext context)
        {
            header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            comment = Resources.FinishPageViewModel_PrepairingComment;
            // The retry button stays hidden until a save fails.
            retryButtonVisibility = Visibility.Hidden;
            wizardContext = context;

            cancelProductsLoadingTokenSource = new CancellationTokenSource();

            // Retry reruns the whole sequence, including the unit update, not only the custom data
            // step.
            RetryCommand = new DelegateCommand(Update);
        }

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Validate page.
        /// </summary>
        public bool Validate()
        {
            return IsValid;
        }

        #region Overrides

        public override bool ApplyPageChanges()
        {
            return IsValid;
        }

        public override void OnNavigated()
        {
            base.OnNavigated();
            // Reset on every arrival so the wizard cannot finish before this save completes, even
            // when the page is revisited after an earlier success.
            IsValid = false;

            Update();
        }

        public override void Cancel()
        {
            cancelProductsLoadingTokenSource.Cancel();
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Puts the display back in its initial saving state, then requests the unit update; the
        /// outcome arrives in OnUpdateOperationCompleted.
        /// </summary>
        private void Update()
        {
            IsBusy = true;
            RetryButtonVisibility = Visibility.Hidden;
            Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            Comment = Resources.FinishPageViewModel_PrepairingComment;

            var selectedUnits = wizardContext.GetValidSelectedUnits();

            UnitsModel.Instance.RequestUpdateUnits(selectedUnits, OnUpdateOperationCompleted);
        }

        /// <summary>
        /// Single completion point for both steps: IsValid mirrors success, and IsBusy is released
        /// last in either branch.
        /// </summary>
        private void OnFinished(bool success)
        {
            if (success)
            {
                Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 100);
                IsValid = true;
                Header = Resources.FinishPageViewModel_SuccessHeader;
                Comment = Resources.FinishPageViewModel_SuccessComment;
            }
            else
            {
                IsValid = false;
                RetryButtonVisibility = Visibility.Visible;
                Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
                Comment = Resources.FinishPageViewModel_PrepairingErrorComment;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Returns true only if every collection saves; a null dictionary counts as failure and an
        /// empty one as success. Each collection gets up to 30 seconds, so three slow entries can
        /// block this thread for up to 90 seconds. A failing entry does not stop the loop, so the
        /// remaining collections are still attempted.
        /// </summary>
        private bool OperateCustomDataMass(Dictionary<Guid, CustomDataCollection> customData)
        {
            try
            {
                if (customData == null)
                    return false;

                if (customData.Count == 0)
                    return true;

                var result = true;

                foreach (var collection in customData)
                {
                    try
                    {
                        var task = CustomDataModel.Instance.MassUpdateCustomData(collection.Value);
                        if (task.Wait(TimeSpan.FromSeconds(30)))
                        {
                            // A null response or a false inner Result counts as failure, the same
                            // as a timeout or a thrown exception.
                            if (!task.IsCompleted || task.Result == null || !task.Result.Result)
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
                return result;

            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog.ErrorException(exception);
                return false;
            }
        }

        /// <summary>
        /// If the unit update failed or returned null, the custom data step is skipped and the page
        /// finishes with failure.
        /// </summary>
        private void OnUpdateOperationCompleted(ObjectOperationResponse updateResponse)
        {
            if (updateResponse == null || !updateResponse.Result)
            {
                // Always false here, because only a null or failed response reaches this line.
                OnFinished(updateResponse != null && updateResponse.Result);
                return;
            }

            // Runs the blocking custom data loop on a separate task; its boolean result is passed
            // to OnFinished through the continuation.
            Task.Factory.StartNew(() => OperateCustomDataMass(wizardContext.UnitCustomData)).ContinueWithUi(r => OnFinished(r));
        }

        #endregion
    }
}
