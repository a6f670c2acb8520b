/*
 * Answers OLAP slice requests that arrive over the communicator from a local slice provider.
 * Handle picks a method by the message's method name. Each method decodes the Base64 argument into
 * an OlapSliceRequest, calls the matching provider method with a context built from the sender's
 * id, and encodes the OlapSliceResponse back to Base64. These method names and HandlerName must
 * match the strings OlapRepositoryProxy sends.
 */
using JetBrains.Annotations;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataAccess.Serialization;

namespace Scout.Plugins.Core.Olap.DataAccess.Proxy
{
	public class OlapRepositoryHandler : ICommunicatorMessageHandler
	{
		/// <summary>
		/// The proxy addresses its messages by this name, so both sides must change together.
		/// </summary>
		public const string HandlerName = "OlapRepository";
		private readonly IOlapSliceProvider _olapRepository;
		private readonly OlapRepositoryWriter _olapRepositoryWriter = new OlapRepositoryWriter();
		private readonly OlapRepositoryReader _olapRepositoryReader = new OlapRepositoryReader();

		public OlapRepositoryHandler(IOlapSliceProvider olapRepository)
		{
			_olapRepository = olapRepository;
		}

		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			// A null message, a null method or an unknown method name yields null rather than an
			// exception.
			if (message?.Method == null)
				return null;
			switch (message.Method)
			{
				case "GetSlices":
					return GetSlices(message);
				case "GetSlicesOrFirst":
					return GetSlicesOrFirst(message);
				case "GetSlicesOrLast":
					return GetSlicesOrLast(message);
				default:
					return null;
			}
		}

		private string GetSlices(CommunicatorMessage message)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<OlapSliceRequest>(_olapRepositoryReader, message.Argument);
			// The context is not read from the payload; it is rebuilt from the message's sender
			// id. With no provider the response is null, and that null is what gets encoded.
			var response = _olapRepository?.GetSlices(request, new OlapSliceContext(message.FromId.Id));
			return CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, response);
		}

		private string GetSlicesOrFirst(CommunicatorMessage message)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<OlapSliceRequest>(_olapRepositoryReader, message.Argument);
			var response = _olapRepository?.GetSlicesOrFirst(request, new OlapSliceContext(message.FromId.Id));
			return CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, response);
		}

		private string GetSlicesOrLast(CommunicatorMessage message)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<OlapSliceRequest>(_olapRepositoryReader, message.Argument);
			var response = _olapRepository?.GetSlicesOrLast(request, new OlapSliceContext(message.FromId.Id));
			return CustomSerializer.Instance.SerializeBase64(_olapRepositoryWriter, response);
		}
	}
}
