/*
 * Reads, saves and clones client settings over HTTP through a proxy rooted at the client-settings
 * service URI, with custom serializers registered for each type exchanged. Reads go to a read-only
 * method URI and writes to write-only ones. Every call catches any exception, logs it to the
 * exception log and returns a fallback instead of throwing. Callers therefore see failure only as
 * an empty collection or false.
 */
using System;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.CustomSettings.Serialization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.CoreHttpRepositories
{
	public class HttpSettingsRepository : ISettingsRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpSettingsRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ClientSettingsBase), false);

			ClientSettingsDtoWriter clientSettingsDtoWriter = new ClientSettingsDtoWriter();
			ClientSettingsDtoReader clientSettingsDtoReader = new ClientSettingsDtoReader();

			ObjectOperationsWriter objectOperationsWriter = new ObjectOperationsWriter();
			ObjectOperationsReader objectOperationsReader = new ObjectOperationsReader();

			CloneClientSettingsRequestWriter cloneClientSettingsRequestWriter = new CloneClientSettingsRequestWriter();
			CloneClientSettingsRequestReader cloneClientSettingsRequestReader = new CloneClientSettingsRequestReader();

			// The same ClientSettingsDto writer and reader handle both single DTOs and the
			// collection type.
			_proxy.RegisterCustomSerialization<ClientSettingsDto>(clientSettingsDtoWriter, clientSettingsDtoReader);
			_proxy.RegisterCustomSerialization<ClientSettingsDtoCollection>(clientSettingsDtoWriter, clientSettingsDtoReader);
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
			_proxy.RegisterCustomSerialization<CloneClientSettingsRequest>(cloneClientSettingsRequestWriter, cloneClientSettingsRequestReader);
		}

		public ClientSettingsDtoCollection GetAllSettings()
		{
			try
			{
				return _proxy.Get<ClientSettingsDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
			}
			catch (Exception exception)
			{
				LogManager.ExceptionLog.ErrorException(exception);
				// On failure callers get a collection with an empty, non-null array, which looks
				// the same as a server that has no settings.
				return new ClientSettingsDtoCollection
				{
					ClientSettings = new ClientSettingsDto[0]
				};
			}
		}

		public bool SaveSettings(ClientSettingsDtoCollection settingDtosToSave)
		{
			try
			{
				ObjectOperationResponse response = _proxy.Post<ClientSettingsDtoCollection, ObjectOperationResponse>(settingDtosToSave, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/save"));
				// Success needs both a response and a true Result; a null response counts as
				// failure, the same as an exception.
				return response != null && response.Result;
			}
			catch (Exception e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				return false;
			}
		}

		public bool CloneSettings(CloneClientSettingsRequest cloneClientSettingsRequest)
		{
			try
			{
				ObjectOperationResponse response = _proxy.Post<CloneClientSettingsRequest, ObjectOperationResponse>(cloneClientSettingsRequest, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/clone"));
				// Same rule as SaveSettings: only a non-null response with Result true reports
				// success.
				return response != null && response.Result;
			}
			catch (Exception e)
			{
				LogManager.ExceptionLog.ErrorException(e);
				return false;
			}
		}
	}
}
