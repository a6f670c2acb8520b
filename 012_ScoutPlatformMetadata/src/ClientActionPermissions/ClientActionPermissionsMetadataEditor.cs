/*
 * Wraps a PropertyContainerEditor to read and write client action permissions metadata, and hands
 * the result out either as a PropertyContainer or as a ClientActionPermissionsMetadataView built
 * from it.
 */
using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Metadata.ClientActionPermissions
{
    public sealed class ClientActionPermissionsMetadataEditor
    {
        private readonly PropertyContainerEditor _editor;

        public ClientActionPermissionsMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }

        public ClientActionPermissionsMetadataView ToView()
            => new ClientActionPermissionsMetadataView(_editor.ToContainer());

        public PropertyContainer ToContainer()
            => _editor.ToContainer();

        /// <summary>
        /// Uses the same key the view reads, so a value set here is what the view reports after
        /// ToView.
        /// </summary>
        public bool? UnitDeletionIsPermitted
        {
            get => _editor.GetBoolean(ClientActionPermissionsMetadataView.UnitDeletionIsPermittedKey);
            set => _editor.SetBoolean(ClientActionPermissionsMetadataView.UnitDeletionIsPermittedKey, value);
        }
    }
}
