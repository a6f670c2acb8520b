using System;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Retranslations;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule
{
	/// <summary>
	/// Standart retranslations model.
	/// </summary>
	/// <remarks>
	/// This is a singleton thread safe realization.<br />
	/// If this class starts to grow, delegate some functionality into SubModel or ViewModel.
	/// </remarks>
#pragma warning disable CS1591	// All publics are not documented by now
	public sealed class RetranslationsModel
#pragma warning restore CS1591	// All publics are not documented by now
	{
		private static readonly Lazy<RetranslationsModel> _instance;

		/// <summary>
		/// Part of not available signature
		/// </summary>
		public const string NotAvailableSign = "Не удается подключиться по адресу";

		/// <summary>
		/// Retranslation queue report
		/// </summary>
		public const string QueueDontWorkSign = "(Очередь не пополняется)";

		static RetranslationsModel()
		{
			// Passing true makes the lazy value thread-safe, so concurrent first calls to Instance
			// still build exactly one model.
			_instance = new Lazy<RetranslationsModel>(() => new RetranslationsModel(), true);
		}

		/// <summary>
		/// <see cref="RetranslationsModel"/> singleton instance.
		/// </summary>
		/// <value>The instance.</value>
		public static RetranslationsModel Instance =>
#pragma warning disable CS8603 // Could not occur
			_instance?.Value;
#pragma warning restore CS8603 // Could not occur

		/// <summary>
		/// Gets all retraslations.
		/// </summary>
		/// <returns>All retranslations.</returns>
		public Task<RetranslationPreviewDtoCollection> GetAllRetranslations()
		{
			// The result may be null when the server is unreachable or the call fails; callers
			// must check before use.
			return TaskHelper(x => x.GetAllRetranslations());
		}

		/// <summary>
		/// Gets retranslation.
		/// </summary>
		/// <param name="retranslationId">Retranslation id.</param>
		/// <returns>Retranslation.</returns>
		public Task<RetranslationPreviewDto> GetRetranslation(int retranslationId)
		{
			return TaskHelper(x => x.GetRetranslation(retranslationId));
		}


		/// <summary>
		/// Creates new retranslation.
		/// </summary>
		/// <param name="request">Retranslation creation request.</param>
		/// <returns>Created object response.</returns>
		public Task<ObjectIdResponse> CreateRetranslation(RetranslationCreationRequest request)
		{
			return TaskHelper(x => x.CreateRetranslation(request));
		}

		/// <summary>
		/// Updates retranslation.
		/// </summary>
		/// <param name="request">Retranslation update request.</param>
		/// <returns>Update object response.</returns>
		public Task<ObjectOperationResponse> UpdateRetranslation(RetranslationUpdateRequest request)
		{
			return TaskHelper(x => x.UpdateRetranslation(request));
		}

		/// <summary>
		/// Deletes a retranslation.
		/// </summary>
		/// <param name="retranslationId">Retranslation id.</param>
		/// <returns>Deleted object response.</returns>
		public Task<ObjectOperationResponse> DeleteRetranslation(ObjectIdRequest retranslationId)
		{
			return TaskHelper(x => x.DeleteRetranslation(retranslationId));
		}

		/// <summary>
		/// Starts the retranslation.
		/// </summary>
		/// <param name="retranslationId">Retranslation id.</param>
		/// <returns>Retranslation start response.</returns>
		public Task<ObjectOperationResponse> StartRetranslation(ObjectIdRequest retranslationId)
		{
			return TaskHelper(x => x.StartRetranslation(retranslationId));
		}

		/// <summary>
		/// Stops the retranslation.
		/// </summary>
		/// <param name="retranslationId">Retranslation id.</param>
		/// <returns>Retranslation stop response.</returns>
		public Task<ObjectOperationResponse> StopRetranslation(ObjectIdRequest retranslationId)
		{
			return TaskHelper(x => x.StopRetranslation(retranslationId));
		}

		/// <summary>
		/// Gets the assigned terminal ids for the retranslation
		/// </summary>
		/// <param name="retranslationId">Retranslation ID</param>
		/// <returns>Retranslation assigned terminal ids</returns>
		public Task<TerminalIdsCollection> GetRetranslationAssignedTerminalIds(int retranslationId)
		{
			return TaskHelper(x => x.GetRetranslationAssignedTerminalIds(retranslationId));
		}

		/// <summary>
		/// Gets the custom serial ids for the retranslation
		/// </summary>
		/// <param name="retranslationId">Retranslation ID</param>
		/// <returns>Retranslation custom serial ids</returns>
		public Task<RetranslationCustomSerialIdDtosCollection> GetRetranslationCustomSerialIds(int retranslationId)
		{
			return TaskHelper(x => x.GetRetranslationCustomSerialIds(retranslationId));
		}

		/// <summary>
		/// Gets all retranslator statuses.
		/// </summary>
		/// <returns>All retranslator statuses.</returns>
		public Task<RetranslatorStatusDtosCollection> GetAllRetranslatorsStatuses()
		{
			return TaskHelper(x => x.GetAllRetranslatorStatuses());
		}

		/// <summary>
		/// Runs one repository call on a thread-pool task and never faults the returned task:
		/// exceptions are logged and the result becomes default, so a caller gets null (or zero)
		/// for both a failure and an empty answer.
		/// </summary>
		private Task<TOut> TaskHelper<TOut>(Func<IClientRetranslationsRepository, TOut> processMethod, Func<TOut> fallbackMethod = null)
		{
			// TaskScheduler.Default is passed explicitly so the work never runs on the UI thread's
			// scheduler, even when called from within a task started there.
			return Task.Factory
				.StartNew(() =>
				{
					// The repository is looked up on every call rather than cached, so a
					// repository registered or unregistered after startup is picked up by the next
					// request.
					var repository = RepositoryController.Instance?.GetRepository<IClientRetranslationsRepository>();
					if (repository != null && processMethod != null)
					{
						try
						{
							return processMethod(repository);
						}
						catch (Exception ex)
						{
							LogManager.ExceptionLog?.ErrorException(ex);
						}
					}
					// The fallback runs both when no repository or method is available and when
					// the main call threw; no caller in this class passes one, so these methods
					// end with default.
					if (fallbackMethod != null)
					{
						try
						{
							return fallbackMethod();
						}
						catch (Exception ex)
						{
							LogManager.ExceptionLog?.ErrorException(ex);
						}
					}
					return default(TOut);
				},
				CancellationToken.None,
				TaskCreationOptions.None,
				TaskScheduler.Default);
		}
	}
}
