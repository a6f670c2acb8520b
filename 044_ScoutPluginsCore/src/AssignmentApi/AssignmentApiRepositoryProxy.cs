/*
 * Implements IAssignmentApiRepository by forwarding each call through an ICommunicator instead of
 * doing the work locally. Every method follows the same path: it encodes the request to a Base64
 * string with CustomSerializer and the shared AssignmentApiWriter, sends it with the handler name
 * and that operation's method string from AssignmentApiNames, then decodes the returned string
 * into the response type with AssignmentApiReader. The two parameterless queries send only the
 * handler and method name. The writer and reader are created once per proxy and reused for every
 * call.
 */
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.AssignmentApi.Serialization;
using System;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class AssignmentApiRepositoryProxy : IAssignmentApiRepository, IRepository
	{
		#region Declarations

		/// <summary>
		/// All operations share this handler name; the method string sent with it picks the
		/// operation.
		/// </summary>
		private const string Handler = AssignmentApiNames.Handler;

		private readonly ICommunicator _communicator;

		/// <summary>
		/// One writer instance serves every request type, since it implements ICustomWriter for
		/// each of them.
		/// </summary>
		private readonly AssignmentApiWriter _assignmentApiWriter = new AssignmentApiWriter();

		private readonly AssignmentApiReader _assignmentApiReader = new AssignmentApiReader();

		#endregion Declarations

		#region Constructor

		/// <summary>
		/// Throws on a null communicator, so a bad setup shows up at construction rather than on
		/// the first call.
		/// </summary>
		public AssignmentApiRepositoryProxy(ICommunicator communicator)
		{
			if (communicator == null)
			{
				throw new ArgumentNullException("communicator");
			}

			_communicator = communicator;
		}

		#endregion Constructor

		#region IAssignmentApiRepository implementation

		/// <summary>
		/// Queries carry no payload, so only the handler and method name are sent; the Base64 reply
		/// is decoded as a GatewaysInfoResponse.
		/// </summary>
		public GatewaysInfoResponse GetGatewaysInfo()
		{
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.GetGatewaysInfoMethod);
			return CustomSerializer.Instance.DeserializeBase64<GatewaysInfoResponse>(_assignmentApiReader, responseSerialized);
		}

		/// <summary>
		/// For example, a request for terminals 5 and 7 on gateway 2, port 3 is written as its
		/// version byte, gateway, port and id list, Base64-encoded, sent under
		/// AssignTerminalsOnGatewaysPortMethod, and the reply decoded into Result and ErrorText.
		/// </summary>
		public AssignmentOperationResponse AssignTerminalsOnGatewaysPort(AssignTerminalsOnGatewayPortRequest portRequest)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, portRequest);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.AssignTerminalsOnGatewaysPortMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		public AssignmentOperationResponse UnassignTerminalsFromGatewayPort(UnassignTerminalsFromGatewayPortRequest portRequest)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, portRequest);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.UnassignTerminalsFromGatewayPortMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		public TerminalLicensesResponse GetTerminalLicenses()
		{
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.GetTerminalLicensesMethod);
			return CustomSerializer.Instance.DeserializeBase64<TerminalLicensesResponse>(_assignmentApiReader, responseSerialized);
		}

		public AssignmentOperationResponse AssignTerminalsOnTerminalLicense(AssignTerminalsOnTerminalLicenseRequest request)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, request);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.AssignTerminalsOnTerminalLicenseMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		public AssignmentOperationResponse UnassignTerminalsFromTerminalLicense(UnassignTerminalsFromTerminalLicenseRequest request)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, request);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.UnassignTerminalsFromTerminalLicenseMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		/// <summary>
		/// Unlike the other two queries this one sends a request, which carries the company id the
		/// licenses are listed for.
		/// </summary>
		public ExtensionLicensesResponse GetExtensionLicenses(ExtensionLicensesRequest request)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, request);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.GetExtensionLicensesMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<ExtensionLicensesResponse>(_assignmentApiReader, responseSerialized);
		}

		public AssignmentOperationResponse AssignUnitsOnExtensionLicense(AssignUnitsOnExtensionLicenseRequest request)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, request);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.AssignUnitsOnExtensionLicenseMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		public AssignmentOperationResponse UnassignUnitsFromExtensionLicense(UnassignUnitsFromExtensionLicenseRequest request)
		{
			var requestSerialized = CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, request);
			var responseSerialized = this._communicator.Send(Handler, AssignmentApiNames.UnassignUnitsFromExtensionLicenseMethod, requestSerialized);
			return CustomSerializer.Instance.DeserializeBase64<AssignmentOperationResponse>(_assignmentApiReader, responseSerialized);
		}

		#endregion IAssignmentApiRepository implementation
	}
}
