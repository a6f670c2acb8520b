/*
 * Runs the save of every custom-data view provider, shows failures in an alert on the UI thread,
 * and calls the caller's default save only when no provider faulted or returned an error.
 * SaveAsync awaits SaveProvidersAsync, which starts all provider saves together and returns their
 * results, or faults when any provider task faulted. SaveAsync's continuation then picks one of
 * three outcomes: a fault alert, an alert listing the errors, or the default save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager
{
    public static class CustomDataSavingExtension
    {
        /// <summary>
        /// The continuation is tied to cancellationToken: if the token is cancelled before it
        /// starts, it never runs, defaultSaving is skipped and awaiting it throws a
        /// TaskCanceledException.
        /// </summary>
        public static async Task SaveAsync(this ICollection<ISavingCustomDataViewProvider> providers, Action defaultSaving, CancellationToken cancellationToken)
        {
            await SaveProvidersAsync(providers, cancellationToken)
                .ContinueWith(x =>
                {
                    if (x.IsFaulted)
                    {
                        Scout.Infrastructure.Logging.LogManager.ExceptionLog.Error(x.Exception);

                        Scout.Infrastructure.Client.Async.ThreadExtensions
                            .BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(ErrorLevel.Error,
                                Resources.CustomData_Error_Saving, null));
                    }
                    else
                    {
                        if (x.Result != null)
                        {
                            // Null results and null or empty Error strings are skipped, so a run
                            // with none left counts as a clean save.
                            var errors = new StringBuilder();
                            foreach (SavingCustomDataResult result in x.Result)
                            {
                                if (!string.IsNullOrEmpty(result?.Error)) errors.AppendLine(result.Error);
                            }

                            if (errors.Length > 0)
                            {
                                // With header H and provider errors A and B, the alert reads "H:",
                                // an empty line, then A and B each on its own line, since each
                                // error was added with AppendLine.
                                errors.Insert(0, string.Format("{0}:{1}{1}", Properties.Resources.CustomData_Error_Saving, Environment.NewLine));
                                Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(ErrorLevel.Error, errors.ToString(), null));
                                // Returning here keeps defaultSaving from running once any
                                // provider has reported an error.
                                return;
                            }
                        }

                        defaultSaving?.Invoke();
                    }
                }, cancellationToken);
        }

        private static async Task<SavingCustomDataResult[]> SaveProvidersAsync(
            ICollection<ISavingCustomDataViewProvider> providers, CancellationToken cancellationToken)
        {
            if (providers.Count == 0)
                return new SavingCustomDataResult[0];

            var List = new List<Task<SavingCustomDataResult>>(providers.Count);
            foreach (var provider in providers)
            {
                List.Add(provider.SaveAsync(cancellationToken));
            }

            // This continuation runs whatever the outcome of WhenAll, so faults are only logged
            // here, each inner exception once, and the await itself does not throw.
            await Task.WhenAll(List).ContinueWith(x =>
                    {
                        if (x.Status == TaskStatus.Faulted)
                        {
                            if (x.Exception?.InnerExceptions != null)
                            {
                                foreach (var innerException in x.Exception.InnerExceptions)
                                {
                                    Scout.Infrastructure.Logging.LogManager.ExceptionLog.Error(innerException);

                                }
                            }
                        }
                    },
                    cancellationToken);

            var result = new List<SavingCustomDataResult>(List.Count);
            foreach (var task in List)
            {
                // Tasks are checked in collection order and the first faulted one ends the method,
                // so SaveAsync logs that exception a second time and any results already gathered
                // are dropped.
                if (task.IsFaulted)
                    throw new AggregateException(new[] { task.Exception });
                if (task.IsCompleted)
                    result.Add(task.Result);
            }

            return result.ToArray();
        }
    }
}
