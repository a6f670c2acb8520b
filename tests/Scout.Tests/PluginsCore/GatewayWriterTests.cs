using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;
using Scout.Plugins.Core.TerminalGateway.Translations;
using Scout.Plugins.Core.Translations;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Gateway state written by GatewayWriter and read by GatewayReader in the Base64 form that
    /// TerminalGatewayRepositoryHandler and TerminalGatewayRepositoryProxy pass, and a request the
    /// handler decodes and answers in that form.
    /// </summary>
    public class GatewayWriterTests
    {
        private sealed class TranslationStarter : ITerminalGatewaysRepository
        {
            public GatewayTranslationIdRequest Started;

            public GatewayTaskState StartGatewayTranslation(GatewayTranslationIdRequest translationId)
            {
                Started = translationId;
                return new GatewayTaskState { TaskId = translationId.TranslationId, Status = GatewayTaskStatus.Enqueued };
            }

            public GatewayInfoDtoCollection GetGatewaysState() => throw new NotSupportedException();
            public GatewaysCountingInfoDto GetGatewaysCountingInfo() => throw new NotSupportedException();
            public GatewayInfoDto GetGatewayState(ObjectIdRequest gatewayId) => throw new NotSupportedException();
            public ObjectIdResponse CreateGateway(GatewayCreationRequest creationRequest) => throw new NotSupportedException();
            public ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 creationRequest) => throw new NotSupportedException();
            public ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId) => throw new NotSupportedException();
            public GatewayTaskState GetTaskState(ObjectGuidRequest taskId) => throw new NotSupportedException();
            public DeviceIdsResponse GetGatewayAssignedTerminalsIds(ObjectIdRequest gatewayId) => throw new NotSupportedException();
            public GatewayTaskState CreateGatewayPort(GatewayPortCreationRequest request) => throw new NotSupportedException();
            public GatewayTaskState UpdateGatewayPort(GatewayPortCreationRequest request) => throw new NotSupportedException();
            public GatewayTaskState DeleteGatewayPort(GatewayPortIdRequest gatewayId) => throw new NotSupportedException();
            public GatewayTaskState StartGatewayPort(GatewayPortIdRequest gatewayPort) => throw new NotSupportedException();
            public GatewayTaskState StopGatewayPort(GatewayPortIdRequest gatewayPort) => throw new NotSupportedException();
            public GatewayTaskState CreateGatewayTranslation(GatewayTranslationCreationRequest creationRequest) => throw new NotSupportedException();
            public GatewayTaskState UpdateGatewayTranslation(GatewayTranslationCreationRequest creationRequest) => throw new NotSupportedException();
            public GatewayTaskState DeleteGatewayTranslation(GatewayTranslationIdRequest translationId) => throw new NotSupportedException();
            public GatewayTaskState StopGatewayTranslation(GatewayTranslationIdRequest translationId) => throw new NotSupportedException();
            public ObjectOperationResponse CheckLogin(string login) => throw new NotSupportedException();
        }

        [Fact]
        public void Handler_StartGatewayTranslationStartsTheTranslationAndRepliesWithItsTask()
        {
            var repository = new TranslationStarter();
            var translationId = Guid.NewGuid();
            var argument = CustomSerializer.Instance.SerializeBase64<GatewayTranslationIdRequest>(new GatewayWriter(), new GatewayTranslationIdRequest(5, translationId));

            var reply = new TerminalGatewayRepositoryHandler(repository).Handle(null, new CommunicatorMessage(TerminalGatewayRepositoryHandler.HandlerName, "StartGatewayTranslation", argument));

            Assert.Equal(5, repository.Started.GatewayId);
            Assert.Equal(translationId, repository.Started.TranslationId);
            var task = CustomSerializer.Instance.DeserializeBase64<GatewayTaskState>(new GatewayTaskReader(), reply);
            Assert.Equal(translationId, task.TaskId);
        }

        [Fact]
        public void GatewayInfo_CarriesItsPortsAndTranslations()
        {
            var info = new GatewayInfo
            {
                IsStarted = true,
                StartTime = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc),
                UpTime = TimeSpan.FromHours(3),
                MemoryUsed = 1024,
                TotalTerminals = 12,
                ActiveTerminals = 7,
                Ports = new[] { new GatewayPortInfo { PortState = GatewayPortState.Warning, PortStateDescription = "slow", IsStarted = true } },
                Translations = new[] { new GatewayTranslationInfo { TranslationState = GatewayTranslationState.OK, TranslationStateDescription = "ok", TranslatedMessagesCount = 40, EnqueuedMessagesCount = 2 } }
            };

            var base64 = CustomSerializer.Instance.SerializeBase64<GatewayInfo>(new GatewayWriter(), info);
            var read = CustomSerializer.Instance.DeserializeBase64<GatewayInfo>(new GatewayReader(), base64);

            var port = Assert.Single(read.Ports);
            Assert.Equal(GatewayPortState.Warning, port.PortState);
            Assert.Equal("slow", port.PortStateDescription);
            var translation = Assert.Single(read.Translations);
            Assert.Equal("ok", translation.TranslationStateDescription);
            Assert.Equal(40, translation.TranslatedMessagesCount);
            Assert.Equal(2, translation.EnqueuedMessagesCount);
        }
    }
}
