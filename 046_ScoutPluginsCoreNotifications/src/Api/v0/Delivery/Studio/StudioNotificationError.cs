/*
 * Byte-backed Studio notification error codes, whose explicit values keep each code fixed if
 * members are reordered.
 */
namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public enum StudioNotificationError : byte
    {
        Unknown = 0,
        CustomError = 1,
        BadRequest = 2,
        NotAllowed = 3,
        ServiceNotAvailable = 4
    }
}
