/*
 * Routes incoming communicator messages, by method name, to one of nine operations on an
 * IAssignmentApiRepository covering gateway ports, terminal licenses and extension licenses.
 * Handle matches message.Method against fixed strings and calls a private method. For operations
 * that take input, the message argument is first deserialized into a typed request with the shared
 * AssignmentApiReader. Each operation passes the request, or nothing, to the repository,
 * serializes the repository's response with the shared AssignmentApiWriter through
 * CustomSerializer.Instance, and returns that string as the reply. A null message, a null method
 * or an unrecognized method name yields null instead of a reply.
 */
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.AssignmentApi.Serialization;
using System;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class AssignmentApiRepositoryHandler : ICommunicatorMessageHandler
	{
		private readonly IAssignmentApiRepository _assignmentApiRepository;
		/// <summary>
		/// Public name for this handler; as a const, its value is compiled into any code that
		/// refers to it.
		/// </summary>
		public const string HandlerName = "AssignmentApiRepository";
		/// <summary>
		/// The reader and writer are created once per handler and reused for every request and
		/// response it handles.
		/// </summary>
		private readonly AssignmentApiReader _assignmentApiReader = new AssignmentApiReader();
		private readonly AssignmentApiWriter _assignmentApiWriter = new AssignmentApiWriter();

		public AssignmentApiRepositoryHandler(IAssignmentApiRepository assignmentApiRepository)
		{
			// Every operation delegates to the repository, so a null argument fails here at
			// construction rather than on the first message.
			if (assignmentApiRepository == null)
				throw new ArgumentNullException("assignmentApiRepository");

			_assignmentApiRepository = assignmentApiRepository;
		}

		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			// The null-conditional check covers both a null message and a message without a
			// method, and both return null, the same as an unknown method.
			if (message?.Method == null)
				return null;

			// Case strings are the names callers send and do not always match the private method
			// names: "GetExtensionLicenses" runs GetUnitLicenses, and
			// "UnassignTerminalsFromTerminalLicenseMethod" runs
			// UnassignTerminalsFromTerminalLicense. Renaming a case changes what callers must
			// send.
			switch (message.Method)
			{
				// The GetGatewaysInfo and GetTerminalLicenses cases ignore message.Argument, while
				// every other case passes it on as the serialized request.
				case "GetGatewaysInfo":
					return GetGatewaysInfo();

				case "AssignTerminalsOnGatewaysPort":
					return AssignUnitsOnGateway(message.Argument);

				case "UnassignTerminalsFromGatewayPort":
					return UnassignTerminalsFromGatewayPort(message.Argument);

				case "GetTerminalLicenses":
					return GeTerminalLicenses();

				case "AssignTerminalsOnTerminalLicense":
					return AssignUnitsOnTerminalLicense(message.Argument);
					
				case "UnassignTerminalsFromTerminalLicenseMethod":
					return UnassignTerminalsFromTerminalLicense(message.Argument);

				case "GetExtensionLicenses":
					return GetUnitLicenses(message.Argument);

				case "AssignUnitsOnExtensionLicense":
					return AssignUnitsOnUnitLicense(message.Argument);
					
				case "UnassignUnitsFromExtensionLicense":
					return UnassignUnitsFromExtensionLicense(message.Argument);

				default:
					return null;
			}
		}

		private string GetGatewaysInfo()
		{
			var response = _assignmentApiRepository.GetGatewaysInfo();

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		/// <summary>
		/// Each request-taking method follows the same steps: deserialize the argument as one
		/// specific request type, call the matching repository method, then serialize its response.
		/// The type given to DeserializeBase64 must match what the caller serialized for this
		/// method name.
		/// </summary>
		private string AssignUnitsOnGateway(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<AssignTerminalsOnGatewayPortRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.AssignTerminalsOnGatewaysPort(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string UnassignTerminalsFromGatewayPort(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<UnassignTerminalsFromGatewayPortRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.UnassignTerminalsFromGatewayPort(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string GeTerminalLicenses()
		{
			var response = _assignmentApiRepository.GetTerminalLicenses();

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string AssignUnitsOnTerminalLicense(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<AssignTerminalsOnTerminalLicenseRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.AssignTerminalsOnTerminalLicense(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string UnassignTerminalsFromTerminalLicense(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<UnassignTerminalsFromTerminalLicenseRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.UnassignTerminalsFromTerminalLicense(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		/// <summary>
		/// Unlike the other two Get methods, this one takes a request, of type
		/// ExtensionLicensesRequest.
		/// </summary>
		private string GetUnitLicenses(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<ExtensionLicensesRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.GetExtensionLicenses(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string AssignUnitsOnUnitLicense(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<AssignUnitsOnExtensionLicenseRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.AssignUnitsOnExtensionLicense(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}

		private string UnassignUnitsFromExtensionLicense(string requestString)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<UnassignUnitsFromExtensionLicenseRequest>(_assignmentApiReader, requestString);

			var response = _assignmentApiRepository.UnassignUnitsFromExtensionLicense(request);

			return CustomSerializer.Instance.SerializeBase64(_assignmentApiWriter, response);
		}
	}
}
