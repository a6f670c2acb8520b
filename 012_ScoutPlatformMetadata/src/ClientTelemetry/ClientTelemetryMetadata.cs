/*
 * Wraps a PropertyContainer to expose one nullable Boolean, stored under collect_telemetry, as a
 * read-write editor and a read-only view. The editor routes get and set through a
 * PropertyContainerEditor, while the view reads Properties directly. ToView and ToEditor convert
 * between the two by handing over a container.
 */
using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Metadata.ClientTelemetry
{
    public sealed class ClientTelemetryMetadataEditor
    {
        public ClientTelemetryMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }
        public bool? CollectTelemetry
        {
            get { return _editor.GetBoolean(ClientTelemetryMetadataView.CollectTelemetryKey); }
            set { _editor.SetBoolean(ClientTelemetryMetadataView.CollectTelemetryKey, value); }
        }

        public ClientTelemetryMetadataView ToView()
        {
            return new ClientTelemetryMetadataView(_editor.ToContainer());
        }

        public PropertyContainer ToContainer()
        {
            return _editor.ToContainer();
        }

        private readonly PropertyContainerEditor _editor;
    }

    public sealed class ClientTelemetryMetadataView
    {
        public readonly PropertyContainer Properties;

        public ClientTelemetryMetadataView(PropertyContainer properties)
        {
            // A null argument becomes an empty PropertyContainer, so CollectTelemetry can read
            // without a null check.
            Properties = properties ?? new PropertyContainer(null);
        }

        public bool? CollectTelemetry { get { return Properties.GetBoolean(CollectTelemetryKey); } }

        public ClientTelemetryMetadataEditor ToEditor()
        {
            return new ClientTelemetryMetadataEditor(Properties);
        }

        /// <summary>
        /// This is the public group name, while CollectTelemetryKey stays internal to this
        /// assembly.
        /// </summary>
        public static readonly string Key = "client_telemetry";

        internal static readonly string CollectTelemetryKey = "collect_telemetry";
    }
}
