/*
 * Runs the last step of a recalculation wizard. It builds a request from the selected unit ids and
 * start date, sends it through the repository on a background task, and reports progress and
 * outcome through the bindable Header, Comment and retry-button visibility. OnInit and the Retry
 * command both call RetryCheck, which first resets the page to its preparing state. IsValid turns
 * true only after a non-null response, and ApplyPageChanges returns it, so the page reports
 * success only after a completed send.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using RecalculationModels;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories;

namespace RecalculationFinish
{
    internal sealed class RecalculationFinishViewModel : WizardPageViewModelBase
    {
        private readonly UnitScopeModel viewModel;
        private readonly IRecalculationRepository repository;
        /// <summary>
        /// One source serves every send. Its token is passed to StartNew, and it is never
        /// recreated, so after Cancel no later retry gets scheduled.
        /// </summary>
        private readonly CancellationTokenSource cancelSource;

        private string header;
        private string comment;
        /// <summary>
        /// Starts Hidden and becomes Visible only after a ScoutException, which is the one case
        /// where a retry is offered.
        /// </summary>
        private Visibility retryVisibility;

        public string Header
        {
            get
            {
                return this.header;
            }
            set
            {
                // The equality check means a change notification is raised only when the text
                // really changes.
                if (this.header != value)
                {
                    this.header = value;
                    this.RaisePropertyChanged("Header");
                }
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                if (this.comment != value)
                {
                    this.comment = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }

        public Visibility RetryButtonVisibility
        {
            get
            {
                return this.retryVisibility;
            }
            set
            {
                if (this.retryVisibility != value)
                {
                    this.retryVisibility = value;
                    this.RaisePropertyChanged("RetryButtonVisibility");
                }
            }
        }

        public DelegateCommand RetryCommand
        {
            get;
            private set;
        }

        public RecalculationFinishViewModel(UnitScopeModel viewModel, IRecalculationRepository repository)
        {
            // Matches the reset at the top of RetryCheck, so the page shows the preparing text
            // even before OnInit runs.
            this.header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            this.comment = Resources.FinishPageViewModel_PrepairingComment;
            this.retryVisibility = Visibility.Hidden;
            this.viewModel = viewModel;
            this.repository = repository;
            this.cancelSource = new CancellationTokenSource();

            // Retry reruns the whole send, including the reset of text and visibility.
            RetryCommand = new DelegateCommand(this.RetryCheck);
        }

        public override void OnInit()
        {
            // Cleared before sending, so ApplyPageChanges returns false while the request is
            // running and after any failure.
            this.IsValid = false;
            this.RetryCheck();
        }

        public bool HasValidResult()
        {
            return this.IsValid;
        }

        public override bool ApplyPageChanges()
        {
            return this.IsValid;
        }

        public override void Cancel()
        {
            // Signals the shared token. The running task body never checks it.
            this.cancelSource.Cancel();
        }

        private void RetryCheck()
        {
            this.IsBusy = true;
            this.RetryButtonVisibility = Visibility.Hidden;
            this.Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            this.Comment = Resources.FinishPageViewModel_PrepairingComment;

            // Captured on the calling thread because the task runs on a pool thread with its own
            // culture. Copying both values in makes the Resources strings set below come out in
            // the caller's language.
            var culture = Thread.CurrentThread.CurrentCulture;
            var cultureUi = Thread.CurrentThread.CurrentUICulture;

            Task.Factory.StartNew(async () =>
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = cultureUi;

                    try
                    {
                        var request = new RecalculationRequest
                            {
                                StartDate = viewModel.StartDate,
                            };

                        // Adds one unit entry per selected id. With nothing selected, the request
                        // is sent without added units.
                        foreach (var unitId in viewModel.GetSelectedUnitIds())
                        {
                            request.RecalculationUnits.Add(new RecalculationUnitModel
                            {
                                UnitId = unitId,
                            });
                        }

                        this.Header = Resources.FinishPageViewModel_SavingHeader;

                        // A null response is turned into a plain Exception so it lands in the
                        // general catch: error text is shown and the retry button is collapsed.
                        if (this.SendRequest(request) == null)
                        {
                            throw new Exception("An error occurred during recalculation.");
                        }

                        this.IsValid = true;
                        this.Header = Resources.Recalculation_FinishPageViewModel_SuccessHeader;
                        this.Comment = Resources.EditMany_FinishPageViewModel_SuccessComment;
                    }
                    catch (ScoutException scoutException)
                    {
                        // Scout errors count as retryable, so the retry button is made visible.
                        this.IsValid = false;

                        this.RetryButtonVisibility = Visibility.Visible;
                        this.Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
                        this.Comment = Resources.FinishPageViewModel_PrepairingErrorComment;
                        LogManager.ExceptionLog.ErrorException(scoutException);
                    }
                    catch (Exception exception)
                    {
                        this.IsValid = false;

                        // Any other error collapses the retry button, so it also takes up no
                        // layout space.
                        this.RetryButtonVisibility = Visibility.Collapsed;
                        this.Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
                        this.Comment = Resources.FinishPageViewModel_ErrorComment;
                        LogManager.ExceptionLog.ErrorException(exception);
                    }
                    finally
                    {
                        // Runs after success and after either error, so the busy indicator is
                        // cleared in every case.
                        this.IsBusy = false;
                    }
                }, this.cancelSource.Token);
        }

        private RecalculationResponse SendRequest(RecalculationRequest request)
        {
            return this.repository.Send(request);
        }
    }
}
