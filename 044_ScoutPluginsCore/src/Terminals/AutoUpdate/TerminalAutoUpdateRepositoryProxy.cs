/*
 * Client-side ITerminalAutoUpdateRepository that forwards each call over an ICommunicator to
 * TerminalAutoUpdateRepositoryHandler. It decodes the handler's Base64 reply with
 * TerminalAutoUpdateReader. Requests carry only the method name, with a null payload.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;
using Scout.Plugins.Core.Terminals.AutoUpdate.Serialization;

namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
	public class TerminalAutoUpdateRepositoryProxy : ITerminalAutoUpdateRepository
	{
		#region Constants

		/// <summary>
		/// Taken from the handler's HandlerName, so both sides address the same handler.
		/// </summary>
		private const string Handler = TerminalAutoUpdateRepositoryHandler.HandlerName;

        #endregion

		#region Variables

		private readonly ICommunicator _communicator;
        private readonly TerminalAutoUpdateReader _autoUpdateReader = new TerminalAutoUpdateReader();
        #endregion

		#region Constructors

		public TerminalAutoUpdateRepositoryProxy(ICommunicator communicator)
		{
			if (communicator == null)
				throw new ArgumentNullException("communicator");

			_communicator = communicator;
		}

		#endregion

		public FirmwareDto GetRecommendedVersion()
		{
            // The method string must match a case in the handler's switch, or the handler replies
            // with null.
            var serializedFirmwareData = _communicator.Send(Handler, "GetRecommendedVersion", null);
		    return CustomSerializer.Instance.DeserializeBase64<FirmwareDto>(_autoUpdateReader, serializedFirmwareData);		    
		}

	    public TerminalAutoUpdatesDto GetAllTerminalAutoUpdates()
	    {
	        var serializedFirmwareData = _communicator.Send(Handler, "GetAllTerminalAutoUpdates", null);
	        // Same round trip as GetRecommendedVersion, decoded into the rule-set DTO instead.
	        return CustomSerializer.Instance.DeserializeBase64<TerminalAutoUpdatesDto>(_autoUpdateReader, serializedFirmwareData);
	    }
	}
}
