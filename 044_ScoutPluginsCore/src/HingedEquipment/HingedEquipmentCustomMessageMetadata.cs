/*
 * String constants naming the attachment metadata message type and its attachment id key.
 */
namespace Scout.Plugins.Core.HingedEquipment
{
    public static class HingedEquipmentCustomMessageMetadata
    {
        public static readonly string MessageType = "idattachment_metadata";
        public static readonly string IdAttachment = "he_idattachment";
    }
}
