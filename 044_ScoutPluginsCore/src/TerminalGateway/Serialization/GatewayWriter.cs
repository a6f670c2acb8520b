/*
 * Encodes gateway requests, responses, status objects and configurations into a
 * SerializationStream by writing their fields one after another in a fixed order. Each supported
 * type has a Write entry point that passes the object and a private field writer to
 * WriteNullableClass, WriteNullableArray or WriteNullableCollection. The private writers then emit
 * primitives directly. Port and translation parts go to one GatewayPortWriter and one
 * GatewayTranslationWriter held per instance, so every message that embeds ports or translations
 * encodes them the same way. The order of writes in each private method is the layout on the
 * stream, so reordering or adding a field changes what a reader of that stream receives.
 */
namespace Scout.Plugins.Core.TerminalGateway.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations;
    using Scout.Plugins.Core.Translations.Serialization;
    using Scout.Plugins.Core.TerminalGateway.Ports;
    using Scout.Plugins.Core.TerminalGateway.Ports.Serialization;
    using Scout.Plugins.Core.TerminalGateway.Tasks;
    using Scout.Plugins.Core.TerminalGateway.Terminals;
    using Scout.Plugins.Core.TerminalGateway.Translations;

    /// <summary>
    /// Some types are implemented explicitly and can be reached only through an
    /// ICustomWriter&lt;T&gt; reference. The request, DTO and config types also have public Write
    /// overloads that can be called on the class itself.
    /// </summary>
    public class GatewayWriter :
        ICustomWriter<GatewayDto>, ICustomWriter<GatewayDto[]>,
        ICustomWriter<GatewayCreationRequestV2>, ICustomWriter<GatewayCreationRequest>,
        ICustomWriter<GatewayPortIdRequest>,
        ICustomWriter<GatewayPortCreationRequest>,
        ICustomWriter<GatewayTranslationIdRequest>,
        ICustomWriter<GatewayTranslationCreationRequest>,
        ICustomWriter<GatewayInfo>,
        ICustomWriter<GatewayInfo[]>,
        ICustomWriter<GatewayInfoDto>,
        ICustomWriter<GatewayInfoDtoCollection>,
        ICustomWriter<GatewayPortTerminalsAssignRequest>,
        ICustomWriter<DeviceIdsResponse>,
        ICustomWriter<GatewaysCountingInfoDto>,
        ICustomWriter<GatewayConfig>,
        ICustomWriter<GatewayConfigResponse>
    {
        /// <summary>
        /// Created once per GatewayWriter and reused by every method that writes ports, including
        /// the port settings of creation requests and the ports of a GatewayConfig.
        /// </summary>
        private readonly GatewayPortWriter _gatewayPortWriter = new GatewayPortWriter();
        /// <summary>
        /// Shared the same way for translation data in info objects, creation requests and
        /// translation configs.
        /// </summary>
        private readonly GatewayTranslationWriter _translationWriter = new GatewayTranslationWriter();
      


        #region Implementation of ICustomWriter<GatewayInfo>

        void ICustomWriter<GatewayInfo>.Write(SerializationStream stream, GatewayInfo data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayInfo);
        }

        void ICustomWriter<GatewayInfo[]>.Write(SerializationStream stream, GatewayInfo[] data)
        {
            // A null array is replaced by an empty one, so null and empty GatewayInfo arrays are
            // written identically.
            stream.WriteNullableArray(data ?? new GatewayInfo[0], this.WriteGatewayInfo);
        }

        #endregion

        #region Implementation of ICustomWriter<GatewayInfoDto>

        void ICustomWriter<GatewayInfoDto>.Write(SerializationStream stream, GatewayInfoDto data)
        {
            stream.WriteNullableClass(data, this.WriteTerminalGatewayInfoDto);
        }

        #endregion

        #region Implementation of ICustomWriter<GatewayInfoDtoCollection>

        /// <summary>
        /// The collection is wrapped as a nullable object, and its Gateways array is written inside
        /// it by WriteTerminalGatewayInfoDtoCollection.
        /// </summary>
        void ICustomWriter<GatewayInfoDtoCollection>.Write(SerializationStream stream, GatewayInfoDtoCollection data)
        {
            stream.WriteNullableClass(data, this.WriteTerminalGatewayInfoDtoCollection);
        }

        #endregion

        #region Implementation of ICustomWriter<GatewayPortTerminalsAssignRequest>

        void ICustomWriter<GatewayPortTerminalsAssignRequest>.Write(SerializationStream stream, GatewayPortTerminalsAssignRequest data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayPortTerminalAssingRequest);
        }

        #endregion

        #region Implementation of ICustomWriter<DeviceIdsResponse>

        void ICustomWriter<DeviceIdsResponse>.Write(SerializationStream stream, DeviceIdsResponse data)
        {
            stream.WriteNullableClass(data, this.WriteDeviceIdsResponse);
        }

        #endregion

        #region Implementation of ICustomWriter<GatewaysCountingInfoDto>

        void ICustomWriter<GatewaysCountingInfoDto>.Write(SerializationStream stream, GatewaysCountingInfoDto data)
        {
            stream.WriteNullableClass(data, this.WriteGatewaysCountingInfo);
        }

        #endregion

        #region Additional serialization methods

        /// <summary>
        /// Writes the gateway and port ids, the protocol and data provider type ids, then the
        /// device ids. WriteArray is used here rather than the nullable variant, and each element
        /// goes through the stream's own Write overload for its type.
        /// </summary>
        private void WriteGatewayPortTerminalAssingRequest (SerializationStream stream, GatewayPortTerminalsAssignRequest data)
        {
            stream.Write(data.GatewayId);
            stream.Write(data.PortId);
            stream.Write(data.ProtocolTypeId);
            stream.Write(data.DataProviderTypeId);
            stream.WriteArray(data.DeviceIds, stream.Write);
        }

        /// <summary>
        /// Field order is the started flag, start time, up time, memory, both terminal counts, then
        /// ports and translations. Missing Ports or Translations are written as empty arrays rather
        /// than null.
        /// </summary>
        private void WriteGatewayInfo(SerializationStream stream, GatewayInfo data)
        {
            stream.Write(data.IsStarted);
            stream.Write(data.StartTime);
            stream.Write(data.UpTime);
            stream.Write(data.MemoryUsed);
            stream.Write(data.TotalTerminals);
            stream.Write(data.ActiveTerminals);
            stream.WriteNullableArray(data.Ports ?? new GatewayPortInfo[0], this.WriteGatewayPortInfo);
            stream.WriteNullableArray(data.Translations ?? new GatewayTranslationInfo[0], this.WriteGatewayTranslationInfo);
        }
        
        /// <summary>
        /// Writes the same fields as WriteGatewayInfo, but prefixed with id, name and description,
        /// and with LastUpdateTime inserted after UpTime. Ports and translations are passed
        /// straight to the shared writers' Write methods, which the GatewayInfo path also reaches
        /// through its wrapper methods, so both encode them the same way.
        /// </summary>
        private void WriteTerminalGatewayInfoDto(SerializationStream stream, GatewayInfoDto data)
        {
            stream.Write(data.GatewayId);
            stream.Write(data.GatewayName);
            stream.Write(data.GatewayDescription);
            stream.Write(data.IsStarted);
            stream.Write(data.StartTime);
            stream.Write(data.UpTime);
            stream.Write(data.LastUpdateTime);
            stream.Write(data.MemoryUsed);
            stream.Write(data.TotalTerminals);
            stream.Write(data.ActiveTerminals);
                        
            stream.WriteNullableArray(data.Ports ?? new GatewayPortInfo[0], this._gatewayPortWriter.Write);
            stream.WriteNullableArray(data.Translations ?? new GatewayTranslationInfo[0], this._translationWriter.Write);
        }

        private void WriteGatewayPortInfo(SerializationStream stream, GatewayPortInfo data)
        {
            // Serializes through the shared port writer into the given stream.
            this._gatewayPortWriter.Write(stream, data);
        }

        private void WriteGatewayTranslationInfo(SerializationStream stream, GatewayTranslationInfo data)
        {
            this._translationWriter.Write(stream, data);
        }

        private void WriteTerminalGatewayInfoDtoCollection(SerializationStream stream, GatewayInfoDtoCollection data)
        {
            // Unlike the info arrays above, Gateways is passed without replacing null with an
            // empty array.
            stream.WriteNullableArray(data.Gateways, this.WriteTerminalGatewayInfoDto);
        }

        private void WriteDeviceIdsResponse(SerializationStream stream, DeviceIdsResponse data)
        {
            // The success flag comes before the device id array, which is written with the
            // non-nullable WriteArray.
            stream.Write(data.Success);
            stream.WriteArray(data.DeviceIds, stream.Write);
        }

        private void WriteGatewaysCountingInfo(SerializationStream stream, GatewaysCountingInfoDto data)
        {
            // Written as the result flag followed by the online count and then the total terminal
            // count.
            stream.Write(data.HasResult);
            stream.Write(data.TerminalsOnlineCount);
            stream.Write(data.TotalTerminalsCount);
        }
        #endregion


        #region GatewayCreationRequest

        public void Write(SerializationStream stream, GatewayCreationRequest data)
        {
            stream.WriteNullableClass(data, WriteGatewayCreationRequest);
        }

        /// <summary>
        /// Static because it uses no instance state; writes Login, Password, Description and Name
        /// in that order.
        /// </summary>
        private static void WriteGatewayCreationRequest(SerializationStream stream, GatewayCreationRequest data)
        {
            stream.Write(data.Login);
            stream.Write(data.Password);
            stream.Write(data.Description);
            stream.Write(data.Name);
        }

        #endregion


        #region GatewayCreationRequestV2

        public void Write(SerializationStream stream, GatewayCreationRequestV2 data)
        {
            stream.WriteNullableClass(data, WriteGatewayCreationRequestV2);
        }

        /// <summary>
        /// Writes the same four strings in the same order as the first version, then two constant
        /// true values that do not come from the request object. A V2 payload is therefore the V1
        /// layout plus two booleans.
        /// </summary>
        private static void WriteGatewayCreationRequestV2(SerializationStream stream, GatewayCreationRequestV2 data)
        {
            stream.Write(data.Login);
            stream.Write(data.Password);
            stream.Write(data.Description);
            stream.Write(data.Name);
            stream.Write(true);
            stream.Write(true);
        }

        #endregion

        #region GatewayDto

        public void Write(SerializationStream stream, GatewayDto[] data)
        {
            // The array is passed unchanged, so, unlike the GatewayInfo array path, a null
            // GatewayDto array is not turned into an empty one here.
            stream.WriteNullableArray(data, WriteGatewayDto);
        }

        public void Write(SerializationStream stream, GatewayDto data)
        {
            stream.WriteNullableClass(data, WriteGatewayDto);
        }

        /// <summary>
        /// Per-item layout shared by the single and array overloads: id, login, description,
        /// creation date, name, then the auto-update flag.
        /// </summary>
        private static void WriteGatewayDto(SerializationStream stream, GatewayDto data)
        {
            stream.Write(data.Id);
            stream.Write(data.Login);
            stream.Write(data.Description);
            stream.Write(data.CreatedDate);
            stream.Write(data.Name);
            stream.Write(data.EnableAutoUpdateFirmware);
        }

        #endregion

        #region Port serialization

        public void Write(SerializationStream stream, GatewayPortIdRequest data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayPortIdRequest);
        }

        private void WriteGatewayPortIdRequest(SerializationStream stream, GatewayPortIdRequest data)
        {
            stream.Write(data.GatewayId);
            stream.Write(data.PortId);
        }

        public void Write(SerializationStream stream, GatewayPortCreationRequest data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayPortCreationRequest);
        }

        /// <summary>
        /// The gateway id is written first, followed by the port settings as nested data.
        /// </summary>
        private void WriteGatewayPortCreationRequest(SerializationStream stream, GatewayPortCreationRequest data)
        {
            stream.Write(data.GatewayId);
            this.WriteGatewayPortSettings(stream, data.Settings);
        }

        private void WriteGatewayPortSettings(SerializationStream stream, GatewayPortSettings data)
        {
            // The settings are passed to CustomSerializer.Instance together with the shared port
            // writer, instead of calling a Write method on that writer directly.
            CustomSerializer.Instance.Serialize(this._gatewayPortWriter, stream, data);
        }

        #endregion

        #region Translation serialization
        
        public void Write(SerializationStream stream, GatewayTranslationIdRequest data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayTranslationIdRequest);
        }

        private void WriteGatewayTranslationIdRequest(SerializationStream stream, GatewayTranslationIdRequest data)
        {
            stream.Write(data.GatewayId);
            stream.Write(data.TranslationId);
        }

        public void Write(SerializationStream stream, GatewayTranslationCreationRequest data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayTranslationCreationRequest);
        }

        private void WriteGatewayTranslationCreationRequest(
                SerializationStream stream,
                GatewayTranslationCreationRequest data)
        {
            stream.Write(data.GatewayId);
            // The translation is written straight through the shared translation writer, with no
            // WriteNullableClass wrapper at this level.
            _translationWriter.Write(stream, data.Translation);
        }


        #endregion

        #region GatewayConfig
        public void Write(SerializationStream stream, GatewayConfig data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayConfig);
        }

        public void Write(SerializationStream stream, GatewayConfigResponse data)
        {
            stream.WriteNullableClass(data, this.WriteGatewayConfigResponse);
        }

        /// <summary>
        /// Config is wrapped as nullable because responses built with the error-only constructor
        /// leave it null. The timestamp, success flag and error text follow in every case.
        /// </summary>
        private void WriteGatewayConfigResponse(SerializationStream stream, GatewayConfigResponse data)
        {
            stream.WriteNullableClass(data.Config, this.WriteGatewayConfig);
            stream.Write(data.ResponseAppServerTimeStampUtc);
            stream.Write(data.Success);
            stream.Write(data.ErrorText);
        }

        private void WriteGatewayConfig(SerializationStream stream, GatewayConfig data)
        {
            // Ports are written before translations, and each element goes through its own config
            // writer below.
            stream.WriteNullableCollection(data.Ports, this.WriteGatewayPortConfig);
            stream.WriteNullableCollection(data.Translations, this.WriteGatewayTranslationConfig);
        }

        private void WriteGatewayTranslationConfig(SerializationStream stream, GatewayTranslationConfig data)
        {
            // Each translation config is encoded as the translation followed by its start-on-init
            // flag; WriteGatewayPortConfig follows the same pattern for ports.
            this._translationWriter.Write(stream, data.Translation);
            stream.Write(data.StartOnGatewayInit);
        }

        private void WriteGatewayPortConfig(SerializationStream stream, GatewayPortConfig data)
        {
            this._gatewayPortWriter.Write(stream, data.Port);
            stream.Write(data.StartOnGatewayInit);
        }
        #endregion
    }
}
