/*
 * Lazily creates one shared instance that fetches and saves client settings through the settings
 * repository taken from RepositoryController. Each callback method wraps its repository call in an
 * AsyncWorker and hands the result to the callback through GetResult. Exceptions inside the worker
 * go to ExceptionPolicy and turn into an empty or false result. SaveSettingSynchronous calls the
 * repository directly instead.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Client.Settings
{
	public class SettingModel
	{
		[NotNull]
		public static SettingModel Instance => InstanceFactory.Value;

		static SettingModel()
		{
			// Passing true makes the Lazy thread-safe, so concurrent first reads of Instance still
			// build only one object.
			InstanceFactory = new Lazy<SettingModel>(() => new SettingModel(), true);
		}

		[NotNull]
		private static readonly Lazy<SettingModel> InstanceFactory;

		private SettingModel()
		{
		}

		public void GetSettingsByKeys(Guid[] ids, Action<Dictionary<Guid, ClientSettingsDto>> callback)
		{
			var worker = new AsyncWorker<Dictionary<Guid, ClientSettingsDto>>(() =>
			{
				try
				{
					var repository = RepositoryController.Instance?.GetRepository<ISettingsRepository>();

					if (repository == null)
					{
						// With no repository the callback receives null, whereas an exception
						// caught below yields an empty dictionary.
						return null;
					}

					var collection = new Dictionary<Guid, ClientSettingsDto>();

					var settings = repository.GetAllSettings();

					if (settings?.ClientSettings == null)
					{
						throw new ScoutException("Ошибка получения настроек.");
					}

					// Every loaded setting is compared with every requested id and matches when
					// its SettingsTypeId equals that id. A later setting with the same type id
					// overwrites an earlier one, and a null ids array gives an empty dictionary.
					foreach (var setting in settings.ClientSettings)
					{
						foreach (var id in ids ?? new Guid[0])
						{
							if (id == setting.SettingsTypeId)
							{
								collection[id] = setting;
							}
						}
					}

					return collection;
				}
				catch (Exception exception)
				{
					ExceptionPolicy.Instance?.HandleException(exception);

					return new Dictionary<Guid, ClientSettingsDto>();
				}
			}, true);

			worker.GetResult(callback);
		}

		public void SaveSetting(ClientSettingsDto setting, Action<bool> callback = null)
		{
			var worker = new AsyncWorker<bool>(() =>
			{
				try
				{
					var repository = RepositoryController.Instance?.GetRepository<ISettingsRepository>();

					var settings = new ClientSettingsDtoCollection {ClientSettings = new[] {setting}};

					// A missing repository yields false, the same result as a caught exception.
					return repository?.SaveSettings(settings) ?? false;
				}
				catch (Exception exception)
				{
					ExceptionPolicy.Instance?.HandleException(exception);

					return false;
				}
			}, true);

			worker.GetResult(callback);
		}

		public bool SaveSettingSynchronous(ClientSettingsDto setting)
		{
			// No try/catch here, so repository exceptions reach the caller instead of
			// ExceptionPolicy.
			return RepositoryController.Instance?.GetRepository<ISettingsRepository>()?.SaveSettings(new ClientSettingsDtoCollection { ClientSettings = new[] { setting } }) ?? false;
		}

		public void SaveSettings(ClientSettingsDtoCollection settings, Action<bool> callback = null)
		{
			var worker = new AsyncWorker<bool>(() =>
			{
				try
				{
					return RepositoryController.Instance?.GetRepository<ISettingsRepository>()?.SaveSettings(settings) ?? false;
				}
				catch (Exception exception)
				{
					ExceptionPolicy.Instance?.HandleException(exception);

					return false;
				}
			}, true);

			worker.GetResult(callback);
		}
	}
}
