/*
 * Implements IReportDescriptionRegistrar on the client side by sending each call as a named
 * request through an ICommunicator to the handler registered as "ReportDescriptionRegistrar". Each
 * method serializes its arguments to Base64 with a report-description or object-operations writer,
 * then calls Send with a method name. It decodes the reply with the reader that matches the
 * handler's writer for that method. RegisterDescriptor builds the ReportDescriptorInfo locally. It
 * reads the report description under ru-RU and en-US on two tasks, then sends the result through
 * the "RegisterDescriptorInfo" method. A null reply becomes false, null or an empty result,
 * depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Serialization;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDescriptionRegistrarProxy : IReportDescriptionRegistrar
    {
        #region Constructor

        /// <summary>
        /// Each proxy creates its serializers once, and they are reused by every call.
        /// </summary>
        public ReportDescriptionRegistrarProxy(ICommunicator communicator)
        {
            if(communicator == null)
                throw new ArgumentNullException("communicator");

            _communicator = communicator;
            _reportDescriptionWriter = new ReportDescriptionWriter();
            _reportDescriptionReader = new ReportDescriptionReader();
            _objectOperationsWriter = new ObjectOperationsWriter();
            _objectOperationsReader = new ObjectOperationsReader();
        }

        #endregion

        #region IReportDescriptionRegistrar Members

        public bool RegisterDescriptorInfo(Guid reportTypeId, ReportDescriptorInfo descriptorInfo)
        {
            // A null info returns false without contacting the handler.
            if(descriptorInfo == null)
                return false;

            var requestMsg = new ReportDescriptorRegisterInfoRequest(reportTypeId, descriptorInfo);
            var request = CustomSerializer.Instance.SerializeBase64(_reportDescriptionWriter, requestMsg);
            var response = _communicator.Send(HandlerName, "RegisterDescriptorInfo", request);

            // A null reply from Send becomes false.
            if(response == null)
                return false;

            var responseMsg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidResponse>(_objectOperationsReader, response);
            // The result is true only when the reply decodes and its Result is true. A reply
            // carrying ErrorText still returns false, and the text is discarded.
            return responseMsg != null && responseMsg.Result;
        }

        /// <summary>
        /// Reads the description under the given culture, then restores the thread's own cultures,
        /// so later work on the same pool thread is not affected.
        /// </summary>
        private static ReportDescription GetReportDescription(IReportDescriptor descriptor, string cultureName)
        {
            var previousCulture = Thread.CurrentThread.CurrentCulture;
            var previousUICulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(cultureName);
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureName);
                return descriptor.GetReportDescription();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previousCulture;
                Thread.CurrentThread.CurrentUICulture = previousUICulture;
            }
        }

        public bool RegisterDescriptor(Guid reportTypeId, IReportDescriptor descriptor)
        {
            if(descriptor == null)
                return false;

            // The two cultures are read at the same time on separate tasks. Each task goes through
            // GetReportDescription, which switches the thread cultures and then restores them.
            var ruTask = Task<ReportDescription>.Factory.StartNew(() => GetReportDescription(descriptor, ruCultureName));

            var enTask = Task<ReportDescription>.Factory.StartNew(() => GetReportDescription(descriptor, enCultureName));
            // WaitAll blocks until both tasks finish. If either task throws, WaitAll rethrows the
            // exception wrapped in an AggregateException.
            Task.WaitAll(enTask, ruTask);

            ReportDescription ruDescription = null;
            // Only a completed task with a non-null result adds an entry. If the en-US description
            // is null, for example, the dictionary holds only the "ru-RU" key.
            if(ruTask.Status == TaskStatus.RanToCompletion && ruTask.Result != null)
                ruDescription = ruTask.Result;

            ReportDescription enDescription = null;
            if(enTask.Status == TaskStatus.RanToCompletion && enTask.Result != null)
                enDescription = enTask.Result;

            var descriptionsByCulture = new Dictionary<string, ReportDescription>();
            if(ruDescription != null)
                descriptionsByCulture[ruCultureName] = ruDescription;
           
            if(enDescription != null)
                descriptionsByCulture[enCultureName] = enDescription;

            // The remaining descriptor getters run on the calling thread under its own culture.
            // Only GetReportDescription is read per culture.
            var descriptionInfo = new ReportDescriptorInfo(
                new ReadOnlyDictionary<string, ReportDescription>(descriptionsByCulture),
                descriptor.IsAvailalbleForQuickBuild(),
                descriptor.IsAvailalbleForScheduling(),
                descriptor.GetReportTargetInfo(),
                descriptor.GetReportDefaultTemplate(),
                descriptor.GetAvailableSourceTypes());

            var requestMsg = new ReportDescriptorRegisterInfoRequest(reportTypeId, descriptionInfo);
            var request = CustomSerializer.Instance.SerializeBase64(_reportDescriptionWriter, requestMsg);
            // The request is sent as "RegisterDescriptorInfo", not "RegisterDescriptor", so the
            // handler registers the ready-built info.
            var response = _communicator.Send(HandlerName, "RegisterDescriptorInfo", request);

            if (response == null)
                return false;

            var responseMsg = CustomSerializer.Instance.DeserializeBase64<ObjectGuidResponse>(_objectOperationsReader, response);
            return responseMsg != null && responseMsg.Result;
        }

        /// <summary>
        /// The reply is discarded, and the handler returns null for this method in any case.
        /// </summary>
        public void UnregisterDescriptor(Guid reportTypeId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, new ObjectGuidRequest(reportTypeId));
            _communicator.Send(HandlerName, "UnregisterDescriptor", request);
        }
  
        public IReportDescriptor GetDescriptor(Guid reportTypeId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, new ObjectGuidRequest(reportTypeId));
            var response = _communicator.Send(HandlerName, "GetDescriptor", request);

            if(response == null)
                return null;

            var dto = CustomSerializer.Instance.DeserializeBase64<ReportDescriptorDto>(_reportDescriptionReader, response);

            if(dto == null)
                return null;

            // The received DTO is returned wrapped in a RawReportDescriptor.
            return new RawReportDescriptor(dto);
        }

        public ReportDescriptorInfo GetDescriptorInfo(Guid reportTypeId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, new ObjectGuidRequest(reportTypeId));
            var response = _communicator.Send(HandlerName, "GetDescriptorInfo", request);

            if(response == null)
                return null;

            var info = CustomSerializer.Instance.DeserializeBase64<ReportDescriptorInfo>(_reportDescriptionReader, response);

            // The result is null when the reply does not decode, as well as when there is no
            // reply.
            return info;
        }

        public IReportDescriptor[] GetAllReports()
        {
            // A null argument is sent because the handler ignores it for this method.
            var response = _communicator.Send(HandlerName, "GetAllReports", null);

            if(response == null)
                return null;

            var responseMsg = CustomSerializer.Instance.DeserializeBase64<ReportDescriptorDtoCollection>(_reportDescriptionReader, response);
            
            // A missing reply gives null, but a reply that does not decode or has no array gives
            // an empty array.
            if(responseMsg == null || responseMsg.Descriptors == null)
                return new IReportDescriptor[0];

            return responseMsg.Descriptors
                              .Where(dto => dto != null)
                              .Select(dto => new RawReportDescriptor(dto)).Cast<IReportDescriptor>()
                              .ToArray();
        }

        #endregion

        #region Fields

        private readonly ICommunicator _communicator;
        private readonly ReportDescriptionWriter _reportDescriptionWriter;
        private readonly ReportDescriptionReader _reportDescriptionReader;
        private readonly ObjectOperationsWriter _objectOperationsWriter;
        private readonly ObjectOperationsReader _objectOperationsReader;

        /// <summary>
        /// This value must match ReportDescriptionRegistrarHandler.HandlerName, or no handler
        /// receives the requests.
        /// </summary>
        public const string HandlerName = "ReportDescriptionRegistrar";
        /// <summary>
        /// These names are used both to build CultureInfo instances and as keys in
        /// DescriptionsByCulture.
        /// </summary>
        private static string ruCultureName = "ru-RU";
        private static string enCultureName = "en-US";
        #endregion
    }
}
