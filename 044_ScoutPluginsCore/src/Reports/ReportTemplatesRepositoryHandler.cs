/*
 * Serves report template requests arriving through the communicator. Handle picks a repository
 * call by the message's method name. Arguments are decoded from base64 with the custom serializer,
 * using either the template reader or the object operations reader. Results are encoded back to
 * base64 text: read requests use the template writer, while create, update and delete use the
 * object operations writer.
 */
using System;

using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports.Templates;

namespace Scout.Plugins.Core.Reports
{
    public class ReportTemplatesRepositoryHandler : ICommunicatorMessageHandler
    {
        #region Constructors and destructor

        public ReportTemplatesRepositoryHandler(IReportTemplatesRepository reportTemplatesRepository)
        {
            if (reportTemplatesRepository == null)
                throw new ArgumentNullException("reportTemplatesRepository");

            _reportTemplatesRepository = reportTemplatesRepository;
        }

        #endregion

        #region Implementation of ICommunicatorMessageHandler

        /// <summary>
        /// Returns the base64 text of the serialized response, or null when the message or its
        /// method is null or the method name is unknown. Names are compared exactly, so a
        /// difference in case falls to the default branch.
        /// </summary>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            if (message == null || message.Method == null)
                return null;

            switch (message.Method)
            {
                case "GetReportTemplates":
                    return GetReportTemplates();
                case "GetReportTemplatesByIds":
                    return GetReportTemplates(message.Argument);
                case "CreateReportTemplate":
                    return CreateReportTemplate(message.Argument);
                case "UpdateReportTemplate":
                    return UpdateReportTemplate(message.Argument);
                case "DeleteReportTemplate":
                    return DeleteReportTemplate(message.Argument);
                default:
                    // Ответ не формируется
                    return null;
            }
        }

        #endregion

        #region Private methods

        private string GetReportTemplates()
        {
            var response = _reportTemplatesRepository.GetReportTemplates();
            return CustomSerializer.Instance.SerializeBase64(_reportTemplateWriter, response);
        }

        /// <summary>
        /// The argument must be base64 of an ObjectIdsRequest, the multi-id request used by
        /// GetReportTemplatesByIds.
        /// </summary>
        private string GetReportTemplates(string messageArgument)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectOperationsReader, messageArgument);
            var response = _reportTemplatesRepository.GetReportTemplates(request);
            return CustomSerializer.Instance.SerializeBase64(_reportTemplateWriter, response);
        }

        private string CreateReportTemplate(string messageArgument)
        {
            // The argument must hold a version-2 template, because ReportTemplateReader rejects
            // any other version with a SerializationException.
            var templateDto = CustomSerializer.Instance.DeserializeBase64<ReportTemplateDto>(_reportTemplateReader, messageArgument);
            var response = _reportTemplatesRepository.CreateReportTemplate(templateDto);
            return CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, response);
        }

        private string UpdateReportTemplate(string messageArgument)
        {
            var templateDto = CustomSerializer.Instance.DeserializeBase64<ReportTemplateDto>(_reportTemplateReader, messageArgument);
            var response = _reportTemplatesRepository.UpdateReportTemplate(templateDto);
            return CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, response);
        }

        private string DeleteReportTemplate(string messageArgument)
        {
            // Delete takes a single ObjectIdRequest, unlike the multi-id request used for reads by
            // id.
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectOperationsReader, messageArgument);
            var response = _reportTemplatesRepository.DeleteReportTemplate(request);
            return CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, response);
        }

        #endregion

        #region Private fields, properties, constants, enums

        public const string HandlerName = "ReportTemplatesRepository";

        private readonly IReportTemplatesRepository _reportTemplatesRepository;

        /// <summary>
        /// The template reader and writer have no fields, so one instance of each serves every
        /// message.
        /// </summary>
        private readonly ReportTemplateReader _reportTemplateReader = new ReportTemplateReader();
        private readonly ReportTemplateWriter _reportTemplateWriter = new ReportTemplateWriter();
        private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();
        private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader();

        #endregion
    }
}
