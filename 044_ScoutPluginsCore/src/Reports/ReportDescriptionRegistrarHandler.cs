/*
 * Handles report-descriptor registry requests that arrive over the communicator and forwards them
 * to ReportDescriptionController.Instance. Handle picks a private method by the message's Method
 * string. Each method decodes the Base64 Argument with one of the instance's readers, calls the
 * controller, and encodes the result with the matching writer. Register calls reply with an
 * ObjectGuidResponse. Lookups reply with a serialized descriptor DTO, descriptor info or DTO
 * collection, or with null when nothing is found. The proxy class sends requests to this handler
 * by the same HandlerName and method strings, and it must use the same serializer pairs.
 */
using System;
using System.Linq;

using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Serialization;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDescriptionRegistrarHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// Holds the same string as ReportDescriptionRegistrarProxy.HandlerName, which the proxy
        /// passes to every Send call.
        /// </summary>
        public const string HandlerName = "ReportDescriptionRegistrar";

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A null message and a null Method both return null, the same reply as an unknown
            // method or a failed lookup, so the caller cannot tell these cases apart.
            if(message?.Method == null)
                return null;

            // A C# string switch compares ordinally, so method names must match exactly, including
            // case.
            switch(message.Method)
            {
                case "RegisterDescriptor":
                    return RegisterDescriptor(message);
                
                case "RegisterDescriptorInfo":
                    return RegisterDescriptorInfo(message);

                case "UnregisterDescriptor":
                    return UnregisterDescriptor(message);

                case "GetDescriptor":
                    return GetDescriptor(message);

                case "GetDescriptorInfo":
                    return GetDescriptorInfo(message);
                
                case "GetAllReports":
                    return GetAllReports(message);

                default:
                    return null;
            }
        }

        #region Methods

        private string RegisterDescriptor(CommunicatorMessage message)
        {
            // The request carries a ReportDescriptorDto, so it is read with the report-description
            // reader, not the object-operations one.
            var requestMsg = CustomSerializer.Instance.DeserializeBase64<ReportDescriptorRegisterRequest>(_reportDescriptionReader, message.Argument);

            var response = new ObjectGuidResponse(false);
            
            if(requestMsg != null)
            {
                // Id is set before the descriptor check, so a reply for a missing descriptor still
                // carries the requested type id.
                response.Id = requestMsg.ReportTypeId;

                if(requestMsg.Descriptor != null)
                {
                    // The DTO is wrapped in a RawReportDescriptor and registered under the
                    // request's type id, and the controller's return value becomes Result.
                    var rawDesc = new RawReportDescriptor(requestMsg.Descriptor);
                    response.Result = ReportDescriptionController.Instance.RegisterDescriptor(requestMsg.ReportTypeId, rawDesc);
                }
                else
                {
                    response.ErrorText = "Не удалось десериализовать дескриптор";
                }
            }
            else
            {
                response.ErrorText = "Не удалось десериализовать запрос";
            }

            // Every register reply is written with the object-operations writer, including error
            // replies, and the proxy reads ObjectGuidResponse with the matching object-operations
            // reader.
            return CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, response);
        }

        private string RegisterDescriptorInfo(CommunicatorMessage message)
        {
            var requestMsg = CustomSerializer.Instance.DeserializeBase64<ReportDescriptorRegisterInfoRequest>(_reportDescriptionReader, message.Argument);

            var response = new ObjectGuidResponse(false);

            if(requestMsg != null)
            {
                response.Id = requestMsg.ReportTypeId;

                if(requestMsg.Descriptor != null)
                {
                    // Unlike RegisterDescriptor, the deserialized info is passed to the controller
                    // as it is, with no wrapping.
                    response.Result = ReportDescriptionController.Instance.RegisterDescriptorInfo(requestMsg.ReportTypeId, requestMsg.Descriptor);
                }
                else
                {
                    response.ErrorText = "Не удалось десериализовать дескриптор";
                }
            }
            else
            {
                response.ErrorText = "Не удалось десериализовать запрос";
            }

            return CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, response);
        }

        private string UnregisterDescriptor(CommunicatorMessage message)
        {
            // Unregistering always returns null, whether or not the request decodes.
            var msg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, message.Argument);
            if(msg != null)
                ReportDescriptionController.Instance.UnregisterDescriptor(msg.Guid);
            return null;
        }

        private string GetDescriptor(CommunicatorMessage message)
        {
            var msg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, message.Argument);
            if(msg == null)
                return null;

            // An unknown id yields a null reply, which the proxy turns into a null descriptor.
            var desc = ReportDescriptionController.Instance.GetDescriptor(msg.Guid);
            if(desc == null)
                return null;

            // The DTO constructor calls GetReportDescription on this thread, so the description
            // reflects this thread's current culture.
            return CustomSerializer.Instance.SerializeBase64(_reportDescriptionWriter, new ReportDescriptorDto(desc));
        }

        private string GetDescriptorInfo(CommunicatorMessage message)
        {
            var msg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, message.Argument);
            if(msg == null)
                return null;

            var desc = ReportDescriptionController.Instance.GetDescriptorInfo(msg.Guid);
            if(desc == null)
                return null;

            // Descriptor info is serialized directly, without a DTO wrapper, and it already holds
            // descriptions per culture.
            return CustomSerializer.Instance.SerializeBase64(_reportDescriptionWriter, desc);
        }

        private string GetAllReports(CommunicatorMessage message)
        {
            // The message argument is ignored here, and the proxy sends null for this method.
            var descriptors = ReportDescriptionController.Instance.GetAllReports();
            if(descriptors == null)
                return null;

            // Null entries are dropped before conversion. For example, three descriptors with one
            // null produce a two-element Descriptors array.
            var container = new ReportDescriptorDtoCollection
                            {
                                Descriptors =
                                    descriptors.Where(descriptor => descriptor != null)
                                               .Select(descriptor => new ReportDescriptorDto(descriptor))
                                               .ToArray()
                            };

            return CustomSerializer.Instance.SerializeBase64(_reportDescriptionWriter, container);
        }

        #endregion

        #region Fields

        /// <summary>
        /// The readers and writers are created once per handler and reused by every call on this
        /// instance.
        /// </summary>
        private readonly ReportDescriptionWriter _reportDescriptionWriter = new ReportDescriptionWriter();
        private readonly ReportDescriptionReader _reportDescriptionReader = new ReportDescriptionReader();
        private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();
        private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader();

        #endregion

    }
}
