/*
 * A singleton client model for billing. Each public Request method wraps a private Process method
 * in ProcessAsync, which runs it as a task. Each Process method looks up the billing repository on
 * every call. The billing-info and assignment paths turn a missing repository or a null reply into
 * a response with IsSuccessful false and error text. The assignment-info and license-info paths
 * return null or an empty collection instead. Creating the instance subscribes to the
 * AuthorizationController logout event, whose handler calls ClearBillingCache.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Billings;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.Billings
{
    public class BillingModel
    {
        /// <summary>
        /// The true argument makes Lazy thread-safe, so the constructor, and with it the logout
        /// subscription, runs once even when first accessed concurrently.
        /// </summary>
        private static readonly Lazy<BillingModel> InstanceFactory = new Lazy<BillingModel>(() => new BillingModel(), true);

        public static BillingModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        private BillingModel()
        {
            // AuthorizationController.Instance is used without a null check, so it must exist
            // before Instance is first read.
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutEvent;
        }

        private void OnLogoutEvent(object sender, LogoutEventArgs e)
        {
            ClearBillingCache();
        }

        /// <summary>
        /// Runs processMethod in a new task; a normal return, even null, ends the task. If
        /// processMethod throws, the exception goes to ExceptionPolicy and control falls through to
        /// fallbackMethod, whose own exception is only logged. If both are missing or both fail,
        /// the result is default(TOut), which is null for every reference type used here. No caller
        /// in this class passes a fallback. For example, if GetBillingInfo throws,
        /// RequestBillingInfo gets a null response, not one with IsSuccessful false.
        /// </summary>
        private static Task<TOut> ProcessAsync<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                {
                    try
                    {
                        return processMethod();
                    }
                    catch (Exception ex)
                    {
                        Infrastructure.ExceptionPolicy.Instance.HandleException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                return default(TOut);
            });
        }

        public void ClearBillingCache()
        {
        }

        private static IBillingRepository GetRepository()
        {
            // RepositoryController.Instance is dereferenced unchecked; if it is null, the
            // exception is caught in ProcessAsync like any other failure.
            return Infrastructure.Repositories.RepositoryController.Instance.GetRepository<IBillingRepository>();
        }

        public Task<BillingInfoResponse> RequestBillingInfo()
        {
            // The method group binds to the parameterless ProcessGetBillingInfo overload, because
            // ProcessAsync expects a Func<TOut>.
            return ProcessAsync(ProcessGetBillingInfo);
        }

        public Task<BillingInfoResponse> RequestBillingInfoFiltered(ObjectIdRequest companyId)
        {
            return ProcessAsync(()=>ProcessGetBillingInfo(companyId));
        }

        public Task<BillingAssignmentResponse> RequestAssignCompanyTerminals(BillingAssignmentRequest request)
        {
            return ProcessAsync(() => ProcessAssignCompanyTerminals(request));
        }

        public Task<BillingAssignmentInfoCollection> RequestGetAssignmentInfo(ObjectIdsRequest request)
        {
            return ProcessAsync(() => ProcessGetAssignmentInfo(request));
        }

        public Task<TerminalLicensesInfoCollection> RequestGetLicenseInfos(ObjectIdsRequest request)
        {
            return ProcessAsync(() => ProcessGetLicenseInfo(request));
        }

        /// <summary>
        /// A missing repository (which is also logged) or a null reply gives an unsuccessful
        /// response with error text. Otherwise the repository's response is passed through, and the
        /// request is forwarded unchecked.
        /// </summary>
        private BillingAssignmentResponse ProcessAssignCompanyTerminals(BillingAssignmentRequest request)
        {
            var repository = GetRepository();
            if (repository == null)
            {
                LogManager.ExceptionLog.Error("BillingRepository отсутствует.");
                return new BillingAssignmentResponse
                {
                    IsSuccessful = false,
                    ErrorText = "BillingRepository отсутствует."
                };
            }

            var response = repository.AssignCompanyTerminals(request);
            if (response == null)
            {
                return new BillingAssignmentResponse
                {
                    IsSuccessful = false,
                    ErrorText = "Данные не получены."
                };
            }

            return response ?? new BillingAssignmentResponse();
        }

        private BillingInfoResponse ProcessGetBillingInfo()
        {
            var repository = GetRepository();
            if (repository == null)
            {
                LogManager.ExceptionLog.Error("BillingRepository отсутствует.");
                return new BillingInfoResponse
                {
                    IsSuccessful = false,
                    ErrorText = "BillingRepository отсутствует."
                };
            }

            var response = repository.GetBillingInfo();
            if (response == null)
            {
                return new BillingInfoResponse
                {
                    IsSuccessful = false,
                    ErrorText = "Данные не получены."
                };
            }

            return response ?? new BillingInfoResponse();
        }

        /// <summary>
        /// A null companyId is rejected first, with its own error text and without logging or a
        /// repository lookup. The repository rules of the unfiltered overload then apply.
        /// </summary>
        private BillingInfoResponse ProcessGetBillingInfo(ObjectIdRequest companyId)
        {
            if (companyId == null)
            {
                return new BillingInfoResponse
                {
                    IsSuccessful = false,
                    ErrorText = "Не выбрана компания."
                };
            }
            var repository = GetRepository();
            if (repository == null)
            {
                LogManager.ExceptionLog.Error("BillingRepository отсутствует.");
                return new BillingInfoResponse
                {
                    IsSuccessful = false,
                    ErrorText = "BillingRepository отсутствует."
                };
            }

            var response = repository.GetBillingInfoFiltered(companyId);
            if (response == null)
            {
                return new BillingInfoResponse
                {
                    IsSuccessful = false,
                    ErrorText = "Данные не получены."
                };
            }

            return response ?? new BillingInfoResponse();
        }

        /// <summary>
        /// A missing repository is logged and gives null, while a null reply becomes an empty
        /// collection, so callers can tell the two cases apart.
        /// </summary>
        private BillingAssignmentInfoCollection ProcessGetAssignmentInfo(ObjectIdsRequest request)
        {
            var repository = GetRepository();
            if (repository == null)
            {
                LogManager.ExceptionLog.Error("BillingRepository отсутствует.");
                return null;
            }

            return repository.GetAssignmentInfo(request) ?? new BillingAssignmentInfoCollection();
        }

        /// <summary>
        /// Follows the same null and empty-collection rules as ProcessGetAssignmentInfo, here for
        /// terminal license info.
        /// </summary>
        private TerminalLicensesInfoCollection ProcessGetLicenseInfo(ObjectIdsRequest request)
        {
            var repository = GetRepository();
            if (repository == null)
            {
                LogManager.ExceptionLog.Error("BillingRepository отсутствует.");
                return null;
            }

            return repository.GetTerminalLicensesInfo(request) ?? new TerminalLicensesInfoCollection();
        }
    }
}
