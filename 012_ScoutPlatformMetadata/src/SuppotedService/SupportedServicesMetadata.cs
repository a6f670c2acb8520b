/*
 * Wraps a property container of supported-services settings in a read-only view and a writable
 * editor that convert into each other. The editor reads and writes the retranslation-server flag
 * through a PropertyContainerEditor, while the view only reads it. Both use the same key, declared
 * on the view.
 */
using System.Collections.Generic;
using Scout.Platform.Library;

namespace Scout.Platform.Metadata.SuppotedService
{
    public sealed class SupportedServicesMetadataEditor
    {
        private readonly PropertyContainerEditor _editor;

        public SupportedServicesMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }
        public SupportedServicesMetadataView ToView()
        {
            // The view is built from the editor's current container, so it reflects whatever has
            // been set so far.
            return new SupportedServicesMetadataView(_editor.ToContainer());
        }
        public PropertyContainer ToContainer()
        {
            return _editor.ToContainer();
        }
        public bool? UseRetranslationServer
        {
            get { return _editor.GetBoolean(SupportedServicesMetadataView.UseRetranslationServerKey); }
            set { _editor.SetBoolean(SupportedServicesMetadataView.UseRetranslationServerKey, value); }
        }
    }
    public sealed class SupportedServicesMetadataView
    {
        public static readonly string Key = "supported_services";
        internal static readonly string UseRetranslationServerKey = "use_retranslation_server";
        public readonly PropertyContainer Properties;
        /// <summary>
        /// Reads the same flag the editor's UseRetranslationServer writes, though under a different
        /// property name.
        /// </summary>
        public bool? UseRetranslations
        {
            get { return Properties.GetBoolean(UseRetranslationServerKey); }
        }
        public SupportedServicesMetadataView(PropertyContainer properties)
        {
            // A null argument becomes an empty container, so the getter never dereferences null.
            Properties = properties ?? new PropertyContainer(null);
        }
        public SupportedServicesMetadataEditor ToEditor()
        {
            return new SupportedServicesMetadataEditor(Properties);
        }
    }
}
