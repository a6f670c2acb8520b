using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Metadata.ClientActionPermissions
{
    public sealed class ClientActionPermissionsMetadataView
    {
        /// <summary>
        /// This "key" does not refer to a key of the container, but only the beginning of any key referring to this metadata context.
        /// </summary>
        public static readonly string Key = "client_action_permissions_manager_";

        /// <summary>
        /// Internal so the editor can reuse this one constant; renaming it changes both reading and
        /// writing together.
        /// </summary>
        internal static readonly string UnitDeletionIsPermittedKey = "unit_deletion_is_permitted";

        public readonly PropertyContainer Properties;

        public bool? UnitDeletionIsPermitted => Properties.GetBoolean(UnitDeletionIsPermittedKey);

        public ClientActionPermissionsMetadataView(PropertyContainer properties)
        {
            // A null argument is replaced with a new container, so Properties is never null and
            // UnitDeletionIsPermitted needs no null check.
            Properties = properties ?? new PropertyContainer(null);
        }
    }
}
