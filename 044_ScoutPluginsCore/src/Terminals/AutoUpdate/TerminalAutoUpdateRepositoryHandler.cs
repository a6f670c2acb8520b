/*
 * Server side of the terminal auto-update channel. It answers the communicator messages that
 * TerminalAutoUpdateRepositoryProxy sends under HandlerName by calling the wrapped repository. It
 * returns the result as a Base64 string encoded with TerminalAutoUpdateWriter.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;
using Scout.Plugins.Core.Terminals.AutoUpdate.Serialization;

namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
    public class TerminalAutoUpdateRepositoryHandler : ICommunicatorMessageHandler
	{
		#region Constants

		/// <summary>
		/// The proxy uses this constant as its target name, which keeps both sides addressing the
		/// same handler.
		/// </summary>
		public const string HandlerName = "TerminalAutoUpdateRepository";

		#endregion

		#region Variables

		private readonly ITerminalAutoUpdateRepository _repository;
        /// <summary>
        /// One writer instance is reused for every reply.
        /// </summary>
        private readonly TerminalAutoUpdateWriter _autoUpdateWriter = new TerminalAutoUpdateWriter();
        #endregion

		#region Constructors

		public TerminalAutoUpdateRepositoryHandler(ITerminalAutoUpdateRepository repository)
		{
			if (repository == null)
				throw new ArgumentNullException("repository");

			_repository = repository;
		}

		#endregion

		#region ICommunicatorMessageHandler

		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			// The case strings must equal the method names the proxy sends, and any other method
			// gets null back.
			switch (message.Method)
			{
				case "GetRecommendedVersion":
					return GetRecommendedVersion();
                case "GetAllTerminalAutoUpdates":
                    return GetAllTerminalAutoUpdates();
			}

			return null;
		}

		#endregion

		#region Methods
		
		private string GetRecommendedVersion()
		{
            var recommendedVersion = _repository.GetRecommendedVersion();
            return CustomSerializer.Instance.SerializeBase64<FirmwareDto>(_autoUpdateWriter, recommendedVersion);
		}

	    private string GetAllTerminalAutoUpdates()
	    {
            var autoUpdates = _repository.GetAllTerminalAutoUpdates();
	        return CustomSerializer.Instance.SerializeBase64<TerminalAutoUpdatesDto>(_autoUpdateWriter, autoUpdates);
	    }


	    #endregion

	}
}
