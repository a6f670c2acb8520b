/*
 * Holds service-related settings as typed properties over a PropertyContainer.
 * SupportedServicesMetadataEditor reads and writes a configuration type string and three Boolean
 * switches through a PropertyContainerEditor. SupportedServicesMetadataView reads the same four
 * settings from its Properties field, plus an OData service address. Both classes use the internal
 * key constants on the view, and ToView and ToEditor convert between them by passing a container.
 */
using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Metadata.SupportedServices
{
    public sealed class SupportedServicesMetadataEditor
    {
        public SupportedServicesMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }

        public SupportedServicesMetadataView ToView() => new SupportedServicesMetadataView(_editor.ToContainer());

        public PropertyContainer ToContainer() => _editor.ToContainer();

        /// <summary>
        /// The property does no check on the string before passing it to SetString.
        /// </summary>
        public string PlatformConfigurationType
        {
            get => _editor.GetString(SupportedServicesMetadataView.PlatformConfigurationTypeKey);
            set => _editor.SetString(SupportedServicesMetadataView.PlatformConfigurationTypeKey, value);
        }

        public bool? UseRetranslationServer
        {
            get => _editor.GetBoolean(SupportedServicesMetadataView.UseRetranslationServerKey);
            set => _editor.SetBoolean(SupportedServicesMetadataView.UseRetranslationServerKey, value);
        }

        public bool? UseComputingServer
        {
            get => _editor.GetBoolean(SupportedServicesMetadataView.UseComputingServerKey);
            set => _editor.SetBoolean(SupportedServicesMetadataView.UseComputingServerKey, value);
        }

        public bool? AllowParallelChunkingReportRequesting
        {
            get => _editor.GetBoolean(SupportedServicesMetadataView.AllowParallelChunkingReportRequestingKey);
            set => _editor.SetBoolean(SupportedServicesMetadataView.AllowParallelChunkingReportRequestingKey, value);
        }

        private readonly PropertyContainerEditor _editor;
    }

    public sealed class SupportedServicesMetadataView
    {
        public readonly PropertyContainer Properties;

        public SupportedServicesMetadataView(PropertyContainer properties)
        {
            // Null is swapped for an empty container, so each getter below can run without a null
            // check.
            Properties = properties ?? new PropertyContainer(null);
        }

        public SupportedServicesMetadataEditor ToEditor() => new SupportedServicesMetadataEditor(Properties);

        /// <summary>
        /// String settings may come back null, so callers should not assume a value is present.
        /// </summary>
        public string PlatformConfigurationType
        {
            get { return Properties.GetString(PlatformConfigurationTypeKey); }
        }

        public bool? UseRetranslationServer
        {
            get { return Properties.GetBoolean(UseRetranslationServerKey); }
        }

        public bool? UseComputingServer
        {
            get { return Properties.GetBoolean(UseComputingServerKey); }
        }

        public bool? AllowParallelChunkingReportRequesting
        {
            get { return Properties.GetBoolean(AllowParallelChunkingReportRequestingKey); }
        }

        /// <summary>
        /// Address of the report statistics service that builds the custom reports' data.
        /// </summary>
        public string ODataServiceAddress
        {
            get { return Properties.GetString(ODataServiceAddressKey); }
        }

        /// <summary>
        /// This is the public group name; the per-setting keys below are internal to this assembly.
        /// </summary>
        public static readonly string Key = "supported_services";

        /// <summary>
        /// The property is named PlatformConfigurationType, but its key text is configuration_type.
        /// </summary>
        internal static readonly string PlatformConfigurationTypeKey = "configuration_type";
        internal static readonly string UseRetranslationServerKey = "use_retranslation_server";
        internal static readonly string UseComputingServerKey = "use_computing_server";
        internal static readonly string AllowParallelChunkingReportRequestingKey = "allow_parallel_chunking_report_requesting";
        internal static readonly string ODataServiceAddressKey = "odata_service_address";
    }
}
