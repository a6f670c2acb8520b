using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Licensing;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LicensingOperationResponse = Scout.Plugins.Core.Licensing.LicensingOperationResponse;

namespace AsyncHelpers
{
	/// <summary>
	/// The client for communication with licenses parts of the application server.
	/// </summary>
	internal class LicenseService
	{
		#region Fields

		/// <summary>
		/// The instance of the client.
		/// </summary>
		private static readonly Lazy<LicenseService> Instance = new Lazy<LicenseService>(() => new LicenseService());

		#endregion


		#region Constructors

		/// <summary>
		/// Prevents a default instance of the <see cref="LicenseService"/> class from being created.
		/// </summary>
		private LicenseService()
		{
		}

		#endregion


		#region Methods (instance)

		/// <summary>
		/// Gets the instance of the client.
		/// </summary>
		/// <returns>Instance of the client.</returns>
		public static LicenseService GetInstance()
		{
			return Instance.Value;
		}

		#endregion


		#region Methods (server communication)

		/// <summary>
		/// Gets the repository.
		/// </summary>
		/// <returns>Instance of repository.</returns>
		private static ILicensesRepository GetRepository()
		{
			return RepositoryController.Instance.GetRepository<ILicensesRepository>();
		}

		/// <summary>
		/// Commons the licensing function.
		/// </summary>
		/// <typeparam name="TOut">The type of the out.</typeparam>
		/// <param name="processMethod">The process method.</param>
		/// <param name="fallbackMethod">The fallback method.</param>
		/// <returns>TOut</returns>
		private Task<TOut> CommonLicensingFunction<TOut>(Func<ILicensesRepository, TOut> processMethod, Func<TOut> fallbackMethod = null)
		{
			// Runs on the scheduler of the calling synchronization context, so the repository
			// calls run on that thread, normally the UI thread, and not on the thread pool. Call
			// this from a thread that has a synchronization context, otherwise
			// FromCurrentSynchronizationContext throws InvalidOperationException.
			return Task.Factory.StartNew(() =>
			{
				var repo = GetRepository();
				// If the repository or the process delegate is missing, the work is skipped and
				// control goes straight to the fallback, or to default(TOut).
				if (repo != null && processMethod != null)
				{
					try
					{
						return processMethod(repo);
					}
					catch (ScoutConnectionException exc)
					{
						LogManager.ExceptionLog.ErrorException(exc);
						ExceptionPolicy.Instance.HandleException(exc);
					}
					catch (Exception ex)
					{
						LogManager.ExceptionLog.ErrorException(ex);
					}
				}

				// The fallback is used after a skipped call and after a failed call. Its own
				// exceptions are logged and swallowed as well.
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

				// Every public method here passes no fallback, so a failure gives null for
				// reference results.
				return default(TOut);
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		///     Gets the licenses previews that was assigned to specified company.
		/// </summary>
		/// <param name="companyId">The company identity for which available licenses should be returned.</param>
		/// <returns>Licenses previews.</returns>
		public Task<ExtensionLicensePreviewViewModel[]> GetCompanyExtensionLicensePreviews(ObjectIdRequest companyId)
		{
			return CommonLicensingFunction(repository => ToExtensionLicensePreviewViewModels(repository.GetCompanyLicenses(companyId)));
		}

		/// <summary>
		///     Assigns specified licenses for company.
		/// </summary>
		/// <param name="assignment">The assignment data.</param>
		/// <returns>
		///     Server response.
		/// </returns>
		public Task<ObjectOperationResponse> AssignScopes(GuidObjectScopesAssignment assignment)
		{
			return CommonLicensingFunction(repository => repository.AssignScopesForLicense(assignment));
		}

		/// <summary>
		///     Gets the licenses scopes assignment.
		/// </summary>
		/// <param name="bindingId">The binding identity request.</param>
		/// <returns>
		///     Assigned scopes for license.
		/// </returns>
		public Task<AssignedScopesResponse> GetAssignedScopes(ObjectGuidRequest bindingId)
		{
			return CommonLicensingFunction(repository => repository.GetAssignedScopesForLicense(bindingId));
		}

		/// <summary>
		/// Gets the licenses scopes assignment.
		/// </summary>
		/// <param name="bindingIds">The binding identities request.</param>
		/// <returns>
		/// Assigned scopes for licenses.
		/// </returns>
		public Task<AssignedScopesManyResponse> GetAssignedScopesForMany(ObjectGuidsRequest bindingIds)
		{
			return CommonLicensingFunction(repository => repository.GetAssignedScopesForLicenses(bindingIds));
		}

		/// <summary>
		///     Gets the licenses that was assigned to specified company.
		/// </summary>
		/// <param name="companyIds">The companies identities for which available licenses should be returned.</param>
		/// <returns>Licenses.</returns>
		public Task<ExtensionLicense[]> GetCompanyExtensionLicenses(ObjectIdsRequest companyIds)
		{
			return CommonLicensingFunction(repository =>
			{
				var licenses = new List<ExtensionLicense>();
				// A null request or id list gives an empty array, not null.
				if (companyIds?.Ids != null)
				{
					// Each company is queried separately. The company id being iterated is stored
					// on every license next to the company id that the preview reports.
					foreach (var id in companyIds.Ids)
					{
						var rep = repository.GetCompanyLicenses((ObjectIdRequest)id);
						// The response and its Previews are dereferenced without a null check. A
						// null there throws, and the whole call then returns null.
						foreach (var license in rep.Previews)
						{
							var newLic = new ExtensionLicense(
								license.LicenseId,
								license.BindingId,
								license.CompanyId,
								id,
								license.LicenseType,
								license.LicenseStatus,
								license.BindingStatus,
								license.Version,
								license.ActivationDate,
								license.ExpirationDate,
								license.UnitMaxCount,
								license.UnitCount,
								license.EmployeeMaxCount,
								license.EmployeeCount,
								license.Extensions);
							licenses.Add(newLic);
						}
					}
				}

				return licenses.ToArray();
			});
		}

		/// <summary>
		///     Gets the basic licenses which are available on current server.
		/// </summary>
		/// <returns>
		///     Basic licenses.
		/// </returns>
		[Obsolete]
		public Task<BasicLicensePreviewViewModel[]> GetBasicLicensePreviews()
		{
			return CommonLicensingFunction(repository => ToBasicLicensePreviewViewModels(repository.GetBasicLicenses()));
		}

		/// <summary>
		///     Gets the terminal licenses that are available on current server.
		/// </summary>
		/// <returns>Terminal licenses.</returns>
		public Task<TerminalLicensePreviewViewModel[]> GetTerminalLicensePreviews()
		{
			return CommonLicensingFunction(repository => ToTerminalLicensePreviewViewModels(repository.GetAvailableTerminalLicenses()));
		}

		/// <summary>
		/// Gets the terminal licenses that are assigned to server.
		/// </summary>
		/// <returns>Terminal licenses.</returns>
		public Task<TerminalLicense[]> GetTerminalLicenses()
		{
			return CommonLicensingFunction(GetAssignedTerminalLicensesInternal);
		}

		/// <summary>
		///     Gets the license by the identity of licenses binding.
		/// </summary>
		/// <param name="bindingId">The binding identity for which available license should be returned.</param>
		/// <returns>License.</returns>
		public Task<LicenseViewModel> GetLicense(ObjectGuidRequest bindingId)
		{
			return CommonLicensingFunction(repository => LicenseDtoToViewModel(repository.GetLicense(bindingId)));
		}

		/// <summary>
		///     Updates the licenses binding configuration.
		/// </summary>
		/// <param name="request">The updating request data.</param>
		/// <returns>Operation response data.</returns>
		public Task<LicensingOperationResponse> UpdateLicenseBindingConfiguration(ConfigurationUpdatingRequest request)
		{
			return CommonLicensingFunction(repository => repository.UpdateLicenseBindingConfiguration(request));
		}

		/// <summary>
		/// Assigns the terminals to licenses.
		/// </summary>
		/// <param name="request">The assignments.</param>
		/// <returns>Operation response.</returns>
		public Task<LicensingOperationResponse> AssignTerminals(LicenseTerminalsAssignment request)
		{
			return CommonLicensingFunction(repository => repository.AssignDevicesToLicense(request));
		}

		/// <summary>
		///     Gets the binding identities with were assigned on specified unit.
		/// </summary>
		/// <param name="bindingIds">The binding identities that will be verified.</param>
		/// <param name="unitId">The unit identity.</param>
		/// <returns>
		///     Binding identities.
		/// </returns>
		public Task<ReadOnlySet<Guid>> GetBindingsWithUnit(ObjectGuidsRequest bindingIds, int unitId)
		{
			return CommonLicensingFunction(repository =>
			{
				// A null request gives null, while a request with no matches gives an empty set.
				if (bindingIds?.Guids == null)
				{
					return null;
				}

				var assigned = new HashSet<Guid>();
				foreach (var bindingId in bindingIds.Guids)
				{
					// One license fetch is made per binding id. Only extension-license bindings
					// whose unit set contains the unit are reported.
					var license = repository.GetLicense(new ObjectGuidRequest(bindingId));
					if (license != null)
					{
						var config = license.BindingConfiguration as Scout.CoreLicenses.Infrastructure.ExtensionsLicense.ExtensionsLicenseBindingConfiguration;
						if (config != null && config.Units != null && config.Units.Contains(unitId))
						{
							assigned.Add(bindingId);
						}
					}
				}

				return new ReadOnlySet<Guid>(assigned);
			});
		}

		/// <summary>
		///     Requests the license assignment to or unassignment from units.
		/// </summary>
		/// <param name="bindingActions">The licenses that need to be assigned to or unassigned from units.</param>
		/// <returns>Operation response.</returns>
		public Task<ReadOnlyCollection<UnitLicenseBindingActionResponse>> UpdateUnitLicenseBindings(IReadOnlyCollection<UnitLicenseBindingActionRequest> bindingActions)
		{
			return CommonLicensingFunction(repository =>
			{
				if (bindingActions == null)
				{
					return null;
				}

				var results = new List<UnitLicenseBindingActionResponse>();
				var requests = new Dictionary<Guid, Dictionary<int, UnitLicenseBindingActionRequest>>();
				foreach (var bindingAction in bindingActions)
				{
					if (bindingAction != null)
					{
						Dictionary<int, UnitLicenseBindingActionRequest> requestsByLicense;
						if (!requests.TryGetValue(bindingAction.BindingId, out requestsByLicense))
						{
							requestsByLicense = new Dictionary<int, UnitLicenseBindingActionRequest>();
							requests[bindingAction.BindingId] = requestsByLicense;
						}

						// If the same binding and unit appear twice, the later request replaces
						// the earlier one. Only one response is produced per binding and unit
						// pair.
						requestsByLicense[bindingAction.UnitId] = bindingAction;
					}
				}

				foreach (var bindingRequestPair in requests)
				{
					var mainBindingId = bindingRequestPair.Key;
					var unitRequests = bindingRequestPair.Value;
					// All unit requests for one binding are folded into a single configuration
					// update. For example, three units requested on one binding give one server
					// call and three responses.
					var extensionLicense = repository.GetLicense(new ObjectGuidRequest(mainBindingId));
					// When a binding cannot be loaded, every unit request for it gets a
					// CannotReceiveLicense error. The other bindings are still processed.
					if (extensionLicense == null)
					{
						foreach (var unitRequestPair in unitRequests)
						{
							var result = new UnitLicenseBindingActionResponse(unitRequestPair.Value.BindingId, unitRequestPair.Value.UnitId, unitRequestPair.Value.LicenseName, string.Empty, BindingActionErrorCode.LicenseGettingError);
							results.Add(result);
						}

						continue;
					}

					var extensionsLicenseConfig = extensionLicense.BindingConfiguration as Scout.CoreLicenses.Infrastructure.ExtensionsLicense.ExtensionsLicenseBindingConfiguration;
					if (extensionsLicenseConfig == null)
					{
						foreach (var unitRequestPair in unitRequests)
						{
							var result = new UnitLicenseBindingActionResponse(unitRequestPair.Value.BindingId, unitRequestPair.Value.UnitId, unitRequestPair.Value.LicenseName, string.Empty, BindingActionErrorCode.InvalidLicenseType);
							results.Add(result);
						}

						continue;
					}

					// The new unit set is built as follows. Every unit already bound is kept
					// unless its request is NeedUnbind. Then every unit whose request is Assign is
					// added. For example, current units {1,2} with NeedUnbind 2 and Assign 3 give
					// {1,3}. A request type other than Assign or NeedUnbind leaves the unit
					// unchanged.
					var newUnitsList = new HashSet<int>();
					// When the current configuration has no unit set, nothing is copied and no
					// Assign requests are added, so the update is sent with an empty unit set.
					if (extensionsLicenseConfig.Units != null)
					{
						foreach (var unit in extensionsLicenseConfig.Units)
						{
							UnitLicenseBindingActionRequest assigning;
							if (!unitRequests.TryGetValue(unit, out assigning) || assigning == null || assigning.ActionType != BindingActionType.NeedUnbind)
							{
								newUnitsList.Add(unit);
							}
						}

						foreach (var unitRequestPair in unitRequests)
						{
							var unitAssigning = unitRequestPair.Value;
							if (unitAssigning != null && unitAssigning.ActionType == BindingActionType.NeedBind)
							{
								newUnitsList.Add(unitRequestPair.Key);
							}
						}
					}

					// Employees are carried over as they were, so that this update changes units
					// only.
					var newExtensionsLicenseConfig = new Scout.CoreLicenses.Infrastructure.ExtensionsLicense.ExtensionsLicenseBindingConfiguration()
					{
						Units = new ReadOnlySet<int>(newUnitsList),
						Employees = extensionsLicenseConfig.Employees
					};
					var request = new ConfigurationUpdatingRequest()
					{
						BindingId = extensionLicense.BindingId,
						BindingVersion = extensionLicense.BindingVersion,
						LicenseType = extensionLicense.LicenseType,
						NewConfiguration = newExtensionsLicenseConfig
					};
					// If this call throws, the rest of the requests are abandoned. The whole task
					// then returns null through CommonLicensingFunction, even for bindings that
					// were already updated.
					var response = repository.UpdateLicenseBindingConfiguration(request);
					foreach (var unitRequestPair in unitRequests)
					{
						var errorMessage = string.Empty;
						BindingActionErrorCode? error = null;
						// A null response maps to LicenseUpdatingError with an empty message. An
						// unsuccessful response maps to Custom and carries the server's message.
						// On success the error code is null.
						if (response == null || !response.Success)
						{
							errorMessage = response == null ? string.Empty : response.ErrorMessage;
							error = response == null ? BindingActionErrorCode.LicenseUpdatingError : BindingActionErrorCode.Custom;
						}

						var result = new UnitLicenseBindingActionResponse(unitRequestPair.Value.BindingId, unitRequestPair.Value.UnitId, unitRequestPair.Value.LicenseName, errorMessage, error);
						results.Add(result);
					}
				}

				return new ReadOnlyCollection<UnitLicenseBindingActionResponse>(results);
			});
		}

		/// <summary>
		///     Requests the terminal license assignment to or unassignment from a device.
		/// </summary>
		/// <param name="bindingActions">The licenses that need to be assigned or unassigned.</param>
		/// <returns>Operation response.</returns>
		public Task<ReadOnlyCollection<TerminalLicenseBindingActionResponse>> UpdateTerminalLicenseBindings(IReadOnlyCollection<TerminalLicenseBindingActionRequest> bindingActions)
		{
			return CommonLicensingFunction(repository =>
			{
				if (bindingActions == null)
				{
					return null;
				}

				var results = new List<TerminalLicenseBindingActionResponse>();
				var requests = new Dictionary<Guid, Dictionary<DeviceId, TerminalLicenseBindingActionRequest>>();
				foreach (var bindingAction in bindingActions)
				{
					if (bindingAction != null)
					{
						Dictionary<DeviceId, TerminalLicenseBindingActionRequest> requestsByLicense;
						if (!requests.TryGetValue(bindingAction.BindingId, out requestsByLicense))
						{
							requestsByLicense = new Dictionary<DeviceId, TerminalLicenseBindingActionRequest>();
							requests[bindingAction.BindingId] = requestsByLicense;
						}

						// A duplicate binding and device pair keeps only the last request.
						requestsByLicense[bindingAction.DeviceId] = bindingAction;
					}
				}

				foreach (var bindingRequestPair in requests)
				{
					var license = bindingRequestPair.Key;
					var deviceRequests = bindingRequestPair.Value;
					// Each binding gets one assignment call, with Assign requests as appeared
					// devices and NeedUnbind requests as disappeared ones. Any other action type
					// is sent in neither list, but it still gets a response carrying the outcome
					// of the call.
					var appeared = new List<DeviceId>(deviceRequests.Count);
					var disappeared = new List<DeviceId>(deviceRequests.Count);
					foreach (var deviceRequestPair in deviceRequests)
					{
						var deviceRequest = deviceRequestPair.Value;
						if (deviceRequest != null)
						{
							if (deviceRequest.ActionType == BindingActionType.NeedBind)
							{
								appeared.Add(deviceRequest.DeviceId);
							}

							if (deviceRequest.ActionType == BindingActionType.NeedUnbind)
							{
								disappeared.Add(deviceRequest.DeviceId);
							}
						}
					}

					var assignment = new LicenseTerminalsAssignment(license, appeared.ToArray(), disappeared.ToArray());
					var response = repository.AssignDevicesToLicense(assignment);
					foreach (var deviceRequestPair in deviceRequests)
					{
						var errorMessage = string.Empty;
						BindingActionErrorCode? error = null;
						if (response == null || !response.Success)
						{
							errorMessage = response == null ? string.Empty : response.ErrorMessage;
							error = response == null ? BindingActionErrorCode.LicenseUpdatingError : BindingActionErrorCode.Custom;
						}

						var result = new TerminalLicenseBindingActionResponse(deviceRequestPair.Value.BindingId, deviceRequestPair.Value.DeviceId, deviceRequestPair.Value.LicenseName, errorMessage, error);
						results.Add(result);
					}
				}

				return new ReadOnlyCollection<TerminalLicenseBindingActionResponse>(results);
			});
		}

		#endregion

		#region Methods (mappers)

		/// <summary>
		/// Converts the DTO to view model.
		/// </summary>
		/// <param name="license">The license.</param>
		/// <returns>View model.</returns>
		private LicenseViewModel LicenseDtoToViewModel(LicenseDto license)
		{
			if (license == null)
			{
				return null;
			}

			return new LicenseViewModel(license);
		}

		/// <summary>
		///     Converts the BasicLicensePreviewDto collection to view models.
		/// </summary>
		/// <param name="collection">DTO collection.</param>
		/// <returns>
		///     View models.
		/// </returns>
		public BasicLicensePreviewViewModel[] ToBasicLicensePreviewViewModels(BasicLicensePreviewCollectionDto collection)
		{
			if (collection == null || collection.Previews == null)
			{
				return null;
			}

			// A null element in Previews stays null in the result array.
			return collection.Previews.Select(BasicLicensePreviewDtoToViewModel).ToArray();
		}


		/// <summary>
		///     Converts the basic license DTO to view model.
		/// </summary>
		/// <param name="licensePreview">The license DTO.</param>
		/// <returns>
		///     View model.
		/// </returns>
		private BasicLicensePreviewViewModel BasicLicensePreviewDtoToViewModel(BasicLicensePreviewDto licensePreview)
		{
			if (licensePreview == null)
			{
				return null;
			}

			return new BasicLicensePreviewViewModel(licensePreview);
		}

		/// <summary>
		///     Converts the extension license preview collection DTO to view.
		/// </summary>
		/// <param name="collection">Extension license preview collection DTO.</param>
		/// <returns>View model.</returns>
		public ExtensionLicensePreviewViewModel[] ToExtensionLicensePreviewViewModels(ExtensionLicensePreviewCollectionDto collection)
		{
			if (collection == null || collection.Previews == null)
			{
				return null;
			}

			return collection.Previews.Select(ToExtensionLicensePreviewViewModel).ToArray();
		}

		/// <summary>
		///     Converts the extension license preview DTO to view.
		/// </summary>
		/// <param name="licensePreview">Extension license preview DTO.</param>
		/// <returns>View model.</returns>
		private ExtensionLicensePreviewViewModel ToExtensionLicensePreviewViewModel(ExtensionLicensePreviewDto licensePreview)
		{
			if (licensePreview == null)
			{
				return null;
			}

			return new ExtensionLicensePreviewViewModel(licensePreview);
		}

		/// <summary>
		///     Converts the terminal license preview collection DTO to view.
		/// </summary>
		/// <param name="collection">Terminal license preview collection DTO.</param>
		/// <returns>View model.</returns>
		private TerminalLicensePreviewViewModel[] ToTerminalLicensePreviewViewModels(TerminalsLicensePreviewCollectionDto collection)
		{
			// Null is returned if either list is missing, even when the other one has entries.
			if (collection == null || collection.BasicLicensePreviews == null || collection.LicensePreviews == null)
			{
				return null;
			}

			// Basic previews come first, followed by the terminal-license previews. The capacity
			// is the sum of both lengths.
			var res = new List<TerminalLicensePreviewViewModel>(collection.BasicLicensePreviews.Length + collection.LicensePreviews.Length);

			foreach (var preview in collection.BasicLicensePreviews)
			{
				var model = new TerminalLicensePreviewViewModel(preview);
				res.Add(model);
			}

			foreach (var preview in collection.LicensePreviews)
			{
				var model = new TerminalLicensePreviewViewModel(preview);
				res.Add(model);
			}

			return res.ToArray();
		}

		/// <summary>
		/// Gets the assigned terminal licenses internal.
		/// </summary>
		/// <param name="repository">Licenses repository.</param>
		/// <returns>Array of models.</returns>
		private TerminalLicense[] GetAssignedTerminalLicensesInternal(ILicensesRepository repository)
		{
			// This makes one extra GetLicense call per preview. Previews whose license cannot be
			// loaded, or whose configuration is not the expected type, are left out of the result.
			var previews = repository?.GetAvailableTerminalLicenses();
			if (previews?.BasicLicensePreviews == null || previews.LicensePreviews == null)
			{
				return null;
			}

			var res = new List<TerminalLicense>(previews.BasicLicensePreviews.Length + previews.LicensePreviews.Length);
			foreach (var preview in previews.BasicLicensePreviews)
			{
				if (preview != null)
				{
					var license = repository.GetLicense(new ObjectGuidRequest(preview.BindingId));
					var config = license?.BindingConfiguration as Scout.CoreLicenses.Infrastructure.BasicLicense.BasicLicenseBindingConfiguration;

					if (config?.Terminals != null)
					{
						// Basic licenses are marked with true for both flags that follow the
						// universal flag, and they carry a single shared display name in place of
						// extensions.
						var model = new TerminalLicense(
							license.LicenseId,
							license.BindingId,
							license.CompanyId,
							license.LicenseType,
							license.LicenseStatus,
							license.BindingStatus,
							license.LicenseVersion,
							license.ActivationDate,
							license.ExpirationDate,
							preview.TerminalMaxCount,
							preview.IsUniversal,
							true,
							new[] { Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalLicensePreviewViewModel_UnifiedNameForCoreLicenses },
							config.Terminals);
						res.Add(model);
					}
				}
			}

			foreach (var preview in previews.LicensePreviews)
			{
				if (preview != null)
				{
					var license = repository.GetLicense(new ObjectGuidRequest(preview.BindingId));
					var config = license?.BindingConfiguration as Scout.CoreLicenses.Infrastructure.TerminalsLicense.TerminalsLicenseBindingConfiguration;

					if (config?.Terminals != null)
					{
						// Terminal licenses are always marked false for both flags and keep the
						// extension names from their previews.
						var model = new TerminalLicense(
							license.LicenseId,
							license.BindingId,
							license.CompanyId,
							license.LicenseType,
							license.LicenseStatus,
							license.BindingStatus,
							license.LicenseVersion,
							license.ActivationDate,
							license.ExpirationDate,
							preview.TerminalMaxCount,
							false,
							false,
							preview.Extensions,
							config.Terminals);
						res.Add(model);
					}
				}
			}

			return res.ToArray();
		}

		#endregion
	}
}
