/*
 * Builds a read-only, display-ready snapshot of one retranslation for a WPF view: name, state
 * color, channel and protocol type titles, readable configuration text, message counters and
 * assigned terminals. Three constructors accept the same data in different shapes: raw
 * configuration bytes, already-built configuration objects, or a preview DTO. Each turns the
 * channel and protocol configuration into display text through a type-specific editor, looked up
 * in singleton controllers by type GUID. The static helpers convert between bytes and
 * configuration objects through CustomSerializer, using readers and writers bound to that GUID.
 * All values are computed during construction, and no field is reassigned afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Logging;
using System.Runtime.Serialization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Converters;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    public sealed class RetranslationViewModel : ViewModelBase
    {
        readonly int id;
        readonly bool isStarted;
        /// <summary>
        /// Derived from isStarted, hasError and errorColorType inside the constructors; it is never
        /// taken directly from a caller.
        /// </summary>
        readonly Color stateColor;

        readonly string name;
        readonly string description;

        readonly string channelTypeTitle;
        readonly string protocolTypeTitle;

        readonly string channelConfigurationText;
        readonly string protocolConfigurationText;

        /// <summary>
        /// Color for a started retranslation without an error, built from a packed integer by
        /// IntToColor; grayColor marks a retranslation that is not started.
        /// </summary>
        static readonly Color greenColor = Scout.Infrastructure.Client.Converters.ColorConverter.IntToColor(0x50d092ff);
        static readonly Color grayColor = Colors.LightGray;

        /// <summary>
        /// Red is the default for a started retranslation with an error; yellow and black replace
        /// it only when ErrorColorType asks for them.
        /// </summary>
        static readonly Color redColor = Colors.Red;
        static readonly Color yellowColor = Colors.Yellow;
        static readonly Color blackColor = Colors.Black;

        readonly ulong retranslatedMessagesCount;
        readonly ulong enqueuedMessagesCount;

        /// <summary>
        /// Only the first and third constructors set these; the second leaves hasError false and
        /// errorColorType at its default value.
        /// </summary>
        readonly bool hasError;
        readonly ErrorColorType errorColorType;

        /// <summary>
        /// Type GUIDs and configuration bytes are exposed alongside the display text; every
        /// constructor stores the configuration here in serialized form, the second by serializing
        /// the objects it receives.
        /// </summary>
        public readonly Guid ChannelTypeGuid;
        public readonly Guid ProtocolTypeGuid;
        public readonly byte[] ChannelConfiguration;
        public readonly byte[] ProtocolConfiguration;
        public readonly IReadOnlyCollection<int> AssignedTerminals;
        public readonly IReadOnlyCollection<RetranslationTerminalIdDto> RetranslationTerminalIds;

        public int Id => id;

        public bool IsStarted => isStarted;

        public Color StateColor => stateColor;

        public string Name => name;

        public string Description => description;

        /// <summary>
        /// Stays 0 when assignedTerminals is null, so the view always has a count even without a
        /// collection.
        /// </summary>
        public int AssignedTerminalsCount { get; }

        public string ChannelTypeTitle => channelTypeTitle;

        public string ProtocolTypeTitle => protocolTypeTitle;

        public string ChannelConfigurationText => channelConfigurationText;

        public string ProtocolConfigurationText => protocolConfigurationText;

        public ulong RetranslatedMessagesCount => retranslatedMessagesCount;

        public ulong EnqueuedMessagesCount => enqueuedMessagesCount;

        public bool HasError => hasError;

        public ErrorColorType ErrorColorType => errorColorType;

        /// <summary>
        /// Builds the snapshot from serialized configuration bytes: each block is deserialized with
        /// its type GUID and then rendered to text by the matching editor.
        /// </summary>
        internal RetranslationViewModel(
            int id,
            bool isStarted,
            bool hasError,
            ErrorColorType errorColor,
            string name,
            string description,
            byte[] channelConfiguration,
            Guid channelTypeGuid,
            byte[] protocolConfiguration,
            Guid protocolTypeGuid,
            IReadOnlyCollection<int> assignedTerminals,
            IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds,
            ulong retranslatedMessagesCount, ulong enqueuedMessagesCount)
        {
            var channelConfigurationModel = DeserializeChannelConfiguration(channelConfiguration, channelTypeGuid);
            var channelConfigurationTextBuffer = String.Empty;
            // Titles come from singleton type models; when a singleton's Instance is null, the
            // title is null rather than an empty string.
            var channelTypeTitleBuffer = TranslationChannelTypeModel.Instance?.GetChannelTitle(channelTypeGuid);
            var channelConfigurationEditor = GatewayTranslationChannelConfigurationViewController.Instance?.GetConfigurationEditor(channelTypeGuid);
            // Display text is produced only when an editor is registered for this channel type
            // GUID and bytes were supplied; otherwise it stays empty.
            if (channelConfigurationEditor != null && channelConfiguration != null)
                channelConfigurationTextBuffer = channelConfigurationEditor.GetConfigurationDisplayText(channelConfigurationModel);

            // Same steps as the channel block, keyed by the protocol type GUID and using the
            // protocol title model and protocol editor.
            var protocolConfigurationModel = DeserializeProtocolConfiguration(protocolConfiguration, protocolTypeGuid);
            var protocolConfigurationTextBuffer = String.Empty;
            var protocolTypeTitleBuffer = TranslationProtocolTypeModel.Instance?.GetProtocolTitle(protocolTypeGuid);
            var protocolConfigurationEditor = GatewayTranslationProtocolConfigurationViewController.Instance?.GetConfigurationEditor(protocolTypeGuid);
            if (protocolConfigurationEditor != null && protocolConfiguration != null)
                protocolConfigurationTextBuffer = protocolConfigurationEditor.GetConfigurationDisplayText(protocolConfigurationModel);

            // Color rules: a stopped retranslation is gray whatever its error state. A started one
            // is green without an error, and red with one unless the error color overrides it.
            // Example: isStarted true, hasError true, errorColor Yellow sets red first, then
            // yellow.
            var stateColorBuffer = grayColor;
            if (isStarted)
            {
                if (!hasError) stateColorBuffer = greenColor;
                else
                {
                    stateColorBuffer = redColor;

                    // The two checks test different values, so at most one of them replaces red;
                    // any other ErrorColorType keeps red.
                    if (errorColor == ErrorColorType.Yellow)
                        stateColorBuffer = yellowColor;

                    if (errorColor == ErrorColorType.Black)
                        stateColorBuffer = blackColor;
                }
            }

            this.id = id;

            this.isStarted = isStarted;

            this.hasError = hasError;
            this.errorColorType = errorColor;
            this.stateColor = stateColorBuffer;

            this.name = name;
            this.description = description;

            if (assignedTerminals != null)
                this.AssignedTerminalsCount = assignedTerminals.Count;

            channelTypeTitle = channelTypeTitleBuffer;
            protocolTypeTitle = protocolTypeTitleBuffer;

            channelConfigurationText = channelConfigurationTextBuffer;
            protocolConfigurationText = protocolConfigurationTextBuffer;

            this.ChannelConfiguration = channelConfiguration;
            this.ChannelTypeGuid = channelTypeGuid;
            this.ProtocolConfiguration = protocolConfiguration;
            this.ProtocolTypeGuid = protocolTypeGuid;
            this.AssignedTerminals = assignedTerminals;
            this.RetranslationTerminalIds = retranslationTerminalIds;

            this.retranslatedMessagesCount = retranslatedMessagesCount;
            this.enqueuedMessagesCount = enqueuedMessagesCount;
        }

        /// <summary>
        /// Takes configuration objects instead of bytes. Display text is built directly from the
        /// objects, and the byte fields are filled by serializing those same objects, so both forms
        /// describe one configuration.
        /// </summary>
        internal RetranslationViewModel(int id, bool isStarted, string name, string description,
            IGatewayTranslationChannelConfiguration channelConfiguration, Guid channelTypeGuid,
            IGatewayTranslationProtocolConfiguration protocolConfiguration, Guid protocolTypeGuid,
            IReadOnlyCollection<int> assignedTerminals,
            IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds,
            ulong retranslatedMessagesCount, ulong enqueuedMessagesCount)
        {
            var channelConfigurationTextBuffer = String.Empty;
            var channelTypeTitleBuffer = TranslationChannelTypeModel.Instance?.GetChannelTitle(channelTypeGuid);
            var channelConfigurationEditor = GatewayTranslationChannelConfigurationViewController.Instance?.GetConfigurationEditor(channelTypeGuid);
            // Both the editor and the object must be non-null; otherwise the text remains an empty
            // string.
            if (channelConfigurationEditor != null && channelConfiguration != null)
                channelConfigurationTextBuffer = channelConfigurationEditor.GetConfigurationDisplayText(channelConfiguration);

            var protocolConfigurationTextBuffer = String.Empty;
            var protocolTypeTitleBuffer = TranslationProtocolTypeModel.Instance?.GetProtocolTitle(protocolTypeGuid);
            var protocolConfigurationEditor = GatewayTranslationProtocolConfigurationViewController.Instance?.GetConfigurationEditor(protocolTypeGuid);
            if (protocolConfigurationEditor != null && protocolConfiguration != null)
                protocolConfigurationTextBuffer = protocolConfigurationEditor.GetConfigurationDisplayText(protocolConfiguration);

            // Serialization yields null when CustomSerializer.Instance is null or Serialize
            // returns null, and that null is stored in the public byte field.
            var channelConfigurationBytes = SerializeChannelConfiguration(channelConfiguration, channelTypeGuid);
            var protocolConfigurationBytes = SerializeProtocolConfiguration(protocolConfiguration, protocolTypeGuid);

            this.id = id;
            this.isStarted = isStarted;

            // Reads the IsStarted property, which returns the field assigned just above; moving
            // this line before that assignment would always give gray. With no error data, this
            // form distinguishes only green and gray.
            this.stateColor = IsStarted ? greenColor : grayColor;

            this.name = name;
            this.description = description;

            if (assignedTerminals != null)
                this.AssignedTerminalsCount = assignedTerminals.Count;

            channelTypeTitle = channelTypeTitleBuffer;
            protocolTypeTitle = protocolTypeTitleBuffer;

            channelConfigurationText = channelConfigurationTextBuffer;
            protocolConfigurationText = protocolConfigurationTextBuffer;

            ChannelConfiguration = channelConfigurationBytes;
            ChannelTypeGuid = channelTypeGuid;
            ProtocolConfiguration = protocolConfigurationBytes;
            ProtocolTypeGuid = protocolTypeGuid;
            AssignedTerminals = assignedTerminals;
            RetranslationTerminalIds = retranslationTerminalIds;

            this.retranslatedMessagesCount = retranslatedMessagesCount;
            this.enqueuedMessagesCount = enqueuedMessagesCount;
        }

        /// <summary>
        /// Builds the snapshot from a preview DTO and tolerates a null DTO. In that case the
        /// identifiers, flags, strings and GUIDs fall back to 0, false, empty strings and
        /// Guid.Empty, and both byte fields are null.
        /// </summary>
        internal RetranslationViewModel(RetranslationPreviewDto retranslation, bool hasError, ErrorColorType errorColor,
            IReadOnlyCollection<int> assignedTerminals,
            ulong retranslatedMessagesCount, ulong enqueuedMessagesCount)
        {
            // Counters come from separate arguments, not from the DTO, so they are set even when
            // retranslation is null.
            this.retranslatedMessagesCount = retranslatedMessagesCount;
            this.enqueuedMessagesCount = enqueuedMessagesCount;

            var channelConfigurationText = String.Empty;
            var channelTypeTitleBuffer = String.Empty;
            // Null or zero-length bytes skip deserialization and leave both the text and the type
            // title as empty strings; the title is looked up only when configuration bytes exist.
            if (retranslation?.ChannelConfiguration != null && retranslation.ChannelConfiguration.Length > 0)
            {
                try
                {
                    var chanenlConfiguration = DeserializeChannelConfiguration(retranslation.ChannelConfiguration, retranslation.ChannelTypeGuid);
                    var chanelConfigurationEditor = GatewayTranslationChannelConfigurationViewController.Instance?.GetConfigurationEditor(retranslation.ChannelTypeGuid);
                    // Even inside this guarded block, text is produced only when both the
                    // deserialized object and a registered editor are present.
                    if (chanelConfigurationEditor != null && chanenlConfiguration != null)
                        channelConfigurationText = chanelConfigurationEditor.GetConfigurationDisplayText(chanenlConfiguration);
                }
                catch (SerializationException ex)
                {
                    // A SerializationException is logged with the type GUID and DomainId and then
                    // swallowed, so corrupt bytes show as empty text instead of aborting
                    // construction. Other exception types are not caught here.
                    var message = $"Произошла ошибка десериализации конфигурации канала перетрансляции. Provider GUID: {retranslation.ChannelTypeGuid}, BindingId: {retranslation.DomainId}.";
                    LogManager.ExceptionLog?.ErrorException(message, ex);
                }

                // Runs after the try block, so the channel type title still appears when
                // deserialization fails.
                channelTypeTitleBuffer = TranslationChannelTypeModel.Instance?.GetChannelTitle(retranslation.ChannelTypeGuid);
            }

            var protocolConfigurationText = string.Empty;
            var protocolTypeTitleBuffer = string.Empty;
            // Mirrors the channel block for the protocol, with the same empty-byte check and the
            // same handling of serialization errors.
            if (retranslation?.ProtocolConfiguration != null && retranslation.ProtocolConfiguration.Length > 0)
            {
                try
                {
                    var protocolConfiguration = DeserializeProtocolConfiguration(retranslation.ProtocolConfiguration, retranslation.ProtocolTypeGuid);
                    var protocolConfigurationEditor = GatewayTranslationProtocolConfigurationViewController.Instance?.GetConfigurationEditor(retranslation.ProtocolTypeGuid);
                    if (protocolConfigurationEditor != null && protocolConfiguration != null)
                        protocolConfigurationText = protocolConfigurationEditor.GetConfigurationDisplayText(protocolConfiguration);
                }
                catch (SerializationException ex)
                {
                    var message = $"Произошла ошибка десериализации конфигурации протокола перетрансляции. Provider GUID: {retranslation.ProtocolTypeGuid}, BindingId: {retranslation.DomainId}.";
                    LogManager.ExceptionLog?.ErrorException(message, ex);
                }

                // Placed after the try block, like the channel title, so a failed protocol
                // deserialization still shows the protocol type title.
                protocolTypeTitleBuffer = TranslationProtocolTypeModel.Instance?.GetProtocolTitle(retranslation.ProtocolTypeGuid);
            }

            var stateColorBuffer = grayColor;
            // Comparing with true treats a null DTO as not started, giving gray; the error
            // branches repeat the rules of the first constructor.
            if (retranslation?.IsStarted == true)
            {
                if (!hasError) stateColorBuffer = greenColor;
                else
                {
                    stateColorBuffer = redColor;

                    if (errorColor == ErrorColorType.Yellow)
                        stateColorBuffer = yellowColor;

                    if (errorColor == ErrorColorType.Black)
                        stateColorBuffer = blackColor;
                }
            }

            // Assignment comes after the color calculation, which reads the DTO directly rather
            // than these fields, so the order of the two steps does not matter here.
            id = retranslation?.DomainId ?? 0;
            isStarted = retranslation?.IsStarted ?? false;
            this.hasError = hasError;
            this.errorColorType = errorColor;
            stateColor = stateColorBuffer;
            name = retranslation?.Name ?? String.Empty;
            description = retranslation?.Description ?? string.Empty;
            // Leaves AssignedTerminalsCount at 0 when no collection is passed.
            if (assignedTerminals != null)
                this.AssignedTerminalsCount = assignedTerminals.Count;
            channelTypeTitle = channelTypeTitleBuffer;
            protocolTypeTitle = protocolTypeTitleBuffer;

            this.channelConfigurationText = channelConfigurationText;
            this.protocolConfigurationText = protocolConfigurationText;

            // Bytes are stored from the DTO as given, including empty arrays that the display
            // logic above skipped.
            ChannelConfiguration = retranslation?.ChannelConfiguration;
            ChannelTypeGuid = retranslation?.ChannelTypeGuid ?? Guid.Empty;
            ProtocolConfiguration = retranslation?.ProtocolConfiguration;
            ProtocolTypeGuid = retranslation?.ProtocolTypeGuid ?? Guid.Empty;

            AssignedTerminals = assignedTerminals;
        }

        /// <summary>
        /// Creates a reader bound to the channel type GUID and passes it with the bytes to
        /// CustomSerializer; returns null when the serializer singleton is unavailable. Used by the
        /// first and third constructors.
        /// </summary>
        internal static IGatewayTranslationChannelConfiguration DeserializeChannelConfiguration(byte[] bytes, Guid channelGuid)
        {
            var configurationReader = new GatewayTranslationChannelConfigurationReader(channelGuid);

            return CustomSerializer.Instance?.Deserialize<IGatewayTranslationChannelConfiguration>(configurationReader, bytes);
        }

        /// <summary>
        /// Protocol counterpart of DeserializeChannelConfiguration, using a protocol reader bound
        /// to protocolGuid.
        /// </summary>
        internal static IGatewayTranslationProtocolConfiguration DeserializeProtocolConfiguration(byte[] bytes, Guid protocolGuid)
        {
            var configurationReader = new GatewayTranslationProtocolConfigurationReader(protocolGuid);

            return CustomSerializer.Instance?.Deserialize<IGatewayTranslationProtocolConfiguration>(configurationReader, bytes);
        }

        /// <summary>
        /// Inverse of DeserializeChannelConfiguration: a writer bound to the type GUID serializes
        /// the object, and the result is converted with ToByteArray. Null-conditional calls return
        /// null if the serializer or its result is missing.
        /// </summary>
        static byte[] SerializeChannelConfiguration(IGatewayTranslationChannelConfiguration channelConfiguration, Guid transportProviderGuid)
        {
            var channelConfigurationWriter = new GatewayTranslationChannelConfigurationWriter(transportProviderGuid);

            return CustomSerializer.Instance?.Serialize<IGatewayTranslationChannelConfiguration>(channelConfigurationWriter, channelConfiguration)?.ToByteArray();
        }

        /// <summary>
        /// Protocol counterpart of SerializeChannelConfiguration, using a protocol writer bound to
        /// protocolTypeGuid.
        /// </summary>
        static byte[] SerializeProtocolConfiguration(IGatewayTranslationProtocolConfiguration protocolConfiguration, Guid protocolTypeGuid)
        {
            var protocolConfigurationWriter = new GatewayTranslationProtocolConfigurationWriter(protocolTypeGuid);

            return CustomSerializer.Instance?.Serialize<IGatewayTranslationProtocolConfiguration>(protocolConfigurationWriter, protocolConfiguration)?.ToByteArray();
        }
    }
}
