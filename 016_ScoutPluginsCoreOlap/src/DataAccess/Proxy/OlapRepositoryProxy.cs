/*
 * Client side of OlapRepositoryHandler. Each query encodes its request to Base64 with
 * OlapRepositoryWriter and sends it to the "OlapRepository" handler under the method name the
 * handler switches on. It then decodes the reply with OlapRepositoryReader. Each call blocks for
 * up to ten minutes waiting for the reply. The context argument is never sent; the handler works
 * out the caller from the message's sender id.
 */
using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataAccess.Serialization;

namespace Scout.Plugins.Core.Olap.DataAccess.Proxy
{
	public class OlapRepositoryProxy : IOlapSliceProvider, IRepository
	{
		private readonly ICommunicator _communicator;
		private readonly OlapRepositoryWriter _olapRepositoryWriter = new OlapRepositoryWriter();
		private readonly OlapRepositoryReader _olapRepositoryReader = new OlapRepositoryReader();

		public OlapRepositoryProxy(ICommunicator communicator)
		{
			_communicator = communicator;
		}

		public OlapSliceResponse GetSlices(OlapSliceRequest request, OlapSliceContext context)
		{
			string requestStr = CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, request);
			string response = _communicator?.Send(OlapRepositoryHandler.HandlerName, "GetSlices", requestStr, TimeSpan.FromMinutes(10));
			// A null communicator or a null reply both return null, so callers must handle a null
			// response as well as one that carries an ErrorCode.
			if (response == null) return null;
			return CustomSerializer.Instance.DeserializeBase64<OlapSliceResponse>(_olapRepositoryReader, response);
		}

		public OlapSliceResponse GetSlicesOrFirst(OlapSliceRequest request, OlapSliceContext context)
		{
			string requestStr = CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, request);
			string response = _communicator?.Send(OlapRepositoryHandler.HandlerName, "GetSlicesOrFirst", requestStr, TimeSpan.FromMinutes(10));
			if (response == null) return null;
			return CustomSerializer.Instance.DeserializeBase64<OlapSliceResponse>(_olapRepositoryReader, response);
		}

		public OlapSliceResponse GetSlicesOrLast(OlapSliceRequest request, OlapSliceContext context)
		{
			string requestStr = CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, request);
			string response = _communicator?.Send(OlapRepositoryHandler.HandlerName, "GetSlicesOrLast", requestStr, TimeSpan.FromMinutes(10));
			if (response == null) return null;
			return CustomSerializer.Instance.DeserializeBase64<OlapSliceResponse>(_olapRepositoryReader, response);
		}

		public async System.Threading.Tasks.Task<OlapSliceResponse> GetSlicesAsync(OlapSliceRequest request, OlapSliceContext context)
		{
			// The method is declared async but awaits nothing, so the blocking call runs on the
			// caller's thread and the task is already complete when it is returned. The other two
			// async variants behave the same way.
			return GetSlices(request, context);
		}

		public async System.Threading.Tasks.Task<OlapSliceResponse> GetSlicesOrFirstAsync(OlapSliceRequest request, OlapSliceContext context)
		{
			return GetSlicesOrFirst(request, context);
		}

		public async System.Threading.Tasks.Task<OlapSliceResponse> GetSlicesOrLastAsync(OlapSliceRequest request, OlapSliceContext context)
		{
			return GetSlicesOrLast(request, context);
		}
	}
}
